/*
 * Declares an empty interface with no members, so it sets no contract.
 */
namespace BIT.Core.Domain.Geometry;

public interface ICircle
{
}
