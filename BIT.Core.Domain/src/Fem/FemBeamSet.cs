namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// How FemBuilder adds beams: splitting of beams that cross (CrossBeams) and of beams that pass
    /// through nodes (CrossNodes), with CrossTolerance as the share of a beam's length near its ends
    /// where no split is made; hinges kept on copies; the section and Betta that AddBeam takes when
    /// it is given the nodes alone.
    /// </summary>
    public class FemBeamSet
    {
        public bool CrossBeams { get; set; } = true;

        public bool CrossNodes { get; set; } = true;

        public bool CopyHinge1 { get; set; } = true;

        public bool CopyHinge2 { get; set; } = true;

        public double CrossTolerance { get; set; } = 1e-6;

        public IFemSection ActiveSection { get; set; }

        public double ActiveBetta { get; set; }
    }
}
