/*
 * A model node with a position, a text tag and a support set, all of which may be changed after
 * construction.
 */
namespace BIT.Core.Domain.Fem
{
    public class FemNode : IFemNode
    {
        public FemNode(double x, double y, double z, IFemSupport support)
        {
            X = x;
            Y = y;
            Z = z;
            // A null support is replaced by a new empty FemSupport.
            Support = support ?? FemSupport.WithoutSupport;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public string Tag { get; set; } = "";

        public IFemSupport Support { get; set; }

        public int GetEquationCount()
        {
            return FemOptions.FreedomDegrees.Count;
        }
    }
}
