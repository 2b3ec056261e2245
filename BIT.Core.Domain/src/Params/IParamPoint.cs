namespace BIT.Core.Domain.Params;

/// <summary>
/// X and Y are the ids of the solver parameters that hold the coordinates.
/// </summary>
public interface IParamPoint : IParamBase
{
    uint X { get; set; }
    uint Y { get; set; }
}
