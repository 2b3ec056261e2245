namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Load distributed along a beam in a local direction.
    /// </summary>
    public interface IFemLoad : IFemImpact
    {
    }
}
