namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Linearly varying load, Value1 at Node1 and Value2 at Node2; a positive value acts against
    /// the local direction, as for FemForceOnBeam.
    /// </summary>
    public class FemLoad : IFemLoad
    {
        public FemLoad(IFemBeam beam, FemDirectionType direction, double value1, double value2, int loadCase)
        {
            Beam = beam;
            Direction = direction;
            Value1 = value1;
            Value2 = value2;
            LoadCase = loadCase;
        }

        public IFemBeam Beam { get; }

        public FemDirectionType Direction { get; }

        public double Value1 { get; }

        public double Value2 { get; }

        public int LoadCase { get; }
    }
}
