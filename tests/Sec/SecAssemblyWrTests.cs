/*
 * Drives the section editor's wrapper objects the way the front end does: it creates profiles,
 * adds geometric constraints and solves them, edits parameter formulas, and steps through undo and
 * redo. It also saves and reloads models through the JSON file service and the XML saver. The undo
 * history is shared, so tests run one at a time. NewAssembly builds a profile with tracking off
 * and then resets the history, so each test's first undo reaches its own edits.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BIT.Sec.App;
using BIT.Sec.Domain;
using BIT.Core.Domain.Sections;
using BIT.Core.Domain.Slvs;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using Xunit;

// The undo history is one shared instance, so tests must not record into it at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BIT.Tests.Sec
{
    public class SecAssemblyWrTests
    {
        /// <summary>
        /// A new assembly as the front end makes it: one profile with a material, history reset.
        /// </summary>
        internal static SecAssemblyWr NewAssembly(out SecProfileWr profile)
        {
            // Tracking is off while the profile and material are added, and the history is reset
            // afterwards. This keeps the setup out of the undo steps.
            var assembly = new SecAssemblyWr(new SecAssembly());
            assembly.UndoRedoTrackingEnabled = false;
            profile = new SecProfileWr(1, 1, "Профиль 1");
            profile.__AddMaterial(name: "Материал", E: 1.0, nu: 0.2, Ry: 1.0);
            assembly.Profiles.Add(profile);
            assembly.ResetUndoRedo();
            assembly.UndoRedoTrackingEnabled = true;
            return assembly;
        }

        [Fact]
        public void NewProfile_HasCoordinateFrameThatSolves()
        {
            var assembly = NewAssembly(out var profile);
            // A new profile has six built-in entities: the origin, both axes, their end points and
            // the "%" entity.
            Assert.Equal(new[] { "x0y", "x", "y", "X", "Y", "%" }, profile.Entities.Select(e => e.Name));
            Assert.Equal(4, profile.Constraints.Constraints.Count(c => c.IsSystem));
            Assert.Equal(1.0, profile.UserParams.Params.Single(p => p.Name == "AxesLength").Value);

            // The X axis end point is moved to (3, 0.5). Solving puts it back at (1, 0), because
            // AxesLength is 1 and the system constraints hold it.
            var pointX = profile.GetEntity(profile.GetXAxis().Point1);
            profile.SetSlvsParamValue(pointX.X, 3);
            profile.SetSlvsParamValue(pointX.Y, 0.5);
            Assert.Equal(SlvsResultType.Ok, assembly.SlvsCalculate(out _));
            Assert.Equal(1.0, profile.GetX(pointX.Id), 6);
            Assert.Equal(0.0, profile.GetY(pointX.Id), 6);
            Assert.Equal(0.0, profile.GetX(profile.GetYAxis().Point1), 6);
        }
    
        /// <summary>
        /// Rounded to six digits, so tuple equality works on solved coordinates.
        /// </summary>
        private static (double, double) XY(SecProfileWr p, uint point) => (Math.Round(p.GetX(point), 6), Math.Round(p.GetY(point), 6));

        [Fact]
        public void Constraints_SolveWithDraggingAndReportAFailure()
        {
            var assembly = NewAssembly(out var profile);
            var d = profile.__AddUserParam("d", "", "2");
            var a = profile.__AddSegment(2, "1", 1, 1, 2.5, 1.3);
            profile.AddConstraint(ConstraintType.Fixed, 0, a.Point0, 0, 0, 0);
            profile.AddConstraint(ConstraintType.Horizontal, 0, 0, 0, a.Id, 0);
            // The fixed start (1, 1), the horizontal line and distance d = 2 put the end at (3,
            // 1).
            var distance = profile.AddConstraint(ConstraintType.Pt_Pt_Distance, d.Id, a.Point0, a.Point1, 0, 0);
            // A point-to-point distance keeps the shared "%" entity as its Other entity.
            Assert.Equal("%", profile.GetEntity(distance.Other).Name);

            var b = profile.__AddSegment(3, "2", 1.2, 1.1, 1.3, 2);
            profile.AddConstraint(ConstraintType.Points_Coincident, 0, b.Point0, a.Point0, 0, 0);
            profile.AddConstraint(ConstraintType.Perpendicular, 0, 0, 0, a.Id, b.Id);
            var h = profile.__AddUserParam("h", "", "3");
            // The Y-projection distance is attached to the Y axis. With h = 3, b becomes vertical
            // from (1, 1) to (1, 4).
            Assert.Equal(profile.GetYAxis().Id, profile.AddConstraint(ConstraintType.YProj_Pt_Distance, h.Id, b.Point1, b.Point0, 0, 0).EntityA);

            var circle = profile.AddCircleContour(4, "Circle1", profile.Materials[0].Id, false, 6, 6, 1);
            var diameter = profile.__AddUserParam("D", "", "3");
            profile.AddConstraint(ConstraintType.Diameter, diameter.Id, 0, 0, circle.Entities[0], 0);

            Assert.Equal(SlvsResultType.Ok, assembly.SlvsCalculate(out _));
            Assert.Equal((3, 1), XY(profile, a.Point1));
            Assert.Equal((1, 1), XY(profile, b.Point0));
            Assert.Equal((1, 4), XY(profile, b.Point1));
            var radius = profile.GetEntity(profile.GetEntity(circle.Entities[0]).Radius);
            // Diameter D = 3 gives radius 1.5.
            Assert.Equal(1.5, profile.GetSlvsParamValue(radius.Param0), 6);

            // The end of a is dragged to the left of its fixed start.
            var end = profile.GetEntity(a.Point1);
            profile.SetSlvsParamValue(end.X, -0.5);
            // end.X and end.Y are passed as the dragged parameters. The solution keeps the end on
            // the dragged side, at (−1, 1), still 2 from the start.
            Assert.Equal(SlvsResultType.Ok, assembly.SlvsCalculate(out _, end.X, end.Y, 0, 0, profile.Id));
            Assert.Equal((-1, 1), XY(profile, a.Point1));

            // An X-projection of 3 conflicts with the distance of 2 along the same horizontal
            // line.
            var conflicting = profile.AddConstraint(ConstraintType.XProj_Pt_Distance, h.Id, a.Point0, a.Point1, 0, 0);
            Assert.NotEqual(SlvsResultType.Ok, assembly.SlvsCalculate(out var message));
            Assert.False(string.IsNullOrEmpty(message));
            // A failed solve leaves the last solved coordinates in place.
            Assert.Equal((-1, 1), XY(profile, a.Point1));
            Assert.True(profile.DeleteConstraint(conflicting.Id));
            Assert.Equal(SlvsResultType.Ok, assembly.SlvsCalculate(out _));
        }
    
        [Fact]
        public void Parameters_FormulaChangeRecalculatesAndResolves_DeleteInUseRefused()
        {
            // The assembly-level parameter L starts at 2, and this profile has no material.
            var assembly = new SecAssemblyWr(new SecAssembly { Params = new SecParamContainer { Params = { new SecParam { Id = 1, Name = "L", Formula = "2" } } } });
            var profile = new SecProfileWr(1, 1, "Профиль 1");
            assembly.Profiles.Add(profile);
            int solved = 0;
            assembly.SlvsRecalculated += (s, e) => solved++;

            var k = profile.__AddUserParam("k", "", "2");
            var axes = profile.UserParams.Params.Single(p => p.Name == "AxesLength");
            // AxesLength = k · 1.5 = 3, and the X axis end follows it. Changing k to 3 then gives
            // 4.5, so changing one formula recalculates the parameters that depend on it and
            // solves again.
            axes.Formula = "k*1.5";
            Assert.Equal(3, axes.Value);
            Assert.Equal(3, profile.GetX(profile.GetXAxis().Point1), 6);
            k.Formula = "3";
            Assert.Equal(4.5, profile.GetX(profile.GetXAxis().Point1), 6);

            // AxesLength cannot be deleted; an unused parameter can.
            Assert.False(profile.DeleteParam(axes.Id));
            Assert.True(profile.DeleteParam(profile.__AddUserParam("free", "", "1").Id));
            Assert.Equal(new[] { "AxesLength", "k" }, profile.UserParams.Params.Select(p => p.Name));

            solved = 0;
            // L refers to L0 before L0 exists. Adding L0 = 5 recalculates L to 10 and raises
            // SlvsRecalculated.
            assembly.Params.Params.Single().Formula = "L0*2";
            assembly.Params.Params.Add(new SecParamWr(2, 1, "L0", "", "5"));
            Assert.Equal(10, assembly.Params.Params[0].Value);
            Assert.True(solved > 0);
        }
    
        [Fact]
        public void UndoRedo_OfEditsAndOfABatchedCommand()
        {
            var assembly = NewAssembly(out var profile);
            int entities = profile.Entities.Count;
            var rect = profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 3, 2);
            rect.IsHole = true;
            // The point snaps to a corner of the rectangle: nothing to undo.
            Assert.Equal(rect.Points[0], profile.__AddPoint(3, "p", 1, 1).Id);
            rect.Name = "R";

            // The three undos reverse the rename, the hole flag and the rectangle, in that order.
            assembly.Undo();
            Assert.Equal("Rect1", rect.Name);
            assembly.Undo();
            Assert.False(rect.IsHole);
            assembly.Undo();
            Assert.Empty(profile.Contours);
            Assert.Empty(profile.Model.Contours);
            Assert.Equal(entities, profile.Entities.Count);
            // Only the four system constraints remain after the rectangle is undone.
            Assert.Equal(4, profile.Constraints.Constraints.Count);

            assembly.Redo();
            assembly.Redo();
            assembly.Redo();
            Assert.Equal("R", profile.Contours.Single().Name);
            Assert.True(profile.Contours.Single().IsHole);
            // Four system constraints plus the four added with the rectangle.
            Assert.Equal(8, profile.Constraints.Constraints.Count);
            // A hole of 2 × 1 counts as negative area.
            Assert.Equal(-2, profile.GetSectionDefinition().Single().GetA(), 6);
        }

        [Fact]
        public void UndoRedo_RefusedContourEditsCloseTheirBatch()
        {
            var assembly = NewAssembly(out var profile);
            var rect = profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 3, 2);
            int entities = profile.Entities.Count;
            // An unknown contour id and an unknown material id are refused. The rectangle keeps
            // its name and no batch stays open.
            Assert.False(profile.ModifyContour(999, "x", profile.Materials[0].Id, false));
            Assert.False(profile.AddPointsToContour(999, new uint[0]));
            Assert.False(profile.ModifyContour(rect.Id, "x", 999, false));
            Assert.Equal("Rect1", rect.Name);
            Assert.False(profile.UndoRedoIsInBatch);

            profile.__AddPoint(3, "p", 7, 7);
            assembly.Undo();
            Assert.Equal(entities, profile.Entities.Count);
            // The refused edits left no step: the next undo removes the rectangle.
            assembly.Undo();
            Assert.Empty(profile.Contours);
        }

        [Fact]
        public void UndoRedo_DragIsOneStep()
        {
            var assembly = NewAssembly(out var profile);
            var a = profile.__AddSegment(2, "1", 1, 1, 3, 1);
            profile.AddConstraint(ConstraintType.Horizontal, 0, 0, 0, a.Id, 0);
            var end = profile.GetEntity(a.Point1);
            // Moves of the pointer, then the release, as the front end drags a point; then a second drag.
            foreach (var xs in new[] { new[] { 4.0, 5.0 }, new[] { 6.0 } })
            {
                foreach (var x in xs)
                {
                    profile.SetSlvsParamValue(end.X, x);
                    profile.SetSlvsParamValue(end.Y, 2);
                    Assert.Equal(SlvsResultType.Ok, assembly.SlvsCalculate(out _, end.X, end.Y, 0, 0, profile.Id));
                }
                // Ends the current drag, so its replacements form a single step.
                assembly.UndoRedoEndReplacements();
                Assert.Equal(SlvsResultType.Ok, assembly.SlvsCalculate(out _));
            }
            Assert.Equal(6, profile.GetX(a.Point1), 6);

            assembly.Undo();
            // The first undo returns to where the first drag ended, at x = 5; the second returns
            // to the start position.
            Assert.Equal(5, profile.GetX(a.Point1), 6);
            assembly.Undo();
            Assert.Equal((1, 1), XY(profile, a.Point0));
            Assert.Equal((3, 1), XY(profile, a.Point1));
            // Four system constraints plus the horizontal one.
            Assert.Equal(5, profile.Constraints.Constraints.Count);
            assembly.Redo();
            Assert.Equal(5, profile.GetX(a.Point1), 6);
        }

        [Fact]
        public void UndoRedo_ParameterEditIsOneStep()
        {
            var assembly = NewAssembly(out var profile);
            var k = profile.__AddUserParam("k", "", "2");
            var axes = profile.UserParams.Params.Single(p => p.Name == "AxesLength");
            axes.Formula = "k";
            k.Formula = "3";
            Assert.Equal(3, profile.GetX(profile.GetXAxis().Point1), 6);

            assembly.Undo();
            // Setting k to 3 and the recalculation of AxesLength form one step, so one undo
            // restores both.
            Assert.Equal(("2", 2.0, 2.0), (k.Formula, k.Value, axes.Value));
            Assert.Equal(2, profile.GetX(profile.GetXAxis().Point1), 6);
            assembly.Undo();
            Assert.Equal(("1.0", 1.0), (axes.Formula, axes.Value));
        }

        [Fact]
        public async Task SaveAndOpen_RestoresTheAssembly()
        {
            var assembly = NewAssembly(out var profile);
            profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 3, 2);
            // The new rectangle marks the assembly as changed.
            Assert.True(assembly.IsChanged);
            var service = new SecFileDataService(Path.GetTempFileName());
            await service.WriteModelData(assembly.Model);
            // Accepting changes with tracking off and then resetting the history leaves nothing to
            // undo and clears IsChanged.
            assembly.UndoRedoTrackingEnabled = false;
            assembly.AcceptChanges();
            assembly.ResetUndoRedo();
            assembly.UndoRedoTrackingEnabled = true;
            Assert.False(assembly.IsChanged);

            // NewSecData gives an assembly with no profiles; SetModel then loads the saved model
            // into it.
            var opened = new SecAssemblyWr(new NewSecData().ReadModel());
            Assert.Empty(opened.Profiles);
            opened.SetModel(service.ReadModel());
            // The 2 × 1 rectangle gives area 2.
            Assert.Equal(2, opened.Profiles.Single().GetSectionDefinition().GetA(), 6);
            Assert.Equal(SlvsResultType.Ok, opened.SlvsCalculate(out _));

            var xml = Path.GetTempFileName();
            // The same model also round-trips through the XML saver.
            SecSaver.SaveToXml(assembly.Model, xml);
            Assert.Equal(2, new SecAssemblyWr(SecSaver.LoadFromXml(xml)).Profiles.Single().GetSectionDefinition().GetA(), 6);
        }

        [Fact]
        public async Task SaveAndOpen_DisplayFlagsSavedFalseComeBackFalse()
        {
            var assembly = NewAssembly(out var profile);
            assembly.IsConstraintsShow = assembly.IsAuxiliaryShow = false;
            profile.IsConstraintsShow = profile.IsAuxiliaryShow = profile.IsAutoConstraints = false;
            var service = new SecFileDataService(Path.GetTempFileName());
            await service.WriteModelData(assembly.Model);

            var opened = new SecAssemblyWr(service.ReadModel());
            var loaded = opened.Profiles.Single();
            // False values of all five display flags survive writing and reading.
            Assert.Equal(new[] { false, false, false, false, false },
                new[] { opened.IsConstraintsShow, opened.IsAuxiliaryShow, loaded.IsConstraintsShow, loaded.IsAuxiliaryShow, loaded.IsAutoConstraints });
        }

        [Fact]
        public async Task SaveAndOpen_LoadedPointsAndContoursKeepTheirHandlers()
        {
            var assembly = NewAssembly(out var profile);
            profile.AddOrthogonalRectangleContourByTwoPoints(2, "Rect1", profile.Materials[0].Id, false, 1, 1, 3, 2);
            var service = new SecFileDataService(Path.GetTempFileName());
            await service.WriteModelData(assembly.Model);
            var opened = new SecAssemblyWr(new NewSecData().ReadModel());
            opened.SetModel(service.ReadModel());
            var loaded = opened.Profiles.Single();
            var rect = loaded.Contours.Single();

            // A new contour clicked through a loaded corner takes that corner into its group.
            var contour = loaded.AddContour("Contour2", loaded.Materials[0].Id, false, "1", 6, 6);
            // The clicked point uses the coordinates of a loaded corner, so the corner joins the
            // new contour's group, and so do its X parameter.
            loaded.AddPointToContour(contour.Id, "2", loaded.GetX(rect.Points[1]), loaded.GetY(rect.Points[1]));
            var corner = loaded.GetEntity(rect.Points[1]);
            Assert.Equal(contour.Group, corner.Group);
            Assert.Equal(corner.Group, loaded.GetSlvsParamGroup(corner.X));

            // A point added to the loaded rectangle gets its segments.
            loaded.AddPointToContour(rect.Id, "5", 2, 0);
            // The rectangle had four segments; the new point adds one more.
            Assert.Equal(5, rect.Entities.Count);
        }

        [Fact]
        public void Open_AFileThatIsNoModel_ThrowsTheJsonError()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "not a model");
            // A file that is not JSON makes ReadModel throw the JsonException from the JSON
            // reader.
            Assert.Throws<System.Text.Json.JsonException>(() => new SecFileDataService(file).ReadModel());
        }
    }
}
