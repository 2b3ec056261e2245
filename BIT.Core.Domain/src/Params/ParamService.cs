/*
 * Finds the first parameter whose name matches exactly, returning its value or null when none
 * matches.
 */
using System.Linq;

namespace BIT.Core.Domain.Params;

/// <summary>
/// Реализация интерфейсов основных параметров
/// </summary>
public static class ParamService
{
    public static double? GetParamValueByName(this IParamDefinition definition, string paramName) => definition.GetParams().Where(p => p.Name == paramName).FirstOrDefault()?.Value;
}
