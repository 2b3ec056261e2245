namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Load of one load case (numbered from 1).
    /// </summary>
    public interface IFemImpact
    {
        int LoadCase { get; }
    }
}
