/*
 * Checks the FEM model builder: sections taken from rectangular contours, nodes, hinged beams,
 * forces and loads, copying, mirroring and dividing beams, automatic splitting of crossing beams,
 * node merging, equation numbering and section compression. Each test starts with
 * FemTestModel.Defaults because FemOptions is static and earlier tests change it. The shared "Fem"
 * collection runs these tests one at a time. Later asserts read the definition returned by Build
 * after more builder calls, and they still see those changes.
 */
using System.Linq;
using BIT.Core.Domain.Fem;
using BIT.Core.Domain;
using Xunit;

namespace BIT.Tests.Fem
{
    [Collection("Fem")]
    public class FemBuilderTests
    {
        [Fact]
        public void Build_FrameWithSectionsLoadsCopyMirrorAndDivide()
        {
            FemTestModel.Defaults();
            var b = new FemBuilder();
            var section = b.GetFemSection(FemTestModel.Rect(0.3, 0.6));
            // For a 0.3 × 0.6 rectangle the area is 0.18, Iyy = b·h³/12 with h³ = 0.216, and Izz =
            // h·b³/12 with b³ = 0.027.
            Assert.Equal(0.18, section.F, 9);
            Assert.Equal(0.3 * 0.216 / 12, section.Iyy, 9);
            Assert.Equal(0.6 * 0.027 / 12, section.Izz, 9);
            Assert.Equal(0.3, section.Width, 9);

            var n1 = b.AddNode(0, 0, 0, FemTestModel.Fixed);
            var n2 = b.AddNode(4, 0, 0);
            var beam = b.AddBeam(n1, n2, section, 0, FemHinge.WithoutHinge, FemHinge.LocalYOnly);
            b.AddForce(n2, FemDirectionType.Z, -10);
            b.AddForceOnBeam(beam, FemDirectionType.Z, 0.5, 5);
            b.AddLoad(beam, FemDirectionType.Z, 1, 2, 2);
            // Two copies shifted by (0, 2, 0) per step, so the second copy runs from (0, 4) to (4,
            // 4).
            var copies = b.CopyBeams(new[] { beam }, new Point3D(0, 2, 0), 2).ToList();
            // The mirror flips X, so the end at x = 4 becomes x = −4. The start at x = 0 stays the
            // same node object.
            var mirrored = b.MirrorBeams(new[] { beam }, new Point3D(0, 0, 0), new Point3D(1, 0, 0)).ToList();
            // Two quarter-length pieces of the 4 m beam: the original now ends at x = 1, a new
            // piece runs from 1 to 2, and the rest runs from 2 to 4 and keeps the end hinge.
            b.DivideBeam(beam, 0.25, 0.25);

            var definition = b.Build();
            // Beams are the original, 2 copies, 1 mirror and 2 pieces from the division. Nodes are
            // 2 original, 4 from the copies, 1 new mirrored end and 2 division points.
            Assert.Equal(1 + 2 + 1 + 2, definition.Beams.Count());
            Assert.Equal(2 + 4 + 1 + 2, definition.Nodes.Count());
            Assert.Equal(4, copies[1].Node2.X);
            Assert.Equal(4, copies[1].Node2.Y);
            Assert.Equal(-4, mirrored[0].Node2.X);
            Assert.Same(n1, mirrored[0].Node1);
            Assert.Equal(1, beam.Node2.X);
            var last = definition.Beams.Single(bm => bm.Node2 == n2);
            Assert.Equal(2, last.Node1.X, 9);
            Assert.Contains(FemDirectionType.YAxis, last.Hinge2);
            // The force and the force on the beam fall in load case 1. The distributed load was
            // given case 2.
            Assert.Equal(new[] { 1, 1, 2 }, definition.Impacts.Select(i => i.LoadCase));
        }

        [Fact]
        public void AddBeam_SplitsCrossingBeamsOnlyInsideTolerance()
        {
            FemTestModel.Defaults();
            var b = new FemBuilder();
            var s = b.AddSection(FemTestModel.E, 0.2, 1, 1, 1, 1);
            var a = b.AddBeam(b.AddNode(0, 0, 0), b.AddNode(4, 0, 0), s);
            // This beam crosses a at x = 2, so both beams are split there, which gives four beams.
            b.AddBeam(b.AddNode(2, -2, 0), b.AddNode(2, 2, 0), s);
            // A beam that only touches the end of another one splits nothing.
            b.AddBeam(b.AddNode(4, 0, 0), b.AddNode(4, 3, 0), s);
            var d = b.Build();
            // The two split beams give four pieces, and the touching beam adds one more.
            Assert.Equal(5, d.Beams.Count());
            var cross = a.Node2;
            Assert.Equal(2, cross.X);
            Assert.Equal(4, d.Beams.Count(bm => bm.Node1 == cross || bm.Node2 == cross));

            FemOptions.BeamSet.CrossBeams = false;
            FemOptions.BeamSet.CrossNodes = false;
            // With both splitting options off, a beam that crosses a at x = 1 is added as one beam
            // and splits nothing.
            b.AddBeam(b.AddNode(1, -1, 0), b.AddNode(1, 1, 0), s);
            Assert.Equal(6, d.Beams.Count());

            // A beam split at a node lying on it keeps its end hinges at its ends only.
            FemOptions.BeamSet.CrossNodes = true;
            // This node exists before the beam through it is added, so CrossNodes splits that beam
            // at the node.
            var inner = b.AddNode(2, 5, 0);
            var second = b.AddBeam(b.AddNode(0, 5, 0), b.AddNode(4, 5, 0), s, 0, FemHinge.LocalYOnly, FemHinge.LocalYOnly);
            var first = d.Beams.Single(bm => bm.Node2 == inner);
            Assert.Same(inner, second.Node1);
            // The start hinge stays on the first piece and the end hinge on the second; the new
            // inner ends have none.
            Assert.Equal((true, false, false, true), (first.Hinge1.Any(), first.Hinge2.Any(), second.Hinge1.Any(), second.Hinge2.Any()));
        }

        [Fact]
        public void NodeList_MergesCoincidentNodesWithinTolerance()
        {
            FemTestModel.Defaults();
            var nodes = new FemNodeList();
            var n = nodes.Add(1, 2, 3, FemSupport.WithoutSupport, false);
            // A shift of 1e-7 falls inside the merge tolerance and 1e-4 falls outside it. The last
            // argument asks for a separate node only while NodeSet.Coincidence is on.
            Assert.Same(n, nodes.Add(1 + 1e-7, 2, 3, FemSupport.WithoutSupport, true));
            Assert.NotSame(n, nodes.Add(1 + 1e-4, 2, 3, FemSupport.WithoutSupport, false));
            FemOptions.NodeSet.Coincidence = true;
            Assert.NotSame(n, nodes.Add(1, 2, 3, FemSupport.WithoutSupport, true));
            Assert.Same(n, nodes.Add(1, 2, 3, FemSupport.WithoutSupport, false));
            // The three nodes are n, the node shifted by 1e-4 and the forced coincident node.
            Assert.Equal(3, nodes.Count);
        }

        [Fact]
        public void EquationNumbering_FollowsActiveFreedomDegrees()
        {
            FemTestModel.Defaults(FemFreedom.XYFlatCase);
            var nodes = new FemNodeList();
            for (int i = 0; i < 3; i++)
                nodes.Add(i, 0, 0, null, true);
            // XYFlatCase leaves three active freedoms per node, so 3 nodes give 9 equations and
            // node 2 starts at 2·3 = 6.
            Assert.Equal(9, nodes.EquationCount());
            Assert.Equal(6, nodes.EquationIndex(nodes[2]));
            var k = new FemSMatrix(12);
            for (int i = 0; i < 12; i++)
                for (int j = 0; j < 12; j++)
                    k[i, j] = 100 * i + j;
            // The 12 × 12 matrix covers two nodes of six freedoms each. The compact form keeps
            // local indices 2, 3 and 4 of each node. For example, c[0,0] = k[2,2] = 202, c[3,4] =
            // k[8,9] = 809 and c[1,5] = k[3,10] = 310.
            var c = FemFreedom.GetCompactMatrix(k);
            Assert.Equal(6, c.Size);
            Assert.Equal(202, c[0, 0]);
            Assert.Equal(809, c[3, 4]);
            Assert.Equal(310, c[1, 5]);
        }

        [Fact]
        public void CompressSameSections_JoinsEqualStiffnessAndDropsFreeSections()
        {
            FemTestModel.Defaults();
            var b = new FemBuilder();
            var s1 = b.GetFemSection(FemTestModel.Rect(0.3, 0.6), true);
            var s2 = b.GetFemSection(FemTestModel.Rect(0.3, 0.6), true);
            b.GetFemSection(FemTestModel.Rect(0.2, 0.6), true);
            Assert.NotSame(s1, s2);
            Assert.Same(s1, b.GetFemSection(FemTestModel.Rect(0.3, 0.6)));
            var beam = b.AddBeam(b.AddNode(0, 0, 0), b.AddNode(1, 0, 0), s2);
            b.AddBeam(b.AddNode(0, 1, 0), b.AddNode(1, 1, 0), s1);
            var d = b.Build();
            Assert.Equal(3, d.Sections.Count());
            // s2 has the same stiffness as s1, so beam is moved onto s1. The 0.2-wide section has
            // no beam and is then dropped.
            b.CompressSameSections();
            b.DeleteFreeSections();
            Assert.Same(s1, d.Sections.Single());
            Assert.Same(s1, beam.Section);
        }
    }
}
