/*
 * Solves banded symmetric systems with FemMatrix.SPBSystemSolveMult on a tridiagonal matrix and
 * checks the report for a regular and a singular matrix.
 */
using BIT.Core.Domain.Fem;
using Xunit;

namespace BIT.Tests.Fem
{
    [Collection("Fem")]
    public class FemMatrixTests
    {
        private static FemSMatrix Tridiagonal(int n)
        {
            var k = new FemSMatrix(n);
            for (int i = 0; i < n; i++)
            {
                k[i, i] = 2;
                // Both symmetric entries are set.
                if (i > 0) k[i, i - 1] = k[i - 1, i] = -1;
            }
            return k;
        }

        [Fact]
        public void SPBSystemSolveMult_SolvesBandSystemForEveryColumn()
        {
            // K = tridiag(-1, 2, -1), 4x4: K·(1,2,3,4) = (0,0,0,5) and K·(1,1,1,1) = (1,0,0,1).
            var f = new FemMatrix(4, 2);
            f[3, 0] = 5;
            f[0, 1] = 1;
            f[3, 1] = 1;
            var x = FemMatrix.SPBSystemSolveMult(Tridiagonal(4), f, out var r);
            // A positive r1 marks a successful solve.
            Assert.True(r.r1 > 0);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(i + 1, x[i, 0], 9);
                Assert.Equal(1, x[i, 1], 9);
            }
        }

        [Fact]
        public void SPBSystemSolveMult_RefFormReportsSingularMatrix()
        {
            var singular = Tridiagonal(3);
            // With 1 in the corners every row sums to zero, so (1, 1, 1) is mapped to zero and the
            // matrix is singular.
            singular[0, 0] = singular[2, 2] = 1;
            var report = new FemMatrix.SystemSolveReport();
            FemMatrix.SPBSystemSolveMult(singular, new FemMatrix(3, 1), ref report);
            Assert.True(report.r1 < 0);
        }
    }
}
