/*
 * Six strength components, numbered implicitly 0 to 5, each with a description equal to its name.
 */
using System.ComponentModel;

namespace BIT.Core.Domain.Fem
{
    public enum FemStrengthType
    {
        [Description("N")]
        N,

        [Description("Qx")]
        Qx,

        [Description("Qy")]
        Qy,

        [Description("Mx")]
        Mx,

        [Description("My")]
        My,

        [Description("Mz")]
        Mz
    }
}
