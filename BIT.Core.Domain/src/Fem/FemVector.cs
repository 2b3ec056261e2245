using System;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Dense vector of doubles.
    /// </summary>
    public class FemVector : IFemVector
    {
        private readonly double[] values;

        public FemVector(int n)
        {
            values = new double[n];
        }

        public int Length => values.Length;

        public double this[int i]
        {
            get { return values[i]; }
            set { values[i] = value; }
        }

        /// <summary>Copies the first Length values of the array.</summary>
        public void FromArray(double[] array)
        {
            Array.Copy(array, values, Math.Min(array.Length, values.Length));
        }

        public void Zeroing()
        {
            Array.Clear(values, 0, values.Length);
        }
    }

    /// <summary>Beam forces N, Qx, Qy, Mx, My, Mz (FemStrengthType order).</summary>
    public class FemStrengthVector : FemVector
    {
        public FemStrengthVector() : base(6)
        {
        }
    }

    /// <summary>Node displacements in FemDisplacementType order.</summary>
    public class FemDispVector : FemVector
    {
        public FemDispVector() : base(6)
        {
        }
    }

    /// <summary>Support reactions in FemReactionType order.</summary>
    public class FemReactionVector : FemVector
    {
        public FemReactionVector() : base(6)
        {
        }
    }
}
