namespace BIT.Core.Domain.Params;

/// <summary>
/// A parameter whose Value comes from its Formula; a formula may name other parameters.
/// </summary>
public interface IParamValue : IParamBase
{
    double Value { get; set; }
    string Formula { get; set; }
}
