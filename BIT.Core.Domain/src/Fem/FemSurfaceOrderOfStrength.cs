using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Surface of a beam force, averaged over the beams and taken per section width.
    /// </summary>
    public class FemSurfaceOrderOfStrength : FemSurfaceOrder
    {
        public IEnumerable<IFemBeam> Beams { get; set; }

        public double RelativePosition { get; set; }

        public FemStrengthType StrengthType { get; set; }
    }
}
