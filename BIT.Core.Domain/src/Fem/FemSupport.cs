using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Only directions among FemOptions.FreedomDegrees take effect. The statics give a new set each
    /// time, since nodes keep and may change it.
    /// </summary>
    public class FemSupport : List<FemDirectionType>, IFemSupport
    {
        public static FemSupport WithoutSupport => new FemSupport();

        public static FemSupport DisplacementsFixing => new FemSupport { FemDirectionType.X, FemDirectionType.Y, FemDirectionType.Z };
    }
}
