using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BIT.Core.App.DefModel;
using BIT.Core.Domain.DefModel;
using BIT.Core.Domain.Sections;
using Xunit;

namespace BIT.Tests.Sections
{
    public class DefModelSolverTests
    {
        /// <summary>
        /// A 300x500 concrete rectangle (Id 1, R 20, E 30000) with four 20x20 bars (Ids 2-5, R 400,
        /// E 200000) 50 from the corners: the largest N is 20·150000 + 4·400·400 = 3.64e6.
        /// </summary>
        internal static SectionDefinition Reinforced()
        {
            var concrete = new SectionMaterial { Elastic_modulus = 30000, Yield_strength = 20 };
            var steel = new SectionMaterial { Elastic_modulus = 200000, Yield_strength = 400 };
            var section = new SectionDefinition { new RectSectionContour(concrete, 0, 0, 300, 500) { Id = 1 } };
            int id = 2;
            foreach (var (x, y) in new[] { (-100, -200), (100, -200), (100, 200), (-100, 200) })
                section.Add(new RectSectionContour(steel, x, y, 20, 20) { Id = id++ });
            return section;
        }

        internal static DefModelSolver Solver(SectionDefinition section, params Stage[] stages) =>
            new DefModelSolver(section, new Dictionary<int, DefModelElementType> { [1] = DefModelElementType.Concrete }, new[] { 2, 3, 4, 5 }, stages, 20);

        private static Stage All(double n) => new Stage(new Strength(5e8, 0, n)) { ContoursToAdd = { 1, 2, 3, 4, 5 } };

        [Fact]
        public void CapacityCurveOfReinforcedRectangleStartsAtTheSquashLoad()
        {
            var solver = Solver(Reinforced(), All(5e6));
            var curve = solver.Solve();
            Assert.True(curve.Result.IsCalculated);
            var points = curve.BearingCapacity[0].ToList();
            Assert.Equal(3.64e6, points[0].X, 3.64e6 * 0.01);
            Assert.Equal(0, points[1].X);
            Assert.True(points.Count >= 12);
            Assert.All(points.Skip(2), p => Assert.True(p.Y > 0));
            // Solve2 starts from the largest Mx, which is Solve's first level (N = 0).
            var curve2 = solver.Solve2();
            Assert.True(curve2.Result.IsCalculated);
            Assert.Equal(points[2].Y, curve2.BearingCapacity[0].First().Y, 1e-6 * points[2].Y);
            Assert.Equal(3.64e6, curve2.BearingCapacity[0].ElementAt(2).X, 3.64e6 * 0.01);
        }

        [Fact]
        public void Solve2EndsWhenTheLargestMomentIsZero()
        {
            // The first moment step, 2e11, already passes the limits, so the largest Mx found is 0.
            var solver = Solver(Reinforced(), new Stage(new Strength(1e13, 0, 5e6)) { ContoursToAdd = { 1, 2, 3, 4, 5 } });
            var run = Task.Run(() => solver.Solve2());
            Assert.True(run.Wait(TimeSpan.FromSeconds(60)));
            Assert.All(run.Result.BearingCapacity[0], p => Assert.Equal(0, p.Y));
        }

        [Fact]
        public void SolvingLeavesTheSectionAsItWas()
        {
            var section = Reinforced();
            section.Translate(0, 100);
            var points = section.SelectMany(c => c).Select(p => (p.X, p.Y)).ToList();
            Solver(section, All(5e6)).Solve();
            Assert.Equal(points, section.SelectMany(c => c).Select(p => (p.X, p.Y)));
        }

        [Fact]
        public void ElementTypesAndKFactorsOfTheContoursAreCarriedIntoTheModel()
        {
            var section = Reinforced();
            ((SectionContour)section[1]).K = 3;
            Assert.Equal(3.64e6 + 2 * 160000, Solver(section, All(5e6)).Solve().BearingCapacity[0].First().X, 3.64e6 * 0.01);
            // A bar without a yield plateau, strained past R/E up to the concrete's limit, carries R, not E·ε.
            var types = new Dictionary<int, DefModelElementType> { [2] = DefModelElementType.ReinforcementNoYieldLine };
            var n = new DefModelSolver(Reinforced(), types, new[] { 2, 3, 4, 5 }, new[] { All(5e6) }, 20).Solve().BearingCapacity[0].First().X;
            Assert.Equal(3.64e6, n, 3.64e6 * 0.01);
        }

        [Fact]
        public void FirstStageWhoseLimitIsAboveTheLoadGoverns()
        {
            // Concrete alone until N 5e6: the bars never join.
            var concreteOnly = new Stage(new Strength(0, 0, 5e6)) { ContoursToAdd = { 1 } };
            Assert.Equal(3e6, Solver(Reinforced(), concreteOnly, All(6e6)).Solve().BearingCapacity[0].First().X, 3e6 * 0.01);
            // Concrete alone until N 1e6, then the bars join.
            concreteOnly.Strengths = new Strength(0, 0, 1e6);
            Assert.Equal(3.64e6, Solver(Reinforced(), concreteOnly, All(6e6)).Solve().BearingCapacity[0].First().X, 3.64e6 * 0.01);
        }
    }
}
