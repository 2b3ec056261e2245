using System.Collections.Generic;

namespace BIT.Core.Domain.Fem.Generators
{
    /// <summary>
    /// A span: its girders in X order, the skew angle (radians) and the span length Lp.
    /// </summary>
    public interface IGbPsDto
    {
        List<IGbBeamDto> Beams { get; }

        double Obliquity { get; }

        double Lp { get; }
    }
}
