/*
 * Converts domain sections, contours and materials into CrossSection data models, and gets section
 * properties from CrossSection's solver. Each read of Properties builds a fresh CrossSection
 * definition and runs Solver on it. It then copies matching public properties of the output onto a
 * new SectionProperties. Sections with no contours or an area below 1e-6 return unfilled
 * properties without solving, and setting Properties throws.
 */
using CrossSection.Analysis;
using System;
using System.ComponentModel.Composition;
using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using System.Linq;

using CS = CrossSection.DataModel;
using CS2 = CrossSection;


namespace BIT.Core.App.Sections
{
    public class SectionSolver : ISectionResult
    {

        #region GeometryHelper

        private ISolutionSettings _solutionSettings;
        private ISectionDefinition _sectionDefinition;

        /// <summary>
        /// Leaves both fields null, so reading Properties then fails on the null definition.
        /// </summary>
        public SectionSolver()
        {

        }

        public SectionSolver(ISectionDefinition sectionDefinition, ISolutionSettings solutionSettings)
        {
            this._solutionSettings = solutionSettings;
            this._sectionDefinition = sectionDefinition;
        }

        public static CrossSection.DataModel.SectionMaterial GetCrossSectionMaterial(ISectionMaterial sectionMaterial)
        {
            return new CrossSection.DataModel.SectionMaterial(sectionMaterial.Name, (int)sectionMaterial.Id, sectionMaterial.Elastic_modulus, sectionMaterial.Poissons_ratio, sectionMaterial.Yield_strength);
        }

        public static CrossSection.DataModel.SectionContour GetCrossSectionContour(ISectionContour sectionContour)
        {
            CS.SectionMaterial csMat = GetCrossSectionMaterial(sectionContour.Material);
            // Vertices keep contour order. Each contour converts its material separately, so
            // contours sharing one domain material get separate CrossSection material objects.
            return new CS.SectionContour(sectionContour.ToList().ConvertAll(
                new Converter<IPoint, CS2.Point2D>(pt => new CS2.Point2D(pt.X, pt.Y))
                ), sectionContour.IsHole, csMat);

        }

        public static CrossSection.DataModel.SectionDefinition GetCrossSectionDefinition(ISectionDefinition sectionDefinition, ISolutionSettings solutionSettings)
        {
            // These defaults are built first, then given to CloneService.CopySamePublicProperties
            // with solutionSettings as the source.
            var ssettings = new CS2.Analysis.SolutionSettings(0.01, 0.0, 30.0, 0.0, true, 0.000010, 500);
            Domain.CloneService.CopySamePublicProperties(solutionSettings, ssettings);

            CrossSection.DataModel.SectionDefinition sectionDefiniton = new CrossSection.DataModel.SectionDefinition(sectionDefinition.Name)
            {
                SolutionSettings = ssettings
            };
            // Contours are added in the domain definition's enumeration order.
            foreach (var contour in sectionDefinition)
            {
                sectionDefiniton.Contours.Add(GetCrossSectionContour(contour));
            }
            return sectionDefiniton;
        }

        public static TriangleNet.Mesh GetMesh(ISectionDefinition sectionDefinition, ISolutionSettings solutionSettings)
        {
            return CrossSection.Triangulation.TriExtensions.Triangulate(GetCrossSectionDefinition(sectionDefinition, solutionSettings));
        }

        #endregion

        #region ISectionResult implementation

        public ISectionProperties Properties
        {
            get
            {
                var props = new SectionProperties();
                // The check is not on the absolute value, so a negative area also returns the
                // unfilled properties.
                if (_sectionDefinition.Count() < 1 || SectionService.GetA(this._sectionDefinition) < 0.000001) return props;

                CrossSection.DataModel.SectionDefinition sectionDefinition = GetCrossSectionDefinition(this._sectionDefinition, this._solutionSettings);

                // Missing output also returns the unfilled properties; a solver exception reaches
                // the caller.
                try
                {
                    new Solver().Solve(sectionDefinition);

                    var csProps = sectionDefinition.Output.SectionProperties;
                    // With no output, the properties are returned unfilled.
                    if (csProps == null) return props;
                    Domain.CloneService.CopySamePublicProperties(csProps, props);
                }
                catch (Exception)
                {
                    throw;
                }
                return props;
            }

            // Properties are read-only in effect; assigning them throws.
            set => throw new NotImplementedException();
        }

        #endregion
    }
}
