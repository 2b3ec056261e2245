/*
 * Drives SlvsSolver with small sketches built through the Slvs builder and checks results written
 * back into each definition's Params. SegmentSketch puts a workplane and fixed start point in
 * group 1 and a length-5 segment to a movable end point in group 2; PlaneSketch adds raw handles
 * with workplane 0. Each test calls GenerateSlvsDefinition before AddDefinition and Solve, then
 * reads GetResult, GetFaileds or GetNewData and the solved parameter values.
 */
using System.Linq;
using BIT.Core.Domain.Slvs;
using Xunit;

namespace BIT.Tests.Slvs
{
    public class SlvsSolverTests
    {
        /// <summary>
        /// Constraint type codes handed to AddConstraint; the tests use them only through these
        /// names.
        /// </summary>
        const int PtPtDistance = 100001, Horizontal = 100019, Vertical = 100020, PtOnCircle = 100022;

        /// <summary>
        /// A workplane and a fixed start point in group 1; in group 2 a segment to an end point
        /// (U, V) with a length, optionally horizontal and vertical.
        /// </summary>
        class SegmentSketch : SlvsBaseDefinition
        {
            /// <summary>
            /// Starting guesses for the end point; the solver may move them.
            /// </summary>
            public double EndU, EndV;
            public bool IsHorizontal, IsVertical;
            /// <summary>
            /// Handles of the end point's parameters, kept so Value can look up their solved
            /// results.
            /// </summary>
            public SlvsParam U, V;

            public override void GenerateSlvsDefinition(uint group)
            {
                var s = new BIT.Core.Domain.Slvs.Slvs(this);
                var wrkpl = new SlvsWorkplane(s, 1, new SlvsPoint3d(s, 1, 0, 0, 0), new SlvsNormal3d(s, 1, 1, 0, 0, 0, 1, 0));
                var start = new SlvsPoint2d(s, 1, wrkpl, 0, 0);
                U = new SlvsParam(s, 2, EndU);
                V = new SlvsParam(s, 2, EndV);
                var end = new SlvsPoint2d(s, 2, wrkpl, U, V);
                var segment = new SlvsSegment(s, 2, wrkpl, start, end);
                // Constraint 1 fixes the start-to-end distance at 5; with both Horizontal and
                // Vertical also set, no end point can satisfy all three.
                s.AddConstraint(1, 2, PtPtDistance, wrkpl, 5, start, end, null, null);
                if (IsHorizontal)
                    s.AddConstraint(2, 2, Horizontal, wrkpl, 0, null, null, segment, null);
                if (IsVertical)
                    s.AddConstraint(3, 2, Vertical, wrkpl, 0, null, null, segment, null);
                // The builder's collected params, entities and constraints are copied into the
                // definition so the solver sees them after AddDefinition.
                var res = s.GetData();
                Params = res.Params;
                Entities = res.Entities;
                Constraints = res.Constraints;
            }

            /// <summary>
            /// Single throws unless exactly one parameter has the handle.
            /// </summary>
            public double Value(SlvsParam p) => Params.Single(x => x.h == p.H).val;
        }

        /// <summary>
        /// Handles as a profile gives them: workplane 0 and circle normal 0 stand for the XY plane.
        /// </summary>
        class PlaneSketch : SlvsBaseDefinition
        {
            public override void GenerateSlvsDefinition(uint group)
            {
                var s = new BIT.Core.Domain.Slvs.Slvs(this);
                // Params 1 and 2 start point 1 at the origin, params 3 and 4 start point 2 at (4,
                // 1), and param 5 holds the value 5 that distance 4 uses.
                s.AddParam(1, 1, 0); s.AddParam(2, 1, 0); s.AddParam(3, 2, 4); s.AddParam(4, 2, 1); s.AddParam(5, 1, 5);
                s.AddPoint2d(1, 1, 0, 1, 2);
                s.AddPoint2d(2, 2, 0, 3, 4);
                s.AddLineSegment(3, 2, 0, 1, 2);
                s.AddDistance(4, 2, 0, 5);
                s.AddCircle(5, 2, 0, 1, 0, 4);
                // Point 2 must lie on the circle and segment 3 must be horizontal, so from (4, 1)
                // it settles at (5, 0).
                s.AddConstraint(1, 2, PtOnCircle, 0, 0, 2, 0, 5, 0);
                s.AddConstraint(2, 2, Horizontal, 0, 0, 0, 0, 3, 0);
                s.GetData();
            }
        }

        [Fact]
        public void Solve_SketchWithWorkplaneZero_IsSolvedInPlaneXY()
        {
            var sketch = new PlaneSketch();
            sketch.GenerateSlvsDefinition(1);
            var solver = new SlvsSolver();
            solver.AddDefinition(sketch);
            solver.Solve(null);

            Assert.Equal(SlvsResultType.Ok, solver.GetResult());
            // The third and fourth params are point 2's coordinates, expected at (5, 0).
            Assert.Equal(5, sketch.Params[2].val, 6);
            Assert.Equal(0, sketch.Params[3].val, 6);
            // Solving adds no parameters: the count stays at the five given.
            Assert.Equal(5, sketch.Params.Count);
        }

        static (SlvsSolver, SegmentSketch) Solve(SegmentSketch sketch, bool drag = false)
        {
            sketch.GenerateSlvsDefinition(1);
            var solver = new SlvsSolver();
            solver.AddDefinition(sketch);
            // Dragging passes the sketch and U's handle so the solver tries to keep U near its
            // start; otherwise null and 0 mean nothing is dragged.
            solver.Solve(drag ? sketch : null, drag ? sketch.U.H : 0);
            return (solver, sketch);
        }

        [Fact]
        public void Solve_HorizontalSegmentWithLength_PutsEndPointAndReturnsItThroughGetNewData()
        {
            // From (4, 1), a horizontal segment of length 5 settles at (5, 0), the root nearer the
            // start.
            var (solver, sketch) = Solve(new SegmentSketch { EndU = 4, EndV = 1, IsHorizontal = true });

            Assert.Equal(SlvsResultType.OK, solver.GetResult());
            // GetNewData hands back the same definition object that was added.
            Assert.Same(sketch, solver.GetNewData().Single());
            Assert.Equal(5, sketch.Value(sketch.U), 6);
            Assert.Equal(0, sketch.Value(sketch.V), 6);
        }

        [Fact]
        public void Solve_InconsistentSketch_ReportsResultAndFailedConstraintsAndKeepsValues()
        {
            var (solver, sketch) = Solve(new SegmentSketch { EndU = 4, EndV = 1, IsHorizontal = true, IsVertical = true });

            Assert.NotEqual(SlvsResultType.Ok, solver.GetResult());
            Assert.NotEmpty(solver.GetFaileds());
            // Every failed handle must be one of the three constraints the sketch added.
            Assert.Subset(new[] { 1u, 2u, 3u }.ToHashSet(), solver.GetFaileds().ToHashSet());
            // A failed solve leaves the starting guesses untouched, so exact equality holds.
            Assert.Equal(4, sketch.Value(sketch.U));
            Assert.Equal(1, sketch.Value(sketch.V));
        }

        [Fact]
        public void Solve_DraggedParameter_StaysAsNearAsTheConstraintsAllow()
        {
            // From (3, 5), length 5 with U held near 3 gives V = 4, since 3² + 4² = 25.
            var (solver, sketch) = Solve(new SegmentSketch { EndU = 3, EndV = 5 }, drag: true);

            Assert.Equal(SlvsResultType.Ok, solver.GetResult());
            Assert.Equal(3, sketch.Value(sketch.U), 1);
            Assert.Equal(4, sketch.Value(sketch.V), 1);
        }
    }
}
