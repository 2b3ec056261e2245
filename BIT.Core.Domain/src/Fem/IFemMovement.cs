namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Imposed displacement of a node.
    /// </summary>
    public interface IFemMovement : IFemImpact
    {
    }
}
