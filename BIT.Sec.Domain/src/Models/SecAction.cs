/*
 * Holds one application action as a flat record of references: a group, an action type, a
 * parameter text, up to four user parameter ids, two point ids, two entity ids, a list of contour
 * ids and a target regime.
 */
using BIT.Core.Domain.Params;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Действие в приложении
    /// </summary>
    public class SecAction : IParamBase
    {
        public uint Id { get; set; }
        public uint Group { get; set; }
        public string Name { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        /// <summary>
        /// Type is only an int view of EType, and both are excluded from XML and JSON, so a
        /// deserialized action gets EType back from the Action initializer.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }
        public ActionType AType { get; set; }
        public string Param { get; set; }
        /// <summary>
        /// true - вводить новое значение, false - выбрать из таблицы
        /// </summary>
        public bool IsAnyParam { get; set; }
        public uint UserParam1 { get; set; }
        public uint UserParam2 { get; set; }
        public uint UserParam3 { get; set; }
        public uint UserParam4 { get; set; }
        public uint Point1 { get; set; }
        public uint Point2 { get; set; }
        public uint Entity1 { get; set; }
        public uint Entity2 { get; set; }
        public List<uint> Contours { get; set; } = new List<uint>();
        public TargetRegimType TargetRegim { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.Action;
    }
}
