/*
 * Computes the values of named parameters whose formulas may refer to one another. Plain numbers
 * and empty formulas are fixed first. Repeated passes then evaluate every formula whose
 * identifiers are all known, and each result becomes an interpreter variable usable by later
 * passes. Solve resets the interpreter and both lists. GetUnknownIdentifiers and GetEval therefore
 * see only the variables from the latest Solve, and none before the first one.
 */
using DynamicExpresso;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using BIT.Core.Domain;
using BIT.Core.Domain.Params;

namespace BIT.Core.App.Params
{
    public class ParamSolver : IParamSolver
    {
        Interpreter target = new Interpreter();

        private IParamDefinition _input;
        private List<IParamValue> _solved;
        private List<IParamValue> _unSolved;

        public ParamSolver(IParamDefinition input)
        {
            this._input = input ?? throw new ArgumentNullException();
            _solved = new List<IParamValue>();
            _unSolved = new List<IParamValue>(this._input.GetParams());
        }

        public bool Solve()
        {
            // Resetting here keeps variables from a previous run out of this one.
            target = new Interpreter();
            _solved = new List<IParamValue>();
            _unSolved = new List<IParamValue>(this._input.GetParams());

            CalculateConstants();

            try
            {
                // Passes repeat until one solves nothing. Take a=1, b=a*2 and c=b+1: the constants
                // step takes a, pass one solves b, pass two solves c, and pass three solves none
                // and stops. Cyclic formulas stay unsolved, so the result is false.
                do
                {
                }
                while (GetNewIterationSolved() > 0);

                return _unSolved.Count() == 0;
            }
            catch (Exception)
            {
                // An evaluation error, such as bad syntax or a non-numeric result, makes the
                // result false. Values already assigned remain on their parameters.
                return false;
            }
        }

        private void CalculateConstants()
        {
            foreach (var param in this._input.GetParams())
            {
                // Invariant culture is tried first, then the current culture.
                bool isConstant = Double.TryParse(param.Formula, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) || Double.TryParse(param.Formula, out result);
                if (isConstant) param.Value = result;

                bool isNull = string.IsNullOrEmpty(param.Formula);
                // A null or empty formula counts as the constant 0.
                if (isNull) param.Value = 0;

                if (isConstant | isNull)
                {
                    target.SetVariable(param.Name, param.Value);

                    this._solved.Add(param);
                    this._unSolved.Remove(param);
                }
            }
        }

        private int GetNewIterationSolved()
        {
            int result = 0;
            // Walking backwards lets RemoveAt leave the items not yet visited in place.
            for (int i = _unSolved.Count() - 1; i >= 0; i--)
            {
                var param = _unSolved[i];
                var detected = target.DetectIdentifiers(param.Formula);
                if (detected.UnknownIdentifiers.Count() == 0)
                {
                    param.Value = target.Eval<double>(param.Formula);

                    target.SetVariable(param.Name, param.Value);

                    _solved.Add(param);
                    _unSolved.RemoveAt(i);
                    result++;
                }
            }

            return result;
        }

        public IEnumerable<string> GetUnknownIdentifiers(string formula)
        {
            return target.DetectIdentifiers(formula).UnknownIdentifiers;
        }

        public double GetEval(string formula)
        {
            return target.Eval<double>(formula);
        }
    }

}
