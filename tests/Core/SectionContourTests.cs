/*
 * Tests that build section contours. A profile, stored as the editor stores it, is turned into a
 * section definition with a fillet, a bevel and copies. Circle and rectangle contours are checked
 * for their point order and areas.
 */
using System;
using System.Linq;
using BIT.Core.App.Params;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using BIT.Sec.Domain.Models;
using Xunit;

namespace BIT.Tests.Core
{
    public class SectionContourTests
    {
        /// <summary>
        /// A 10x10 square profile with a fillet (radius 2) at its top right corner, a bevel (1, 2)
        /// at its bottom left one and a copy action "2@20" along x, as the profile editor builds it.
        /// </summary>
        [Fact]
        public void ProfileContourGetsFilletBevelAndCopies()
        {
            var profile = new SecProfile();
            profile.Materials.Add(new SecMaterial { Id = 1 });
            var xy = new[] { (0, 0), (10, 0), (10, 10), (0, 10) };
            // Point entities refer to their coordinates through SlvsParam ids: point i takes x
            // from id 10i and y from id 10i+1.
            for (uint i = 1; i <= 4; i++)
            {
                profile.SlvsParams.Add(new SlvsParam { Id = 10 * i, Value = xy[i - 1].Item1 });
                profile.SlvsParams.Add(new SlvsParam { Id = 10 * i + 1, Value = xy[i - 1].Item2 });
                profile.Entities.Add(new SecEntity { Id = i, EType = EntityType.Point, X = 10 * i, Y = 10 * i + 1 });
            }
            profile.Contours.Add(new SecContour { Id = 5, Material = 1, Points = { 1, 2, 3, 4 } });
            // User parameters 100, 101 and 102 hold 2, 1 and 0; the fillet radius, the bevel
            // lengths and the copy's UserParam1 refer to them by id.
            profile.UserParams.Add(new SecParam { Id = 100, Value = 2 });
            profile.UserParams.Add(new SecParam { Id = 101, Value = 1 });
            profile.UserParams.Add(new SecParam { Id = 102, Value = 0 });
            profile.Conjunctions.Add(new SecConjunction { Point = 3, Radius = 100 });
            profile.Bevels.Add(new SecBevel { Point = 1, Lenght1 = 101, Lenght2 = 100 });
            profile.Actions.Add(new SecAction { AType = ActionType.Copy, Param = "2@20", UserParam1 = 102, Contours = { 5 } });

            var def = profile.GetSectionDefinition(new ParamParser(), 32);

            Assert.Equal(3, def.Count);
            var c = (SectionContour)def[0];
            // There are thirteen points: the bevel's (0,1) and (2,0) at the first corner, then
            // (10,0), nine arc points from (10,8) to (8,10), and finally (0,10).
            Assert.Equal(13, c.Points.Count);
            Assert.Equal((0.0, 1.0), (c.Points[0].X, c.Points[0].Y));
            Assert.Equal((2.0, 0.0), (c.Points[1].X, c.Points[1].Y));
            var arc = c.Points.Skip(3).Take(9).ToList();
            Assert.All(arc, p => Assert.Equal(2, Math.Sqrt(Math.Pow(p.X - 8, 2) + Math.Pow(p.Y - 8, 2)), 9));
            Assert.Equal((10.0, 8.0), (arc[0].X, arc[0].Y));
            Assert.Equal(8, arc[8].X, 9);
            Assert.Equal(10, arc[8].Y, 9);
            // The exact area is the square's 100, less the bevel triangle 1*2/2=1, less the fillet
            // corner 4-π. The arc's chords cut off slightly more, so up to 0.05 below that is
            // allowed.
            Assert.InRange(c.GetA(), 100 - 1 - (4 - Math.PI) - 0.05, 100 - 1 - (4 - Math.PI));
            // The 2@20 copy adds two contours shifted 20 and 40 along x.
            Assert.Equal(new[] { 0.0, 20, 40 }, def.Select(d => d.GetXmin()));
            Assert.Equal(3 * c.GetA(), def.GetA(), 9);
        }

        [Fact]
        public void CircleOutlineIsStoredCounterClockwise()
        {
            var c = new CircleSectionContour(new SectionMaterial(), 1, 2, 3, 4);
            // The outline is the four points (4,2), (1,5), (-2,2) and (1,-1) around (1,2) at
            // distance 3, counter-clockwise, so its area is that square's 18 rather than the
            // circle's.
            Assert.Equal(new[] { 4.0, 1, -2, 1 }, c.Points.Select(p => Math.Round(p.X, 9)));
            Assert.Equal(new[] { 2.0, 5, 2, -1 }, c.Points.Select(p => Math.Round(p.Y, 9)));
            Assert.Equal(18, GeometryService.GetA(c), 9);
            c.Translate2D(1, 0);
            Assert.Equal(5, c.Points[0].X, 9);
            // A last argument of 0 gives no points.
            Assert.Empty(new CircleSectionContour(new SectionMaterial(), 0, 0, 1, 0));
        }

        [Fact]
        public void RectangleOutlineLiesAroundItsCenter()
        {
            // By the points asserted below, the outline is centred on (5,3) with width 4 and
            // height 2, and runs counter-clockwise from the bottom-left corner.
            var r = new RectangleContour(5, 3, 4, 2);
            Assert.Equal(new[] { 3.0, 7, 7, 3 }, r.Select(p => p.X));
            Assert.Equal(new[] { 2.0, 2, 4, 4 }, r.Select(p => p.Y));
            Assert.Equal(8, GeometryService.GetA(r), 9);
            Assert.Equal(5, GeometryService.GetCx(r), 9);
            Assert.Equal(3, GeometryService.GetCy(r), 9);
        }
    }
}
