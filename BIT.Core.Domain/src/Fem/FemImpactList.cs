/*
 * Holds the impacts of a model: node forces, forces on beams, linear beam loads and imposed
 * movements. Each Add method builds the impact, appends it and returns it, so the caller can keep
 * a handle on it.
 */
using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    public class FemImpactList : List<IFemImpact>
    {
        public FemImpactList()
        {
        }

        public FemImpactList(IEnumerable<IFemImpact> impacts) : base(impacts)
        {
        }

        public IFemForce AddForce(IFemNode node, FemDirectionType direction, double value, int loadCase)
        {
            var force = new FemForce(node, direction, value, loadCase);
            // The force is appended even when an equal one is already in the list, since no
            // duplicate check is made.
            Add(force);
            return force;
        }

        public IFemForceOnBeam AddForceOnBeam(IFemBeam beam, FemDirectionType direction, double relativePosition, double value, int loadCase)
        {
            var force = new FemForceOnBeam(beam, direction, relativePosition, value, loadCase);
            Add(force);
            return force;
        }

        /// <summary>
        /// Value1 acts at the beam's Node1 and Value2 at Node2, so equal values give a uniform
        /// load.
        /// </summary>
        public IFemLoad AddLoad(IFemBeam beam, FemDirectionType direction, double value1, double value2, int loadCase)
        {
            var load = new FemLoad(beam, direction, value1, value2, loadCase);
            Add(load);
            return load;
        }

        public IFemMovement AddMovement(IFemNode node, FemDirectionType direction, double value, int loadCase)
        {
            var movement = new FemMovement(node, direction, value, loadCase);
            Add(movement);
            return movement;
        }
    }
}
