using System;
using System.Collections.Generic;
using System.Linq;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Sections;

// Основная логика формирования нагрузок и заданий на работу в методе конечных элементов (МКЭ)

namespace BIT.Core.Domain.Fem
{
    /// <summary>
    /// Collects nodes, beams, sections, impacts, rolling paths and surface orders, and hands them
    /// to a model definition on Build.
    /// </summary>
    public class FemBuilder : IFemBuilder
    {
        #region Fields

        private FemTracing Report = FemTracing.GetInstance();

        #endregion

        #region Constructors

        public FemBuilder()
        {
            // Building resets the shared active load case to 1, so an impact added with loadCase
            // -1 goes to case 1 until the option is changed.
            FemOptions.ActiveLoadCase = 1;
        }

        #endregion

        #region Properties

        public FemNodeList InactiveNodes { get; } = new FemNodeList();

        public FemBeamList InactiveBeams { get; } = new FemBeamList();

        protected FemNodeList Nodes { get; } = new FemNodeList();

        protected FemBeamList Beams { get; } = new FemBeamList();

        protected FemSectionList Sections { get; } = new FemSectionList();

        protected FemImpactList Impacts { get; } = new FemImpactList();

        protected FemDriveWayList DriveWay { get; } = new FemDriveWayList();

        protected FemSurfaceOrderList SurfaceOrders { get; } = new FemSurfaceOrderList();

        #endregion

        #region Methods

        #region IFemBuilder Members

        /// <summary>
        /// The definition gets these same list instances, so later builder edits also change an
        /// already built definition.
        /// </summary>
        public IFemDefinition Build()
        {
            return new FemDefinition(Nodes, Beams, Sections, Impacts, DriveWay, SurfaceOrders);
        }

        // Жесткости сечений для РСН, размерности СИ
        // Sigma  = G * 1e-6 (G = N / mm2)
        public IFemSection GetFemSection(ISectionDefinition section, bool addIfExist = false)
        {
            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }

            var E = section.GetE();         // Модуль упругости, МПа
            var Nu = section.GetNu();       // Коэф Пуассона
            var F = section.GetA();         // Площадь
            var FullHeight = section.GetFullHeight();
            var FullWidth = section.GetFullWidth();

            // Проверка данных сечения
            var J4_It = section.It;         // Момент инерции при кручении
            var J4_Ix = section.GetIx();    // Wiki/Sections - Мин значение момента инерции при изгибе
            var J4_Iy = section.GetIy();    // Wiki/Sections - Макс значение момента инерции при изгибе

            // A zero value only adds an error to the trace; the section is still created and
            // returned. Inertia values use a finer tolerance (1e-10) than the other values (1e-6)
            // because they are much smaller numbers.
            if (DoubleService.IsZero(E, FemConstants.epsilon) ||
                DoubleService.IsZero(Nu, FemConstants.epsilon) ||
                DoubleService.IsZero(F, FemConstants.epsilon) ||
                DoubleService.IsZero(FullHeight, FemConstants.epsilon) ||
                DoubleService.IsZero(FullWidth, FemConstants.epsilon) ||
                DoubleService.IsZero(J4_It, 1e-10) ||
                DoubleService.IsZero(J4_Ix, 1e-10) ||
                DoubleService.IsZero(J4_Iy, 1e-10))
            {
                FemTracing.GetInstance().Add(
                   0,
                   FemMessageType.Error,
                   "Нулевые характеристики у сечения '" + section.Name + "'",
                   "Попробуйте повторить расчет с другими параметрами сечения");
            }

            // Добавление готового сечения                      
            var result = AddSection(E, Nu, F, J4_It, J4_Ix, J4_Iy, addIfExist);
            // These values are set after AddSection, so when an identical section is reused its
            // name, size and source are overwritten by this call.
            result.Name = section.Name;
            result.Height = FullHeight;
            result.Width = FullWidth;
            result.Ybot = section.GetYbot();
            result.Ytop = section.GetYtop();
            result.Source = section;

            return result;
        }


        // Процедура удаления свободных узлов (без стержней)
        public void DeleteFreeNodes()
        {
            // Walks backwards so that removing Nodes[i] does not shift the nodes that are still to
            // be checked.
            for (var i = Nodes.Count() - 1; i >= 0; i--)
            {
                // Не принадлежащие ни одному стержню узлы рамы удаляются из списка 
                var beamCount = Beams.Where(bm => bm.Node1 == Nodes[i] || bm.Node2 == Nodes[i]).Count();
                // Only point forces count as keeping a node; a node held by a movement impact
                // alone is still removed.
                var impactCount = Impacts.OfType<IFemForce>().Where(imp => imp.Node == Nodes[i]).Count();
                var driveCount = DriveWay.Where(drv => drv.Node == Nodes[i]).Count();

                // Узел удаляется, если он не входит ни в один стрежень, нет силы приложенной к узлу и к узлу нет пути проката

                // Остальные узлы остаются в списке
                if (beamCount < 1 && impactCount < 1 && driveCount < 1)
                {
                    Nodes.Remove(Nodes[i]);
                }
            }
        }

        // Процедура удаления свободных сечений
        // оно не принадлежат ни одному стержню рамы
        public void DeleteFreeSections()
        {
            // Backward loop for the same reason: removal must not skip the next section.
            for (var i = Sections.Count() - 1; i >= 0; i--)
            {
                var cnt = Beams
                    .Where(bm => bm.Section == Sections[i])
                    .Count();
                if (cnt < 1)
                {
                    Sections.Remove(Sections[i]);
                }
            }
        }

        // Процедура сжатия сечений (нумерация ведется с единицы)
        //      Если сечения с номерами "i" и "j" идентичны, то список сечений сокращается на 1,
        //      а все стержни, в которых указано сечение с номером "i", приводится к сечению с номером "j",
        //      так как все стержни с номерами больше "i-го" на 1 уменьшают номер сечения        
        public void CompressSameSections()
        {
            // For each section, starting from the last, looks for an equal earlier one. Beams move
            // to the earlier section and the later one is dropped, so the first occurrence always
            // survives. The break matters because index i is gone after RemoveAt.
            for (var i = Sections.Count() - 1; i > 0; i--)
            {
                for (var j = i - 1; j >= 0; j--)
                {
                    if (Sections[i].Equals(Sections[j]))
                    {
                        // Changing the beam's section does not change which beams Where yields,
                        // because all matching beams stay reachable while this loop runs.
                        foreach (var bm in Beams.Where(bm => bm.Section == Sections[i]))
                        {
                            ((FemBeam)bm).Section = Sections[j];
                        }

                        Sections.RemoveAt(i);
                        break;
                    }
                }
            }
        }


        /// <summary>Сортировка стержней и узлов по X, затем по Y</summary>
        public void Sorting()
        {
            // Two stable sorts, first by X and then by Y, leave beams ordered by Y with ties kept
            // in X order. The sort keys come from Node1 only. Results are copied back into the
            // same list so that references to Beams stay valid.
            var beams = Beams.OrderBy(bm => bm.Node1.X);

            var tmp = new FemBeamList();
            foreach (var item in beams)
            {
                tmp.Add(item);
            }

            for (var i = 0; i < Beams.Count; i++)
            {
                Beams[i] = tmp[i];
            }

            beams = Beams.OrderBy(bm => bm.Node1.Y);
            tmp = new FemBeamList();
            foreach (var item in beams)
            {
                tmp.Add(item);
            }

            for (var i = 0; i < Beams.Count; i++)
            {
                Beams[i] = tmp[i];
            }

            // Nodes are sorted the same way: by Y, with ties in X order.
            var nodes = Nodes.OrderBy(nd => nd.X);
            var tmpNd = new FemNodeList();
            foreach (var item in nodes)
            {
                tmpNd.Add(item);
            }

            for (var i = 0; i < Nodes.Count; i++)
            {
                Nodes[i] = tmpNd[i];
            }

            nodes = Nodes.OrderBy(nd => nd.Y);
            tmpNd = new FemNodeList();
            foreach (var item in nodes)
            {
                tmpNd.Add(item);
            }

            for (var i = 0; i < Nodes.Count; i++)
            {
                Nodes[i] = tmpNd[i];
            }
        }

        /// <summary>Проверка исходных данных</summary>
        public bool CheckInitialData()
        {
            // Checks stop at the first failing group, so zero-length beams are reported and
            // zero-area sections are not checked until those are gone. Duplicate beams give only a
            // warning and do not make the result false.
            var zeroLengthBeams = Beams.Where(b => DoubleService.IsZero(FemService.GetLength(b), FemConstants.epsilon));
            var zeroLengthBeamCount = zeroLengthBeams.Count();
            if (zeroLengthBeamCount > 0)
            {
                foreach (var beam in zeroLengthBeams)
                {
                    Report.Add(
                        0,
                        FemMessageType.Error,
                        string.Format("Нулевая длина элемента № {0}.", Beams.IndexOf(beam) + 1),
                        "");
                }

                Report.Add(
                    0,
                    FemMessageType.Error,
                    string.Format("Нулевая длина элемента ({0}) шт.", zeroLengthBeamCount),
                    "");

                return false;
            }

            var zeroSectionBeams = Beams.Where(b => DoubleService.IsZero(b.Section.F, FemConstants.epsilon));
            var zeroSectionBeamCount = zeroSectionBeams.Count();
            if (zeroSectionBeamCount > 0)
            {
                foreach (var beam in zeroSectionBeams)
                {
                    Report.Add(
                        0,
                        FemMessageType.Error,
                        string.Format("Нулевая площадь элемента № {0}.", Beams.IndexOf(beam) + 1),
                        "");
                }

                Report.Add(
                    0,
                    FemMessageType.Error,
                    string.Format("Нулевые площади элементов ({0}) шт.", zeroSectionBeamCount),
                    "");

                return false;
            }

            for (var i = 0; i < Beams.Count; i++)
            {
                for (var j = i + 1; j < Beams.Count; j++)
                {
                    // Beams with the same two end nodes in either order are counted as duplicates.
                    if ((Beams[i].Node1 == Beams[j].Node1 && Beams[i].Node2 == Beams[j].Node2) ||
                        (Beams[i].Node1 == Beams[j].Node2 && Beams[i].Node2 == Beams[j].Node1))
                    {
                        Report.Add(
                            0,
                            FemMessageType.Warning,
                            string.Format(
                                "Элементы № {0} и № {1} оказались в одной и той же позиции.",
                                i + 1,
                                j + 1),
                            "");
                    }
                }
            }

            return true;
        }

        /// <summary>Очистка исходных данных</summary>
        public void ClearInitialData()
        {
            // Очищаются все параметры ФЭСШ, кроме начального номера загружения
            Impacts.Clear();
            DriveWay.Clear();
            SurfaceOrders.Clear();

            Beams.Clear();
            Nodes.Clear();
            Sections.Clear();
        }

        /// <summary>Разделение стержня</summary>
        public IFemBeam DivideBeam(IFemBeam beam, double relativePosition = 0.5)
        {
            // relativePosition runs from Node1 (0) to Node2 (1); 0.25 on a beam from x=0 to x=8
            // gives x=2.
            var x = beam.Node1.X + ((beam.Node2.X - beam.Node1.X) * relativePosition);
            var y = beam.Node1.Y + ((beam.Node2.Y - beam.Node1.Y) * relativePosition);
            var z = beam.Node1.Z + ((beam.Node2.Z - beam.Node1.Z) * relativePosition);

            // A point within CrossTolerance of either end gives null, and the caller has to handle
            // that.
            if (relativePosition > FemOptions.BeamSet.CrossTolerance && (1 - relativePosition) > FemOptions.BeamSet.CrossTolerance)
            {
                var node = AddNode(x, y, z, true);
                return Beams.InsertNode(beam, node);
            }

            // Если точка совпадает с концом стержня, то разделение не происходит
            return null;
        }


        /// <summary>Разделение стержня по точкам, относительным позициям, перечисленным через запятую, 
        /// указанным относительно длины стержня (1 - разделение не происходит)
        /// </summary>
        public void DivideBeam(IFemBeam beam, params double[] relativePositions)
        {
            // Positions are consecutive segment fractions of the original length, not absolute
            // positions: {0.25, 0.25, 0.5} cuts at 25% and 50%. A final piece reaching the end
            // (sum ≈ 1) is dropped because it needs no cut.
            var summa = relativePositions.Sum();
            if (summa > 1)
            {
                Report.Add(
                    0,
                    FemMessageType.Error,
                    "Не корректрна сумма относительных позиций разделения стержня.",
                    "");

                throw new Exception("Не корректрна сумма относительных позиций разделения стержня.");
            }

            var count = (summa < 1 - FemOptions.BeamSet.CrossTolerance) ? relativePositions.Count() : relativePositions.Count() - 1;
            var positions = new double[count];

            for (var i = 0; i < count; i++)
            {
                // Lengths are taken from the original beam before any split, because the beam gets
                // shorter after each cut.
                positions[i] = FemService.GetLength(beam) * relativePositions[i];
            }

            var curBeam = beam;
            for (var i = 0; i < count; i++)
            {
                // The absolute length is turned into a fraction of the remaining beam; on a 10 m
                // beam with positions 2.5 and 2.5, the second cut uses 2.5 / 7.5 ≈ 0.333. This
                // relies on the piece returned by InsertNode being the remainder toward Node2. A
                // null from an end-point split makes the next GetLength fail.
                var alpha = positions[i] / FemService.GetLength(curBeam);
                curBeam = DivideBeam(curBeam, alpha);
            }
        }

        /// <summary>Формирует новый узел</summary>        
        public IFemNode AddNode(double X, double Y, double Z, bool AddIfExist = true)
        {
            return AddNode(X, Y, Z, FemSupport.WithoutSupport, AddIfExist);
        }

        /// <summary>Формирует новый узел</summary>        
        public IFemNode AddNode(IPoint3D point, IFemSupport support, bool AddIfExist = true)
        {
            return AddNode(point.X, point.Y, point.Z, support, AddIfExist);
        }

        /// <summary>Формирует новый узел</summary>
        public IFemNode AddNode(double X, double Y, double Z, IFemSupport Support, bool AddIfExist = true)
        {
            return Nodes.Add(X, Y, Z, Support, AddIfExist);
        }

        /// <summary>Формирует новый стержень</summary>
        public IFemBeam AddBeam(IFemNode Node1, IFemNode Node2)
        {
            return AddBeam(Node1, Node2, FemOptions.BeamSet.ActiveSection, FemOptions.BeamSet.ActiveBetta);
        }

        /// <summary>Формирует новый стержень</summary>
        public IFemBeam AddBeam(IFemNode Node1, IFemNode Node2, IFemSection Section, double Betta = 0)
        {
            return AddBeam(Node1, Node2, Section, Betta, FemHinge.WithoutHinge, FemHinge.WithoutHinge);
        }

        /// <summary>Формирует новый стержень</summary>
        public IFemBeam AddBeam(IFemNode Node1, IFemNode Node2, IFemSection Section, double Betta, IFemHinge Hinge1, IFemHinge Hinge2)
        {
            // The node count before crossing splits tells the node-on-segment pass below which
            // nodes were just created.
            var oldNodeCnt = Nodes.Count;
            // Проверка пересечения стержней без общих узлов
            if (FemOptions.BeamSet.CrossBeams)
            {
                for (var i = 0; i < Beams.Count; i++)
                {
                    var curBeam = Beams[i];
                    if (!InactiveBeams.Contains(Beams[i]))
                    {
                        var curNode1 = curBeam.Node1;
                        var curNode2 = curBeam.Node2;
                        if (!InactiveNodes.Contains(curNode1) && !InactiveNodes.Contains(curNode2))
                        {
                            var node1 = Node1;
                            var node2 = Node2;
                            var p = new FemPoint(0, 0, 0);
                            // Existing beams crossed by the new one are split at the crossing,
                            // unless the crossing is within tolerance of the existing beam's ends.
                            // The new beam itself is split later by the node pass. Inactive beams
                            // and beams with an inactive end are skipped.
                            if (FemGeometry.SegmentsIntersection(curNode1, curNode2, node1, node2, p))
                            {

                                FemGeometry.LineIntersection(
                                    curNode1,
                                    curNode2,
                                    node1,
                                    node2,
                                    p,
                                    out var c,
                                    out var d);
                                if ((c.X > FemOptions.BeamSet.CrossTolerance) && ((1 - c.X) > FemOptions.BeamSet.CrossTolerance))
                                {
                                    // Passing false for AddIfExist is meant to reuse a node that
                                    // already sits at the crossing point.
                                    var nd = AddNode(p.X, p.Y, p.Z, false);
                                    Beams.InsertNode(curBeam, nd);
                                }
                            }
                        }
                    }
                }
            }

            var newNodeCnt = Nodes.Count;
            var spp = true;
            // Without CrossNodes, only nodes created by the crossing splits above (index ≥
            // oldNodeCnt) can split the new beam. With CrossNodes, any node lying on it can.
            if (FemOptions.BeamSet.CrossNodes || (newNodeCnt > oldNodeCnt))
            {
                for (var i = 0; i < Nodes.Count; i++)
                {
                    var node = Nodes[i];
                    if ((node != Node1) && (node != Node2) &&
                        (!FemGeometry.IsZero2(
                            FemGeometry.LengthByPoints(node, Node1),
                            FemConstants.epsilon)) &&
                        (!FemGeometry.IsZero2(
                            FemGeometry.LengthByPoints(node, Node2),
                            FemConstants.epsilon)) &&
                        ((FemOptions.BeamSet.CrossNodes || ((i + 1) > oldNodeCnt))) &&
                        (FemGeometry.IsPointOnSegment(node, Node1, Node2)))
                    {
                        // Splits recursively at the first node found. Each half keeps the hinge of
                        // its own outer end. Only the second half is returned.
                        spp = false;
                        AddBeam(Node1, node, Section, Betta, Hinge1, FemHinge.WithoutHinge);
                        return AddBeam(node, Node2, Section, Betta, FemHinge.WithoutHinge, Hinge2);
                    }
                }
            }

            // spp is only false after an early return, so here it is always true and the new beam
            // is always added.
            return (FemOptions.BeamSet.CrossNodes && !spp) ? (FemBeam)Beams.LastOrDefault() : Beams.Add(Node1, Node2, Section, Betta, Hinge1, Hinge2);
        }

        /// <summary>Формирует новое сечение</summary>
        /// <param name="AddIfExist">Если такое же сечение уже есть, выдает существующее сечение</param>
        public IFemSection AddSection(double E, double Nu, double F, double Ixx, double Iyy, double Izz, bool AddIfExist = true)
        {
            var res = Sections.Add(E, Nu, F, Ixx, Iyy, Izz, AddIfExist);
            // Every added or reused section becomes the active section, which the two-node AddBeam
            // then uses.
            FemOptions.BeamSet.ActiveSection = res;
            return res;
        }

        /// <summary>Формирует сосредоточенную силу в узле</summary>
        public IFemForce AddForce(IFemNode node, FemDirectionType direction, double value, int loadCase = -1)
        {
            // A loadCase of -1 means the active load case; any other value is used as given.
            return Impacts.AddForce(node, direction, value, loadCase == -1 ? FemOptions.ActiveLoadCase : loadCase);
        }

        /// <summary>Формирует вектор сил в точке (длина вектора должна быть равна 6) - Даже, если часть ты не заполнишь простотой проверить длину - передай нули</summary>
        [Obsolete("Не ясно где может использоваться метод в такой реализации")]
        public IEnumerable<IFemImpact> AddForceVector(IFemNode node, IFemVector strength, int loadCase = -1)
        {
            var res = new FemImpactList();
            for (var i = 0; i < strength.Length; i++)
            {
                // Components whose absolute value is below FemOptions.Tolerance are skipped. The
                // index i becomes the direction, so the vector order must follow FemDirectionType.
                if (!(Math.Abs(strength[i]) < FemOptions.Tolerance))
                {
                    res.Add(AddForce(node, (FemDirectionType)i, strength[i], loadCase));
                }
            }

            return res;
        }

        /// <summary>Формирует вектор сил сосредоточенных в точках 1 и 2 (стержень end to end)  (длина вектора должна быть равна 6)
        /// Даже, если часть ты не заполнишь простотой проверить длину - передай нули</summary>
        [Obsolete("Не ясно где может использоваться метод в такой реализации")]
        public IEnumerable<IFemImpact> AddForceVector(IFemBeam beam, IFemVector strength1, IFemVector strength2, int loadCase = -1)
        {
            var res = new FemImpactList();
            res.AddRange(AddForceVector(beam.Node1, strength1, loadCase));
            res.AddRange(AddForceVector(beam.Node2, strength2, loadCase));
            return res;
        }

        /// <summary>Формирует сосредоточенную силу, направленную по оси локальной системы стержня</summary>
        public IFemForceOnBeam AddForceOnBeam(IFemBeam beam, FemDirectionType direction, double relativePosition, double value, int loadCase = -1)
        {
            return Impacts.AddForceOnBeam(beam, direction, relativePosition, value, loadCase == -1 ? FemOptions.ActiveLoadCase : loadCase);
        }

        /// <summary>Формирует нагрузку, равномерно распределенную, направленную по оси локальной системы стержня</summary>
        public IFemLoad AddLoad(IFemBeam beam, FemDirectionType direction, double value1, double value2, int loadCase = -1)
        {
            return Impacts.AddLoad(beam, direction, value1, value2, loadCase == -1 ? FemOptions.ActiveLoadCase : loadCase);
        }

        /// <summary>Формирует вынужденное перемещение</summary>
        public IFemMovement AddMovement(IFemNode node, FemDirectionType direction, double value, int loadCase = -1)
        {
            return Impacts.AddMovement(node, direction, value, loadCase == -1 ? FemOptions.ActiveLoadCase : loadCase);
        }

        /// <summary>Формирует путь проката для узла (вдавливание подлежит SPD - нагрузкам - это больше для правды и полноты)</summary>
        public IFemForce AddDriveWayNode(IFemNode node, FemDirectionType direction = FemDirectionType.Z)
        {
            // Rolling-path entries are unit forces of -1 in load case 0. They are kept in
            // DriveWay, not in Impacts.
            var res = new FemForce(node, direction, -1.0, 0);
            DriveWay.Add(res);
            return res;
        }

        /// <summary>Формирует распределение усилий по поверхности при обработке</summary>
        public void AddSurfaceOrderStrength(IEnumerable<IFemBeam> beams, double relativePosition, FemStrengthType strengthType)
        {
            var newImpact = new FemSurfaceOrderOfStrength
            {
                Beams = beams,
                RelativePosition = relativePosition,
                StrengthType = strengthType
            };
            SurfaceOrders.Add(newImpact);
        }

        /// <summary>Формирует распределение перемещений по поверхности при обработке</summary>
        public void AddSurfaceOrderDisplacement(IEnumerable<IFemNode> nodes, FemDisplacementType displacementType)
        {
            var newImpact = new FemSurfaceOrderOfDisplacement
            {
                Nodes = nodes,
                DisplacementType = displacementType
            };

            SurfaceOrders.Add(newImpact);
        }

        /// <summary>Копирует стержни</summary>
        public IEnumerable<IFemBeam> CopyBeams(IEnumerable<IFemBeam> beams, IPoint3D delta, int count = 1)
        {
            // Copy k is moved by k·delta. With count 3 and delta (1,0,0), the copies are shifted
            // by 1, 2 and 3 along X.
            var delt = new Point3D(delta.X, delta.Y, delta.Z);
            for (var i = 1; i <= count; i++)
            {
                // The method uses yield, so nothing is added until the result is enumerated.
                // Enumerating twice adds everything again, apart from nodes that are reused.
                foreach (var beam in beams)
                {
                    var tmpNode1 = delt * i + beam.Node1;
                    // Nodes with AddIfExist false allow reuse of nodes that already exist, so
                    // copies that touch share nodes. Supports and hinges are copied only when the
                    // matching option is on.
                    var tmpNewNode1 = AddNode(tmpNode1, FemOptions.NodeSet.CopySupports ? beam.Node1.Support : FemSupport.WithoutSupport, false);
                    tmpNewNode1.Tag = beam.Node1.Tag;
                    var tmpNode2 = delt * i + beam.Node2;
                    var tmpNewNode2 = AddNode(tmpNode2, FemOptions.NodeSet.CopySupports ? beam.Node2.Support : FemSupport.WithoutSupport, false);
                    tmpNewNode2.Tag = beam.Node2.Tag;

                    var tmpNewBeam = AddBeam(tmpNewNode1, tmpNewNode2, beam.Section, beam.Betta, (FemOptions.BeamSet.CopyHinge1) ? beam.Hinge1 : FemHinge.WithoutHinge, (FemOptions.BeamSet.CopyHinge2) ? beam.Hinge2 : FemHinge.WithoutHinge);
                    tmpNewBeam.Tag = beam.Tag;

                    yield return tmpNewBeam;
                }
            }
        }

        /// <summary>Отражает стержни</summary>
        public IEnumerable<IFemBeam> MirrorBeams(IEnumerable<IFemBeam> beams, IPoint3D origin, IPoint3D normal)
        {
            // Null beams are skipped. The result is lazy in the same way as CopyBeams.
            foreach (var beam in beams)
            {
                if (beam != null)
                {
                    var tmpNode1 = GeometryService.Mirror3D(beam.Node1, origin, normal);
                    var tmpNode2 = GeometryService.Mirror3D(beam.Node2, origin, normal);
                    var tmpNewNode1 = AddNode(tmpNode1, FemOptions.NodeSet.CopySupports ? beam.Node1.Support : FemSupport.WithoutSupport, false);
                    tmpNewNode1.Tag = beam.Node1.Tag;
                    var tmpNewNode2 = AddNode(tmpNode2, FemOptions.NodeSet.CopySupports ? beam.Node2.Support : FemSupport.WithoutSupport, false);
                    tmpNewNode2.Tag = beam.Node2.Tag;

                    var tmpNewBeam = AddBeam(tmpNewNode1, tmpNewNode2, beam.Section, beam.Betta, (FemOptions.BeamSet.CopyHinge1) ? beam.Hinge1 : FemHinge.WithoutHinge, (FemOptions.BeamSet.CopyHinge2) ? beam.Hinge2 : FemHinge.WithoutHinge);
                    tmpNewBeam.Tag = beam.Tag;

                    yield return tmpNewBeam;
                }
            }
        }

        /// <summary>Перемещает узлы</summary>
        public void MoveNodes(IEnumerable<IFemNode> nodes, IPoint3D delta)
        {
            // Nodes are moved in place. Beams that share a moved node change with it, and no
            // crossing or merge checks are run again.
            foreach (var node in nodes)
            {
                GeometryService.Translate(node, delta.X, delta.Y, delta.Z);
            }
        }

        #endregion

        #endregion
    }
}
