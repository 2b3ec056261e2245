/*
 * Declares the id, group, name, flags and numeric type that the parameter interfaces share.
 */
namespace BIT.Core.Domain.Params;

public interface IParamBase
{
    uint Id { get; set; }
    uint Group { get; set; }
    string Name { get; set; }
    bool IsSystem { get; set; }
    bool IsSupressed { get; set; }
    int Type { get; set; }
}
