namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Force or moment at a node in a global direction.
    /// </summary>
    public interface IFemForce : IFemImpact
    {
        IFemNode Node { get; }

        FemDirectionType Direction { get; }

        double Value { get; }
    }
}
