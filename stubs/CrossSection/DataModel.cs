// Stand-in for the CrossSection section-analysis library (not that library): the section data
// that BIT's SectionSolver hands in and the properties it reads back, with the members it calls.
using System.Collections.Generic;

namespace CrossSection
{
    public class Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}

namespace CrossSection.DataModel
{
    public class SectionMaterial
    {
        /// <summary>
        /// The analysis is elastic: of the material only its elastic modulus weighs.
        /// </summary>
        public SectionMaterial(string name, int id, double elasticModulus, double poissonsRatio, double yieldStrength)
        {
            ElasticModulus = elasticModulus;
        }

        public double ElasticModulus { get; }
    }

    /// <summary>
    /// A closed outline (the closing edge is implied); a hole cuts its area out of the solids.
    /// </summary>
    public class SectionContour
    {
        public SectionContour(List<Point2D> points, bool isHole, SectionMaterial material)
        {
            Points = points;
            IsHole = isHole;
            Material = material;
        }

        public List<Point2D> Points { get; }

        public bool IsHole { get; }

        public SectionMaterial Material { get; }
    }

    public class SectionDefinition
    {
        public SectionDefinition(string name = "")
        {
        }

        public Analysis.SolutionSettings SolutionSettings { get; set; } = new Analysis.SolutionSettings();

        public List<SectionContour> Contours { get; } = new List<SectionContour>();

        public SectionOutput Output { get; } = new SectionOutput();
    }

    public class SectionOutput
    {
        public SectionProperties SectionProperties { get; set; }
    }

    /// <summary>
    /// Properties weighted by each material's elastic modulus (with E = 1 they are the geometric
    /// ones): A = ∫E dA, the moments Ix = ∫E(y−Cy)² dA and Iy about the centroid (Cx, Cy), and
    /// the torsion constant j from the warping function.
    /// </summary>
    public class SectionProperties
    {
        public double A { get; set; }

        public double Ix { get; set; }

        public double Iy { get; set; }

        public double j { get; set; }
    }
}
