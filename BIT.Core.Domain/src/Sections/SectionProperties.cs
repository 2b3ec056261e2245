namespace BIT.Core.Domain.Sections;

/// <summary>
/// Filled by name from the FE section analysis's results.
/// </summary>
public class SectionProperties : ISectionProperties
{
    public double A { get; set; }
    public double Ix { get; set; }
    public double Iy { get; set; }
    public double j { get; set; }
}
