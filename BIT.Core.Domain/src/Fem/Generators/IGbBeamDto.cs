using BIT.Core.Domain.Sections;

namespace BIT.Core.Domain.Fem.Generators
{
    /// <summary>
    /// A girder of a span: its section, the X of its axis, rib width b, plate thickness hf and its
    /// type number.
    /// </summary>
    public interface IGbBeamDto
    {
        ISectionDefinition Section { get; }

        double XPosition { get; }

        double b { get; }

        double hf { get; }

        int TypeNumber { get; }

        SectionType SectionType { get; }
    }
}
