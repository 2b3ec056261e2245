/*
 * Builds a flat plate model of a span on ordinary girders and marks where one internal force is
 * read. BuildPreprocess clears earlier data. BuildProcess adds the girder beams, then a half-bay
 * plate strip on each side of every girder, copied along the span, then corrects plate widths and
 * tidies sections, nodes and order. BuildPostprocess adds the driveway and a surface order. The
 * copy options in FemOptions are shared builder state, so BuildCrossPlates changes them only
 * temporarily and restores them in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;

namespace BIT.Core.Domain.Fem.Generators
{
    /// <summary>
    /// Builds a flat plate model for a span with ordinary girders: one plate beam each way from
    /// every girder axis up to the midpoint with its neighbour.
    /// </summary>
    public class PSFemBuilder : CalculateModelBuilder
    {
        public PSFemBuilder(IGbPsDto superstructure, CheckPointOrder plateCheckPointOrder)
            : base(superstructure, plateCheckPointOrder)
        {
            FemOptions.FreedomDegrees = FemFreedom.XYFlatCase;
        }

        public override void BuildPreprocess()
        {
            ClearInitialData();
        }

        public override void BuildProcess()
        {
            // Girder beams come first because BuildSurfaceOrders later looks for beams tagged
            // MainBeam at the check point.
            GenerateGirderBeams();
            BuildCrossPlates();
            // Width correction runs after BuildCrossPlates, since it takes the MainPlate tag that
            // method assigns to the copied plate strips.
            PlateWidthCorrection("MainPlate");
            CompressSameSections();
            DeleteFreeSections();
            DeleteFreeNodes();
            Sorting();
            CheckInitialData();
        }

        public override void BuildPostprocess()
        {
            BuildDriveWay();
            BuildSurfaceOrders();
        }

        protected void BuildCrossPlates()
        {
            var oldCross = FemOptions.BeamSet.CrossBeams;
            FemOptions.BeamSet.CrossBeams = true;
            for (var i = 0; i < _beams.Count; i++)
            {
                var beam = _beams[i];
                if (beam.Section == null)
                {
                    // Every girder must have a section, because width and plate thickness are
                    // taken from it.
                    throw new ArgumentNullException(nameof(beam.Section));
                }
                var curX = beam.XPosition;
                // The span is skewed by _alfa, so a girder's start Y grows with its X.
                var curY = curX * Math.Tan(_alfa);
                var section = beam.Section;
                var hf = beam.hf;
                double ws = section.GetFullWidth();
                // For the outermost girders a full width ws stands in for the missing neighbour:
                // e.g. curX = 0, ws = 2 and the next girder at 3 give a right strip from 0 to 1.5
                // and a left strip from -1 to 0.
                var prevX = curX - ws;
                var nextX = curX + ws;
                if (i < _beams.Count - 1)
                {
                    nextX = _beams[i + 1].XPosition;
                }

                var nextY2 = nextX * Math.Tan(_alfa);
                IFemNode node21 = AddNode(curX, curY, 0, FemSupport.WithoutSupport);
                IFemNode node22 = AddNode(0.5 * (curX + nextX), 0.5 * (curY + nextY2), 0, FemSupport.WithoutSupport);
                // Strips are one unit wide and hf deep, with E and nu taken from the girder
                // section.
                var sectionP2 = GetFemSection(section.GetE(), section.GetNu(), 1, hf);
                sectionP2.Name = "Плита";
                var beam5 = AddBeam(node21, node22, sectionP2);
                beam5.Tag += "MainPlate;Right";
                if (i > 0)
                {
                    prevX = _beams[i - 1].XPosition;
                }

                var prevY2 = prevX * Math.Tan(_alfa);
                IFemNode node23 = AddNode(0.5 * (curX + prevX), 0.5 * (curY + prevY2), 0, FemSupport.WithoutSupport);
                IFemNode node24 = AddNode(curX, curY, 0, FemSupport.WithoutSupport);
                var beam6 = AddBeam(node23, node24, sectionP2);
                beam6.Tag += "MainPlate;Left";
            }

            // With no girders there is nothing to copy along the span.
            if (_ps.Beams.Count < 1)
            {
                return;
            }

            var l = _ps.Lp;
            // The check point's distance along the span: e.g. Lp = 20 and RelativePosition = 0.25
            // give cm = 5.
            var cm = _checkPointOrder.RelativePosition * l;
            var oldCopySupport = FemOptions.NodeSet.CopySupports;
            var oldCopyHinge1 = FemOptions.BeamSet.CopyHinge1;
            var oldCopyHinge2 = FemOptions.BeamSet.CopyHinge2;

            var oldCrossNode = FemOptions.BeamSet.CrossNodes;
            var oldCoin = FemOptions.NodeSet.Coincidence;

            FemOptions.NodeSet.CopySupports = false;
            FemOptions.BeamSet.CopyHinge1 = true;
            FemOptions.BeamSet.CopyHinge2 = true;
            try
            {
                FemOptions.NodeSet.Coincidence = false;
                FemOptions.BeamSet.CrossBeams = true;
                FemOptions.BeamSet.CrossNodes = false;
                // Every beam except the main girders is marked inactive during the copying.
                var delBeams = Beams.Where(b => !b.Tag.Contains("MainBeam"));

                InactiveBeams.Clear();
                InactiveBeams.AddRange(delBeams);

                var mainPlate = Beams.Where(b => b.Tag.Contains("MainPlate")).ToList();
                // The copy step is a tenth of the span, e.g. Lp = 20 gives dx = 2.
                double dx = l / 10;
                // The span is split at the check point so that a node falls exactly on it.
                GenerateLongDirection(mainPlate, 0, cm, dx, false, true);
                GenerateLongDirection(mainPlate, cm, l, dx);
            }
            finally
            {
                FemOptions.NodeSet.CopySupports = oldCopySupport;
                FemOptions.BeamSet.CopyHinge1 = oldCopyHinge1;
                FemOptions.BeamSet.CopyHinge2 = oldCopyHinge2;
                FemOptions.NodeSet.Coincidence = oldCoin;
                FemOptions.BeamSet.CrossBeams = oldCross;
                FemOptions.BeamSet.CrossNodes = oldCrossNode;
            }
        }

        /// <summary>
        /// Marks one main girder beam at the check point; GirderNumber is 1-based and out of range
        /// gives no order.
        /// </summary>
        protected void BuildSurfaceOrders()
        {
            var l = _ps.Lp;
            var num = _checkPointOrder.GirderNumber;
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
            // The check point lies RelativePosition * Lp along Y from the girder's skewed start,
            // e.g. cX = 3, tan(_alfa) = 0.1, RelativePosition = 0.5 and Lp = 20 give cY = 10.3.
            var cY = cX * Math.Tan(_alfa);
            cY += _checkPointOrder.RelativePosition * l;
            var tag = "MainBeam";
            // Candidates are girder beams with either end at the check point's Y, so both the
            // segment ending there and the one starting there can match.
            var plates =
                Beams.Where(
                    b =>
                        b.Tag.Contains(tag) && (DoubleService.IsZero(b.Node1.Y - cY) || DoubleService.IsZero(b.Node2.Y - cY)));
            if (plates.Any())
            {
                // Only beams lying on the chosen girder's axis are kept, which drops other
                // girders' beams at the same Y.
                var begOrder = plates.Where(b => DoubleService.IsZero(b.Node1.X - cX) && DoubleService.IsZero(b.Node2.X - cX)).ToList();
                // -2 is a marker meaning "not set yet"; it is replaced by 0 or 1 depending on
                // which end of the beam lies at the check point.
                var orderD = -2.0d;
                if (tag == "MainPlate")
                {
                    begOrder = plates.Where(b => DoubleService.IsZero(b.Node2.X - cX)).ToList();
                    orderD = 1.0d;
                }

                if (begOrder != null && begOrder.Count > 0)
                {
                    var firstBeam = begOrder.First();
                    if (orderD < -1.0d)
                    {
                        // A beam starting at the check point gets position 0 and one ending there
                        // gets 1, so the force is read at that end.
                        orderD = DoubleService.IsZero(firstBeam.Node1.Y - cY) ? 0 : 1;
                    }

                    // Only the first matching beam is used, even if the segments on both sides of
                    // the check point matched. Moment checks map to My and every other type to Qy.
                    var order = new FemSurfaceOrderOfStrength
                    {
                        Beams = new List<IFemBeam> { firstBeam },
                        StrengthType = _checkPointOrder.Type == StrengthType.M
                            ? FemStrengthType.My
                            : FemStrengthType.Qy,
                        RelativePosition = orderD,
                        LoadCase = 1
                    };
                    SurfaceOrders.Add(order);
                }
                else
                {
                    // When no girder beam lies on the axis at cY, no order is added and only a
                    // message is written.
                    Console.WriteLine($"{begOrder} is null!");
                }
            }
            else
            {
                Console.WriteLine($"Не найдены плиты, расположенные y = {cY}");
            }
        }
    }
}
