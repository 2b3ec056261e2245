namespace BIT.Core.Domain.Slvs
{
    public abstract class SlvsEntity
    {
        public Slvs Slv;
        public uint H;

        public SlvsEntity(Slvs s)
        {
            Slv = s;
            // The handle is the entity count plus one, taken before this entity is added, so
            // handles start at 1. Two entities built before either is added get the same handle.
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

            // The two vectors become a quaternion first, because the normal is stored as four
            // parameters.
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
            // These parameters must already exist in the model, since only their handles are
            // passed on.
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
            // The normal takes its direction from the workplane, so the workplane must be added
            // before this.
            Slv.AddNormal2d(H, group, wrkpl.H);
        }
    }

    public class SlvsWorkplane : SlvsEntity
    {
        public SlvsWorkplane(Slvs s) : base(s)
        {
            // Handle 0 stands for free in 3d and is never added, so it does not take up a handle
            // from the count.
            H = 0;

            // don't add to the entity list, we know that it exists
        }

        public SlvsWorkplane(Slvs s, uint group, SlvsPoint origin, SlvsNormal normal) : base(s)
        {
            // Origin and normal must be added first, because only their handles are stored.
            Slv.AddWorkplane(H, group, origin.H, normal.H);
        }
    }
}
