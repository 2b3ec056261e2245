/*
 * Records one constraint: its ConstraintType, a uint Value, and the two points, two entities and
 * one other object it relates, each given by id.
 */
using BIT.Core.Domain.Params;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Ограничение
    /// </summary>
    public class SecConstraint : IParamConstraint
    {
        public uint Id { get; set; }
        public uint Group { get; set; }
        public string Name { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        /// <summary>
        /// These attributes still apply to Type after the blank line, and EType is ignored as well,
        /// so a constraint that is read back keeps the Constraint default.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]

        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        public ConstraintType CType { get; set; }
        public uint Value { get; set; }
        public uint PointA { get; set; }
        public uint PointB { get; set; }
        public uint EntityA { get; set; }
        public uint EntityB { get; set; }
        public uint Other { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.Constraint;
    }
}
