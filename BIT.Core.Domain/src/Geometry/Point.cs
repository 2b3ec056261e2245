/*
 * Stores a mutable 2D point serialized by its DataContract members, and also treats it as a vector
 * for subtraction, length and the cosine between two vectors.
 */
using System;
using System.Runtime.Serialization;

namespace BIT.Core.Domain.Geometry;

[DataContract]
public class Point : IPoint
{
    [DataMember]
    public double X { get; set; }
    [DataMember]
    public double Y { get; set; }

    public Point(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// The cosine of the angle between the two vectors.
    /// </summary>
    public static double CosAngleBetween(Point a, Point b) => (a.X * b.X + a.Y * b.Y) / (a.GetLength() * b.GetLength());

    /// <summary>
    /// Returns a new point; neither operand is changed.
    /// </summary>
    public static Point operator -(Point a, Point b) => new Point(a.X - b.X, a.Y - b.Y);

    /// <summary>
    /// Distance from the origin; for (3, 4) it gives 5.
    /// </summary>
    public double GetLength() => Math.Sqrt(X * X + Y * Y);
}
