using System.Collections.Generic;

namespace BIT.Core.Domain.Slvs
{
    /// <summary>
    /// One sketch for the solver: its parameters, entities and constraints, with handles from 1.
    /// </summary>
    public interface ISlvsDefinition
    {
        uint StartDefinitionGroup { get; set; }
        List<Slvs_Param> Params { get; set; }
        List<Slvs_Entity> Entities { get; set; }
        List<Slvs_Constraint> Constraints { get; set; }
        void GenerateSlvsDefinition(uint group);
    }
}
