using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BIT.Core.Domain.Sections;

[KnownType(typeof(SectionContour))]
[KnownType(typeof(CircleSectionContour))]
[KnownType(typeof(RectSectionContour))]
public class SectionDefinition : List<ISectionContour>, ISectionDefinition
{
    public string Name { get; set; }
    /// <summary>
    /// Torsion constant, a stored value.
    /// </summary>
    public double It { get; set; }

    public SectionDefinition()
    {
    }

    public SectionDefinition(IEnumerable<ISectionContour> contours) : base(contours)
    {
    }
}
