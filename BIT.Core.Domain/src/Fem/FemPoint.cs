using BIT.Core.Domain.Geometry;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// A point, a crossing or an influence surface value (X, Y, value in Z).
    /// </summary>
    public class FemPoint : IPoint3D
    {
        public FemPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }
}
