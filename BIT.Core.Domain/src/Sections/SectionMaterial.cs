/*
 * Holds a material's identity and its elastic and strength values as DataContract members, so
 * SectionContour can serialize it as one of its known types.
 */
using System.Runtime.Serialization;

namespace BIT.Core.Domain.Sections;

[DataContract]
public class SectionMaterial : ISectionMaterial
{
    [DataMember]
    public uint Id { get; set; }
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public double Elastic_modulus { get; set; }
    [DataMember]
    public double Poissons_ratio { get; set; }
    [DataMember]
    public double Yield_strength { get; set; }
}
