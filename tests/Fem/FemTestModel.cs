/*
 * Holds the shared setup for the FEM tests. It resets the static FemOptions to known defaults,
 * gives a fresh fully fixed support, and builds rectangular section definitions with a fixed
 * elastic modulus.
 */
using System.Collections.Generic;
using BIT.Core.Domain.Fem;
using BIT.Core.Domain.Sections;

namespace BIT.Tests.Fem
{
    /// <summary>Shared FEM options are reset by each test; the FEM tests run one at a time.</summary>
    internal static class FemTestModel
    {
        /// <summary>
        /// Elastic modulus used by every test section and by the hand formulas in the asserts.
        /// </summary>
        public const double E = 3e10;

        /// <summary>
        /// Passing null selects all six freedoms. Crossing splits are turned on and forced
        /// coincident nodes off.
        /// </summary>
        public static void Defaults(List<FemDirectionType> freedomDegrees = null)
        {
            FemOptions.FreedomDegrees = freedomDegrees ?? new List<FemDirectionType>
            {
                FemDirectionType.X, FemDirectionType.Y, FemDirectionType.Z,
                FemDirectionType.XAxis, FemDirectionType.YAxis, FemDirectionType.ZAxis
            };
            FemOptions.SurfaceCalculateMethod = FemInfluenceSurfaceCalculateType.Static;
            FemOptions.BeamSet.CrossBeams = true;
            FemOptions.BeamSet.CrossNodes = true;
            FemOptions.NodeSet.Coincidence = false;
        }

        /// <summary>
        /// A new support on every read, so a test can change its copy without affecting others.
        /// </summary>
        public static FemSupport Fixed => new FemSupport { FemDirectionType.X, FemDirectionType.Y, FemDirectionType.Z, FemDirectionType.XAxis, FemDirectionType.YAxis, FemDirectionType.ZAxis };

        public static SectionDefinition Rect(double width, double height)
        {
            var contour = new RectSectionContour(new SectionMaterial { Elastic_modulus = E, Poissons_ratio = 0.2 }, 0, 0, width, height);
            // It is taken from the contour, because the section definition is given only the
            // contour list.
            return new SectionDefinition(new List<ISectionContour> { contour }) { Name = "Rect", It = contour.GetIt() };
        }
    }
}
