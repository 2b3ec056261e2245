using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BIT.Core.Domain.Fem.Generators
{
    public abstract class CalculateModelBuilder : FemBuilder, IEnumerable<ISectionDefinition>
    {
        public List<ISectionDefinition> SectionDefinitions { get; set; } = new List<ISectionDefinition>();

        /// <summary>
        /// Косой угол пролетного строения
        /// </summary>
        protected double _alfa;

        /// <summary>
        /// Параметры проверяемого сечения
        /// </summary>
        protected readonly CheckPointOrder _checkPointOrder;

        /// <summary>
        /// Список ригелей
        /// </summary>
        protected readonly List<IGbBeamDto> _beams;

        /// <summary>
        /// Параметры пролетного строения
        /// </summary>
        protected readonly IGbPsDto _ps;

        /// <summary>
        /// Предварительные действия перед построением
        /// </summary>
        public abstract void BuildPreprocess();

        /// <summary>
        /// Основной алгоритм построения
        /// </summary>
        public abstract void BuildProcess();

        /// <summary>
        /// Завершающие действия 
        /// </summary>
        public abstract void BuildPostprocess();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="superstructure"></param> Параметры пролетного строения
        /// <param name="plateCheckPointOrder"></param> Параметры проверяемого сечения
        public CalculateModelBuilder(IGbPsDto superstructure, CheckPointOrder plateCheckPointOrder)
        {
            _ps = superstructure ?? throw new ArgumentNullException(nameof(superstructure));
            _checkPointOrder = plateCheckPointOrder ?? throw new ArgumentNullException(nameof(plateCheckPointOrder));

            // The beam list is taken from the superstructure, which must provide it.
            _beams = _ps.Beams;
            if (_beams == null) throw new ArgumentNullException(nameof(_beams));
            _alfa = _ps.Obliquity;
        }

        /// <summary>
        /// Собрать результат
        /// </summary>
        /// <returns></returns>
        public (IFemDefinition, IEnumerable<ISectionDefinition>) BuildResult() => (Build(), this);

        /// <summary>
        /// По параметрам балки подобрать и создать сечеие
        /// </summary>
        /// <param name="gbBeam"></param>
        /// <returns></returns>
        public IFemSection GetFemSection(IGbBeamDto gbBeam)
        {
            var sectionDefinition = gbBeam.Section;
            var sectionName = sectionDefinition.Name;
            // The definition is recorded before any naming, so the returned collection holds every
            // section that gets created, repeats included.
            this.SectionDefinitions.Add(sectionDefinition);

            // An empty name is replaced by a unique one so that unnamed sections stay
            // distinguishable.
            if (string.IsNullOrEmpty(sectionName))
            {
                sectionName = Guid.NewGuid().ToString();
            }

            var femSection = GetFemSection(sectionDefinition, false);

            femSection.Name = sectionName;

            return femSection;
        }

        /// <summary>
        /// По задданным параметрам создать прямоугольное сечение
        /// </summary>
        /// <param name="elastic_modulus"></param>
        /// <param name="poissons_ratio"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public IFemSection GetFemSection(double elastic_modulus, double poissons_ratio, double width, double height)
        {
            var contour = new RectSectionContour(
                new SectionMaterial
                {
                    Id = 0,
                    Name = "<Без имени>",
                    Elastic_modulus = elastic_modulus,
                    Poissons_ratio = poissons_ratio,
                    Yield_strength = 1,
                }, 0, 0, width, height);

            // Every rectangular section gets a fresh unique name, so identical sizes are never
            // merged.
            var sectionDefinition = new SectionDefinition(new List<ISectionContour>() { contour });
            sectionDefinition.Name = Guid.NewGuid().ToString();
            // The torsion constant is taken from the rectangle contour itself.
            sectionDefinition.It = contour.GetIt();
            this.SectionDefinitions.Add(sectionDefinition);

            return GetFemSection(sectionDefinition, false);
        }

        /// <summary>
        /// Построить узлы проезжей части для всех узлов, кроме помеченных DriveWayExclude.
        /// </summary>
        protected void BuildDriveWay()
        {
            foreach (var node in this.Nodes)
            {
                // Nodes tagged DriveWayExclude get no roadway node.
                if (node.Tag.Contains("DriveWayExclude")) continue;

                AddDriveWayNode(node, FemDirectionType.Z);
            }
        }

        /// <summary>
        /// Построить главные балки
        /// </summary>
        protected void GenerateGirderBeams()
        {
            // The span is skewed by _alfa, so a girder's start Y grows with its X.
            for (var r = 0; r < _beams.Count; r++)
            {
                // создаем главную
                var beamTemplate = _beams[r];
                var x = beamTemplate.XPosition;
                var y = x * Math.Tan(_alfa);
                var section = GetFemSection(beamTemplate);

                section.Tag += $"GirderNumber={beamTemplate.TypeNumber};MainBeam;";
                section.Name = $"Главная балка";

                FemSupport support1, support2;

                // C and O sections also fix rotation about the Y axis at both ends. The second
                // support leaves Y free so the girder can slide lengthwise.
                if (beamTemplate.SectionType == SectionType.CType || beamTemplate.SectionType == SectionType.OType)
                {
                    support1 = new FemSupport { FemDirectionType.X, FemDirectionType.Y, FemDirectionType.Z, FemDirectionType.YAxis };
                    support2 = new FemSupport { FemDirectionType.X, FemDirectionType.Z, FemDirectionType.YAxis };
                }
                else
                {
                    support1 = FemSupport.DisplacementsFixing;
                    support2 = new FemSupport { FemDirectionType.X, FemDirectionType.Z };
                }
                var node1 = AddNode(x, y, 0, support1, false);
                // The second end lies one span length Lp further along Y.
                var node2 = AddNode(x, y + _ps.Lp, 0, support2, false);

                // The tag is written both on the section and on the beam, so either one can be
                // found by girder number.
                AddBeam(node1, node2, section, 0).Tag += $"GirderNumber={beamTemplate.TypeNumber};MainBeam;";
            }
        }

        /// <summary>
        /// Построить балки или пластинки на определенном шаге в интересующем направлении
        /// </summary>
        /// <param name="beams"></param>Шаблон поперечного сечения балки
        /// <param name="start"></param>Начальное падение шаблона сечения
        /// <param name="end"></param>Конечное падение шаблона сечения
        /// <param name="orientStep"></param>Шаг падения шаблона сечения
        /// <param name="strictStart"></param>Строгое начало
        /// <param name="strictEnd"></param>Строгий конец
        /// <returns></returns>
        protected List<IFemBeam> GenerateLongDirection(
            IList<IFemBeam> beams, double start, double end, double orientStep, bool strictStart = false, bool strictEnd = false)
        {
            var copies = new List<IFemBeam>();
            // Number of intervals, rounded to the nearest whole count; e.g. start 0, end 10, step
            // 3 gives 10/3 = 3.33, so 3 intervals. A span shorter than half a step gives zero, and
            // the division by it below then yields an infinite or NaN step.
            var total = Convert.ToInt32(Math.Round((end - start) / orientStep, 0));
            // The actual spacing is recomputed so the intervals fill the range exactly; for 0..10
            // with 3 intervals it is 3.333, not the requested 3.
            var deltaY = (end - start) / total;
            var originPoint = new Point3D(0, start, 0);
            var vector = new Point3D(0, deltaY, 0); //Расстояние между сечениями

            // Without strictStart the copy at the start position is skipped, and without strictEnd
            // the one at the end, so by default only interior positions get copies; for 3
            // intervals that is i = 1 and 2.
            for (var i = strictStart ? 0 : 1; i <= (strictEnd ? total : total - 1); i++)
            {
                copies.AddRange(CopyBeams(beams, originPoint + vector * i, 1));
            }

            return copies;
        }

        /// <summary>
        /// Произвести корректировку учитывающую неровность краев пластин
        /// </summary>
        /// <param name="plateTag"></param>
        protected void PlateWidthCorrection(string plateTag)
        {
            var correctBeams = Beams.Where(b => b.Tag.Contains("CrossBeamOfPlate") || b.Tag.Contains("MainPlate"));
            // A strip and its copies along the span share the X of their ends, so each strip's
            // width comes from the spacing of its own copies, whether its row lies square or on
            // the skew.
            foreach (var copies in correctBeams.GroupBy(b => (Math.Round(b.Node1.X, 6), Math.Round(b.Node2.X, 6))).ToList())
            {
                // Distinct Y positions of the copies, compared with a tolerance, in ascending
                // order for the widths below.
                var yCoords = copies.Select(b => b.Node1.Y).Distinct(new DoubleEqualityComparer()).OrderBy(y => y).ToList();

                for (var i = 0; i < yCoords.Count(); i++)
                {
                    // Each strip takes half the gap to each neighbour; for Y = 0, 2, 5 the widths
                    // are 1, 2.5 and 1.5. Edge strips only get half of one gap.
                    var realWidth = 0d;
                    if (i > 0)
                    {
                        realWidth += 0.5d * (yCoords[i] - yCoords[i - 1]);
                    }
                    if (i < yCoords.Count() - 1)
                    {
                        realWidth += 0.5d * (yCoords[i + 1] - yCoords[i]);
                    }
                    var yByIndex = yCoords[i];
                    var toReplace = copies.Where(b => DoubleService.IsEqual(b.Node1.Y, yByIndex, FemConstants.epsilon));

                    // A lone strip with no neighbours has zero width and keeps its original section.
                    if (!DoubleService.IsZero(realWidth, FemConstants.epsilon))
                    {
                        foreach (var beam in toReplace)
                        {
                            // A new rectangular section is built per beam, so each call also adds
                            // another entry to SectionDefinitions.
                            var section = GetFemSection(beam.Section.E, beam.Section.Nu, realWidth, beam.Section.Height);
                            // Tag and name are copied so that later lookups by tag still find the
                            // replaced beams.
                            section.Tag = beam.Section.Tag;
                            section.Name = beam.Section.Name;
                            beam.Section = section;
                        }
                    }
                }
            }
        }

        /// <summary>Создает перечисление System.Collections.Generic.IEnumerator{T}, которое может использоваться для циклического прохода по коллекции.</summary>
        /// <returns>Объект <see cref="T:System.Collections.Generic.IEnumerator`1"></see> для <see cref="T:System.Collections.Generic.List`1"></see>.</returns>
        public IEnumerator<ISectionDefinition> GetEnumerator() => this.SectionDefinitions.GetEnumerator();

        /// <summary>Создает перечислитель <see cref="T:System.Collections.Generic.IEnumerator`1"></see>, который выполняет итерацию по коллекции.</summary>
        /// <returns>
        /// Перечислитель, который выполняет итерацию по коллекции.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}
