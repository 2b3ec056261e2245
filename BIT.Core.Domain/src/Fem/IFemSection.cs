using BIT.Core.Domain.Sections;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Beam stiffness: E, Nu, area F, torsion constant Ixx and the bending inertias Iyy (about the
    /// local y axis, bending in the vertical plane) and Izz; the other members describe the source.
    /// </summary>
    public interface IFemSection
    {
        string Name { get; set; }

        string Tag { get; set; }

        double Height { get; set; }

        double Width { get; set; }

        double Ybot { get; set; }

        double Ytop { get; set; }

        ISectionDefinition Source { get; set; }

        double E { get; }

        double Nu { get; }

        double F { get; }

        double Ixx { get; }

        double Iyy { get; }

        double Izz { get; }
    }
}
