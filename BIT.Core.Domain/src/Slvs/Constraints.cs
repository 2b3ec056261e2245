/*
 * Adds a constraint to the model from wrapper objects, passing each one's handle H, or 0 wherever
 * a workplane, point or entity is null.
 */
namespace BIT.Core.Domain.Slvs
{
    public static class Constraints
    {
        public static void AddConstraint(this Slvs model, uint H, uint group, int type, SlvsWorkplane wrkpl,
            double valA, SlvsPoint ptA, SlvsPoint ptB, SlvsEntity entityA, SlvsEntity entityB)
                => model.AddConstraint(H, group, type, wrkpl == null ? 0 : wrkpl.H, valA, ptA == null ? 0 : ptA.H, ptB == null ? 0 : ptB.H, entityA == null ? 0 : entityA.H, entityB == null ? 0 : entityB.H);
    }
}
