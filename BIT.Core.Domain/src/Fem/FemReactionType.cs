/*
 * Six reaction components, RX to MZ, numbered implicitly from 0 to 5.
 */
namespace BIT.Core.Domain.Fem
{
    public enum FemReactionType
    {
        RX,

        RY,

        RZ,

        MX,

        MY,

        MZ
    }
}
