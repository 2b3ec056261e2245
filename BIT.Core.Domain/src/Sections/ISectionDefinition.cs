/*
 * Declares a section as its contours, plus a name and a read-only torsion constant.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Sections;

public interface ISectionDefinition : IEnumerable<ISectionContour>
{
    string Name { get; set; }
    double It { get; }
}
