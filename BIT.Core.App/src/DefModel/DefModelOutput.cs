/*
 * Carries a solver's outcome: bearing-capacity contours keyed by a double, and a SolveResult whose
 * flags tell whether the run finished or which failure stopped it, together with the reached
 * strength and k_max.
 */
using BIT.Core.App.DefModel;
using BIT.Core.Domain.DefModel;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using System.Collections.Generic;

namespace BIT.Core.App.DefModel
{
    public class DefModelOutput
    {
        public Dictionary<double, Contour> BearingCapacity { get; set; } = new Dictionary<double, Contour>();

        public SolveResult Result { get; set; }
    }

    public struct SolveResult
    {
        public string Message { get; set; }

        public bool IsCalculated { get; set; }

        public bool IsErrowIterationCountOutOfRange { get; set; }

        public bool IsErrorStrengthStepIsZero { get; set; }

        public bool IsErrowSolveSystem { get; set; }

        public double k_max { get; set; }

        public Strength Strength { get; set; }
    }
}
