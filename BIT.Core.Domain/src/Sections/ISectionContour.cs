using BIT.Core.Domain.Geometry;

namespace BIT.Core.Domain.Sections;

/// <summary>
/// A contour of a section. Its properties are multiplied by K; a hole runs clockwise, so its area
/// is negative.
/// </summary>
public interface ISectionContour : IContour
{
    int Id { get; set; }
    bool IsHole { get; set; }
    ISectionMaterial Material { get; set; }
    double K { get; set; }
}
