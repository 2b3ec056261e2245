namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Beam from Node1 to Node2; Betta turns its local y and z axes about the beam axis (radians).
    /// </summary>
    public class FemBeam : IFemBeam
    {
        public IFemNode Node1 { get; set; }

        public IFemNode Node2 { get; set; }

        public IFemSection Section { get; set; }

        public double Betta { get; set; }

        public IFemHinge Hinge1 { get; set; }

        public IFemHinge Hinge2 { get; set; }

        public string Tag { get; set; } = "";
    }
}
