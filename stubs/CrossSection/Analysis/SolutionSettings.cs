// Stand-in for the CrossSection section-analysis library (not that library): the settings of a
// section analysis, with the members BIT's code sets.
namespace CrossSection.Analysis
{
    public class SolutionSettings
    {
        /// <summary>
        /// The mesh size and angle, the refinement bounds and the warping switch steer this analysis;
        /// the maximum angle and Delaunay arguments are taken and not used.
        /// </summary>
        public SolutionSettings(double roughness = 0.01, double maximumArea = 0, double minimumAngle = 30, double maximumAngle = 0,
            bool conformingDelaunay = true, double maximumError = 1e-5, int maximumNodesNumber = 500)
        {
            Roughness = roughness;
            MaximumArea = maximumArea;
            MinimumAngle = minimumAngle;
            MaximumError = maximumError;
            MaximumNodesNumber = maximumNodesNumber;
        }

        /// <summary>
        /// With MaximumArea 0 or less, the triangle area bound is Roughness times the section area.
        /// </summary>
        public double Roughness { get; set; }

        public double MaximumArea { get; set; }

        public double MinimumAngle { get; set; }

        /// <summary>
        /// The mesh refinement stops when j changes by no more than this share of itself.
        /// </summary>
        public double MaximumError { get; set; }

        /// <summary>
        /// The mesh refinement stops when the mesh has this many corners.
        /// </summary>
        public int MaximumNodesNumber { get; set; }

        public bool RunWarpingAnalysis { get; set; } = true;
    }
}
