/*
 * Declares an empty interface with no members, so it sets no contract.
 */
namespace BIT.Core.Domain.Fem
{
    public interface IFemBuilder
    {
    }
}
