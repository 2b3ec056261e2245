namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// A positive value acts against the local direction (down for Z on a horizontal beam);
    /// RelativePosition runs from Node1 (0) to Node2 (1).
    /// </summary>
    public class FemForceOnBeam : IFemForceOnBeam
    {
        public FemForceOnBeam(IFemBeam beam, FemDirectionType direction, double relativePosition, double value, int loadCase)
        {
            Beam = beam;
            Direction = direction;
            RelativePosition = relativePosition;
            Value = value;
            LoadCase = loadCase;
        }

        public IFemBeam Beam { get; }

        public FemDirectionType Direction { get; }

        public double RelativePosition { get; }

        public double Value { get; }

        public int LoadCase { get; }
    }
}
