/*
 * Declares the read-only collections of a frame model: nodes, beams, sections, loads, surface
 * orders and a separate set of forces.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// A built model, handed to FemCalculator.
    /// </summary>
    public interface IFemDefinition
    {
        IEnumerable<IFemNode> Nodes { get; }

        IEnumerable<IFemBeam> Beams { get; }

        IEnumerable<IFemSection> Sections { get; }

        IEnumerable<IFemImpact> Impacts { get; }

        /// <summary>
        /// Typed as forces with node, direction and value, unlike Impacts, which accepts any load
        /// kind.
        /// </summary>
        IEnumerable<IFemForce> DriveWay { get; }

        IEnumerable<FemSurfaceOrder> SurfaceOrders { get; }
    }
}
