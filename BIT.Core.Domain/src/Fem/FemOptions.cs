using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Settings shared by every builder and calculator of the process.
    /// </summary>
    public static class FemOptions
    {
        /// <summary>Load case taken when an impact or query is given load case -1.</summary>
        public static int ActiveLoadCase { get; set; } = 1;

        public static FemBeamSet BeamSet { get; } = new FemBeamSet();

        public static FemNodeSet NodeSet { get; } = new FemNodeSet();

        /// <summary>The global directions that get equations at every node.</summary>
        public static List<FemDirectionType> FreedomDegrees { get; set; } = new List<FemDirectionType>
        {
            FemDirectionType.X, FemDirectionType.Y, FemDirectionType.Z,
            FemDirectionType.XAxis, FemDirectionType.YAxis, FemDirectionType.ZAxis
        };

        public static FemInfluenceSurfaceCalculateType SurfaceCalculateMethod { get; set; } = FemInfluenceSurfaceCalculateType.Static;

        /// <summary>Distance below which nodes coincide, and force below which it is left out.</summary>
        public static double Tolerance { get; set; } = 1e-6;

        /// <summary>Number of freedom degrees of a node.</summary>
        public static int NDF => FreedomDegrees.Count;

        /// <summary>Number of freedom degrees of a beam.</summary>
        public static int EUD => 2 * NDF;
    }
}
