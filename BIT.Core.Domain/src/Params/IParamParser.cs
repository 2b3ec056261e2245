/*
 * Declares turning one string into a sequence of numbers.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Params;

public interface IParamParser
{
    IEnumerable<double> ParseParameters(string stringToParse);
}
