/*
 * Declares a source that returns its parameter values as a list.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Params;

public interface IParamDefinition
{
    IList<IParamValue> GetParams();
}
