/*
 * Names the three Strength components, with explicit values 0 to 2 and matching descriptions.
 */
using System.ComponentModel;

namespace BIT.Core.Domain.DefModel
{
    public enum StrengthType
    {
        [Description("Mx")]
        Mx=0,
        [Description("My")]
        My=1,
        [Description("N")]
        N=2,
    }
}
