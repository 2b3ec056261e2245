/*
 * Declares solving, listing the unknown names in a formula, and evaluating a formula to a number.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Params;

public interface IParamSolver
{
    bool Solve();
    IEnumerable<string> GetUnknownIdentifiers(string formula);
    double GetEval(string formula);
}
