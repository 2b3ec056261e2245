/*
 * Checks the finite-element section solver against closed-form results: areas and second moments
 * from SectionDefinition, and torsion constants from SectionService's rectangle formula, the
 * equilateral-triangle formula and a tube's polar moment. Each test builds a SectionDefinition of
 * contours with a SectionMaterial, runs a new SectionSolver with SolutionSettings that mostly
 * differ in the maximum triangle area, and compares ratios within tolerances. Tube is shared with
 * the mesh tests, so changing its radii or segment count changes their expected areas too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIT.Core.App.Sections;
using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using Xunit;

namespace BIT.Tests.Sections
{
    public class SectionSolverTests
    {
        /// <summary>
        /// A tube: a 64-gon of radius 50 with a clockwise hole of radius 40.
        /// </summary>
        internal static SectionDefinition Tube(ISectionMaterial m)
        {
            // The second contour is flagged IsHole, so the expected area is the annulus between
            // radii 40 and 50 rather than the full disc.
            return new SectionDefinition { new CircleSectionContour(m, 0, 0, 50, 64), new CircleSectionContour(m, 0, 0, 40, 64) { IsHole = true } };
        }

        [Fact]
        public void RectangleByFiniteElementsMatchesSectionServiceAndTheTorsionFormula()
        {
            var section = new SectionDefinition { new RectSectionContour(new SectionMaterial { Elastic_modulus = 1 }, 10, 20, 200, 100) };
            var p = (SectionProperties)new SectionSolver(section, new SolutionSettings(maximumArea: 200)).Properties;
            Assert.Equal(section.GetA(), p.A, 6);
            // Second moments are compared as ratios to nine decimals, so the mesh integration must
            // match the contour formulas almost exactly.
            Assert.Equal(1, p.Ix / section.GetIx(), 9);
            Assert.Equal(1, p.Iy / section.GetIy(), 9);
            // Torsion is approximated on the mesh, so it only has to land within two percent of
            // the rectangle formula for 200 by 100.
            Assert.InRange(p.j / SectionService.GetRectangleIkr(200, 100), 0.98, 1.02);
        }

        [Fact]
        public void SlopingEdgesTwistLikeTheFormulaAtEveryMeshSize()
        {
            var m = new SectionMaterial { Elastic_modulus = 1 };
            // The 30 degree cosine and sine rotate the 120 by 40 rectangle about the origin, so
            // none of its edges lies on an axis.
            double r3 = Math.Sqrt(3), cos = Math.Cos(Math.PI / 6), sin = Math.Sin(Math.PI / 6);
            var triangle = new SectionDefinition { new SectionContour(m, new IPoint[] { new Point(0, 0), new Point(60, 0), new Point(30, 30 * r3) }) };
            var turned = new SectionDefinition { new SectionContour(m, new[] { (0, 0), (120, 0), (120, 40), (0, 40) }.Select(p => (IPoint)new Point(p.Item1 * cos - p.Item2 * sin, p.Item1 * sin + p.Item2 * cos))) };
            // The null entry leaves the area setting unset, alongside three ever finer bounds, and
            // each must give the same torsion within one percent.
            foreach (var area in new double?[] { 200, 50, 10, null })
            {
                // For an equilateral triangle of side 60, sqrt(3)·60⁴/80 is about 280,592.
                Assert.InRange(new SectionSolver(triangle, new SolutionSettings(max_tri_area: area)).Properties.j / (r3 * Math.Pow(60, 4) / 80), 0.99, 1.01);
                Assert.InRange(new SectionSolver(turned, new SolutionSettings(max_tri_area: area)).Properties.j / SectionService.GetRectangleIkr(120, 40), 0.99, 1.01);
            }
        }

        [Fact]
        public void TubeLeavesItsHoleOutAndTwistsLikeItsPolarMoment()
        {
            var section = Tube(new SectionMaterial { Elastic_modulus = 1 });
            var p = (SectionProperties)new SectionSolver(section, new SolutionSettings(max_tri_area: 50)).Properties;
            Assert.Equal(section.GetA(), p.A, 6);
            Assert.Equal(1, p.Ix / section.GetIx(), 9);
            // A circular tube twists as its polar moment Ix + Iy; the upper bound of 1.001 lets
            // the mesh result sit only a hair above it.
            Assert.InRange(p.j / (section.GetIx() + section.GetIy()), 0.99, 1.001);
        }

        [Fact]
        public void ElasticModulusWeighsTheTorsionConstant()
        {
            var steel = new SectionMaterial { Elastic_modulus = 1 };
            var section = new SectionDefinition { new RectSectionContour(steel, 0, 0, 30, 10) };
            // j is weighted by elastic modulus: changing the modulus on the same material object
            // between runs, from 1 to 3, must triple j exactly.
            double j1 = new SectionSolver(section, new SolutionSettings()).Properties.j;
            steel.Elastic_modulus = 3;
            Assert.Equal(3, new SectionSolver(section, new SolutionSettings()).Properties.j / j1, 9);
        }

        [Fact]
        public void EmptySectionOrNoWarpingAnalysisLeavesTheTorsionConstantUnfilled()
        {
            // An empty section yields j of 0; with RunWarpingAnalysis off, j also stays 0 while
            // the area of the 3 by 1 rectangle is still computed.
            Assert.Equal(0, new SectionSolver(new SectionDefinition(), new SolutionSettings()).Properties.j);
            var section = new SectionDefinition { new RectSectionContour(new SectionMaterial { Elastic_modulus = 1 }, 0, 0, 3, 1) };
            var p = (SectionProperties)new SectionSolver(section, new SolutionSettings { RunWarpingAnalysis = false }).Properties;
            Assert.Equal(0, p.j);
            Assert.Equal(3, p.A, 9);
        }
    }
}
