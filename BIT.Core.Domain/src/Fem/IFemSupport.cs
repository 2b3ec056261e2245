using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// The global directions fixed at a node.
    /// </summary>
    public interface IFemSupport : IEnumerable<FemDirectionType>
    {
    }
}
