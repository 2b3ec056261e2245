/*
 * Describes a contour as lists of point ids and entity ids, together with a material id and a hole
 * flag.
 */
using BIT.Core.Domain.Params;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Контур
    /// </summary>
    public class SecContour : IParamBase
    {
        public uint Id { get; set; }
        public uint Group { get; set; }
        public string Name { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        /// <summary>
        /// Type is an int view of EType, and both are excluded from XML and JSON, so the kind
        /// defaults to Contour after reading.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        /// <summary>
        /// Material
        /// </summary>
        public uint Material { get; set; }
        public bool IsHole { get; set; }
        /// <summary>
        /// Points and Entities start empty and hold uint ids rather than object references.
        /// </summary>
        public List<uint> Points { get; set; } = new List<uint>();
        public List<uint> Entities { get; set; } = new List<uint>();
        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.Contour;
    }
}
