/*
 * A named numeric parameter with an optional formula, a description and a public flag, identified
 * like the other models by id and group.
 */
using BIT.Core.Domain.Params;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Параметр
    /// </summary>
    public class SecParam : IParamValue
    {
        public uint Id { get; set; }
        public uint Group { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        public double Value { get; set; }
        /// <summary>
        /// Name and Description start as empty strings, while Formula starts as null, so an unset
        /// formula reads as null.
        /// </summary>
        public string Name { get; set; } = "";
        public string Formula { get; set; }
        public bool IsPublic { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.Parameter;

        public string Description { get; set; } = string.Empty;
    }
}
