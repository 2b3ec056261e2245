/*
 * Declares a result that holds settable section properties, such as the torsion constant.
 */
namespace BIT.Core.Domain.Sections;

public interface ISectionResult
{
    ISectionProperties Properties { get; set; }
}
