using System.Collections.Generic;

namespace BIT.Core.Domain.Fem
{
    public class FemBeamList : List<IFemBeam>
    {
        public FemBeamList()
        {
        }

        public FemBeamList(IEnumerable<IFemBeam> beams) : base(beams)
        {
        }

        public IFemBeam Add(IFemNode node1, IFemNode node2, IFemSection section, double betta, IFemHinge hinge1, IFemHinge hinge2)
        {
            var beam = new FemBeam { Node1 = node1, Node2 = node2, Section = section, Betta = betta, Hinge1 = hinge1, Hinge2 = hinge2 };
            Add(beam);
            return beam;
        }

        /// <summary>
        /// Splits the beam at the node: the beam keeps Node1 and Hinge1 and ends at the node, and the
        /// returned new piece, placed after it, runs on to Node2 with Hinge2.
        /// </summary>
        public IFemBeam InsertNode(IFemBeam beam, IFemNode node)
        {
            var rest = new FemBeam
            {
                Node1 = node,
                Node2 = beam.Node2,
                Section = beam.Section,
                Betta = beam.Betta,
                Hinge1 = FemHinge.WithoutHinge,
                Hinge2 = beam.Hinge2,
                Tag = beam.Tag
            };
            beam.Node2 = node;
            beam.Hinge2 = FemHinge.WithoutHinge;
            Insert(IndexOf(beam) + 1, rest);
            return rest;
        }
    }
}
