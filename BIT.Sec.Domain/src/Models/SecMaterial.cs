/*
 * Holds a material's elastic modulus, Poisson's ratio and yield strength with its id, group and
 * flags; Type and EType are skipped by XML and JSON serialization.
 */
using BIT.Core.Domain.Sections;
using BIT.Core.Domain.Params;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    public class SecMaterial :
        ISectionMaterial
    {
        public string Name { get; set; }
        public uint Id { get; set; }
        public uint Group { get; set; }
        public bool IsSupressed { get; set; }
        public bool IsSystem { get; set; }
        /// <summary>
        /// Integer view of EType; setting it casts the value to EntityType.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        public double Elastic_modulus { get; set; }
        public double Poissons_ratio { get; set; }
        public double Yield_strength { get; set; }

        /// <summary>
        /// Not serialized, so a deserialized material comes back as Material.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.Material;
    }
}
