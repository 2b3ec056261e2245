/*
 * Stores a mutable 3D point that also acts as a vector: scaling and addition each return a new
 * instance and leave the operands unchanged.
 */
using BIT.Core.Domain.Geometry;

namespace BIT.Core.Domain;

public class Point3D : IPoint3D
{
    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }

    public Point3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public static Point3D operator *(Point3D a, double k) => new Point3D(a.X * k, a.Y * k, a.Z * k);

    /// <summary>
    /// The right operand can be any IPoint3D, but the left one must be a Point3D.
    /// </summary>
    public static Point3D operator +(Point3D a, IPoint3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
}
