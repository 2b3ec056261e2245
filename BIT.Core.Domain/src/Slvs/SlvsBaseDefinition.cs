using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BIT.Core.Domain.Slvs
{
    /// <summary>
    /// Een file met Constraints die kunnen af gaan op een Entity. op LineSegment kan er bijvoorbeeld een horizontal or vertical constraint gebruikt worden
    /// of dat deze entities niet meer mogen worden gewijzigt.
    /// </summary>
    public class SlvsBaseDefinition : ISlvsDefinition
    {
        /// <summary>
        /// De startwaarde van de group. Default 1u.
        /// </summary>
        public uint StartDefinitionGroup { get; set; } = 1;

        /// <summary>
        /// Alle parameters die gebruik worden in de slvs definition.
        /// </summary>
        public List<Slvs_Param> Params { get; set; } = new List<Slvs_Param>();

        /// <summary>
        /// Alle Entities die gebruik worden in de slvs definition.
        /// </summary>
        public List<Slvs_Entity> Entities { get; set; } = new List<Slvs_Entity>();

        /// <summary>
        /// Alle Cosntraints die gebruik worden in de slvs definition.
        /// </summary>
        public List<Slvs_Constraint> Constraints { get; set; } = new List<Slvs_Constraint>();

        /// <summary>
        /// Als de groups niet achter elkaar aangeroepen moeten worden, deze method overschrijven en hier alle method calls neer zetten.
        /// bv. GenerateSlvsDefinition_Group_1();
        /// </summary>
        /// <param name="group"></param>
        public virtual void GenerateSlvsDefinition(uint group) { }
    }
}
