using BIT.Core.Domain.Sections;

namespace BIT.Core.App.Sections
{
    /// <summary>
    /// Settings of the FE section analysis. They reach CrossSection by property name, so the names
    /// are the solver's. Both argument sets of the callers bind; of them the area and angle bounds
    /// and the refinement bounds are kept.
    /// </summary>
    public class SolutionSettings : ISolutionSettings
    {
        public SolutionSettings(double min_radius_ratio = 0.01, double? max_tri_area = null, double? min_angle = null, double delaunay_area = 0, bool exact_arithmetic = true, double new_mesh_tol = 0.00001, int new_mesh_iter = 500,
            double? maximumArea = null, double stepSize = 0, double? minimumAngle = null, double externalWeldSize = 0, bool convert_smooth_proxy_contours = true, double maximumError = 0.00001, int maximum_nodes_number = 500)
        {
            MaximumArea = max_tri_area ?? maximumArea ?? 0;
            MinimumAngle = min_angle ?? minimumAngle ?? 30;
            MaximumError = maximumError;
            MaximumNodesNumber = maximum_nodes_number;
        }

        /// <summary>
        /// Largest triangle area of the mesh; 0 lets the solver choose.
        /// </summary>
        public double MaximumArea { get; set; }

        public double MinimumAngle { get; set; }

        public double MaximumError { get; set; }

        public int MaximumNodesNumber { get; set; }

        public bool ConformingDelaunay { get; set; } = true;

        public bool RunWarpingAnalysis { get; set; } = true;

        public bool RunPlasticAnalysis { get; set; } = true;
    }
}
