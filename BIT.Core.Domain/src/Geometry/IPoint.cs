/*
 * Declares a mutable 2D point; GeometryService transforms overwrite X and Y in place.
 */
namespace BIT.Core.Domain.Geometry;

public interface IPoint
{
    double X { get; set; }
    double Y { get; set; }
}
