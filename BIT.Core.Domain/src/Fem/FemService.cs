using System;
using System.Linq;

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// 3-D Euler–Bernoulli beam element. Local x runs from Node1 to Node2; for Betta = 0 local y is
    /// horizontal and local z points up (for a vertical beam local y is global Y). Each node has the
    /// components X, Y, Z, XAxis, YAxis, ZAxis; node 1 takes 0-5 and node 2 takes 6-11.
    /// </summary>
    public static class FemService
    {
        public static double GetLength(IFemBeam beam)
        {
            return FemGeometry.LengthByPoints(beam.Node1, beam.Node2);
        }

        /// <summary>
        /// Stiffness in local axes: EA/L, GIxx/L with G = E/(2(1+Nu)), EIzz in the xy plane and EIyy
        /// in the xz plane, with the released directions of the hinges condensed out.
        /// </summary>
        public static FemSMatrix GetLocalStiffnessMatrix(IFemBeam beam)
        {
            var s = beam.Section;
            double l = GetLength(beam);
            double ea = s.E * s.F / l;
            double gj = s.E / (2 * (1 + s.Nu)) * s.Ixx / l;
            var k = new FemSMatrix(12);
            Put(k, 0, 0, ea, 6);
            Put(k, 3, 3, gj, 9);
            Bending(k, 1, 5, s.E * s.Izz, l, 1);
            Bending(k, 2, 4, s.E * s.Iyy, l, -1);
            Release(k, beam.Hinge1, 0);
            Release(k, beam.Hinge2, 6);
            return k;
        }

        /// <summary>Sets k[i,j] = k[j,i] = v, and with node 2's index m the matching ±v terms.</summary>
        private static void Put(FemSMatrix k, int i, int j, double v, int m = -1)
        {
            k[i, j] = k[j, i] = v;
            if (m < 0)
                return;
            k[m, m] = v;
            k[i, m] = k[m, i] = -v;
        }

        /// <summary>
        /// Bending of translation w and rotation r; sign is +1 when r = dw/dx (xy plane) and -1
        /// when r = -dw/dx (xz plane).
        /// </summary>
        private static void Bending(FemSMatrix k, int w, int r, double ei, double l, int sign)
        {
            double a = 12 * ei / (l * l * l), b = sign * 6 * ei / (l * l), c = 4 * ei / l, d = 2 * ei / l;
            Put(k, w, w, a, w + 6);
            Put(k, w, r, b);
            Put(k, w, r + 6, b);
            Put(k, w + 6, r, -b);
            Put(k, w + 6, r + 6, -b);
            Put(k, r, r, c);
            Put(k, r + 6, r + 6, c);
            Put(k, r, r + 6, d);
        }

        /// <summary>Static condensation of the released directions of one beam end.</summary>
        private static void Release(FemSMatrix k, IFemHinge hinge, int offset)
        {
            if (hinge == null)
                return;
            foreach (var r in hinge.Select(dir => (int)dir + offset))
            {
                double krr = k[r, r];
                if (krr == 0)
                    continue;
                for (int i = 0; i < 12; i++)
                    for (int j = 0; j < 12; j++)
                        if (i != r && j != r)
                            k[i, j] -= k[i, r] * k[r, j] / krr;
                for (int i = 0; i < 12; i++)
                    k[i, r] = k[r, i] = 0;
            }
        }

        /// <summary>
        /// T takes global components into local ones: three copies of the 3 x 3 matrix whose rows are
        /// the local axes in global coordinates.
        /// </summary>
        public static FemSMatrix GetConversionMatrix(IFemBeam beam)
        {
            double l = GetLength(beam);
            var x = new[] { (beam.Node2.X - beam.Node1.X) / l, (beam.Node2.Y - beam.Node1.Y) / l, (beam.Node2.Z - beam.Node1.Z) / l };
            double h = Math.Sqrt(x[0] * x[0] + x[1] * x[1]);
            // y = Z × x for a beam that is not vertical, global Y for a vertical one; z = x × y.
            var y = h < 1e-9 ? new[] { 0.0, 1, 0 } : new[] { -x[1] / h, x[0] / h, 0 };
            var z = new[] { x[1] * y[2] - x[2] * y[1], x[2] * y[0] - x[0] * y[2], x[0] * y[1] - x[1] * y[0] };
            double cb = Math.Cos(beam.Betta), sb = Math.Sin(beam.Betta);
            var t = new FemSMatrix(12);
            for (int b = 0; b < 12; b += 3)
                for (int j = 0; j < 3; j++)
                {
                    t[b, b + j] = x[j];
                    t[b + 1, b + j] = cb * y[j] + sb * z[j];
                    t[b + 2, b + j] = -sb * y[j] + cb * z[j];
                }
            return t;
        }

        /// <summary>Tᵀ·K·T.</summary>
        public static FemSMatrix GetGlobalStiffnessMatrix(IFemBeam beam)
        {
            var k = GetLocalStiffnessMatrix(beam);
            var t = GetConversionMatrix(beam);
            var kt = Product(k, t);
            t.Transposition();
            return Product(t, kt);
        }

        private static FemSMatrix Product(FemSMatrix a, FemSMatrix b)
        {
            var res = new FemSMatrix(a.Size);
            for (int i = 0; i < a.Size; i++)
                for (int p = 0; p < a.Size; p++)
                {
                    double v = a[i, p];
                    if (v != 0)
                        for (int j = 0; j < a.Size; j++)
                            res[i, j] += v * b[p, j];
                }
            return res;
        }

        /// <summary>
        /// Forces along the beam at its two ends, from the global displacements of its nodes: the
        /// local end forces K·T·u with N, Mx and My of node 1 and Qx, Qy and Mz of node 2 negated, so
        /// that each component runs on continuously from node 1 to node 2.
        /// </summary>
        public static FemVector GetStrengthByNodes(IFemBeam beam, FemVector displacements)
        {
            var local = FemMatrix.MatrixVectorProduct(GetConversionMatrix(beam), displacements);
            var res = FemMatrix.MatrixVectorProduct(GetLocalStiffnessMatrix(beam), local);
            foreach (var i in new[] { 0, 3, 4, 7, 8, 11 })
                res[i] = -res[i];
            return res;
        }

        /// <summary>Global end forces Tᵀ·K·T·u that the nodes put on the beam.</summary>
        public static FemVector ReactionByNodes(IFemBeam beam, FemVector displacements)
        {
            return FemMatrix.MatrixVectorProduct(GetGlobalStiffnessMatrix(beam), displacements);
        }
    }
}
