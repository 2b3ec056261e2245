namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Point load on a beam in a local direction.
    /// </summary>
    public interface IFemForceOnBeam : IFemImpact
    {
    }
}
