using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    public static class FemFreedom
    {
        /// <summary>Grillage in the XY plane loaded along Z.</summary>
        public static List<FemDirectionType> XYFlatCase => new List<FemDirectionType> { FemDirectionType.Z, FemDirectionType.XAxis, FemDirectionType.YAxis };

        /// <summary>
        /// Keeps the rows and columns of the active freedom degrees of a 12 x 12 beam matrix: node 1's
        /// block first, node 2's from NDF on.
        /// </summary>
        public static FemSMatrix GetCompactMatrix(FemSMatrix matrix)
        {
            var ndf = FemOptions.NDF;
            var index = new int[2 * ndf];
            for (int i = 0; i < ndf; i++)
            {
                index[i] = (int)FemOptions.FreedomDegrees[i];
                index[i + ndf] = 6 + (int)FemOptions.FreedomDegrees[i];
            }
            var res = new FemSMatrix(2 * ndf);
            for (int i = 0; i < 2 * ndf; i++)
                for (int j = 0; j < 2 * ndf; j++)
                    res[i, j] = matrix[index[i], index[j]];
            return res;
        }
    }
}
