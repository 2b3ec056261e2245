using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Unit forces of the driveway; each one is its own load case of an influence surface.
    /// </summary>
    public class FemDriveWayList : List<IFemForce>
    {
        public FemDriveWayList()
        {
        }

        public FemDriveWayList(IEnumerable<IFemForce> forces) : base(forces)
        {
        }
    }
}
