using BIT.Core.Domain.Geometry;
using System;

namespace BIT.Core.Domain.Sections;

/// <summary>
/// A circle's outline as stored points: smoothness vertices counter-clockwise from angle 0 (their
/// order reversed once it is a hole), none when smoothness is 0 or less.
/// </summary>
[Serializable]
public class CircleSectionContour : SectionContour
{
    public CircleSectionContour(ISectionMaterial material, double centerX, double centerY, double radius, int smoothness = 32) : base(material)
    {
        for (int i = 0; i < smoothness; i++)
        {
            Points.Add(new Point(centerX + radius * Math.Cos(i * 2 * Math.PI / smoothness), centerY + radius * Math.Sin(i * 2 * Math.PI / smoothness)));
        }
    }
}
