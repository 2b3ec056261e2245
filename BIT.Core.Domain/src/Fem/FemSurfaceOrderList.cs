/*
 * A plain list of influence surface requests that adds nothing beyond the two List constructors.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    public class FemSurfaceOrderList : List<FemSurfaceOrder>
    {
        public FemSurfaceOrderList()
        {
        }

        public FemSurfaceOrderList(IEnumerable<FemSurfaceOrder> orders) : base(orders)
        {
        }
    }
}
