/*
 * Declares a settable material: id, name, elastic modulus, Poisson's ratio and yield strength.
 */
namespace BIT.Core.Domain.Sections;

public interface ISectionMaterial
{
    uint Id { get; set; }
    string Name { get; set; }
    double Elastic_modulus { get; set; }
    double Poissons_ratio { get; set; }
    double Yield_strength { get; set; }
}
