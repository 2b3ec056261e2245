namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// How FemBuilder adds nodes: supports kept on copies, and whether a node may be added where
    /// another one stands (Coincidence).
    /// </summary>
    public class FemNodeSet
    {
        public bool CopySupports { get; set; }

        public bool Coincidence { get; set; }
    }
}
