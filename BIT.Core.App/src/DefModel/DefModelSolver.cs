/*
 * Builds an interaction curve of axial force N against moment Mx for a staged section by strain
 * compatibility. GetMeshContours splits breakable contours into triangle elements and keeps the
 * others whole; Solve or Solve2 then call GetMaxStrength many times, each call raising one force
 * component in steps until some element's kε reaches 0.99. While loading, the value reached so far
 * picks a Stage, whose contours decide which elements carry load. Smallest must be set before
 * GetMaxStrength runs, and each call changes its strains, secant factors and positions.
 */
using BIT.Core.App.Sections;
using BIT.Core.Domain;
using BIT.Core.Domain.DefModel;
using BIT.Core.Domain.Fem;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using TriangleNet;
using TriangleNet.Meshing;

namespace BIT.Core.App.DefModel
{
    [DataContract]
    [KnownType(typeof(SectionDefinition))]
    [KnownType(typeof(Stage))]
    public class DefModelSolver
    {
        [DataMember] protected readonly ISectionDefinition _allSectionDefinition;
        
        [DataMember] protected readonly List<Stage> _stages;
        
        /// <summary>
        /// IDs of contours kept as single elements instead of being meshed.
        /// </summary>
        [DataMember] protected readonly List<int> _unbreakableContours;
        
        /// <summary>
        /// Element type per contour ID; unlisted contours become Concrete when meshed and
        /// ReinforcementYieldLine when kept whole.
        /// </summary>
        [DataMember] protected readonly Dictionary<int, DefModelElementType> _contourTypes;
        
        [DataMember] protected readonly int _meshDensity;
        
        /// <summary>
        /// Elements from the latest Solve or Solve2, mutated by every GetMaxStrength call.
        /// </summary>
        [DataMember] public List<DefModelSmallest> Smallest;
        
        /// <summary>
        /// Assigned only when a Solve run ends without error.
        /// </summary>
        [DataMember] public DefModelOutput Output;

        /// <summary>
        /// Copies the dictionary and sequences so later changes by the caller don't reach the
        /// solver; a null unbreakable list means every contour is meshed.
        /// </summary>
        public DefModelSolver(ISectionDefinition allSectionDefinition, IDictionary<int, DefModelElementType> contourTypes, IEnumerable<int> unbreakableContours, IEnumerable<Stage> stages, int meshDensity = 100)
        {
            _allSectionDefinition = allSectionDefinition ?? throw new ArgumentNullException(nameof(allSectionDefinition));
            if (contourTypes == null)
                throw new ArgumentNullException(nameof(contourTypes));
            _contourTypes = new Dictionary<int, DefModelElementType>(contourTypes);
            _unbreakableContours = new List<int>();
            if (unbreakableContours != null)
                _unbreakableContours.AddRange(unbreakableContours);
            if (stages == null)
                throw new ArgumentNullException(nameof(stages));
            _stages = new List<Stage>(stages);
            _meshDensity = meshDensity;
        }
        public List<DefModelSmallest> GetMeshContours()
        {
            List<DefModelSmallest> elements = new List<DefModelSmallest>();
            // All breakable contours are meshed together as one section with _meshDensity.
            IEnumerable<ISectionContour> breakableContours = _allSectionDefinition.Where(IsBreakable);
            IEnumerable<ISectionContour> wholeContours = _allSectionDefinition.Except(breakableContours);
            Mesh mesh = TriangleService.ToMesh(new SectionDefinition(breakableContours), _meshDensity);
            // A triangle goes to every breakable contour holding its centroid, the mean of its
            // three vertices, and takes that contour's Id, K and material, so stage filtering by
            // Id finds it.
            foreach (ISectionContour sectionContour in breakableContours)
            {
                ISectionContour current = sectionContour;
                foreach (var tri in mesh.Triangles.Where(tri => GeometryService.IsPointInside(current, new Point((tri.GetVertex(0).X + tri.GetVertex(1).X + tri.GetVertex(2).X) / 3.0, (tri.GetVertex(0).Y + tri.GetVertex(1).Y + tri.GetVertex(2).Y) / 3.0))))
                {
                    List<IPoint> points = new List<IPoint>();
                    for (int index = 0; index <= 2; ++index)
                        points.Add(new Point(tri.GetVertex(index).X, tri.GetVertex(index).Y));
                    var material = current.Material;
                    DefModelElementType modelElementType = DefModelElementType.Concrete;
                    if (_contourTypes.ContainsKey(current.Id))
                        modelElementType = _contourTypes[current.Id];
                    elements.Add(new DefModelSmallest(material) { Id = current.Id, K = current.K, ElementType = modelElementType, Points = points });
                }
            }
            // Unbreakable contours become one element each, keeping IsHole.
            foreach (ISectionContour sectionContour in wholeContours)
            {
                DefModelElementType modelElementType = DefModelElementType.ReinforcementYieldLine;
                if (_contourTypes.ContainsKey(sectionContour.Id))
                    modelElementType = _contourTypes[sectionContour.Id];
                // On a copy, so moving the elements leaves the caller's points where they are.
                elements.Add(new DefModelSmallest(sectionContour.Material, sectionContour.Copy()) { Id = sectionContour.Id, IsHole = sectionContour.IsHole, ElementType = modelElementType });
            }
            return elements;
        }
        /// <summary>
        /// Finds the pure axial capacity n, then the largest Mx at eleven N levels from 0 to n;
        /// with n = 1000 these are 0, 100, …, 1000. The first failing GetMaxStrength returns its
        /// result with no contour and leaves Output unchanged.
        /// </summary>
        public DefModelOutput Solve()
        {
            Smallest = GetMeshContours();
            DefModelOutput defModelOutput = new DefModelOutput();
            List<IPoint> points = new List<IPoint>();
            // A fiftieth of the largest stage limit, so one component reaches that limit in about
            // 50 steps.
            double preferredNstep = GetPreferredNStep();
            double preferredMxStep = GetPreferredMxStep();
            // Pure axial capacity with both moments zero.
            SolveResult maxStrength = GetMaxStrength(StrengthType.N, preferredNstep, new Strength(0.0, 0.0, 0.0));
            if (!maxStrength.IsCalculated)
            {
                defModelOutput.Result = maxStrength;
                return defModelOutput;
            }
            double n = maxStrength.Strength.N;
            points.Add(new Point(n, 0.0));
            points.Add(new Point(0.0, 0.0));
            double nLevel = 0.0;
            SolveResult solveResult = new SolveResult()
            {
                IsCalculated = false
            };
            // Eleven levels n·i/10, i = 0..10, so rounding drops no level and a zero n ends.
            for (int i = 0; i <= 10; nLevel = n * ++i / 10.0)
            {
                solveResult = GetMaxStrength(StrengthType.Mx, preferredMxStep, new Strength(0.0, 0.0, nLevel));
                if (!solveResult.IsCalculated)
                {
                    defModelOutput.Result = solveResult;
                    return defModelOutput;
                }
                double mx = solveResult.Strength.Mx;
                points.Add(new Point(nLevel, mx));
            }
            // Points in the order added: axial extreme, origin, then one per N level.
            Contour contour = new Contour(points);
            defModelOutput.BearingCapacity.Add(0.0, contour);
            defModelOutput.Result = solveResult;
            Output = defModelOutput;
            return defModelOutput;
        }
        /// <summary>
        /// Mirror of Solve: finds the pure bending capacity mx1 at N = 0, then lowers the moment in
        /// tenths and finds the largest N at each. With mx1 = 500 the levels run 500, 450, …, down
        /// to about 0, giving points (N, Mx).
        /// </summary>
        public DefModelOutput Solve2()
        {
            Smallest = GetMeshContours();
            DefModelOutput defModelOutput = new DefModelOutput();
            List<IPoint> points = new List<IPoint>();
            double preferredNstep = GetPreferredNStep();
            double preferredMxStep = GetPreferredMxStep();
            SolveResult maxStrength = GetMaxStrength(StrengthType.Mx, preferredMxStep, new Strength(0.0, 0.0, 0.0));
            if (!maxStrength.IsCalculated)
            {
                defModelOutput.Result = maxStrength;
                return defModelOutput;
            }
            double mx1 = maxStrength.Strength.Mx;
            points.Add(new Point(0.0, mx1));
            points.Add(new Point(0.0, 0.0));
            SolveResult solveResult = new SolveResult()
            {
                IsCalculated = false
            };
            double mx2 = mx1;
            // The -0.001 tolerance keeps the level near zero moment despite rounding; if mx1 is
            // zero or negative, the loop ends after that level at most.
            while (mx2 >= -0.001)
            {
                solveResult = GetMaxStrength(StrengthType.N, preferredNstep, new Strength(mx2, 0.0, 0.0));
                if (!solveResult.IsCalculated)
                {
                    defModelOutput.Result = solveResult;
                    return defModelOutput;
                }
                double n = solveResult.Strength.N;
                points.Add(new Point(n, mx2));
                mx2 -= mx1 / 10.0;
                // For a non-positive mx1, subtracting mx1/10 would never lower mx2, so the loop
                // stops here.
                if (mx1 <= 0) break;
            }
            Contour contour = new Contour(points);
            defModelOutput.BearingCapacity.Add(0.0, contour);
            defModelOutput.Result = solveResult;
            Output = defModelOutput;
            return defModelOutput;
        }
        /// <summary>
        /// Loads the component named by strengthType in steps of strengthStep while the other
        /// components stay at initialStrength. Each step solves the 3×3 section stiffness for
        /// strain increments, adds them to the stage elements, recomputes the reached force from σ
        /// and refreshes each v. It stops when kε reaches 0.99, the system solve fails or 1000
        /// steps pass.
        /// </summary>
        protected SolveResult GetMaxStrength(StrengthType strengthType, double strengthStep, Strength initialStrength)
        {
            if (Smallest == null)
                throw new NullReferenceException();
            // Every element starts unstrained with elastic stiffness, whatever earlier calls left.
            foreach (DefModelSmallest smallest in Smallest)
            {
                smallest.ε = 0.0;
                smallest.v = 1.0;
            }
            Strength increment = new Strength(0.0, 0.0, 0.0);
            if (strengthType == StrengthType.Mx)
                increment.Mx += strengthStep;
            if (strengthType == StrengthType.My)
                increment.My += strengthStep;
            if (strengthType == StrengthType.N)
                increment.N += strengthStep;

            SolveResult solveResult = new SolveResult() { IsCalculated = true, Strength = new Strength() };

            solveResult.k_max = 0.0;
            int step = 0;
            // The loaded component restarts from zero; the fixed components are applied as load
            // only on the first step.
            Strength reachedStrength = initialStrength;
            if (strengthType == StrengthType.Mx)
                reachedStrength.Mx = 0.0;
            if (strengthType == StrengthType.My)
                reachedStrength.My = 0.0;
            if (strengthType == StrengthType.N)
                reachedStrength.N = 0.0;
            List<DefModelSmallest> defModelSmallestList = Smallest;
            Stage stage = null;
            bool isFirstStep = true;
            while (solveResult.k_max < 0.99)
            {
                double currentStrength = 0.0;
                if (strengthType == StrengthType.Mx)
                    currentStrength = reachedStrength.Mx;
                if (strengthType == StrengthType.My)
                    currentStrength = reachedStrength.My;
                if (strengthType == StrengthType.N)
                    currentStrength = reachedStrength.N;
                // Stages switch as the reached force grows.
                Stage currentStage = GetCurrentStage(strengthType, currentStrength);
                if (currentStage != stage)
                {
                    stage = currentStage;
                    defModelSmallestList = GetStageSmallest(currentStage);
                    // Moves every element, not just the stage's, by the negated GetCx and GetCy of
                    // the stage elements, so lever arms in Get_d_ij and Get_mx are measured from
                    // that point.
                    GeometryService.Translate(Smallest, -GeometryService.GetCx(defModelSmallestList), -GeometryService.GetCy(defModelSmallestList));
                }
                solveResult.Strength = reachedStrength;
                ++step;
                // Only the upper triangle is summed from the elements, then mirrored.
                FemSMatrix symetricMatrix = new FemSMatrix(3);
                for (int i = 0; i < 3; ++i)
                {
                    for (int j = i; j < 3; ++j)
                        symetricMatrix[i, j] = defModelSmallestList.Sum(shp => shp.Get_d_ij()[i, j]);
                }
                symetricMatrix[1, 0] = symetricMatrix[0, 1];
                symetricMatrix[2, 0] = symetricMatrix[0, 2];
                symetricMatrix[2, 1] = symetricMatrix[1, 2];
                FemMatrix column = new FemMatrix(3, 1);
                column[0, 0] = increment.Mx;
                column[1, 0] = increment.My;
                // The axial term is negated, so the sign of N is the opposite of the sum of σA;
                // the sum for N below is negated to match.
                column[2, 0] = -increment.N;
                // Strains accumulate on the elements, so the fixed load enters once and later
                // steps add only the increment.
                if (isFirstStep)
                {
                    column[0, 0] = column[0, 0] + initialStrength.Mx;
                    column[1, 0] = column[1, 0] + initialStrength.My;
                    column[2, 0] = column[2, 0] + -initialStrength.N;
                    isFirstStep = false;
                }
                FemMatrix.SystemSolveReport report = new FemMatrix.SystemSolveReport();
                // A negative report.r1 marks a failed solve, ending the call with
                // IsErrowSolveSystem and a message naming the step.
                FemMatrix femMatrix = FemMatrix.SPBSystemSolveMult(symetricMatrix, column, ref report);
                if (report.r1 < 0)
                {
                    solveResult.Message = string.Format("Расчет завершился ошибкой решения СЛАУ на шаге {0}", step);
                    solveResult.IsCalculated = false;
                    solveResult.IsErrowSolveSystem = true;
                    break;
                }
                double eΘx = femMatrix[0, 0];
                double eΘy = femMatrix[1, 0];
                double eε = femMatrix[2, 0];
                // Plane sections: each strain grows by the axial increment plus both rotations
                // times the lever arms -Cy and Cx used in Get_d_ij.
                foreach (DefModelSmallest defModelSmallest in defModelSmallestList)
                    defModelSmallest.ε += eε + eΘx * -defModelSmallest.Cy + eΘy * defModelSmallest.Cx;
                if (strengthType == StrengthType.Mx)
                    reachedStrength.Mx = defModelSmallestList.Sum(shp => shp.Get_mx());
                if (strengthType == StrengthType.My)
                    reachedStrength.My = defModelSmallestList.Sum(shp => shp.Get_my());
                if (strengthType == StrengthType.N)
                    reachedStrength.N = -defModelSmallestList.Sum(shp => shp.Get_n());
                // The largest strain ratio among the stage elements drives the loop condition.
                solveResult.k_max = defModelSmallestList.Max(shp => shp.kε);
                // New secant factors set the stiffness for the next step.
                foreach (DefModelSmallest smallest in defModelSmallestList)
                    smallest.v = smallest.Get_v();
                // Past 1000 steps the reached strength is copied into the result and
                // IsErrowIterationCountOutOfRange is set.
                int maxSteps = 1000;
                if (step > maxSteps)
                {
                    CloneService.CopySamePublicProperties(reachedStrength, solveResult.Strength);
                    solveResult.Message = string.Format("Расчет остановлен на {0} шаге итераций.", maxSteps);
                    solveResult.IsCalculated = false;
                    solveResult.IsErrowIterationCountOutOfRange = true;
                    break;
                }
            }
            return solveResult;
        }
        /// <summary>
        /// Reads the Strength property named by strengthType (Mx, My or N) and returns the first
        /// stage in list order whose limit exceeds the reached value, else the last. With limits
        /// 100 and 300, both 150 and 400 pick the second; an empty list gives null.
        /// </summary>
        private Stage GetCurrentStage(StrengthType strengthType, double currentStrength)
        {
            string name = strengthType.ToString();
            Strength strength = new Strength(0.0, 0.0, 0.0);
            var property = strength.GetType().GetProperty(name);
            Stage stage = _stages.Where(st => (double)property.GetValue(st.Strengths) > currentStrength).FirstOrDefault();
            if (stage == null)
                stage = _stages.LastOrDefault();
            return stage;
        }
        /// <summary>
        /// Contours in ContoursToAdd minus those in ContoursToRemove, in the order of the full
        /// section; contours in neither list are left out.
        /// </summary>
        private SectionDefinition GetStageSection(Stage stage)
        {
            SectionDefinition stageSection = new SectionDefinition();
            IEnumerable<ISectionContour> removedContours = _allSectionDefinition.Where(cnt => stage.ContoursToRemove.Contains(cnt.Id));
            IEnumerable<ISectionContour> addedContours = _allSectionDefinition.Where(cnt => stage.ContoursToAdd.Contains(cnt.Id));
            stageSection.AddRange(addedContours);
            // Walks backwards so RemoveAt shifts no entry still to be checked.
            for (int index = stageSection.Count - 1; index >= 0; --index)
            {
                if (removedContours.Contains(stageSection[index]))
                    stageSection.RemoveAt(index);
            }
            return stageSection;
        }
        /// <summary>
        /// Matching by Id moves all triangles of a meshed contour in or out of the stage together.
        /// </summary>
        private List<DefModelSmallest> GetStageSmallest(Stage stage)
        {
            SectionDefinition stageSectionDefinition = GetStageSection(stage);
            return Smallest.Where(cnt => stageSectionDefinition.Select(s => s.Id).Contains(cnt.Id)).ToList();
        }
        /// <summary>
        /// On an empty stage list Max throws InvalidOperationException; limits 2000 and 5000 give
        /// an N step of 100.
        /// </summary>
        private double GetPreferredNStep() => _stages.Max(st => st.Strengths.N) / 50.0;
        private double GetPreferredMxStep() => _stages.Max(st => st.Strengths.Mx) / 50.0;
        private bool IsBreakable(ISectionContour cnt) => !_unbreakableContours.Contains(cnt.Id);

    }

    /// <summary>
    /// One load stage: the contours it adds and removes, and Strengths, whose components are the
    /// limits GetCurrentStage compares against and the basis of the step sizes.
    /// </summary>
    public class Stage
    {
        public List<int> ContoursToAdd { get; set; } = new List<int>();

        public List<int> ContoursToRemove { get; set; } = new List<int>();

        public Stage() { }

        public Stage(Strength strengths)
        {
            Strengths = strengths;
        }

        public Strength Strengths { get; set; }
    }

}
