// Stand-in for the CrossSection section-analysis library (not that library): an elastic section
// analysis over the mesh of the TriangleNet stand-in. Area, centroid and moments are integrated
// over the triangles; the torsion constant comes from a finite-element solution for the
// Saint-Venant warping function on six-node (quadratic) triangles.
using System;
using System.Collections.Generic;
using System.Linq;
using CrossSection.DataModel;
using CrossSection.Triangulation;

namespace CrossSection.Analysis
{
    public class Solver
    {
        /// <summary>
        /// Meshes the section and fills Output.SectionProperties; a section that meshes to nothing
        /// leaves it unset. With the warping analysis, the mesh is refined, each time to half its
        /// largest triangle, until j changes by no more than MaximumError of itself or the mesh has
        /// MaximumNodesNumber corners.
        /// </summary>
        public void Solve(SectionDefinition definition)
        {
            var settings = definition.SolutionSettings;
            var mesh = definition.Triangulate();
            var properties = Analyse(definition, mesh);
            while (properties != null && settings.RunWarpingAnalysis
                && mesh.Triangles.SelectMany(t => new[] { t.GetVertex(0), t.GetVertex(1), t.GetVertex(2) }).Distinct().Count() < settings.MaximumNodesNumber)
            {
                mesh = definition.Triangulate(mesh.Triangles.Max(t => Math.Abs((t.GetVertex(1).X - t.GetVertex(0).X) * (t.GetVertex(2).Y - t.GetVertex(0).Y)
                    - (t.GetVertex(2).X - t.GetVertex(0).X) * (t.GetVertex(1).Y - t.GetVertex(0).Y))) / 4);
                var refined = Analyse(definition, mesh);
                bool settled = Math.Abs(refined.j - properties.j) <= settings.MaximumError * Math.Abs(refined.j);
                properties = refined;
                if (settled) break;
            }
            if (properties != null) definition.Output.SectionProperties = properties;
        }

        private static SectionProperties Analyse(SectionDefinition definition, TriangleNet.Mesh mesh)
        {
            var elements = mesh.Triangles.Select(t => (Triangle: t, E: definition.Contours[t.Region].Material.ElasticModulus,
                X: new[] { t.GetVertex(0).X, t.GetVertex(1).X, t.GetVertex(2).X },
                Y: new[] { t.GetVertex(0).Y, t.GetVertex(1).Y, t.GetVertex(2).Y })).ToList();
            if (elements.Count == 0) return null;

            double a = 0, qx = 0, qy = 0, ixx = 0, iyy = 0;
            foreach (var (_, e, x, y) in elements)
            {
                double area = e * ((x[1] - x[0]) * (y[2] - y[0]) - (x[2] - x[0]) * (y[1] - y[0])) / 2;
                a += area;
                qx += area * (y[0] + y[1] + y[2]) / 3;
                qy += area * (x[0] + x[1] + x[2]) / 3;
                ixx += area / 6 * (y[0] * y[0] + y[1] * y[1] + y[2] * y[2] + y[0] * y[1] + y[1] * y[2] + y[2] * y[0]);
                iyy += area / 6 * (x[0] * x[0] + x[1] * x[1] + x[2] * x[2] + x[0] * x[1] + x[1] * x[2] + x[2] * x[0]);
            }
            double cx = qy / a, cy = qx / a;
            var properties = new SectionProperties
            {
                A = a,
                Ix = ixx - a * cy * cy,
                Iy = iyy - a * cx * cx,
            };
            if (definition.SolutionSettings.RunWarpingAnalysis)
                properties.j = properties.Ix + properties.Iy - WarpingEnergy(elements.Select(el => (el.Triangle, el.E)), cx, cy);
            return properties;
        }

        /// <summary>
        /// Solves ∇·(E∇ω) = 0 with E ∂ω/∂n = E (y nx − x ny) on the boundary (coordinates about the
        /// centroid) and returns ∫E (y ∂ω/∂x − x ∂ω/∂y) dA = ωᵀKω, by which the warping lowers the
        /// polar moment to the torsion constant.
        /// </summary>
        private static double WarpingEnergy(IEnumerable<(TriangleNet.Topology.Triangle Triangle, double E)> elements, double cx, double cy)
        {
            // Nodes: the corners of the triangles and the middle of each edge.
            var cornerIndex = new Dictionary<TriangleNet.Geometry.Vertex, int>();
            var edgeIndex = new Dictionary<(int, int), int>();
            var rows = new List<Dictionary<int, double>>();
            var f = new List<double>();
            int Node()
            {
                rows.Add(new Dictionary<int, double>());
                f.Add(0);
                return rows.Count - 1;
            }

            var gauss = new[] { new[] { 2 / 3.0, 1 / 6.0, 1 / 6.0 }, new[] { 1 / 6.0, 2 / 3.0, 1 / 6.0 }, new[] { 1 / 6.0, 1 / 6.0, 2 / 3.0 } };
            foreach (var (triangle, e) in elements)
            {
                var x = new double[3];
                var y = new double[3];
                var nodes = new int[6];
                for (int i = 0; i < 3; i++)
                {
                    var v = triangle.GetVertex(i);
                    x[i] = v.X - cx;
                    y[i] = v.Y - cy;
                    if (!cornerIndex.TryGetValue(v, out nodes[i])) cornerIndex[v] = nodes[i] = Node();
                }
                for (int i = 0; i < 3; i++)
                {
                    var edge = (Math.Min(nodes[i], nodes[(i + 1) % 3]), Math.Max(nodes[i], nodes[(i + 1) % 3]));
                    if (!edgeIndex.TryGetValue(edge, out nodes[3 + i])) edgeIndex[edge] = nodes[3 + i] = Node();
                }
                double twiceArea = (x[1] - x[0]) * (y[2] - y[0]) - (x[2] - x[0]) * (y[1] - y[0]);
                // ∇L_i = (b_i, c_i) / 2A for the area coordinates L_i.
                var b = new double[3];
                var c = new double[3];
                for (int i = 0; i < 3; i++)
                {
                    b[i] = (y[(i + 1) % 3] - y[(i + 2) % 3]) / twiceArea;
                    c[i] = (x[(i + 2) % 3] - x[(i + 1) % 3]) / twiceArea;
                }
                // Three points integrate the quadratic integrands exactly.
                foreach (var l in gauss)
                {
                    double weight = e * twiceArea / 6;
                    double px = l[0] * x[0] + l[1] * x[1] + l[2] * x[2];
                    double py = l[0] * y[0] + l[1] * y[1] + l[2] * y[2];
                    var dx = new double[6];
                    var dy = new double[6];
                    for (int i = 0; i < 3; i++)
                    {
                        int k = (i + 1) % 3;
                        dx[i] = (4 * l[i] - 1) * b[i];
                        dy[i] = (4 * l[i] - 1) * c[i];
                        dx[3 + i] = 4 * (l[k] * b[i] + l[i] * b[k]);
                        dy[3 + i] = 4 * (l[k] * c[i] + l[i] * c[k]);
                    }
                    for (int i = 0; i < 6; i++)
                    {
                        f[nodes[i]] += weight * (py * dx[i] - px * dy[i]);
                        for (int k = 0; k < 6; k++)
                        {
                            rows[nodes[i]].TryGetValue(nodes[k], out double value);
                            rows[nodes[i]][nodes[k]] = value + weight * (dx[i] * dx[k] + dy[i] * dy[k]);
                        }
                    }
                }
            }
            double[] omega = SolveFixedFirst(rows.Select(r => (r.Keys.ToArray(), r.Values.ToArray())).ToArray(), f.ToArray());
            return omega.Zip(f, (w, fi) => w * fi).Sum();
        }

        /// <summary>
        /// Conjugate gradients with a diagonal preconditioner for the symmetric K ω = f, with ω0 = 0
        /// fixing the free constant of the warping function.
        /// </summary>
        private static double[] SolveFixedFirst((int[] Columns, double[] Values)[] k, double[] f)
        {
            int n = f.Length;
            double Dot(double[] u, double[] v)
            {
                double sum = 0;
                for (int i = 1; i < n; i++) sum += u[i] * v[i];
                return sum;
            }
            var diagonal = k.Select((row, i) => row.Values[Array.IndexOf(row.Columns, i)]).ToArray();
            var omega = new double[n];
            var residual = (double[])f.Clone();
            var z = new double[n];
            var p = new double[n];
            var kp = new double[n];
            for (int i = 1; i < n; i++) p[i] = z[i] = residual[i] / diagonal[i];
            double rz = Dot(residual, z);
            double limit = 1e-20 * Dot(residual, residual);
            for (int iteration = 0; iteration < 10 * n && Dot(residual, residual) > limit; iteration++)
            {
                for (int i = 1; i < n; i++)
                {
                    double sum = 0;
                    for (int m = 0; m < k[i].Columns.Length; m++) sum += k[i].Values[m] * p[k[i].Columns[m]];
                    kp[i] = sum;
                }
                double alpha = rz / Dot(p, kp);
                for (int i = 1; i < n; i++)
                {
                    omega[i] += alpha * p[i];
                    residual[i] -= alpha * kp[i];
                    z[i] = residual[i] / diagonal[i];
                }
                double rzNext = Dot(residual, z);
                for (int i = 1; i < n; i++) p[i] = z[i] + rzNext / rz * p[i];
                rz = rzNext;
            }
            return omega;
        }
    }
}
