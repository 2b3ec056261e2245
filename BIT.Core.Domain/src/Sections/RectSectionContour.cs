using BIT.Core.Domain.Geometry;
using System;
using System.Collections.Generic;

namespace BIT.Core.Domain.Sections;

/// <summary>
/// A rectangle around its center, corners counter-clockwise from bottom-left (their order reversed
/// once it is a hole), as stored points.
/// </summary>
[Serializable]
public class RectSectionContour : SectionContour
{
    private double _width;
    private double _height;

    public RectSectionContour(ISectionMaterial material, double centerX, double centerY, double width, double height)
        : base(material, new List<IPoint>
        {
            new Point(centerX - width / 2, centerY - height / 2),
            new Point(centerX + width / 2, centerY - height / 2),
            new Point(centerX + width / 2, centerY + height / 2),
            new Point(centerX - width / 2, centerY + height / 2)
        })
    {
        _width = width;
        _height = height;
    }

    /// <summary>
    /// Torsion constant of the solid rectangle.
    /// </summary>
    public double GetIt() => SectionService.GetRectangleIkr(_width, _height);
}
