/*
 * Approximates a circle as a polygon by overriding the base point getter, so the vertices are
 * rebuilt from Center, Radius and Smoothness on every read rather than stored.
 */
using System;
using System.Collections.Generic;

namespace BIT.Core.Domain.Geometry;

public class CircleContour : Contour, ICircle
{
    protected double Smoothness;

    public int Id { get; set; }
    public double Radius { get; set; }
    public IPoint Center { get; set; }

    public CircleContour(double centerX, double centerY, double radius, int smoothness = 32)
    {
        Center = new Point(centerX, centerY);
        Radius = radius;
        Smoothness = smoothness;
    }

    protected override IList<IPoint> GetPoints()
    {
        List<IPoint> points = new List<IPoint>();
        // The step is 2π/Smoothness; the default 32 spaces vertices 11.25° apart from angle 0, and
        // a Smoothness of 0 or less leaves the loop empty.
        double angle = Math.PI * 2 / this.Smoothness;
        for (int i = 0; i < this.Smoothness; i++)
        {
            points.Add(new Point(this.Center.X + this.Radius * Math.Cos(i * angle), this.Center.Y + this.Radius * Math.Sin(i * angle)));
        }
        return points;
    }
}
