/*
 * A value-type copy of a parameter's id, group, value, name and flags, built from any IParamValue.
 * Only Id, Group, Value and Name are written to XML or JSON.
 */
using System.Xml.Serialization;
using System.Text.Json.Serialization;
using BIT.Core.Domain.Params;

namespace BIT.Sec.Domain.Models
{
    public struct SlvsParam : IParamBase
    {
        public SlvsParam(IParamValue source)
        {
            Id = source.Id;
            Group = source.Group;
            Value = source.Value;
            Name = source.Name;
            IsSupressed = source.IsSupressed;
            IsSystem = source.IsSystem;
        }
        public uint Id { get; set; }
        public uint Group { get; set; }
        public double Value { get; set; }
        public string Name { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public bool IsSupressed { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public bool IsSystem { get; set; }
        /// <summary>
        /// Type always reports SlvsParameter, and its setter discards the value.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EntityType.SlvsParameter; set { } }

    }
}
