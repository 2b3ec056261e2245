/*
 * Builds a flat finite-element model of C-type girders around one checked girder, chosen by the
 * 1-based GirderNumber of the check point order. BuildProcess first calls GenerateGirderBeams,
 * then replaces the checked girder and its neighbours with two rib beams and longitudinal strips,
 * adds transverse strips and half-plates between girders, and repeats them along the span with a
 * finer step near the check position, optionally releasing hinges at the joints. BuildPostprocess
 * passes z = 0 nodes to AddDriveWayNode and registers a surface order on the cross strips at the
 * check point. Later steps find beams by ';'-separated markers in Tag, so tag strings and searched
 * substrings must match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;

namespace BIT.Core.Domain.Fem.Generators
{
    public class CTypePSPlateFemBuilder : CalculateModelBuilder
    {
        /// <summary>
        /// When true, BuildProcess runs BuildHinges. It starts from the check point order's
        /// IsHingeJoint; UseHinges can switch it on, but nothing in this class switches it off.
        /// </summary>
        protected bool IsHinges { get; set; }
        public CTypePSPlateFemBuilder(IGbPsDto superstructure, CheckPointOrder plateCheckPointOrder) 
            : base(superstructure, plateCheckPointOrder)
        {
            // Set in the constructor, so the freedom degrees are in place before BuildPreprocess
            // runs.
            FemOptions.FreedomDegrees = FemFreedom.XYFlatCase;
            IsHinges = plateCheckPointOrder.IsHingeJoint;
        }

        /// <summary>
        /// Fluent switch: enables BuildHinges for BuildProcess and returns this builder for
        /// chaining.
        /// </summary>
        public CTypePSPlateFemBuilder UseHinges()
        {
            IsHinges = true;
            return this;
        }

        public override void BuildPreprocess()
        {
            ClearInitialData();
        }

        /// <summary>
        /// Order matters. The plate steps remove and rebuild beams that GenerateGirderBeams made,
        /// and BuildHinges looks for the half-plate nodes at girder midpoints, so those must exist
        /// first. Width correction, compaction, cleanup and sorting then run on the finished set,
        /// with CheckInitialData last.
        /// </summary>
        public override void BuildProcess()
        {
            GenerateGirderBeams();
            BuildLongPlates();
            BuildCrossPlates();
            if (IsHinges)
            {
                BuildHinges();
            }

            // Width correction is applied per tag marker: to the transverse strips near the
            // checked girder, then to the half-plates between girders.
            PlateWidthCorrection("CrossBeamOfPlate");
            PlateWidthCorrection("MainPlate");
            CompressSameSections();
            DeleteFreeSections();
            DeleteFreeNodes();
            Sorting();
            CheckInitialData();
        }

        public override void BuildPostprocess()
        {
            // Every node at z = 0 (default tolerance) goes to AddDriveWayNode with direction Z;
            // each node this class creates has z = 0.
            foreach (var node in Nodes)
            {
                if (DoubleService.IsZero(node.Z))
                {
                    AddDriveWayNode(node, FemDirectionType.Z);
                }
            }   
            // Runs last, because it searches the finished CrossBeamOfPlate beams by their
            // coordinates.
            BuildSurfaceOrders();
        }

        /// <summary>
        /// Collects the cross strips on the line y = cY through the check point that end at the
        /// checked girder's axis from the left. It registers them as one surface order at their end
        /// (RelativePosition 1) for load case 1. If no strip or no left-ending strip is found, it
        /// only writes to the console.
        /// </summary>
        protected void BuildSurfaceOrders()
        {
            var l = _ps.Lp;
            var num = _checkPointOrder.GirderNumber;
            // GirderNumber is 1-based: only values from 1 to the girder count pass these two
            // checks, and anything else adds no order.
            if (num > _beams.Count())
            {
                return;
            }

            if (num < 1)
            {
                return;
            }

            var beam = _beams[num - 1];
            var cX = beam.XPosition;
            // Example: XPosition 3, tan(_alfa) 0.1, Lp 12 and RelativePosition 0.5 give cY = 0.3 +
            // 6 = 6.3.
            var cY = cX * Math.Tan(_alfa);
            cY += _checkPointOrder.RelativePosition * l;
            // Both end Y values must lie within 0.5 of cY, so only transverse strips near that
            // section qualify.
            var plates = Beams.Where(b => b.Tag.Contains("CrossBeamOfPlate") && DoubleService.IsZero(b.Node1.Y - cY, 0.5) && DoubleService.IsZero(b.Node2.Y - cY, 0.5));
            if (plates.Any())
            {
                // Node2.X must equal the axis and the midpoint must lie left of it. The fourth
                // strip from BuildCrossPlates ends exactly at XPosition, because beamCenterX +
                // 0.5·bb + 3.5·w = XPosition − ws/2 + bb/2 + 0.5·bb + ws/2 − bb.
                var begOrder = plates.Where(b => DoubleService.IsZero(b.Node2.X - cX) && (b.Node1.X + b.Node2.X) / 2 < cX - 0.01).ToList();
                if (begOrder != null && begOrder.Count > 0)
                {
                    // A check point of strength type M maps to My, and any other type maps to Qy.
                    var order = new FemSurfaceOrderOfStrength
                    {
                        Beams = begOrder,
                        StrengthType = _checkPointOrder.Type == StrengthType.M ? FemStrengthType.My : FemStrengthType.Qy,
                        RelativePosition = 1,
                        LoadCase = 1
                    };
                    SurfaceOrders.Add(order);
                }
                else
                {
                    Console.WriteLine($"{begOrder} is null!");
                }
            }
            else
            {
                Console.WriteLine($"Не найдены плиты, расположенные y = {cY}");
            }

        }

        /// <summary>
        /// Rebuilds each C-type girder whose 1-based index is num − 1, num or num + 1. It removes
        /// the beams on the girder axis and adds two supported rib beams at axisX ± (ws/2 − bb/2)
        /// plus longitudinal strips between them, each spanning Lp along Y.
        /// </summary>
        protected void BuildLongPlates()
        {
            var num = _checkPointOrder.GirderNumber;
            // This return is required: with num = 0, the test num + 1 == i + 1 would still match
            // the first girder.
            if (num == 0)
            {
                return;
            }

            for (var i = 0; i < _beams.Count; i++)
            {
                var beam = _beams[i];
                if (beam.SectionType == SectionType.CType)
                {
                    if (num - 1 == i + 1 || num == i + 1 || num + 1 == i + 1)
                    {
                        var axisX = beam.XPosition;
                        double beamCenterX = axisX;
                        // Girder starts lie on a skewed line y = x·tan(_alfa). For example, x = 3
                        // with tan(_alfa) = 0.1 gives y = 0.3; the far end is Lp further along Y.
                        double beamCenterY = beamCenterX * Math.Tan(_alfa);

                        var section = beam.Section;
                        var bb = beam.b;
                        var hf = beam.hf;
                        double hs = section.GetFullHeight();
                        double ws = section.GetFullWidth();
                        // Moves to the centre of the left band of width bb. For example, ws 2 and
                        // bb 0.2 give axisX − 0.9.
                        beamCenterX -= ws / 2 - bb / 2;

                        var e = section.First().Material.Elastic_modulus;
                        var nu = section.First().Material.Poissons_ratio;
                        var femS1 = GetFemSection(e, nu, bb, hs - hf);
                        femS1.Name = "Продольная балка плиты";

                        var nodeW1 = AddNode(beamCenterX, beamCenterY, 0);
                        nodeW1.Tag += "DriveWayExclude;";
                        var nodeW2 = AddNode(beamCenterX, beamCenterY + _ps.Lp, 0);
                        nodeW2.Tag += "DriveWayExclude;";

                        // Removes every beam with both ends on the axis line, so this girder is
                        // represented only by the ribs and strips added below.
                        var beamsWithCore = Beams.Where(b => DoubleService.IsZero(b.Node1.X - axisX) && DoubleService.IsZero(b.Node2.X - axisX)).ToList();
                        foreach (var deleteB in beamsWithCore)
                        {
                            Beams.Remove(deleteB);
                        }

                        DeleteFreeNodes();

                        // The start end (y = beamCenterY) gets DisplacementsFixing; the far end
                        // fixes only X and Z.
                        var w1FixeSupport = FemSupport.DisplacementsFixing;
                        var w2Support = new FemSupport { FemDirectionType.X, FemDirectionType.Z };
                        var nodeW1Left = AddNode(beamCenterX, beamCenterY, 0, w1FixeSupport);
                        var nodeW2Left = AddNode(beamCenterX, beamCenterY + _ps.Lp, 0, w2Support);
                        // The right rib sits at beamCenterX + ws − bb = axisX + ws/2 − bb/2,
                        // matching the left rib on the other side of the axis.
                        var nodeW1Right = AddNode(beamCenterX + ws - bb, beamCenterY, 0, w1FixeSupport);
                        var nodeW2Right = AddNode(beamCenterX + ws - bb, beamCenterY + _ps.Lp, 0, w2Support);

                        double cx = section.GetCx();
                        var beamCutLeft = section.GetCutLeft(cx);
                        var beamCutRight = section.GetCutRight(cx);
                        // Each cut gets half of the full section's It, so the two ribs together
                        // carry the whole It.
                        beamCutLeft.It = 0.5 * section.It;
                        beamCutRight.It = 0.5 * section.It;

                        var bcLeftSection = GetFemSection(beamCutLeft, false);
                        var bcRightSection = GetFemSection(beamCutRight, true);
                        bcLeftSection.Name = "Ребро балки левое";
                        bcRightSection.Name = "Ребро балки правое";
                        bcLeftSection.Tag = "Ребро балки левое";
                        bcRightSection.Tag = "Ребро балки правое";
                        var beamW1 = AddBeam(nodeW1Left, nodeW2Left, bcLeftSection);
                        var beamW2 = AddBeam(nodeW1Right, nodeW2Right, bcRightSection);

                        // The width between the two bands, ws − 2·bb, is split into seven strips,
                        // and the first strip's centre lies 0.5·bb + 0.5·w from beamCenterX. For
                        // example, ws 2 and bb 0.2 give w ≈ 0.229 and centre ≈ 0.214.
                        var w = ws - 2 * bb;
                        w /= 7;
                        var center = 0.5 * bb + 0.5 * w;

                        var nodeCW1 = AddNode(beamCenterX + center, beamCenterY, 0);
                        var nodeCW2 = AddNode(beamCenterX + center, beamCenterY + _ps.Lp, 0);
                        var sectionCore = GetFemSection(e, nu, w, hf);
                        sectionCore.Name = "Продольная балка плиты";
                        var beamCW = AddBeam(nodeCW1, nodeCW2, sectionCore);
                        // Tags hold the 1-based girder number plus a marker that later lookups
                        // match by substring.
                        beamW1.Tag = $"GirderNumber={(i + 1)}" + ";LongRibOfBeam_Left;";
                        beamW2.Tag = $"GirderNumber={(i + 1)}" + ";LongRibOfBeam_Right;";
                        beamCW.Tag = $"GirderNumber={(i + 1)}" + ";LongBeamOfPlate;";
                        // Copies are offset by steps of w. A strip 3·w from beamCW would lie
                        // exactly on axisX, since 0.5·bb + 3.5·w = ws/2 − bb/2. The list's last
                        // element is removed before the list is passed to MirrorBeams with
                        // reference points at axisX.
                        var copyBeams = CopyBeams(new IFemBeam[] { beamCW }, new Point3D(w, 0, 0), 3);
                        var beams = new List<IFemBeam> { beamCW };
                        beams.AddRange(copyBeams);
                        beams.Remove(beams.Last());
                        MirrorBeams(beams,
                            new Point3D(axisX, 0, 0),
                            new Point3D(axisX + 1, 0, 0)).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Adds transverse beams in two groups, then repeats both along the span. First come four
        /// strips from the left band to the axis, passed to MirrorBeams, at the start of each
        /// checked or neighbouring C-type girder. Second come a left and a right half-plate from
        /// each C-type girder to the midpoints between girders. The repetition uses step l/10
        /// outside a window around the check position and l/80 inside it.
        /// </summary>
        protected void BuildCrossPlates()
        {
            var oldCross = FemOptions.BeamSet.CrossBeams;
            var oldCrossNode = FemOptions.BeamSet.CrossNodes;
            // CrossBeams and CrossNodes stay on for this whole method; their saved values are
            // restored in the finally block.
            FemOptions.BeamSet.CrossBeams = true;
            FemOptions.BeamSet.CrossNodes = true;
            var beamList = new List<IFemBeam>();
            for (var i = 0; i < _beams.Count; i++)
            {
                var beam = _beams[i];
                var beamCenterX = beam.XPosition;
                var beamCenterY = beamCenterX * Math.Tan(_alfa);
                var section = beam.Section;
                var bb = beam.b;
                var hf = beam.hf;
                var ws = section.GetFullWidth();
                if (beam.SectionType ==SectionType.CType)
                {
                    // Marks girders that got ribs in BuildLongPlates, so their half-plates below
                    // start at the band centres instead of the axis.
                    bool isCrossBeam = false;
                    var num = _checkPointOrder.GirderNumber;
                    if (num - 1 == i + 1 || num == i + 1 || num + 1 == i + 1)
                    {
                        isCrossBeam = true;
                        var e = section.First().Material.Elastic_modulus;
                        var nu = section.First().Material.Poissons_ratio;

                        beamCenterX -= ws / 2 - bb / 2;

                        IFemNode node1 = AddNode(beamCenterX, beamCenterY, 0);

                        var w = ws - 2 * bb;
                        w /= 7;
                        var center = 0.5 * bb + 0.5 * w;

                        IFemNode node2 = AddNode(beamCenterX + center, beamCenterY, 0);
                        // Strips have width 1 and thickness hf. The nodes sit at offsets 0,
                        // center, center + w, center + 2w and center + 3w from beamCenterX; the
                        // last offset is the girder axis.
                        var sectionP = GetFemSection(e, nu, 1, hf);
                        sectionP.Name = "Поперечная балка плиты";
                        var beamCore = AddBeam(node1, node2, sectionP);
                        beamCore.Tag += "CrossBeamOfPlate;";
                        IFemNode node3 = AddNode(beamCenterX + center + w, beamCenterY, 0);
                        var beam2 = AddBeam(node2, node3, sectionP);
                        beam2.Tag += "CrossBeamOfPlate;";
                        IFemNode node4 = AddNode(beamCenterX + center + w + w, beamCenterY, 0);
                        var beam3 = AddBeam(node3, node4, sectionP);
                        beam3.Tag += "CrossBeamOfPlate;";
                        IFemNode node5 = AddNode(beamCenterX + center + w + w + w, beamCenterY, 0);
                        var beam4 = AddBeam(node4, node5, sectionP);
                        beam4.Tag += "CrossBeamOfPlate;";

                        var beams = new List<IFemBeam>
                        {
                            beamCore, beam2, beam3, beam4
                        };
                        var beams2 = MirrorBeams(beams,
                            new Point3D(beam.XPosition, 0, 0),
                            new Point3D(beam.XPosition + 1, 0, 0)).ToList();
                        // GirderNumber is appended only after MirrorBeams has run. beams2 then
                        // joins both lists into beamList for the span-wise passes.
                        foreach (var b in beams)
                        {
                            b.Tag += $"GirderNumber={i + 1}";
                        }
                        beams2.AddRange(beams);
                        beamList.AddRange(beams2);
                    }

                    var curX = beam.XPosition;
                    beamCenterY = curX * Math.Tan(_alfa);
                    // Defaults for edge girders: with no neighbour on one side, the half-plate
                    // ends ws/2 beyond the axis. For example, curX 10 and ws 2 give an outer
                    // midpoint at 11.
                    var prevX = curX - ws;
                    var nextX = curX + ws;
                    if (i < _beams.Count - 1)
                    {
                        nextX = _beams[i + 1].XPosition;
                    }

                    var nextY2 = nextX * Math.Tan(_alfa);
                    IFemNode node21;

                    if (isCrossBeam)
                    {
                        node21 = AddNode(curX + ws / 2 - bb / 2, beamCenterY, 0, FemSupport.WithoutSupport);
                    }
                    else
                    {
                        node21 = AddNode(curX, beamCenterY, 0, FemSupport.WithoutSupport);
                    }


                    // The node sits halfway to the neighbour in both X and Y, so on a skewed
                    // layout it stays on the line between the two girder starts. BuildHinges
                    // searches for nodes at exactly this X.
                    IFemNode node22 = AddNode(0.5 * (curX + nextX), 0.5 * (beamCenterY + nextY2), 0, FemSupport.WithoutSupport);
                    var sectionP2 = GetFemSection(section.GetE(), section.GetNu(), 1, hf);
                    sectionP2.Name = "Плита";
                    var beam5 = AddBeam(node21, node22, sectionP2);
                    // The right half-plate runs from the girder to the midpoint, so the midpoint
                    // is its Node2, the end BuildHinges releases. The left half-plate starts at
                    // the midpoint as Node1, so BuildHinges leaves that end unchanged.
                    beam5.Tag += "MainPlate;Right";
                    if (i > 0)
                    {
                        prevX = _beams[i - 1].XPosition;
                    }

                    var prevY2 = prevX * Math.Tan(_alfa);
                    IFemNode node23 = AddNode(0.5 * (curX + prevX), 0.5 * (beamCenterY + prevY2), 0, FemSupport.WithoutSupport);
                    IFemNode node24;
                    if (isCrossBeam)
                    {
                        node24 = AddNode(curX - ws / 2 + bb / 2, beamCenterY, 0, FemSupport.WithoutSupport);
                    }
                    else
                    {
                        node24 = AddNode(curX, beamCenterY, 0, FemSupport.WithoutSupport);
                    }

                    var beam6 = AddBeam(node23, node24, sectionP2);
                    beam6.Tag += "MainPlate;Left";
                }
            }

            var l = _ps.Lp;
            // Builds a window at least 1 wide around the check position, clipped to [0, l] when l
            // ≥ 1. With l = 12, RelativePosition 0.5 gives 5.5 to 6.5, 0 gives 0 to 1, and 1 gives
            // 11 to 12; cm is the window's middle.
            var c1 = Math.Max(0, _checkPointOrder.RelativePosition * l - 0.5);
            var c2 = Math.Min(l, _checkPointOrder.RelativePosition * l + 0.5);
            c2 = Math.Min(l, Math.Max(c1 + 1, c2));
            c1 = Math.Min(c1, c2 - 1);
            var cm = (0.5 * (c1 + c2));

            var oldCopySupport = FemOptions.NodeSet.CopySupports;
            var oldCopyHinge1 = FemOptions.BeamSet.CopyHinge1;
            var oldCopyHinge2 = FemOptions.BeamSet.CopyHinge2;

            var oldCoin = FemOptions.NodeSet.Coincidence;

            // Beams copied along the span get no supports but keep their end hinges.
            FemOptions.NodeSet.CopySupports = false;
            FemOptions.BeamSet.CopyHinge1 = true;
            FemOptions.BeamSet.CopyHinge2 = true;
            try
            {
                FemOptions.NodeSet.Coincidence = false;
                FemOptions.BeamSet.CrossBeams = true;
                FemOptions.BeamSet.CrossNodes = false;
                InactiveBeams.Clear();
                var mainPlate = Beams.Where(b => b.Tag.Contains("MainPlate")).ToList();
                // Each beam group gets four passes: step l/10 over [0, c1] and [c2, l], and l/80
                // over [c1, cm] and [cm, c2]. With l = 12, the steps are 1.2 and 0.15.
                double dX = l / 10;
                GenerateLongDirection(mainPlate, 0, c1, dX);
                GenerateLongDirection(mainPlate, c1, cm, dX / 8);
                GenerateLongDirection(mainPlate, cm, c2, dX / 8);
                GenerateLongDirection(mainPlate, c2, l, dX);
                FemOptions.NodeSet.Coincidence = false;
                FemOptions.BeamSet.CrossBeams = true;
                FemOptions.BeamSet.CrossNodes = false;
                InactiveBeams.Clear();
                // The second group, the transverse strips, starts from the same option values and
                // an empty InactiveBeams as the half-plates did.
                GenerateLongDirection(beamList, 0, c1, dX);
                GenerateLongDirection(beamList, c1, cm, dX / 8);
                GenerateLongDirection(beamList, cm, c2, dX / 8);
                GenerateLongDirection(beamList, c2, l, dX);
                InactiveBeams.Clear();
            }
            finally
            {
                // Restores all six saved options even if generation inside try throws, so later
                // builder steps see the earlier settings.
                FemOptions.NodeSet.CopySupports = oldCopySupport;
                FemOptions.BeamSet.CopyHinge1 = oldCopyHinge1;
                FemOptions.BeamSet.CopyHinge2 = oldCopyHinge2;
                FemOptions.NodeSet.Coincidence = oldCoin;
                FemOptions.BeamSet.CrossBeams = oldCross;
                FemOptions.BeamSet.CrossNodes = oldCrossNode;
            }
        }

        /// <summary>
        /// Runs for each pair of adjacent girders. It takes the nodes whose X equals the midpoint
        /// of the two axes (default tolerance) and sets Hinge2 to LocalYOnly on every beam ending
        /// there. For example, girders at 2 and 5 give cX = 3.5. The right half-plates from
        /// BuildCrossPlates end at this midpoint, so they are released there.
        /// </summary>
        private void BuildHinges()
        {
            for (var i = 0; i < _beams.Count - 1; i++)
            {
                var beam1 = _beams[i];
                var beam2 = _beams[i + 1];
                var x1 = beam1.XPosition;
                var x2 = beam2.XPosition;
                var cX = 0.5 * (x1 + x2);

                var nodes =
                    Nodes.Where(nd => DoubleService.IsZero(nd.X - cX))
                        .ToList(); 

                foreach (var beam in Beams.Where(bm => nodes.Contains(bm.Node2)))
                {
                    beam.Hinge2 = FemHinge.LocalYOnly;
                }
            }
        }

    }
}
