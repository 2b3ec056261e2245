using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Beam end release: the local directions in which the end transmits no force.
    /// </summary>
    public interface IFemHinge : IEnumerable<FemDirectionType>
    {
    }
}
