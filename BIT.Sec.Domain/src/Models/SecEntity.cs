/*
 * One geometric object that can serve as a point, segment, arc or circle, depending on EType. It
 * stores everything in fixed slots: four point ids, four params and a distance. The role-specific
 * properties are unserialized aliases over those slots, so XML and JSON write only the raw slots.
 */
using BIT.Core.Domain.Params;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Объект
    /// </summary>
    public class SecEntity :
            IParamSegment,
            IParamPoint,
            IParamArc,
            IParamCircle
    {
        public uint Id { get; set; }
        public uint Group { get; set; }
        public string Name { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        /// <summary>
        /// Unlike Type, EType carries no ignore attributes and has no default here, so it is the
        /// member that keeps the entity kind in serialized output.
        /// </summary>
        public EntityType EType { get; set; }
        public bool IsOther { get; set; }
        public uint Point0 { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public uint X { get => Param0; set => Param0 = value; }
        [XmlIgnore]
        [JsonIgnore]
        public uint Center { get => Point0; set => Point0 = value; }

        public uint Point1 { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public uint Y { get => Param1; set => Param1 = value; }
        [XmlIgnore]
        [JsonIgnore]
        public uint StartAngleId { get => Point1; set => Point1 = value; }

        public uint Point2 { get; set; }
        /// <summary>
        /// IsSmall shares Param0 with X, and IsClockwise shares Param1 with Y, so setting IsSmall
        /// true writes 1 into Param0 and X then reads 1.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool IsSmall { get => Param0 != 0; set { if (value) Param0 = 0b1; else Param0 = 0b0; } }
        [XmlIgnore]
        [JsonIgnore]
        public uint EndAngleId { get => Point2; set => Point2 = value; }

        public uint Point3 { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public uint Radius { get => Distance; set => Distance = value; }
        [XmlIgnore]
        [JsonIgnore]
        public bool IsClockwise { get => Param1 != 0; set { if (value) Param1 = 0b1; else Param1 = 0b0; } }


        public uint Param0 { get; set; }
        public uint Param1 { get; set; }
        public uint Param2 { get; set; }
        public uint Param3 { get; set; }
        public uint Distance { get; set; }
    }
}
