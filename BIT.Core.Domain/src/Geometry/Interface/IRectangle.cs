/*
 * Declares an empty interface with no members, so it sets no contract.
 */
namespace BIT.Core.Domain.Geometry.Interface;

public interface IRectangle
{
}
