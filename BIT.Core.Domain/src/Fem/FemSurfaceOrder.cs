namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Request for an influence surface over the driveway; LoadCase is the first load case of its
    /// unit dislocations in the kinematic method.
    /// </summary>
    public abstract class FemSurfaceOrder
    {
        public int LoadCase { get; set; }
    }
}
