/*
 * Extension methods on Slvs that build and register one parameter or entity per call and return it
 * as object. FreeIn3d registers nothing and returns the handle-0 workplane. Because the results
 * are typed as object, callers must cast them to the concrete class before passing them to the
 * other methods here, which take SlvsWorkplane, SlvsPoint, SlvsNormal or SlvsParam.
 */
namespace BIT.Core.Domain.Slvs
{
    public static class SlvsService
    {
        public static object FreeIn3d(this Slvs model) => new SlvsWorkplane(model);
        public static object NewParam(this Slvs model, uint group, double val) => new SlvsParam(model, group, val);
        /// <summary>
        /// Double coordinates create new parameters in the same group; the SlvsParam overload
        /// reuses existing ones so that several entities can share a parameter.
        /// </summary>
        public static object NewPoint2d(this Slvs model, uint group, SlvsWorkplane wrkpl, double u, double v) => new SlvsPoint2d(model, group, wrkpl, u, v);
        public static object NewPoint2d(this Slvs model, uint group, SlvsWorkplane wrkpl, SlvsParam u, SlvsParam v) => new SlvsPoint2d(model, group, wrkpl, u, v);
        public static object NewPoint3d(this Slvs model, uint group, double x, double y, double z) => new SlvsPoint3d(model, group, x, y, z);
        public static object NewPoint3d(this Slvs model, uint group, SlvsParam x, SlvsParam y, SlvsParam z) => new SlvsPoint3d(model, group, x, y, z);
        public static object NewNormal3d(this Slvs model, uint group, double ux, double uy, double uz, double vx, double vy, double vz) => new SlvsNormal3d(model, group, ux, uy, uz, vx, vy, vz);
        public static object NewNormal3d(this Slvs model, uint group, SlvsParam qw, SlvsParam qx, SlvsParam qy, SlvsParam qz) => new SlvsNormal3d(model, group, qw, qx, qy, qz);
        public static object NewNormal2d(this Slvs model, uint group, SlvsWorkplane wrkpl) => new SlvsNormal2d(model, group, wrkpl);
        public static object NewDistance(this Slvs model, uint group, SlvsWorkplane wrkpl, double d) => new SlvsDistance(model, group, wrkpl, d);
        public static object NewDistance(this Slvs model, uint group, SlvsWorkplane wrkpl, SlvsParam d) => new SlvsDistance(model, group, wrkpl, d);
        public static object NewLineSegment(this Slvs model, uint group, SlvsWorkplane wrkpl, SlvsPoint ptA, SlvsPoint ptB) => new SlvsSegment(model, group, wrkpl, ptA, ptB);
        /// <summary>
        /// pstart and pend become the arc's start and end points.
        /// </summary>
        public static object NewArcOfCircle(this Slvs model, uint group, SlvsWorkplane wrkpl, SlvsNormal normal, SlvsPoint center, SlvsPoint pstart, SlvsPoint pend) => new SlvsArc(model, group, wrkpl, normal, center, pstart, pend);
        /// <summary>
        /// The radius is a distance entity, not a plain number, so it is made first with
        /// NewDistance.
        /// </summary>
        public static object NewCircle(this Slvs model, uint group, SlvsWorkplane wrkpl, SlvsPoint center, SlvsNormal normal, SlvsDistance radius) => new SlvsCircle(model, group, wrkpl, center, normal, radius);
        public static object NewWorkplane(this Slvs model, uint group, SlvsPoint origin, SlvsNormal normal) => new SlvsWorkplane(model, group, origin, normal);
    }
}
