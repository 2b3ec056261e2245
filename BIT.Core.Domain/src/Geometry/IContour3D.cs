/*
 * Declares a contour as an enumerable of 3D points, with no members of its own.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Geometry;

public interface IContour3D : IEnumerable<IPoint3D>
{
}
