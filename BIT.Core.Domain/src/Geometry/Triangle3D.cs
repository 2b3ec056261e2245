namespace BIT.Core.Domain.Geometry
{
    using System.Collections.Generic;

    /// <summary>
    /// Three-point contour; neither constructor checks the count, so the list overload accepts any
    /// number of points.
    /// </summary>
    public class Triangle3D : Contour3D
    {
        public Triangle3D(IList<IPoint3D> points)
            : base(points)
        {
        }
        public Triangle3D(IPoint3D point1, IPoint3D point2, IPoint3D point3)
            : base(new List<IPoint3D> { point1, point2, point3 })
        {
        }
    }
}
