/*
 * Requests an influence surface of one displacement component at a set of nodes; Index gives that
 * component as a direction number.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    public class FemSurfaceOrderOfDisplacement : FemSurfaceOrder
    {
        public IEnumerable<IFemNode> Nodes { get; set; }

        public FemDisplacementType DisplacementType { get; set; }

        /// <summary>The matching FemDirectionType value.</summary>
        public int Index => (int)DisplacementType;
    }
}
