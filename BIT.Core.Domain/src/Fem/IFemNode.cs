using BIT.Core.Domain.Geometry;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Frame node; Tag holds ';'-separated markers used to find nodes by substring.
    /// </summary>
    public interface IFemNode : IPoint3D
    {
        string Tag { get; set; }

        IFemSupport Support { get; set; }

        /// <summary>Number of equations of the node: the active freedom degrees.</summary>
        int GetEquationCount();
    }
}
