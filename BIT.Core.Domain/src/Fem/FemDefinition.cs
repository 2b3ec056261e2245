/*
 * Bundles the node, beam, section, impact, driveway-force and surface-order lists into one
 * read-only view; the properties hand out the given list instances rather than copies, so later
 * edits to those lists show through.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Keeps the builder's own list instances.
    /// </summary>
    public class FemDefinition : IFemDefinition
    {
        public FemDefinition(FemNodeList nodes, FemBeamList beams, FemSectionList sections, FemImpactList impacts, FemDriveWayList driveWay, FemSurfaceOrderList surfaceOrders)
        {
            Nodes = nodes;
            Beams = beams;
            Sections = sections;
            Impacts = impacts;
            DriveWay = driveWay;
            SurfaceOrders = surfaceOrders;
        }

        public IEnumerable<IFemNode> Nodes { get; }

        public IEnumerable<IFemBeam> Beams { get; }

        public IEnumerable<IFemSection> Sections { get; }

        public IEnumerable<IFemImpact> Impacts { get; }

        /// <summary>
        /// Typed as forces, the element type of FemDriveWayList.
        /// </summary>
        public IEnumerable<IFemForce> DriveWay { get; }

        public IEnumerable<FemSurfaceOrder> SurfaceOrders { get; }
    }
}
