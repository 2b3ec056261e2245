/*
 * A beam element joining Node1 and Node2, with a section, a Betta value, a hinge for each end and
 * a Tag; builders store ';'-separated markers in Tag and filter beams by substring.
 */
using System;

namespace BIT.Core.Domain.Fem
{
    public interface IFemBeam
    {
        IFemNode Node1 { get; set; }

        IFemNode Node2 { get; set; }

        IFemSection Section { get; set; }

        Double Betta { get; set; }

        IFemHinge Hinge1 { get; set; }

        IFemHinge Hinge2 { get; set; }

        string Tag { get; set; }
    }
}
