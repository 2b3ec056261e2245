/*
 * Declares a mutable 3D point; it does not extend IPoint, so 2D contour helpers do not accept it.
 */
namespace BIT.Core.Domain.Geometry;

public interface IPoint3D
{
    double X { get; set; }
    double Y { get; set; }
    double Z { get; set; }
}
