using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;

using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Params;

namespace BIT.Core.App.Params
{
    [Export(typeof(IParamParser))]
    public class ParamParser : IParamParser
    {
        private readonly IParamSolver _solver;

        public ParamParser(IParamSolver solver = null)
        {
            this._solver = solver;
        }

        public ParamParser() : this(null)
        {
        }

        private double? TryParse(string formula)
        {
            double? eval = null;
            var decseparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Both '.' and ',' become the culture's decimal separator, so "1.5" and "1,5" read the
            // same. Digit grouping is not supported. A formula reaches the solver as written.
            var fml_str = formula.Replace(".", decseparator).Replace(",", decseparator);

            if (double.TryParse(fml_str, out double result))
            {
                return result;
            }

            // A formula is evaluated only when there is a solver and it knows every identifier.
            // Otherwise, and for an empty item, the result is null and the item is dropped.
            if (_solver != null && !string.IsNullOrWhiteSpace(fml_str) && _solver.GetUnknownIdentifiers(formula).Count() == 0)
            {
                eval = _solver.GetEval(formula);
            }

            return eval;
        }

        public IEnumerable<double> ParseParameters(String stringToParse)
        {
            string[] paramStrs = stringToParse.Split(new char[] { ';' });

            foreach (var paramStrRaw in paramStrs)
            {
                var paramStr = paramStrRaw.Trim();
                if (paramStr.Contains('@'))
                {
                    int multiplier = 1;
                    var subStrings = paramStr.Split(new char[] { '@' });

                    var count = TryParse(subStrings[0]);
                    // A count that cannot be parsed leaves 1. A fractional count is rounded to an
                    // integer.
                    if (count.HasValue) multiplier = Convert.ToInt32(count);

                    var value = TryParse(subStrings[1]);
                    if (value.HasValue) for (int i = 0; i < multiplier; i++) yield return value.Value;

                }
                else
                {
                    var res = TryParse(paramStr);
                    if (res.HasValue) yield return res.Value;
                }
            }
        }


    }
}
