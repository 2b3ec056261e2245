/*
 * Tests of FuncExecuter. ExecuteMethod parses a call written as text, runs the target's method of
 * that name with a double-underscore prefix and passes typed arguments. ExecuteExpression
 * evaluates a formula that calls a registered delegate.
 */
using System;
using BIT.Core.App.Params;
using Xunit;

namespace BIT.Tests.Core
{
    public class FuncExecuterTests
    {
        public class Target
        {
            public string Last;
            public uint[] Ids;
            /// <summary>
            /// Each method carries the __ prefix that ExecuteMethod adds to the called name;
            /// together the arguments cover uint, double, bool, string and arrays.
            /// </summary>
            public string __AddPoint(uint id, double x, bool flag, string name) { Last = $"{id}|{x}|{flag}|{name}"; return Last; }
            public void __Group(uint id, uint[] ids) { Ids = ids; }
            public double[] Xs;
            public void __Line(double[] xs) { Xs = xs; }
            public int Cleared;
            public void __Clear() { Cleared++; }
        }

        [Fact]
        public void ExecuteMethod_CallsPrefixedMethodWithTypedArguments()
        {
            var t = new Target();
            Assert.Equal("5|-1|True|p", FuncExecuter.ExecuteMethod(t, "AddPoint(5, -1, true, \"p\")"));
            FuncExecuter.ExecuteMethod(t, "Group(2, [1,2,3])");
            Assert.Equal(new uint[] { 1, 2, 3 }, t.Ids);
            // A name with no matching prefixed method gives null.
            Assert.Null(FuncExecuter.ExecuteMethod(t, "Unknown(1)"));
            FuncExecuter.ExecuteMethod(t, "Clear()");
            Assert.Equal(1, t.Cleared);
        }

        [Fact]
        public void ExecuteMethod_ReadsDecimalPointsOnACommaCulture()
        {
            var t = new Target();
            ParamTests.InCulture("de-DE", "de-DE", () =>
            {
                FuncExecuter.ExecuteMethod(t, "AddPoint(5, 2.5, true, \"p\")");
                FuncExecuter.ExecuteMethod(t, "Line([1.5, 2])");
            });
            // Last was built under de-DE, where interpolation writes 2.5 as 2,5, so commas are
            // turned into points before comparing; the argument itself was read as 2.5.
            Assert.Equal("5|2.5|True|p", t.Last.Replace(',', '.'));
            Assert.Equal(new[] { 1.5, 2 }, t.Xs);
        }

        [Fact]
        public void ExecuteExpression_EvaluatesWithRegisteredFunction()
        {
            Func<double, double> twice = x => 2 * x;
            Assert.Equal(7.0, FuncExecuter.ExecuteExpression(twice, "twice", "twice(3) + 1"));
        }
    }
}
