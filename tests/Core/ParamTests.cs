/*
 * Tests of ParamSolver, which evaluates parameter formulas that refer to each other, and of
 * ParamParser, which turns a semicolon-separated list into numbers. InCulture runs code under a
 * comma-decimal culture and is also used by FuncExecuterTests.
 */
using System;
using System.Globalization;
using System.Linq;
using BIT.Core.App.Params;
using BIT.Sec.App.Wrapper;
using BIT.Sec.Domain.Models;
using Xunit;

namespace BIT.Tests.Core
{
    public class ParamTests
    {
        /// <summary>
        /// Builds a container of parameters from name and formula pairs, kept in the given order.
        /// </summary>
        private static SecParamContainer Container(params (string name, string formula)[] ps)
        {
            var c = new SecParamContainer();
            foreach (var p in ps) c.Add(new SecParam { Name = p.name, Formula = p.formula });
            return c;
        }

        /// <summary>
        /// Runs a with the given culture and UI culture, then restores both.
        /// </summary>
        internal static void InCulture(string culture, string uiCulture, Action a)
        {
            // Both cultures are saved first so the finally block restores them even if the action
            // throws, leaving later tests on this thread unaffected.
            var (c, ui) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo(culture);
                CultureInfo.CurrentUICulture = new CultureInfo(uiCulture);
                a();
            }
            finally
            {
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (c, ui);
            }
        }

        [Fact]
        public void FormulasAreSolvedInDependencyOrder()
        {
            // Each parameter is listed before the ones it uses, so the solver has to reorder them:
            // a=2, b=2*3=6, c=6+2=8. The empty formula gives 0.
            var c = Container(("c", "b + a"), ("b", "a * 3"), ("a", "2"), ("e", ""));
            Assert.True(new ParamSolver(c).Solve());
            Assert.Equal(new[] { 8.0, 6, 2, 0 }, c.Params.Select(p => p.Value));
        }

        [Fact]
        public void CircularOrUnknownReferenceIsNotSolved()
        {
            Assert.False(new ParamSolver(Container(("x", "y + 1"), ("y", "x + 1"))).Solve());
            var c = Container(("a", "1"), ("z", "q * 2"));
            Assert.False(new ParamSolver(c).Solve());
            // Solve fails on z's unknown name q, yet a still gets its value 1.
            Assert.Equal(1, c.Params[0].Value);
        }

        [Fact]
        public void ContainerSolverSeesOnlyTheCurrentParameters()
        {
            var container = new SecParamContainerWr(Container(("h", "30"), ("bf", "h/3"), ("k", "2"), ("w", "5")));
            var solver = container.GetParamSolver();
            Assert.True(solver.Solve());
            // The solver from GetParamSolver sees the container's current list at each Solve.
            // First h=bf*3 with bf=h/3 is circular; then, after k is removed, w's formula k*4
            // names an unknown parameter.
            container.Params[0].Formula = "bf*3";
            Assert.False(solver.Solve());
            container.Params[0].Formula = "30";
            container.Params.RemoveAt(2);
            container.Params[2].Formula = "k*4";
            Assert.False(solver.Solve());
        }

        [Fact]
        public void ParameterListsAreParsedWithAndWithoutSolver()
        {
            var solver = new ParamSolver(Container(("a", "5")));
            solver.Solve();
            // 3@100 expands to three 100s. a*2 gives 10 only with a solver; without one it is left
            // out of the result.
            Assert.Equal(new[] { 100.0, 100, 100, 50, 10 }, new ParamParser(solver).ParseParameters("3@100; 50; a*2"));
            Assert.Equal(new[] { 100.0, 100, 100, 50 }, new ParamParser().ParseParameters("3@100; 50; a*2"));
            // After a count, 1,5 reads as the single number 1.5, not as two items.
            Assert.Equal(new[] { 1.5, 1.5 }, new ParamParser().ParseParameters("2@1,5"));
            Assert.Equal(new[] { 5.0 }, new ParamParser(solver).ParseParameters("Math.Max(a,2)"));
        }

        [Fact]
        public void DecimalPointsReadTheSameOnACommaCulture()
        {
            InCulture("de-DE", "en-US", () =>
            {
                var c = Container(("a", "1.5"), ("b", "a*2"));
                Assert.True(new ParamSolver(c).Solve());
                Assert.Equal(new[] { 1.5, 3 }, c.Params.Select(p => p.Value));
                var solver = new ParamSolver(c);
                solver.Solve();
                // Under de-DE, both 1.5 and 1,5 read as 1.5, a*3.0 gives 4.5, and Math.Max(a,b)
                // gives b=3.
                Assert.Equal(new[] { 1.5, 1.5, 4.5, 3 }, new ParamParser(solver).ParseParameters("1.5; 1,5; a*3.0; Math.Max(a,b)"));
            });
        }
    }
}
