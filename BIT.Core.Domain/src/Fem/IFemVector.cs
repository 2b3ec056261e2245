/*
 * Declares a fixed-length vector of doubles, read and written by index.
 */
namespace BIT.Core.Domain.Fem
{
    public interface IFemVector
    {
        int Length { get; }

        double this[int i] { get; set; }
    }
}
