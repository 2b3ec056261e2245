namespace BIT.Core.Domain.Sections;

/// <summary>
/// Settings of the FE section analysis. They reach the solver by property name, so implementers use
/// the solver's names.
/// </summary>
public interface ISolutionSettings
{
}
