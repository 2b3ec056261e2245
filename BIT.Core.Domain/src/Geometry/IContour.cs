using System.Collections.Generic;

namespace BIT.Core.Domain.Geometry;

/// <summary>
/// A closed outline: the edge from the last point back to the first is implied.
/// </summary>
public interface IContour : IEnumerable<IPoint>
{
}
