/*
 * Describes a bevel at the point referenced by Point, with the uint values Lenght1 and Lenght2,
 * alongside the shared id, group, name and flags.
 */
using BIT.Core.Domain.Params;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Фаска
    /// </summary>
    public class SecBevel : IParamBase
    {
        public string Name { get; set; }
        public uint Id { get; set; }
        public uint Group { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        /// <summary>
        /// Type mirrors EType as an int, and neither is written to XML or JSON, so the kind comes
        /// back from the Bevel initializer on read.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        public uint Point { get; set; }
        public uint Lenght1 { get; set; }
        public uint Lenght2 { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.Bevel;
    }
}
