namespace BIT.Core.Domain.Sections;

public interface ISectionProperties
{
    /// <summary>
    /// Torsion constant.
    /// </summary>
    double j { get; }
}
