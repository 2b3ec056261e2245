namespace BIT.Core.Domain.Params;

/// <summary>
/// Center is the id of a point entity, Radius the id of a distance entity.
/// </summary>
public interface IParamCircle : IParamBase
{
    uint Center { get; set; }
    uint Radius { get; set; }
}
