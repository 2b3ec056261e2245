/*
 * A conjunction record tied to a point id and a uint Radius, carrying the shared id, group, name
 * and flag properties.
 */
using BIT.Core.Domain.Params;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    public class SecConjunction : IParamBase
    {
        public uint Id { get; set; }
        public uint Group { get; set; }
        public string Name { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        /// <summary>
        /// Type is an int view of EType, and both are skipped by XML and JSON, which leaves EType
        /// at Conjunction after reading.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        public uint Point { get; set; }
        public uint Radius { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.Conjunction;
    }
}
