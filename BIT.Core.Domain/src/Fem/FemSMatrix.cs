using System.Runtime.Serialization;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Square n x n matrix with full storage; it need not be symmetric.
    /// </summary>
    [DataContract]
    public class FemSMatrix : FemMatrix
    {
        public FemSMatrix(int n) : base(n, n)
        {
        }

        public int Size => rows;

        public double[] GetRow(int i)
        {
            var row = new double[cols];
            for (int j = 0; j < cols; j++)
                row[j] = this[i, j];
            return row;
        }

        /// <summary>Transposes the matrix in place.</summary>
        public void Transposition()
        {
            for (int i = 0; i < rows; i++)
                for (int j = i + 1; j < cols; j++)
                {
                    double t = this[i, j];
                    this[i, j] = this[j, i];
                    this[j, i] = t;
                }
        }
    }
}
