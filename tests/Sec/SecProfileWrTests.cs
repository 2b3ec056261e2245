/*
 * Tests for the section-profile wrapper. Each test gets a new profile from
 * SecAssemblyWrTests.NewAssembly and builds on it: points, segments, contours, materials, user
 * parameters, constraints and actions. It then checks the contours that GetSectionDefinition
 * yields and the geometry properties worked out from them. New entities take their group number
 * from NextGroup, or from a small fixed number. The deletion tests show that anything another item
 * refers to is refused until that item is removed. Text commands run through Execute, and the
 * tests check that a failing command leaves undo/redo out of a batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using BIT.Core.Domain.Slvs;
using BIT.Sec.App.Services;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using Xunit;

namespace BIT.Tests.Sec
{
    public class SecProfileWrTests
    {
        /// <summary>
        /// Takes the highest Group of any entity and adds one, so each call yields a group no
        /// entity uses yet. Max throws on an empty sequence, so this relies on the new profile
        /// already holding entities such as its axes.
        /// </summary>
        private static uint NextGroup(SecProfileWr p) => p.Entities.Max(e => e.Group) + 1;

        [Fact]
        public void AddGeometry_GivesSectionContours()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            uint mat = profile.Materials[0].Id;

            var point = profile.__AddPoint(NextGroup(profile), "p", 5, 5);
            // The segment runs from (6, 6) to (7, 7), so its Point1 has x 7.
            var segment = profile.__AddSegment(NextGroup(profile), "1", 6, 6, 7, 7);
            Assert.Equal(EntityType.Segment, segment.EType);
            Assert.Equal(7, profile.GetX(segment.Point1));

            // A polygon contour point by point: the segments follow the points.
            var contour = profile.AddContour("Contour1", mat, false, "1", 2, 2);
            profile.AddPointToContour(contour.Id, "2", 4, 2);
            profile.AddPointToContour(contour.Id, "3", 4, 5);
            // Three points already give three entities, so the contour is closed from its first
            // point on.
            Assert.Equal(3, contour.Entities.Count);
            profile.AddPointToContour(contour.Id, "4", 2, 5);
            // The fourth point adds one more segment, and the closing segment now runs from the
            // new last point back to the first.
            Assert.Equal(4, contour.Entities.Count);
            var last = profile.GetEntity(contour.Entities[3]);
            Assert.Equal((contour.Points[3], contour.Points[0]), (last.Point0, last.Point1));

            // The rectangle from (10, 0) to (11, 2) has area 2, the second value checked below.
            profile.AddOrthogonalRectangleContourByTwoPoints(NextGroup(profile), "Rect2", mat, false, 10, 0, 11, 2);
            // A hole of radius 0.5, with an exact area of π·0.25 ≈ 0.785.
            var circle = profile.AddCircleContour(NextGroup(profile), "Circle3", mat, true, 1, 1, 0.5);
            Assert.Equal(EntityType.Circle, profile.GetEntity(circle.Entities.Single()).EType);

            // This setting changes how the circle is approximated, so the check on the hole only
            // asks for an area between 0.75 and the exact circle.
            profile.CurrentSmothness = 16;
            var section = profile.GetSectionDefinition();
            // The bare point and segment are not contours, so only the polygon, the rectangle and
            // the circle count.
            Assert.Equal(3, section.Count);
            // The contours keep the order they were added in: the 2×3 polygon (area 6), then the
            // 1×2 rectangle (area 2).
            Assert.Equal(new[] { 6.0, 2.0 }, section.Take(2).Select(c => Math.Round(c.GetA(), 6)));
            Assert.True(section[2].IsHole);
            // Abs is taken because a hole's area may come with a negative sign.
            Assert.InRange(Math.Abs(section[2].GetA()), 0.75, Math.PI * 0.25);
        }
    
        [Fact]
        public void Holes_CountNegative_AndAClockwiseContourPositive()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            uint mat = profile.Materials[0].Id;
            // The 6×4 plate less the 2×2 hole gives 24 − 4 = 20.
            profile.AddOrthogonalRectangleContourByTwoPoints(NextGroup(profile), "Plate", mat, false, 0, 0, 6, 4);
            profile.AddOrthogonalRectangleContourByTwoPoints(NextGroup(profile), "Hole", mat, true, 1, 1, 3, 3);
            profile.AddCircleContour(NextGroup(profile), "Circle", mat, false, 10, 2, 2);
            profile.AddCircleContour(NextGroup(profile), "CircleHole", mat, true, 10, 2, 1);
            // An L of area 7, clicked clockwise.
            var l = profile.AddContour("L", mat, false, "1", 20, 0);
            // The path 20,0 → 20,4 → 21,4 → 21,1 → 24,1 → 24,0 runs clockwise: a 1×4 leg plus a
            // 3×1 leg, area 7.
            foreach (var (x, y) in new[] { (20, 4), (21, 4), (21, 1), (24, 1), (24, 0) })
                profile.AddPointToContour(l.Id, $"{x}.{y}", x, y);

            var properties = profile.GetGeometryProperties().Params.ToDictionary(p => p.Name, p => p.Value);
            // The middle term is the ring between radii 2 and 1 as the profile approximates it,
            // just under the exact 3π; 20 comes from the plate and 7 from the L.
            Assert.Equal(20 + 3 * 128 * Math.Sin(Math.PI / 128) + 7, properties["A"], 6);
            Assert.True(properties["It"] > 0);
        }

        [Fact]
        public void Materials_AddModify_DeleteRefusedWhileUsedOrLast()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            var steel = profile.__AddMaterial("Сталь", 2e5, 0.3, 240);
            // The change is made after the material was created, yet it shows up in the section
            // built below.
            steel.Elastic_modulus = 2.1e5;
            var contour = profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", steel.Id, false, 1, 1, 2, 2);
            Assert.Equal(2.1e5, profile.GetSectionDefinition()[0].Material.Elastic_modulus);

            // Refused while the rectangle still uses the material.
            Assert.False(profile.DeleteMaterial(steel.Id));
            Assert.True(profile.DeleteContour(contour.Id));
            Assert.True(profile.DeleteMaterial(steel.Id));
            // The material left over cannot be deleted, so a profile never ends up without one.
            Assert.False(profile.DeleteMaterial(profile.Materials.Single().Id));
        }

        [Fact]
        public void StaticMoments_AboutAnAxisOffTheOrigin()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            // The rectangle is 2×1, area 2, centred at (2, 1.5).
            profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 3, 2);
            // The moment about y = 0.5 is area times (centroid y − axis): 2·(1.5 − 0.5) = 2.
            Assert.Equal(2 * (1.5 - 0.5), profile.GetSx(0.5), 6);
            // The moment about x = 3 is 2·(2 − 3) = −2, so a centroid on the low side of the axis
            // gives a negative value.
            Assert.Equal(2 * (2 - 3), profile.GetSy(3.0), 6);
        }

        [Fact]
        public void UserParams_EmptyOrTakenNamesGetFreeNames()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            foreach (var name in new[] { "", "", "b", "b", "b" })
                profile.__AddUserParam(name, "", "1");
            // AxesLength is already there in a new profile. The empty names become D1 and D2, and
            // the repeated "b" becomes b, b1 and b2.
            Assert.Equal(new[] { "AxesLength", "D1", "D2", "b", "b1", "b2" }, profile.UserParams.Params.Select(p => p.Name));
        }

        [Fact]
        public void FilletAndBevel_AtContourVertexByParameter()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            // A 2×1 rectangle, area 2.
            var rect = profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 3, 2);
            var r = profile.__AddUserParam("r", "", "0.5");
            var b = profile.__AddUserParam("b", "", "0.5");
            // A fillet of radius 0.5 removes r²(1 − π/4) = 0.25·(1 − π/4) from the corner.
            profile.AddConjunction("1", rect.Points[0], r.Id);
            // A bevel with both legs 0.5 removes the triangle 0.5·0.5·0.5 = 0.125.
            profile.AddBevel("1", rect.Points[2], b.Id, b.Id);
            profile.CurrentSmothness = 64;

            var area = profile.GetSectionDefinition().Single().GetA();
            // Checked to two digits only, since the arc is a polygon approximation.
            Assert.Equal(2 - 0.25 * (1 - Math.PI / 4) - 0.125, area, 2);
        }

        [Theory]
        [InlineData(ActionType.Copy, "4.5,1.5 6.5,1.5")]
        [InlineData(ActionType.Rotate, "-1.5,1.5")]
        [InlineData(ActionType.MirrorBySegment, "-1.5,1.5")]
        [InlineData(ActionType.MirrorByTwoPoints, "1.5,-1.5")]
        [InlineData(ActionType.MirrorByPointAndAngle, "-1.5,1.5")]
        [InlineData(ActionType.RectangleArrayByDelta, "4.5,1.5 1.5,5.5 4.5,5.5")]
        [InlineData(ActionType.RectangleArrayByLength, "4.5,1.5 7.5,1.5")]
        [InlineData(ActionType.RoundArray, "-1.5,1.5 -1.5,-1.5 1.5,-1.5 1.5,1.5")]
        public void Actions_ProduceTheirContours(ActionType type, string centres)
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            // The unit square from (1, 1) to (2, 2) is centred at (1.5, 1.5).
            var rect = profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 2, 2);
            uint P(string name, string formula) => profile.__AddUserParam(name, "", formula).Id;

            var action = profile.AddAction(type, new List<uint> { rect.Id });
            // Every action gets the same inputs: the origin, a point of the X axis, the Y axis and
            // the distances "3;2". Each type reads only what it needs, which the expected centres
            // bear out.
            action.Point1 = profile.GetOriginPoint().Id;
            action.Point2 = profile.GetXAxis().Point1;
            action.Entity1 = profile.GetYAxis().Id;
            action.Param = "3;2";
            bool isRect = type == ActionType.RectangleArrayByDelta || type == ActionType.RectangleArrayByLength;
            // The first parameter is the length 6 for ByLength, dx = 3 for ByDelta, angle 0 for
            // Copy and RoundArray, and 90° for the rotations and mirrors.
            action.UserParam1 = type == ActionType.RectangleArrayByLength ? P("l", "6") : isRect ? P("dx", "3") : type == ActionType.Copy || type == ActionType.RoundArray ? P("a", "0") : P("a", "90");
            action.UserParam2 = isRect ? P("dy", "4") : P("end", "360");
            // The count: for ByLength, 3 items over length 6 give a spacing of 3, so copies sit at
            // 4.5 and 7.5. With n = 4, RoundArray steps 90° about the origin, and its fourth copy
            // lands back on the source.
            action.UserParam3 = type == ActionType.RectangleArrayByLength ? P("n", "3") : isRect ? P("n", "2") : P("n", "4");
            action.UserParam4 = type == ActionType.RectangleArrayByLength ? P("rows", "1") : P("rows", "2");
            Assert.True(action.IsValid);

            // Skip(1) drops the source contour, which stays first. Copy adds the distances as it
            // goes: 1.5 + 3 = 4.5, then + 2 = 6.5.
            var produced = profile.GetSectionDefinition().Skip(1)
                .Select(c => $"{Math.Round(GeometryService.GetCx(c), 6)},{Math.Round(GeometryService.GetCy(c), 6)}");
            Assert.Equal(centres, string.Join(" ", produced));
        }

        [Theory]
        [InlineData(ActionType.Rotate, "-2,2.5")]
        [InlineData(ActionType.MirrorByTwoPoints, "2.5,-2")]
        public void Actions_RemovingTheSource_LeaveTheTransformedContourOnce(ActionType type, string centre)
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            // A 3×2 rectangle, area 6, centred at (2.5, 2).
            var rect = profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 4, 3);
            var action = profile.AddAction(type, new List<uint> { rect.Id });
            action.Point1 = profile.GetOriginPoint().Id;
            action.Point2 = profile.GetXAxis().Point1;
            action.UserParam1 = profile.__AddUserParam("a", "", "90").Id;
            // With IsAnyParam set, the section holds only the transformed contour: (2.5, 2)
            // rotated by 90° about the origin gives (−2, 2.5), and mirrored in the X axis gives
            // (2.5, −2).
            action.IsAnyParam = true;

            var contour = profile.GetSectionDefinition().Single();
            Assert.Equal(6, contour.GetA(), 6);
            Assert.Equal(centre, $"{Math.Round(GeometryService.GetCx(contour), 6)},{Math.Round(GeometryService.GetCy(contour), 6)}");
        }

        [Fact]
        public void RoundArray_CopiesKeepTheSourceOrientation()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            var rect = profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 3, 2);
            var action = profile.AddAction(ActionType.RoundArray, new List<uint> { rect.Id });
            action.Point1 = profile.GetOriginPoint().Id;
            action.UserParam1 = profile.__AddUserParam("a", "", "0").Id;
            action.UserParam2 = profile.__AddUserParam("end", "", "360").Id;
            // Six copies over 0 to 360° plus the source give the seven contours checked below.
            action.UserParam3 = profile.__AddUserParam("n", "", "6").Id;

            // The first vertex seen from the centre: the same for the source and its copies.
            (double, double) Offset(ISectionContour c) => (Math.Round(c.First().X - GeometryService.GetCx(c), 6), Math.Round(c.First().Y - GeometryService.GetCy(c), 6));
            var section = profile.GetSectionDefinition();
            Assert.Equal(7, section.Count);
            // Equal offsets mean the copies are moved around the centre without being turned.
            Assert.All(section, c => Assert.Equal(Offset(section[0]), Offset(c)));
        }

        [Fact]
        public void Copy_OfACircleContour_DropsEmptyDistances()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            // A circle of radius 0.5 centred at (1, 1).
            var circle = profile.AddCircleContour(2, "Circle1", profile.Materials[0].Id, false, 1, 1, 0.5);
            var copy = profile.AddAction(ActionType.Copy, new List<uint> { circle.Id });
            copy.UserParam1 = profile.__AddUserParam("a", "", "0").Id;
            // At angle 0, one distance of 3 puts the copy's centre at x = 1 + 3 = 4.
            copy.Param = "3";
            profile.CurrentSmothness = 16;

            var section = profile.GetSectionDefinition();
            Assert.Equal(2, section.Count);
            Assert.Equal(4, GeometryService.GetCx(section[1]), 6);

            // Empty items of the distance list are dropped, as the profile's parameter solver reads it.
            foreach (var param in new[] { "3;", "3; 2@" })
            {
                copy.Param = param;
                Assert.Equal(2, profile.GetSectionDefinition().Count);
            }
        }
    
        [Fact]
        public void Delete_RefusedWhileInUse()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            var segment = profile.__AddSegment(2, "1", 1, 1, 2, 1);
            // The constraint refers to the segment, which in turn holds its two points.
            var horizontal = profile.AddConstraint(ConstraintType.Horizontal, 0, 0, 0, segment.Id, 0);
            // The point is refused while the segment uses it, and the segment while the constraint
            // uses it.
            Assert.False(profile.DeleteEntity(segment.Point0));
            Assert.False(profile.DeleteEntity(segment.Id));
            Assert.True(profile.DeleteConstraint(horizontal.Id));
            // Deletion has to go from the top down: constraint, then segment, then point.
            Assert.True(profile.DeleteEntity(segment.Id));
            Assert.True(profile.DeleteEntity(segment.Point0));

            var rect = profile.AddOrthogonalRectangleContourByTwoPoints(3, "Rect1", profile.Materials[0].Id, false, 1, 1, 2, 2);
            var copy = profile.AddAction(ActionType.Copy, new List<uint> { rect.Id });
            // Refused while the copy action still refers to the contour.
            Assert.False(profile.DeleteContour(rect.Id));
            Assert.True(profile.DeleteAction(copy.Id));
            Assert.True(profile.DeleteContour(rect.Id));
            // The rectangle was the only contour, so the model has none left.
            Assert.Empty(profile.Model.Contours);

            var circle = profile.AddCircleContour(5, "Circle2", profile.Materials[0].Id, false, 8, 8, 1);
            // The circle's own entity and its group are both refused while the contour uses them,
            // so the section keeps its one contour.
            Assert.False(profile.DeleteEntity(circle.Entities[0]));
            Assert.False(profile.DeleteGroup(5));
            Assert.Single(profile.GetSectionDefinition());

            Assert.False(profile.DeleteGroup(1));
            profile.__AddSegment(4, "2", 5, 5, 6, 6);
            // Group 4 holds only a free segment, so the whole group can go.
            Assert.True(profile.DeleteGroup(4));
            Assert.DoesNotContain(profile.Entities, e => e.Group == 4);
        }

        [Fact]
        public void DeleteGroup_RefusedWhilePointsInUse()
        {
            var assembly = SecAssemblyWrTests.NewAssembly(out var profile);
            var segment = profile.__AddSegment(2, "1", 1, 1, 2, 1);
            var distance = profile.AddConstraint(ConstraintType.Pt_Pt_Distance, profile.__AddUserParam("d", "", "2").Id, segment.Point0, segment.Point1, 0, 0);

            // The group is refused because the distance constraint uses both of the segment's
            // points.
            Assert.False(profile.DeleteGroup(2));
            Assert.Contains(profile.Entities, e => e.Id == distance.PointA);
            Assert.Contains(profile.Entities, e => e.Id == distance.PointB);
            // The refused delete leaves the model whole, so the solver still returns Ok.
            Assert.Equal(SlvsResultType.Ok, assembly.SlvsCalculate(out _));
        }

        [Fact]
        public void Execute_RunsTextCommands_UnknownReported()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            // The command text is parsed into a call. AddPoint takes a group, a name, x, y and a
            // final flag, and returns the new entity.
            var point = (SecEntityWr)profile.Execute("AddPoint(5, \"p\", 1.5, 2.5, false)");
            Assert.Equal((1.5, 2.5), (profile.GetX(point.Id), profile.GetY(point.Id)));
            var other = (SecEntityWr)profile.Execute("AddPoint(5, \"q\", 3.5, 2.5, false)");
            var third = (SecEntityWr)profile.Execute("AddPoint(5, \"r\", 3.5, 4.5, false)");
            // The contour is built from a list of point ids in brackets, and one segment is made
            // per point.
            var contour = (SecContourWr)profile.Execute($"AddContour(\"c\", 1, false, [{point.Id},{other.Id},{third.Id}])");
            Assert.Equal(3, contour.Entities.Count);
            Assert.Equal("k", ((SecParamWr)profile.Execute("AddUserParam(\"k\", \"\", \"2\", false)")).Name);

            Assert.Throws<MissingMethodException>(() => profile.Execute("Unknown(1)"));
            // The unknown command still leaves undo/redo out of a batch.
            Assert.False(profile.UndoRedoIsInBatch);
            // The optional last argument left out.
            Assert.ThrowsAny<Exception>(() => profile.Execute("AddPoint(5, \"s\", 4.5, 4.5)"));
            // The batch is closed even when the command throws.
            Assert.False(profile.UndoRedoIsInBatch);
        }
    
        [Fact]
        public void GeometryProperties_IncludeTorsionThroughSectionSolver()
        {
            SecAssemblyWrTests.NewAssembly(out var profile);
            var steel = profile.__AddMaterial("Сталь", 2e5, 0.3, 240);
            // A circle of radius 1 at (2, 3): A = π, Ix = π/4, and the torsion constant is near
            // π/2.
            profile.AddCircleContour(2, "Circle1", steel.Id, false, 2, 3, 1);

            var properties = profile.GetGeometryProperties().Params.ToDictionary(p => p.Name, p => p.Value);
            Assert.Equal(Math.PI, properties["A"], 2);
            Assert.Equal((2, 3), (Math.Round(properties["Cx"], 6), Math.Round(properties["Cy"], 6)));
            Assert.Equal(Math.PI / 4, properties["Ix"], 2);
            Assert.InRange(properties["It"], 0.95 * Math.PI / 2, 1.05 * Math.PI / 2);
            // Working out the properties leaves the material's modulus as it was.
            Assert.Equal(2e5, steel.Elastic_modulus);

            // A thin L, legs 4 long and 1 thick: GetIt's coarse first mesh is refined until j settles (fine mesh: 2.197).
            SecAssemblyWrTests.NewAssembly(out var lProfile);
            var l = lProfile.AddContour("L", lProfile.Materials[0].Id, false, "1", 1, 1);
            foreach (var (x, y) in new[] { (5, 1), (5, 2), (2, 2), (2, 5), (1, 5) })
                lProfile.AddPointToContour(l.Id, $"{x}.{y}", x, y);
            Assert.InRange(lProfile.It, 0.98 * 2.197, 1.02 * 2.197);
        }
    }
}
