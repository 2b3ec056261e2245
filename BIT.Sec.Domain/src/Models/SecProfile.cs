/*
 * Models one profile: user parameters, SlvsParams as value-type items, materials, actions,
 * geometric entities, contours, constraints, conjunctions and bevels, plus display flags and a
 * databank file name. Entities point into SlvsParams by uint id, and ProfileHelper resolves those
 * ids by linear search. GetSectionDefinition turns the profile into section contours through
 * ProfileHelper and ContourGenerator.
 */
using BIT.Core.Domain.Params;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using System;
using BIT.Core.Domain.Sections;
using BIT.Sec.Domain.Services;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Профиль
    /// </summary>
    public class SecProfile : IParamBase
    {
        /// <summary Guids >
        public uint Id { get; set; }
        public uint Group { get; set; }
        public string Name { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSupressed { get; set; }
        [XmlIgnore]
        [JsonIgnore]
        public int Type { get => (int)EType; set => EType = (EntityType)value; }

        /// <summary Parameters >
        public SecParamContainer UserParams { get; set; } = new SecParamContainer();
        /// <summary>
        /// SlvsParam is a struct, so items read from this list are copies. To change one, write the
        /// modified copy back, as ProfileHelper.SetSlvsParamValue does.
        /// </summary>
        public List<SlvsParam> SlvsParams { get; set; } = new List<SlvsParam>();

        /// <summary Links >
        public LinkType Link { get; set; }

        /// <summary Shared >        
        public List<SecMaterial> Materials { get; set; } = new List<SecMaterial>();
        public List<SecAction> Actions { get; set; } = new List<SecAction>();
        public bool IsConstraintsShow { get; set; } = true;
        public bool IsAuxiliaryShow { get; set; } = true;
        public bool IsAutoConstraints { get; set; } = true;
        public string DatabankFileName { get; set; } = "";


        /// <summary>
        /// Таблица данных - не сериализуется !!!
        /// </summary>
        [IgnoreDataMember]
        [JsonIgnore]
        public SecDataTable Databank { get; set; } = new SecDataTable();


        /// <summary Entities >
        public List<SecEntity> Entities { get; set; } = new List<SecEntity>();
        public List<SecContour> Contours { get; set; } = new List<SecContour>();
        public SecConstraintContainer Constraints { get; set; } = new SecConstraintContainer();
        public List<SecConjunction> Conjunctions { get; set; } = new List<SecConjunction>();
        public List<SecBevel> Bevels { get; set; } = new List<SecBevel>();
        /// <summary>
        /// TypeId is fixed to Profile and does not follow EType.
        /// </summary>
        public int TypeId => (int)EntityType.Profile;

        /// <summary Methods >

        public SectionDefinition GetSectionDefinition(IParamParser parser, int smothness = 64)
        {
            // Calls ProfileHelper by name because the extension method has the same name; an
            // unqualified call would bind to this instance method and recurse forever.
            return ProfileHelper.GetSectionDefinition(this, parser, smothness);
        }

        [XmlIgnore]
        [JsonIgnore]
        public EntityType EType { get; set; } = EntityType.Profile;
    }
}
