/*
 * Models one element of a section for the deformation model: a contour with its own material, a
 * current strain ε, a prestrain εp and a secant factor v. σ turns ε into stress by ElementType,
 * Get_d_ij gives the element's share of the section stiffness scaled by v, and Get_mx, Get_my and
 * Get_n give its share of the internal forces. The solver resets ε and v, adds strain increments,
 * then reads the forces and kε and refreshes v from Get_v for the next step.
 */
using BIT.Core.Domain;
using BIT.Core.Domain.Fem;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using System;
using TriangleNet;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using TriangleNet.Topology;

namespace BIT.Core.App.DefModel
{
    [Serializable]
    public class DefModelSmallest : SectionContour
    {
        public DefModelSmallest(ISectionMaterial material) : base(material) { }

        public DefModelSmallest(ISectionMaterial material, ISectionContour points) : base(material, points) { K = points.K; }

        public DefModelElementType ElementType { get; set; }

        /// <summary>
        /// Secant factor on E in Get_d_ij; starts at 1, meaning full elastic stiffness.
        /// </summary>
        public double v { get; set; } = 1;

        public double E
        {
            get
            {
                return Material.Elastic_modulus;
            }
            set
            {
                Material.Elastic_modulus = value;
            }
        }

        public double R
        {
            get
            {
                return Material.Yield_strength;
            }
            set
            {
                Material.Yield_strength = value;
            }
        }

        public double ε { get; set; }

        public double εp { get; set; }

        /// <summary>
        /// Concrete takes no tension and follows a parabola up to ε1 = 0.002 before holding at -R;
        /// steel is linear up to R/E and then held at ±R.
        /// </summary>
        public double σ
        {
            get
            {
                // Concrete example with ε = -0.001: 1 + ε/ε1 = 0.5, squared 0.25, so σ = -0.75R.
                if (ElementType == DefModelElementType.Concrete)
                {
                    if (ε >= 0)
                        return 0;

                    else if (ε > -ε1)
                        return -(1 - Math.Pow((1 + ε / ε1), 2)) * R;

                    else
                        return -R;
                }
                else
                {
                    // Steel with R = 400 and E = 200000: ε = 0.001 gives min(200, 400) = 200; past
                    // ε1 the sign of ε alone picks ±R.
                    if (Math.Abs(ε) < ε1)
                        return Math.Sign(ε) * Math.Min(E * Math.Abs(ε), R);
                    else
                        return R * Math.Sign(ε);
                }
            }
        }

        /// <summary>
        /// Ratio of the actual stress to the elastic stress at total strain ε + εp; concrete in
        /// tension has σ = 0, so its v becomes 0 and it drops out of the stiffness.
        /// </summary>
        public double Get_v()
        {
            return σ / (E * (ε + εp));
        }

        /// <summary>
        /// Strain where the concrete's stress stops growing and the steel's elastic branch ends; for
        /// steel without a yield plateau the extra 0.002 takes that end past R/E, where σ holds at R.
        /// </summary>
        public double ε1
        {
            get
            {
                if (ElementType == DefModelElementType.Concrete)
                    return 0.002;
                else
                {
                    var x = R / E;
                    if (ElementType == DefModelElementType.ReinforcementNoYieldLine)
                        x += 0.002;

                    return x;
                }
            }
        }

        /// <summary>
        /// Ultimate strain per type; kε divides |ε| by it.
        /// </summary>
        public double ε2
        {
            get
            {
                if (ElementType == DefModelElementType.Concrete)
                    return 0.0035;
                else if (ElementType == DefModelElementType.Prestress)
                    return 0.015;
                else
                    return 0.025;
            }
        }

        /// <summary>
        /// Lever arms x = -Cy and y = Cx match those in Get_mx and Get_my; only the upper triangle
        /// is filled.
        /// </summary>
        public FemSMatrix Get_d_ij()
        {
            FemSMatrix d = new FemSMatrix(3);
            double x = -Cy;
            double y = Cx;
            double xy = x * y;
            double x2 = Math.Pow(x, 2);
            double y2 = Math.Pow(y, 2);

            d[0, 0] = A * x2 * E * v;
            d[1, 1] = A * y2 * E * v;
            d[0, 1] = A * xy * E * v;
            d[0, 2] = A * x * E * v;
            d[1, 2] = A * y * E * v;
            d[2, 2] = A * E * v;

            return d;
        }

        public double Get_mx()
        {
            return σ * A * -Cy;
        }
        public double Get_my()
        {
            return σ * A * Cx;
        }
        public double Get_n()
        {
            return σ * A;
        }

        /// <summary>
        /// Concrete carrying almost no stress returns 0, so it never ends the loading.
        /// </summary>
        public double kε
        {
            get
            {
                if (ElementType == DefModelElementType.Concrete && Math.Abs(σ) < 0.0001)
                    return 0;

                return Math.Abs(ε) / ε2;
            }
        }

        public double Cy => GeometryService.GetCy(this);

        public double Cx => GeometryService.GetCx(this);

        public double A => SectionService.GetA(this);
    }

}
