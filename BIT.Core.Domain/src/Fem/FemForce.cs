/*
 * Load of Value on Node in Direction, belonging to load case LoadCase; every property is set once
 * by the constructor.
 */
namespace BIT.Core.Domain.Fem
{
    public class FemForce : IFemForce
    {
        public FemForce(IFemNode node, FemDirectionType direction, double value, int loadCase)
        {
            Node = node;
            Direction = direction;
            Value = value;
            LoadCase = loadCase;
        }

        public IFemNode Node { get; }

        public FemDirectionType Direction { get; }

        public double Value { get; }

        public int LoadCase { get; }
    }
}
