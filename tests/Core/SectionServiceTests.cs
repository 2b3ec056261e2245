/*
 * Tests of the section property sums on sample contours: areas, centroids, moments of inertia,
 * principal axes, static moments, cuts at a level and point tests. Rect builds a counter-clockwise
 * rectangle. Sample combines a plate, a reversed hole and a plate of a second material.
 */
using System;
using System.Collections.Generic;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using Xunit;

namespace BIT.Tests.Core
{
    public class SectionServiceTests
    {
        internal static SectionContour Rect(ISectionMaterial m, double x0, double y0, double x1, double y1) =>
            new SectionContour(m, new List<IPoint> { new Point(x0, y0), new Point(x1, y0), new Point(x1, y1), new Point(x0, y1) });

        /// <summary>
        /// A 4x6 steel plate with a 2x2 hole (clockwise) and a 2x2 plate of another material at its
        /// bottom right.
        /// </summary>
        internal static SectionDefinition Sample()
        {
            var steel = new SectionMaterial { Elastic_modulus = 200 };
            var hole = Rect(steel, 1, 1, 3, 3);
            // Reversing the points makes the hole clockwise, so its area counts as negative in the
            // sums.
            hole.Points.Reverse();
            hole.IsHole = true;
            return new SectionDefinition { Rect(steel, 0, 0, 4, 6), hole, Rect(new SectionMaterial { Elastic_modulus = 30 }, 4, 0, 6, 2) };
        }

        [Fact]
        public void GeometricPropertiesOfSectionWithHoleAndTwoMaterials()
        {
            var s = Sample();
            // A = 24 - 4 + 4 = 24. Cx = (24*2 - 4*2 + 4*5)/24 = 60/24 = 2.5, and Cy = (24*3 - 4*2
            // + 4*1)/24 = 68/24.
            Assert.Equal(24, s.GetA(), 9);
            Assert.Equal(2.5, s.GetCx(), 9);
            Assert.Equal(68.0 / 24, s.GetCy(), 9);
            Assert.Equal(83.333333333, s.GetIx(), 6);
            Assert.Equal(62, s.GetIy(), 9);
            Assert.Equal(-22, s.GetIxy(), 9);
            Assert.Equal(97.116161095, s.GetIv(), 6);
            Assert.Equal(48.217172239, s.GetIu(), 6);
            Assert.Equal(0.559671618, s.GetAlfa_v(), 6);
            Assert.Equal(1.863389981, s.Getix(), 6);
            Assert.Equal(1.607275127, s.Getiy(), 6);
            // E is the modulus weighted by area: (200*20 + 30*4)/24 = 4120/24 ≈ 171.67.
            Assert.Equal(171.666666667, s.GetE(), 6);
            Assert.Equal(20.027777778, s.GetSxc1(), 6);
            Assert.Equal(-20.027777778, s.GetSxc2(), 6);
            Assert.Equal(-s.GetSyc2(), s.GetSyc1(), 9);
            // Ytop and Ybot are the distances from the centroid to the top edge at y=6 and to the
            // bottom edge at y=0.
            Assert.Equal(6 - 68.0 / 24, s.GetYtop(), 9);
            Assert.Equal(68.0 / 24, s.GetYbot(), 9);
            Assert.Equal(6, s.GetFullWidth(), 9);
            Assert.Equal(6, s.GetFullHeight(), 9);
        }

        [Fact]
        public void PrincipalAxisOfAWidePlateIsVertical()
        {
            // A plate 300 wide and 100 high has its larger moment of inertia about the vertical
            // axis, and Alfa_v comes out as π/2.
            Assert.Equal(Math.PI / 2, new SectionDefinition { Rect(new SectionMaterial(), 0, 0, 300, 100) }.GetAlfa_v(), 9);
        }

        [Fact]
        public void StaticMomentsAboutALine()
        {
            var r = Rect(new SectionMaterial(), 0, 0, 4, 2);
            r.K = 2;
            // Each static moment is K times the area times the distance from the line to the
            // centroid: 2*8*(1-0.5) about y=0.5 and 2*8*(2-3) about x=3.
            Assert.Equal(2 * 8 * (1 - 0.5), r.GetSx(0.5), 9);
            Assert.Equal(2 * 8 * (2 - 3), r.GetSy(3), 9);
        }

        [Fact]
        public void AreaIsSignedByWinding()
        {
            var ccw = Rect(new SectionMaterial(), 0, 0, 4, 2);
            Assert.Equal(8, GeometryService.GetA(ccw), 9);
            Assert.Equal(16, GeometryService.GetSy(ccw), 9);
            // Mirror(1, 0, -10) maps the rectangle to x from 16 to 20, which flips the winding to
            // a negative area and moves the centroid to x=18. Reversing the points then restores
            // +8.
            ccw.Mirror(1, 0, -10);
            Assert.Equal(-8, GeometryService.GetA(ccw), 9);
            Assert.Equal(18, ccw.GetCx(), 9);
            ccw.Points.Reverse();
            Assert.Equal(8, GeometryService.GetA(ccw), 9);
            // Ix of the 4x2 rectangle about its own centroid is 4*2³/12.
            Assert.Equal(32.0 / 12, ((IEnumerable<IPoint>)ccw).GetIx(), 9);
        }

        [Fact]
        public void CutsAtALevel()
        {
            var r = Rect(new SectionMaterial(), 0, 0, 4, 2);
            Assert.Equal(4 * 1.5, GeometryService.GetA(r.GetCutUpper(0.5)), 9);
            Assert.Equal(4 * 0.5, GeometryService.GetA(r.GetCutLower(0.5)), 9);
            Assert.Equal(2 * 1, GeometryService.GetA(r.GetCutLeft(1)), 9);
            Assert.Equal(2 * 3, GeometryService.GetA(r.GetCutRight(1)), 9);
            var s = Sample();
            // Cutting Sample above y=2.5 keeps two pieces: the plate part 4*3.5 and the hole part
            // 2*0.5, which is subtracted. The second-material plate ends at y=2 and drops out.
            Assert.Equal(2, s.GetCutUpper(2.5).Count);
            Assert.Equal(4 * 3.5 - 2 * 0.5, s.GetCutUpper(2.5).GetA(), 9);
            // A level above every contour leaves nothing.
            Assert.Empty(s.GetCutUpper(7));
        }

        [Fact]
        public void PointInsideAndCentroidOfALine()
        {
            var s = Sample();
            Assert.True(s.IsPointInside(new Point(0.5, 0.5)));
            Assert.False(s.IsPointInside(new Point(7, 1)));
            // This contour encloses zero area, yet it still gets a centroid, at x=2 here.
            var line = new SectionContour(new SectionMaterial(), new List<IPoint> { new Point(0, 0), new Point(2, 0), new Point(4, 0), new Point(2, 0) });
            Assert.Equal(2, GeometryService.GetC(line).X, 9);
        }
    }
}
