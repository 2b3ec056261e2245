/*
 * Requests an influence surface of the support reactions at the given nodes.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    public class FemSurfaceOrderOfReaction : FemSurfaceOrder
    {
        public IEnumerable<IFemNode> Nodes { get; set; }
    }
}
