using System;
using System.Runtime.Serialization;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Dense rows x cols matrix, stored row by row in one array so that DataContract serializers
    /// can write it.
    /// </summary>
    [DataContract]
    public class FemMatrix
    {
        /// <summary>
        /// Progress of a solve step; returning false stops the solve.
        /// </summary>
        public delegate bool SolveStepDelegate(int totalStepCount, int currentStepNumber);

        public static SolveStepDelegate matrixDecomposeStepEvent;

        public static SolveStepDelegate rightPartSolveStepEvent;

        /// <summary>
        /// r1 is positive after a successful solve, -1 when the matrix is not positive definite
        /// and -2 when a step handler stopped the solve.
        /// </summary>
        public struct SystemSolveReport
        {
            public double r1;
        }

        [DataMember]
        protected int rows;

        [DataMember]
        protected int cols;

        [DataMember]
        protected double[] values;

        public FemMatrix(int rows, int cols)
        {
            SetLength(rows, cols);
        }

        public double this[int i, int j]
        {
            get { return values[Index(i, j)]; }
            set { values[Index(i, j)] = value; }
        }

        private int Index(int i, int j)
        {
            if (i < 0 || i >= rows || j < 0 || j >= cols)
                throw new IndexOutOfRangeException();
            return i * cols + j;
        }

        /// <summary>Resizes the matrix; all values become zero.</summary>
        public void SetLength(int rows, int cols)
        {
            this.rows = rows;
            this.cols = cols;
            values = new double[rows * cols];
        }

        public void Zeroing()
        {
            Array.Clear(values, 0, values.Length);
        }

        public static FemVector MatrixVectorProduct(FemSMatrix a, FemVector v)
        {
            var res = new FemVector(a.Size);
            for (int i = 0; i < a.Size; i++)
            {
                double s = 0;
                for (int j = 0; j < a.Size; j++)
                    s += a[i, j] * v[j];
                res[i] = s;
            }
            return res;
        }

        public static FemMatrix SPBSystemSolveMult(FemSMatrix k, FemMatrix f, out SystemSolveReport r)
        {
            r = new SystemSolveReport();
            return SPBSystemSolveMult(k, f, ref r);
        }

        /// <summary>
        /// Solves K·X = F for a symmetric positive definite K and every column of F, by a band
        /// Cholesky factorisation. Only the upper triangle of K is read.
        /// </summary>
        public static FemMatrix SPBSystemSolveMult(FemMatrix k, FemMatrix f, ref SystemSolveReport r)
        {
            int n = k.rows;
            int m = f.cols;
            var x = new FemMatrix(n, m);
            // Half band width: the farthest non-zero of any row right of the diagonal.
            int b = 0;
            for (int i = 0; i < n; i++)
                for (int j = n - 1; j > i + b; j--)
                    if (k[i, j] != 0)
                    {
                        b = j - i;
                        break;
                    }

            // Row i of the upper factor U (K = UᵀU) is held in band[i, 0..b], band[i, d] = U[i, i + d].
            var band = new double[n, b + 1];
            for (int i = 0; i < n; i++)
                for (int d = 0; d <= b && i + d < n; d++)
                    band[i, d] = k[i, i + d];
            for (int i = 0; i < n; i++)
            {
                double diag = band[i, 0];
                for (int p = Math.Max(0, i - b); p < i; p++)
                    diag -= band[p, i - p] * band[p, i - p];
                if (!(diag > 1e-10 * Math.Abs(k[i, i])))
                {
                    r.r1 = -1;
                    return x;
                }
                diag = Math.Sqrt(diag);
                band[i, 0] = diag;
                for (int d = 1; d <= b && i + d < n; d++)
                {
                    int j = i + d;
                    double s = band[i, d];
                    for (int p = Math.Max(0, j - b); p < i; p++)
                        s -= band[p, i - p] * band[p, j - p];
                    band[i, d] = s / diag;
                }
                if (matrixDecomposeStepEvent != null && !matrixDecomposeStepEvent(n, i + 1))
                {
                    r.r1 = -2;
                    return x;
                }
            }

            var y = new double[n];
            for (int c = 0; c < m; c++)
            {
                // Forward substitution Uᵀy = f, then back substitution Ux = y.
                for (int i = 0; i < n; i++)
                {
                    double s = f[i, c];
                    for (int p = Math.Max(0, i - b); p < i; p++)
                        s -= band[p, i - p] * y[p];
                    y[i] = s / band[i, 0];
                }
                for (int i = n - 1; i >= 0; i--)
                {
                    double s = y[i];
                    for (int d = 1; d <= b && i + d < n; d++)
                        s -= band[i, d] * x[i + d, c];
                    x[i, c] = s / band[i, 0];
                }
                if (rightPartSolveStepEvent != null && !rightPartSolveStepEvent(m, c + 1))
                {
                    r.r1 = -2;
                    return x;
                }
            }
            r.r1 = 1;
            return x;
        }
    }
}
