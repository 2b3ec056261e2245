/*
 * Solves small beam models with FemCalculator and compares the displacements, end forces and
 * reactions with textbook formulas. It also covers a model with no supports, a solve stopped
 * through the static progress callback, a prescribed support settlement, and influence surfaces.
 * The surfaces use a two-girder grid and are computed both statically and kinematically, which
 * must give the same values. Each calculation builds a fresh definition from the builder. The
 * tests rely on the static FemOptions, which the helpers reset or set before each run.
 */
using System;
using System.Linq;
using BIT.Core.Domain.Fem;
using Xunit;

namespace BIT.Tests.Fem
{
    [Collection("Fem")]
    public class FemCalculatorTests
    {
        /// <summary>
        /// Iy = 0.3 · 0.216 / 12 = 0.0054, the bending inertia of the rectangle used in the hand
        /// formulas.
        /// </summary>
        private const double H = 0.6, W = 0.3, Iy = W * H * H * H / 12;

        /// <summary>
        /// Build is called on every call, so loads or options changed since the last run are picked
        /// up.
        /// </summary>
        private static FemCalculator Calculate(FemBuilder b)
        {
            var calc = new FemCalculator(b.Build());
            calc.Calculate();
            return calc;
        }

        [Fact]
        public void Calculate_CantileverAndSimpleBeamMatchHandFormulas()
        {
            FemTestModel.Defaults();
            // Cantilever L = 4 with tip load P = 1000 down: w = PL³/3EI, root moment PL.
            var b = new FemBuilder();
            var s = b.GetFemSection(FemTestModel.Rect(W, H));
            var root = b.AddNode(0, 0, 0, FemTestModel.Fixed);
            var tip = b.AddNode(4, 0, 0);
            var beam = b.AddBeam(root, tip, s);
            b.AddForce(tip, FemDirectionType.Z, -1000);
            var calc = Calculate(b);
            Assert.True(calc.IsCalculated());
            // L³ = 64 for L = 4. Index 2 of the displacement vector is the Z translation.
            Assert.Equal(-1000 * 64 / (3 * FemTestModel.E * Iy), calc.GetNodeDisplacements(tip)[2], 12);
            // Position 0 is the fixed root and position 1 the free tip; the last argument is the
            // load case.
            Assert.Equal(4000, calc.GetBeamStrength(beam, 0, 1)[(int)FemStrengthType.My], 6);
            Assert.Equal(0, calc.GetBeamStrength(beam, 1, 1)[(int)FemStrengthType.My], 6);
            // Without a load case the result equals case 1, the only case with a load.
            Assert.Equal(4000, calc.GetBeamStrength(beam, 0)[(int)FemStrengthType.My], 6);
            Assert.Equal(1000, calc.GetNodeReactions((FemNode)root)[(int)FemReactionType.RZ], 6);

            // Simple beam L = 8 in 8 pieces under q = 10: reactions qL/2, mid deflection 5qL⁴/384EI,
            // mid moment qL²/8 (end forces leave out the load on the piece, at most qa²/12 = 0.83).
            b = new FemBuilder();
            s = b.GetFemSection(FemTestModel.Rect(W, H));
            // Nine nodes 1 m apart. The left end also holds X and torsion about X, so the beam
            // cannot slide or spin.
            var nodes = Enumerable.Range(0, 9).Select(i => b.AddNode(i, 0, 0)).ToList();
            nodes[0].Support = new FemSupport { FemDirectionType.X, FemDirectionType.Y, FemDirectionType.Z, FemDirectionType.XAxis };
            nodes[8].Support = new FemSupport { FemDirectionType.Y, FemDirectionType.Z };
            var beams = Enumerable.Range(0, 8).Select(i => b.AddBeam(nodes[i], nodes[i + 1], s)).ToList();
            beams.ForEach(bm => b.AddLoad(bm, FemDirectionType.Z, 10, 10));
            calc = Calculate(b);
            // qL/2 = 10 · 8 / 2 = 40 at each support.
            Assert.Equal(40, calc.GetNodeReactions((FemNode)nodes[0])[(int)FemReactionType.RZ], 6);
            Assert.Equal(40, calc.GetNodeReactions((FemNode)nodes[8])[(int)FemReactionType.RZ], 6);
            // L⁴ = 4096 for L = 8. Node 4 is at mid-span.
            Assert.Equal(-5 * 10 * 4096 / (384 * FemTestModel.E * Iy), calc.GetNodeDisplacements(nodes[4])[2], 12);
            // beams[3] ends at x = 4, where qL²/8 = 10 · 64 / 8 = 80. The tolerance covers 10 · 1²
            // / 12 ≈ 0.83 for one 1 m piece.
            Assert.Equal(-80, calc.GetBeamStrength(beams[3], 1, 1)[(int)FemStrengthType.My], 0.84);
        }

        [Fact]
        public void Calculate_ReleasedEndCarriesNoMoment()
        {
            // Fixed at both ends, My released at the right end: a propped cantilever, L = 4, P = 16
            // at mid: root moment 3PL/16 = 12, right reaction 5P/16 = 5.
            FemTestModel.Defaults();
            var b = new FemBuilder();
            var s = b.GetFemSection(FemTestModel.Rect(W, H));
            var a = b.AddNode(0, 0, 0, FemTestModel.Fixed);
            var c = b.AddNode(2, 0, 0);
            var e = b.AddNode(4, 0, 0, FemTestModel.Fixed);
            var left = b.AddBeam(a, c, s);
            var right = b.AddBeam(c, e, s, 0, FemHinge.WithoutHinge, FemHinge.LocalYOnly);
            b.AddForce(c, FemDirectionType.Z, -16);
            var calc = Calculate(b);
            // Position 1 of right is node e, where the end hinge releases My.
            Assert.Equal(0, calc.GetBeamStrength(right, 1, 1)[(int)FemStrengthType.My], 9);
            Assert.Equal(12, calc.GetBeamStrength(left, 0, 1)[(int)FemStrengthType.My], 9);
            Assert.Equal(5, calc.GetNodeReactions((FemNode)e)[(int)FemReactionType.RZ], 9);
        }

        [Fact]
        public void Calculate_SingularModelOrStoppedSolveIsNotCalculated()
        {
            FemTestModel.Defaults();
            var b = new FemBuilder();
            var s = b.GetFemSection(FemTestModel.Rect(W, H));
            var n1 = b.AddNode(0, 0, 0);
            var n2 = b.AddNode(4, 0, 0);
            b.AddBeam(n1, n2, s);
            b.AddForce(n2, FemDirectionType.Z, -1);
            var calc = Calculate(b);
            // No node is supported, so the model cannot be solved and the calculator reports that
            // it was not calculated.
            Assert.False(calc.IsCalculated());
            Assert.Equal("Расчет не выполнен", FemTracing.GetInstance().Messages.Last()[FemMessageContent.Content]);
            // Reading results of a model that was not calculated throws.
            Assert.Throws<Exception>(() => calc.GetNodeDisplacements(n2, 1));

            n1.Support = FemTestModel.Fixed;
            int thread = Environment.CurrentManagedThreadId, calls = 0;
            // On the test thread the handler returns true on its first call and false on its
            // second, which stops the solve; calls on other threads always return true. calls = 2
            // then shows the solve made no further callback on this thread after being told to
            // stop.
            FemCalculator.solveStepPercentEvent = percent => Environment.CurrentManagedThreadId != thread || ++calls < 2;
            try
            {
                Assert.False(Calculate(b).IsCalculated());
                Assert.Equal(2, calls);
            }
            finally
            {
                // The callback is static, so it is cleared even when an assert fails, and later
                // solves are not stopped.
                FemCalculator.solveStepPercentEvent = null;
            }
            Assert.True(Calculate(b).IsCalculated());
        }

        [Fact]
        public void Calculate_SettlementOfSupportBendsTheBeam()
        {
            // Cantilever L = 4 with a propped tip, the prop settling 10 mm and nothing else: tip
            // reaction 3EIδ/L³ downward, root reaction the same upward.
            FemTestModel.Defaults();
            var b = new FemBuilder();
            var s = b.GetFemSection(FemTestModel.Rect(W, H));
            var root = b.AddNode(0, 0, 0, FemTestModel.Fixed);
            var tip = b.AddNode(4, 0, 0, new FemSupport { FemDirectionType.Z });
            b.AddBeam(root, tip, s);
            b.AddMovement(tip, FemDirectionType.Z, -0.01);
            var calc = Calculate(b);
            Assert.True(calc.IsCalculated());
            // The settled support moves by exactly the prescribed −0.01.
            Assert.Equal(-0.01, calc.GetNodeDisplacements(tip, 1)[2], 12);
            // 3 · E · Iy · δ / L³ with δ = 0.01 and L³ = 64.
            double r = 3 * FemTestModel.E * Iy * 0.01 / 64;
            Assert.Equal(-r, calc.GetNodeReactions((FemNode)tip, 1)[(int)FemReactionType.RZ], 6);
            Assert.Equal(r, calc.GetNodeReactions((FemNode)root, 1)[(int)FemReactionType.RZ], 6);
        }

        /// <summary>
        /// Two girders along Y (x = 0 and 2, L = 8, simply supported, 0.4 wide) joined by cross beams
        /// every 2 m, a driveway node on every node; mid[k] is girder k's beam ending at mid-span.
        /// </summary>
        private static FemBuilder Grid(out IFemBeam[] mid)
        {
            // Flat case: only Z, XAxis and YAxis are active, enough for a grid loaded out of
            // plane.
            FemTestModel.Defaults(FemFreedom.XYFlatCase);
            var b = new FemBuilder();
            var girder = b.GetFemSection(FemTestModel.Rect(0.4, 0.8));
            var cross = b.AddSection(FemTestModel.E, 0.2, 0.06, 1e-4, 5e-4, 5e-4);
            mid = new IFemBeam[2];
            // Girders at x = 0 and 2 in four 2 m beams each. The first node is supported in Z at y
            // = 0 and the last at y = 8. The beam with y = 2 ends at y = 4, mid-span.
            for (int x = 0; x <= 2; x += 2)
                for (int y = 0; y < 8; y += 2)
                {
                    var bm = b.AddBeam(b.AddNode(x, y, 0, y == 0 ? new FemSupport { FemDirectionType.Z } : null), b.AddNode(x, y + 2, 0, y == 6 ? new FemSupport { FemDirectionType.Z } : null), girder);
                    if (y == 2)
                        mid[x / 2] = bm;
                }
            // Five cross beams, at y = 0, 2, 4, 6 and 8.
            for (int y = 0; y <= 8; y += 2)
                b.AddBeam(b.AddNode(0, y, 0), b.AddNode(2, y, 0), cross);
            // Build is called here only to read the nodes made so far; each gets a driveway node.
            foreach (var node in b.Build().Nodes)
                b.AddDriveWayNode(node);
            return b;
        }

        /// <summary>
        /// Sets the surface method, then runs a new calculation. order picks which surface order of
        /// the definition is read.
        /// </summary>
        private static FemPoint[] Surface(FemBuilder b, FemInfluenceSurfaceCalculateType method, int order = 0)
        {
            FemOptions.SurfaceCalculateMethod = method;
            var calc = Calculate(b);
            return calc.GetSurface(b.Build().SurfaceOrders.ElementAt(order));
        }

        private static void AssertSameSurface(FemPoint[] expected, FemPoint[] actual)
        {
            // Only Z is compared, point by point in order; Zip stops at the shorter array.
            foreach (var (e, a) in expected.Zip(actual))
                Assert.Equal(e.Z, a.Z, 6);
        }

        [Fact]
        public void GetSurface_StaticReadsDriveWayCasesBesideOrdinaryLoad()
        {
            var b = Grid(out var mid);
            b.AddForce(mid[0].Node2, FemDirectionType.Z, -50);
            b.AddSurfaceOrderStrength(new[] { mid[0] }, 1, FemStrengthType.My);
            var calc = Calculate(b);
            var definition = b.Build();
            var surface = calc.GetSurface(definition.SurfaceOrders.Single());
            // Surface points follow the driveway order. Each Z equals the driveway My at the end
            // of mid[0] for a load at that node, divided by the 0.4 section width. The ordinary
            // force does not change it.
            foreach (var (p, node) in surface.Zip(definition.DriveWay.Select(d => d.Node)))
                Assert.Equal(calc.GetDriveWayBeamStrength(mid[0], 1, node)[(int)FemStrengthType.My] / 0.4, p.Z, 9);
        }

        [Fact]
        public void GetSurface_StaticAndKinematicAgreeOnGrid()
        {
            // Mid-span moment averaged over both girders. Unit loads at both mid nodes give each
            // girder PL/4 = 2, per section width 0.4.
            var b = Grid(out var mid);
            b.AddSurfaceOrderStrength(mid, 1, FemStrengthType.My);
            var surface = Surface(b, FemInfluenceSurfaceCalculateType.Static);
            // Only the two mid-span nodes have y = 4.
            Assert.Equal(-2 / 0.4, surface.Where(p => p.Y == 4).Sum(p => p.Z), 6);
            AssertSameSurface(surface, Surface(b, FemInfluenceSurfaceCalculateType.Kinematic));
        }

        [Fact]
        public void GetSurface_KinematicCasesFollowOrdinaryLoadCases()
        {
            // An ordinary load in LC1 and two orders, the first with two beams.
            var b = Grid(out var mid);
            b.AddForce(mid[0].Node2, FemDirectionType.Z, -50);
            b.AddSurfaceOrderStrength(mid, 1, FemStrengthType.My);
            b.AddSurfaceOrderStrength(new[] { mid[1] }, 1, FemStrengthType.My);
            // Order index 1 is the one with the single beam mid[1].
            var expected = Surface(b, FemInfluenceSurfaceCalculateType.Static, 1);
            double dz = Calculate(b).GetNodeDisplacements(mid[0].Node2, 1)[2];
            AssertSameSurface(expected, Surface(b, FemInfluenceSurfaceCalculateType.Kinematic, 1));
            // Running the kinematic method leaves the ordinary load case 1 results unchanged.
            Assert.Equal(dz, Calculate(b).GetNodeDisplacements(mid[0].Node2, 1)[2], 12);
        }

        [Fact]
        public void GetSurface_KinematicSignFollowsStrengthType()
        {
            // Simple beam along X loaded sideways along Y; Mz at the start of the beam from mid-span.
            FemTestModel.Defaults();
            var b = new FemBuilder();
            var s = b.GetFemSection(FemTestModel.Rect(W, H));
            var nodes = Enumerable.Range(0, 5).Select(i => b.AddNode(i, 0, 0)).ToList();
            nodes[0].Support = new FemSupport { FemDirectionType.X, FemDirectionType.Y, FemDirectionType.Z, FemDirectionType.XAxis };
            nodes[4].Support = new FemSupport { FemDirectionType.Y, FemDirectionType.Z };
            var beams = Enumerable.Range(0, 4).Select(i => b.AddBeam(nodes[i], nodes[i + 1], s)).ToList();
            nodes.ForEach(n => b.AddDriveWayNode(n, FemDirectionType.Y));
            // beams[2] starts at x = 2, the middle of the 4 m span, so a unit load there gives Mz
            // = PL/4 = 1. Divided by W that is 1/0.3.
            b.AddSurfaceOrderStrength(new[] { beams[2] }, 0, FemStrengthType.Mz);
            var surface = Surface(b, FemInfluenceSurfaceCalculateType.Static);
            // Surface point 2 belongs to node 2 at x = 2. Only the magnitude is checked here; the
            // sign is checked by comparison with the kinematic surface.
            Assert.Equal(1 / W, Math.Abs(surface[2].Z), 6);
            AssertSameSurface(surface, Surface(b, FemInfluenceSurfaceCalculateType.Kinematic));
        }
    }
}
