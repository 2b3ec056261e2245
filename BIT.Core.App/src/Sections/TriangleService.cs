/*
 * Extension methods that turn domain sections, single contours or 3D point sets into Triangle.NET
 * meshes. Sections and contours are converted through SectionSolver's converters and then
 * triangulated by CrossSection. For sections, ToMesh derives the largest triangle area from the
 * section's full height and a density. It returns null for a null, empty or near-zero-area
 * section, and when triangulation throws.
 */
using System.Collections.Generic;
using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;

using System.Linq;
using TriangleNet;
using TriangleNet.Geometry;
using CrossSection.Analysis;

using CS = CrossSection.DataModel;
using CS2 = CrossSection;


namespace BIT.Core.App.Sections
{
    public static class TriangleService
    {

        #region CrossSection

        public static CS.SectionContour ToCrossSectionContour(this ISectionContour contour)
        {
            return SectionSolver.GetCrossSectionContour(contour);
        }

        public static CS.SectionDefinition ToCrossSectionDefinition(this ISectionContour contour)
        {
            // An unnamed definition holding just this contour, with no solution settings assigned
            // here.
            return new CS.SectionDefinition("")
            {
                Contours = { contour.ToCrossSectionContour() },
            };
        }

        public static CS.SectionDefinition ToCrossSectionDefinition(this ISectionDefinition section, double maxTriArea)
        {
            // Only the largest triangle area varies between calls; the other settings are fixed.
            SolutionSettings set = new SolutionSettings(min_radius_ratio: 0.002,
                max_tri_area: maxTriArea, min_angle: 30.0, delaunay_area: 0, exact_arithmetic: true, new_mesh_tol: 0.000010, new_mesh_iter: 500);

            return SectionSolver.GetCrossSectionDefinition(section, set);
        }

        public static TriangleNet.Mesh GetMesh(this CrossSection.DataModel.SectionDefinition definiton)
        {
            return CrossSection.Triangulation.TriExtensions.Triangulate(definiton);
        }

        public static TriangleNet.Mesh ToMesh(this ISectionDefinition section, int meshDensity = 100)
        {
            // The area's magnitude is compared, so a negatively oriented section can still mesh.
            if (section == null || section.Count() < 1 || System.Math.Abs(SectionService.GetA(section)) < 0.000001)
            {
                return null;
            }
            double max_area = 1000000;
            if (meshDensity > 0)
            {
                // Example: full height 10 gives 10*10/200 = 0.5. Density 50 doubles that to 1.0,
                // and density 200 halves it to 0.25. A density of zero or below keeps 1,000,000.
                max_area = SectionService.GetFullHeight(section) * SectionService.GetFullHeight(section) / 200;
                max_area *= (100.0 / meshDensity);
            }
            CS.SectionDefinition definiton = section.ToCrossSectionDefinition(max_area);

            if (definiton == null)
            {
                return null;
            }
            try
            {
                return CrossSection.Triangulation.TriExtensions.Triangulate(definiton);
            }
            catch (System.StackOverflowException)
            {
                return null;
            }
            catch
            {
                // Any other triangulation error also gives null instead of an exception.
                return null;
            }
            
        }

        public static TriangleNet.Mesh ToMesh(this ISectionContour contour)
        {
            CS.SectionDefinition definiton = contour.ToCrossSectionDefinition();

            if (definiton == null) return null;

            // Unlike the section overload, errors here reach the caller.
            return CrossSection.Triangulation.TriExtensions.Triangulate(definiton);
        }

        #endregion


        public static TriangleNet.Mesh ToMesh(this IEnumerable<IPoint3D> points)
        {
            // Fewer than three points cannot form a triangle, so the result is null.
            if (points == null || points.Count() < 3)
            {
                return null;
            }
            var points3d = points.ToList();

            Polygon plgn = new TriangleNet.Geometry.Polygon(points3d.Count);
            // Z survives only as an integer label scaled by 10000. Convert.ToInt32 rounds half to
            // even, so Z = 0.12345 gives 1234.5 and then 1234.
            points3d.ForEach(pt => plgn.Add(new Vertex(pt.X, pt.Y)
            {
                Label = System.Convert.ToInt32((pt.Z * 10000.0))
            }
            ));

            // Default options are used, and the polygon has no segments, so the point set itself
            // is triangulated.
            TriangleNet.Meshing.ConstraintOptions options = new TriangleNet.Meshing.ConstraintOptions();
            TriangleNet.Meshing.QualityOptions quality = new TriangleNet.Meshing.QualityOptions();

            return (TriangleNet.Mesh)plgn.Triangulate(options, quality);
        }
    }
}
