/*
 * Builds bridge span models with the two generators and checks the FEM definitions they produce.
 * PSFemBuilder is used for T-shaped girders and CTypePSPlateFemBuilder for channel girders, both
 * run through CalculateModelConstructor. A span is three girders of 12 m, possibly skewed. The
 * checks cover beam tags, strip widths, hinges, node extents, and the position of the influence
 * surface peak at the checked girder. A girder number outside 1–3 must produce no surface order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIT.Core.Domain.Fem;
using BIT.Core.Domain.Fem.Generators;
using BIT.Core.Domain.Sections;
using Xunit;

namespace BIT.Tests.Fem
{
    [Collection("Fem")]
    public class GeneratorTests
    {
        /// <summary>
        /// Girder input: a section, its x position, a type number and a section type, with fixed b
        /// and hf values.
        /// </summary>
        private class Girder : IGbBeamDto
        {
            public ISectionDefinition Section { get; set; }
            public double XPosition { get; set; }
            public double b { get; set; } = 0.3;
            public double hf { get; set; } = 0.15;
            public int TypeNumber { get; set; } = 1;
            public SectionType SectionType { get; set; }
        }

        private class Span : IGbPsDto
        {
            public List<IGbBeamDto> Beams { get; set; }
            public double Obliquity { get; set; }
            /// <summary>
            /// Span length 12; AssertWithinSpan uses the same value.
            /// </summary>
            public double Lp { get; set; } = 12;
        }

        /// <summary>Three girders from x0, T-shaped 1.5 m wide or channels 3 m wide, 0.8 m high; options reset.</summary>
        private static Span Girders(SectionType type, double skew = 0, double x0 = 0)
        {
            FemTestModel.Defaults();
            var m = new SectionMaterial { Elastic_modulus = FemTestModel.E, Poissons_ratio = 0.2 };
            // Each girder is placed at its own flange width from the previous one: 1.5 for
            // T-shapes and 3 for channels.
            double w = type == SectionType.CType ? 3 : 1.5;
            // A new section object for each girder, built from a top flange and one or two webs.
            Func<ISectionDefinition> section = () => new SectionDefinition(type == SectionType.CType
                ? new List<ISectionContour> { new RectSectionContour(m, 0, 0.725, w, 0.15), new RectSectionContour(m, -1.35, 0.325, 0.3, 0.65), new RectSectionContour(m, 1.35, 0.325, 0.3, 0.65) }
                : new List<ISectionContour> { new RectSectionContour(m, 0, 0.725, w, 0.15), new RectSectionContour(m, 0, 0.325, 0.3, 0.65) }) { Name = "Girder", It = 0.01 };
            return new Span { Obliquity = skew, Beams = Enumerable.Range(0, 3).Select(i => (IGbBeamDto)new Girder { Section = section(), XPosition = x0 + i * w, SectionType = type }).ToList() };
        }

        private static IFemDefinition Construct(CalculateModelBuilder builder)
        {
            // The constructor fills the builder. The first item of BuildResult is the FEM
            // definition.
            new CalculateModelConstructor(builder).Construct();
            return builder.BuildResult().Item1;
        }

        /// <summary>The surface of the single order, checked for its negative peak near (x, y).</summary>
        private static void AssertSurfacePeak(IFemDefinition definition, double x, double y)
        {
            // Every node must carry a driveway node.
            Assert.Equal(definition.Nodes.Count(), definition.DriveWay.Count());
            var calc = new FemCalculator(definition);
            calc.Calculate();
            Assert.True(calc.IsCalculated());
            var surface = calc.GetSurface(definition.SurfaceOrders.Single());
            var peak = surface.OrderBy(p => p.Z).First();
            // The negative peak must be more than twice the largest positive value.
            Assert.True(-peak.Z > 2 * surface.Max(p => p.Z));
            Assert.Equal(x, peak.X, 6);
            // Y is only checked to within 0.5, because surface points lie on mesh nodes.
            Assert.Equal(y, peak.Y, 0.5);
        }

        /// <summary>Every node lies on the span, between the skewed supports y = x·tan(skew) and Lp further.</summary>
        private static void AssertWithinSpan(IFemDefinition definition, double skew) =>
            Assert.All(definition.Nodes, n => Assert.InRange(n.Y - n.X * Math.Tan(skew), -1e-9, 12 + 1e-9));

        [Theory]
        [InlineData(0)]
        [InlineData(0.2)]
        public void PSFemBuilder_OrdinaryGirdersGiveSurfaceAtCheckPoint(double skew)
        {
            // Girder 2 is the middle one, at x = 1.5, and the check point lies at mid-span y = 6,
            // shifted by the skew.
            var definition = Construct(new PSFemBuilder(Girders(SectionType.TType, skew), new CheckPointOrder(StrengthType.M) { GirderNumber = 2 }));
            // Three main beam lines, one per girder position.
            Assert.Equal(3, definition.Beams.Where(b => b.Tag.Contains("MainBeam")).Select(b => b.Node1.X).Distinct().Count());
            Assert.Equal(60, definition.Beams.Count(b => b.Tag.Contains("MainPlate")));
            Assert.Equal(FemStrengthType.My, ((FemSurfaceOrderOfStrength)definition.SurfaceOrders.Single()).StrengthType);
            // Strips 1.2 apart along the span, half as wide at its ends, skewed or not.
            Assert.Equal(new[] { 0.6, 1.2 }, definition.Beams.Where(b => b.Tag.Contains("MainPlate")).Select(b => Math.Round(b.Section.Width, 9)).Distinct().OrderBy(w => w));
            AssertWithinSpan(definition, skew);
            AssertSurfacePeak(definition, 1.5, 1.5 * Math.Tan(skew) + 6);
        }

        [Theory]
        [InlineData(false, 2, -4, 0)]
        [InlineData(true, 1, 0, 0)]
        [InlineData(false, 2, 0, 0.3)]
        public void CTypePSPlateFemBuilder_ChannelGirdersGiveSurfaceAtCheckGirder(bool hinges, int girderNumber, double x0, double skew)
        {
            // With x0 = -4 the checked girder's axis is at x = -1, the mirror plane x = -1.
            var builder = new CTypePSPlateFemBuilder(Girders(SectionType.CType, skew, x0), new CheckPointOrder(StrengthType.M) { GirderNumber = girderNumber });
            // UseHinges returns the builder itself, so it can be passed on directly.
            var definition = Construct(hinges ? builder.UseHinges() : builder);
            Assert.Equal(hinges, definition.Beams.Any(b => b.Hinge2.Contains(FemDirectionType.YAxis)));
            Assert.Contains(definition.Beams, b => b.Tag.Contains($"GirderNumber={girderNumber};LongRibOfBeam_Left;"));
            // MainBeam-tagged beams appear only when girder 1 is the one checked.
            Assert.Equal(girderNumber == 1, definition.Beams.Any(b => b.Tag.Contains("MainBeam")));
            // Both kinds of strip are as wide as the spacing of their copies along the span, skewed or not.
            foreach (var tag in new[] { "MainPlate", "CrossBeamOfPlate" })
                Assert.Equal(new[] { 0.25, 0.55, 0.7167, 1.1, 1.1833 }, definition.Beams.Where(b => b.Tag.Contains(tag)).Select(b => Math.Round(b.Section.Width, 4)).Distinct().OrderBy(w => w));
            // Channel girders are 3 apart, so girder n lies at x0 + 3(n − 1); the peak is at
            // mid-span, shifted by the skew.
            double x = x0 + 3 * (girderNumber - 1);
            AssertSurfacePeak(definition, x, x * Math.Tan(skew) + 6);
        }

        [Fact]
        public void CTypePSPlateFemBuilder_CheckPointAtSpanEndRefinesWithinSpan()
        {
            // RelativePosition = 1 puts the check point at the end of the span; the refined mesh
            // must still stay inside the span.
            var definition = Construct(new CTypePSPlateFemBuilder(Girders(SectionType.CType), new CheckPointOrder(StrengthType.M) { RelativePosition = 1 }));
            AssertWithinSpan(definition, 0);
        }

        [Fact]
        public void Generators_GirderNumberOutOfRangeGivesNoSurfaceOrder()
        {
            // Girder numbers 4 and 0 lie outside the three girders, so no surface order is made.
            Assert.Empty(Construct(new PSFemBuilder(Girders(SectionType.TType), new CheckPointOrder(StrengthType.M) { GirderNumber = 4 })).SurfaceOrders);
            Assert.Empty(Construct(new CTypePSPlateFemBuilder(Girders(SectionType.CType), new CheckPointOrder(StrengthType.Q) { GirderNumber = 0 })).SurfaceOrders);
        }
    }
}
