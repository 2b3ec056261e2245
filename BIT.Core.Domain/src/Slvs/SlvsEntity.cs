/*
 * Wrappers that register parameters and geometric entities in an Slvs model and keep the handle
 * each one was given. Every entity takes its handle H from the model's entity count when its base
 * constructor runs. Its own constructor then passes H, with the handles of the parameters or
 * entities it refers to, to the matching Add call on the model. Values given as doubles first
 * become new SlvsParam objects in the same group, so those parameters are registered before the
 * entity that uses them.
 */
namespace BIT.Core.Domain.Slvs
{
    public abstract class SlvsEntity
    {
        public Slvs Slv;
        public uint H;

        public SlvsEntity(Slvs s)
        {
            Slv = s;
            // The handle is the current entity count plus one, e.g. 4 when three entities are
            // present; it stays unique only if every earlier entity was already added to Entities
            // when the next one is built.
            H = (uint)(Slv.Entities.Count + 1);
        }
    }

    public abstract class SlvsPoint : SlvsEntity
    {
        public SlvsPoint(Slvs s) : base(s) { }
    }

    public abstract class SlvsNormal : SlvsEntity
    {
        public SlvsNormal(Slvs s) : base(s) { }
    }

    public class SlvsNormal3d : SlvsNormal
    {
        private SlvsParam qwp;
        private SlvsParam qxp;
        private SlvsParam qyp;
        private SlvsParam qzp;

        public SlvsNormal3d(Slvs s, uint group,
                 double ux, double uy, double uz, double vx, double vy, double vz) : base(s)
        {
            double qw = 0, qx = 0, qy = 0, qz = 0;

            // MakeQuaternion turns the two direction vectors u and v into the quaternion
            // components written into these locals, which then become four new parameters in the
            // given group.
            Slv.MakeQuaternion(ux, uy, uz, vx, vy, vz, ref qw, ref qx, ref qy, ref qz);

            qwp = new SlvsParam(Slv, group, qw);
            qxp = new SlvsParam(Slv, group, qx);
            qyp = new SlvsParam(Slv, group, qy);
            qzp = new SlvsParam(Slv, group, qz);

            Slv.AddNormal3d(H, group, qwp.H, qxp.H, qyp.H, qzp.H);
        }

        public SlvsNormal3d(Slvs s, uint group,
                 SlvsParam qw, SlvsParam qx, SlvsParam qy, SlvsParam qz) : base(s)
        {
            // The given parameters are used as they are; no new parameters are created.
            Slv.AddNormal3d(H, group, qw.H, qx.H, qy.H, qz.H);

            qwp = qw;
            qxp = qx;
            qyp = qy;
            qzp = qz;
        }
    }

    public class SlvsNormal2d : SlvsNormal
    {
        public SlvsNormal2d(Slvs s, uint group, SlvsWorkplane wrkpl) : base(s)
        {
            Slv.AddNormal2d(H, group, wrkpl.H);
        }
    }

    public class SlvsWorkplane : SlvsEntity
    {
        public SlvsWorkplane(Slvs s) : base(s)
        {
            // Handle 0 replaces the one set by the base constructor and is never registered; it is
            // the same value AddConstraint passes for a null workplane.
            H = 0;

            // don't add to the entity list, we know that it exists
        }

        public SlvsWorkplane(Slvs s, uint group, SlvsPoint origin, SlvsNormal normal) : base(s)
        {
            Slv.AddWorkplane(H, group, origin.H, normal.H);
        }
    }
}

namespace BIT.Core.Domain.Slvs
{
    public class SlvsParam
    {
        public uint H;

        public SlvsParam(Slvs s, uint group, double val)
        {
            // Parameters are counted apart from entities: with three parameters present, the next
            // one gets handle 4.
            H = (uint)(s.Params.Count + 1);
            s.AddParam(H, group, val);
        }
    }

    public class SlvsPoint2d : SlvsPoint
    {
        /// <summary>
        /// The u and v parameters are created and registered while the chained constructor's
        /// arguments are evaluated, so they are added to the model before the point itself.
        /// </summary>
        public SlvsPoint2d(Slvs s, uint group, SlvsWorkplane wrkpl, double u, double v)
            : this(s, group, wrkpl, new SlvsParam(s, group, u), new SlvsParam(s, group, v)) { }

        public SlvsPoint2d(Slvs s, uint group, SlvsWorkplane wrkpl, SlvsParam u, SlvsParam v) : base(s)
        {
            Slv.AddPoint2d(H, group, wrkpl.H, u.H, v.H);
        }
    }

    public class SlvsPoint3d : SlvsPoint
    {
        public SlvsPoint3d(Slvs s, uint group, double x, double y, double z)
            : this(s, group, new SlvsParam(s, group, x), new SlvsParam(s, group, y), new SlvsParam(s, group, z)) { }

        public SlvsPoint3d(Slvs s, uint group, SlvsParam x, SlvsParam y, SlvsParam z) : base(s)
        {
            Slv.AddPoint3d(H, group, x.H, y.H, z.H);
        }
    }

    public class SlvsDistance : SlvsEntity
    {
        public SlvsDistance(Slvs s, uint group, SlvsWorkplane wrkpl, double d)
            : this(s, group, wrkpl, new SlvsParam(s, group, d)) { }

        public SlvsDistance(Slvs s, uint group, SlvsWorkplane wrkpl, SlvsParam d) : base(s)
        {
            Slv.AddDistance(H, group, wrkpl.H, d.H);
        }
    }

    public class SlvsSegment : SlvsEntity
    {
        public SlvsSegment(Slvs s, uint group, SlvsWorkplane wrkpl, SlvsPoint ptA, SlvsPoint ptB) : base(s)
        {
            Slv.AddLineSegment(H, group, wrkpl.H, ptA.H, ptB.H);
        }
    }

    public class SlvsArc : SlvsEntity
    {
        public SlvsArc(Slvs s, uint group, SlvsWorkplane wrkpl, SlvsNormal normal, SlvsPoint center, SlvsPoint start, SlvsPoint end) : base(s)
        {
            Slv.AddArcOfCircle(H, group, wrkpl.H, normal.H, center.H, start.H, end.H);
        }
    }

    public class SlvsCircle : SlvsEntity
    {
        /// <summary>
        /// Here the center comes before the normal, the reverse of the order SlvsArc uses.
        /// </summary>
        public SlvsCircle(Slvs s, uint group, SlvsWorkplane wrkpl, SlvsPoint center, SlvsNormal normal, SlvsDistance radius) : base(s)
        {
            Slv.AddCircle(H, group, wrkpl.H, center.H, normal.H, radius.H);
        }
    }
}
