// Stand-in for the CrossSection section-analysis library (not that library): the settings of a
// section analysis, with the members BIT's code sets.
namespace CrossSection.Analysis
{
    public class SolutionSettings
    {
        /// <summary>
        /// Only the mesh size and angle and the warping switch steer this analysis; the Delaunay and
        /// plastic-axis arguments are taken and not used.
        /// </summary>
        public SolutionSettings(double roughness = 0.01, double maximumArea = 0, double minimumAngle = 30, double maximumAngle = 0,
            bool conformingDelaunay = true, double plasticAxisAccuracy = 1e-5, int plasticAxisMaxIterations = 500)
        {
            Roughness = roughness;
            MaximumArea = maximumArea;
            MinimumAngle = minimumAngle;
        }

        /// <summary>
        /// With MaximumArea 0 or less, the triangle area bound is Roughness times the section area.
        /// </summary>
        public double Roughness { get; set; }

        public double MaximumArea { get; set; }

        public double MinimumAngle { get; set; }

        public bool RunWarpingAnalysis { get; set; } = true;
    }
}
