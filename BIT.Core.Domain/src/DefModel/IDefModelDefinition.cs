/*
 * Contract that supplies a section definition, an initial Strength and solution settings.
 */
using BIT.Core.Domain.Sections;

namespace BIT.Core.Domain.DefModel
{
    public interface IDefModelDefinition
    {
        ISectionDefinition GetSection();

        Strength GetInitialStrength();

        ISolutionSettings GetSolutionSettings();
    }
}
