/*
 * A beam section whose stiffness values E, Nu, F, Ixx, Iyy and Izz are fixed at construction; the
 * descriptive properties beside them may be changed freely.
 */
using System;
using BIT.Core.Domain.Sections;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Two sections are equal when their stiffness values are; name, size and source are not
    /// compared.
    /// </summary>
    public class FemSection : IFemSection
    {
        public FemSection(double e, double nu, double f, double ixx, double iyy, double izz)
        {
            E = e;
            Nu = nu;
            F = f;
            Ixx = ixx;
            Iyy = iyy;
            Izz = izz;
        }

        public string Name { get; set; } = "";

        public string Tag { get; set; } = "";

        public double Height { get; set; }

        public double Width { get; set; }

        public double Ybot { get; set; }

        public double Ytop { get; set; }

        public ISectionDefinition Source { get; set; }

        public double E { get; }

        public double Nu { get; }

        public double F { get; }

        public double Ixx { get; }

        public double Iyy { get; }

        public double Izz { get; }

        public override bool Equals(object obj)
        {
            // Compares exact doubles against any IFemSection, so values that differ only by
            // rounding make distinct sections; FemSectionList uses this to reuse a section of
            // equal stiffness.
            return obj is IFemSection s && E == s.E && Nu == s.Nu && F == s.F && Ixx == s.Ixx && Iyy == s.Iyy && Izz == s.Izz;
        }

        public override int GetHashCode()
        {
            // Hashes the same six values that Equals compares, so equal sections get equal hash
            // codes.
            return HashCode.Combine(E, Nu, F, Ixx, Iyy, Izz);
        }
    }
}
