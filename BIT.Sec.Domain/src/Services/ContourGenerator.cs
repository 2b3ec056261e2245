/*
 * Turns a section profile's stored contours into drawable section contours, generating circles and
 * polygons and then the copies, rotations, mirrors and arrays their actions ask for.
 * GetSectionContours walks the profile's contours and hands each one to a private iterator, which
 * resolves entity and parameter ids into coordinates. Each base contour is yielded first and is
 * then passed to GetCommandExecutedSectionContours for its derived shapes. All reads go through
 * the profile held in _profile, and each lookup uses Single, so a missing or duplicated id throws
 * while the results are being enumerated.
 */
using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Params;
using BIT.Core.Domain.Sections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIT.Sec.Domain.Services
{
    public class ContourGenerator : IProfileContourGenerator
    {
        /// <summary>
        /// Every lookup below reads the live lists of this profile through the forwarding
        /// properties, so later edits to the profile are seen by later calls.
        /// </summary>
        private readonly Models.SecProfile _profile;
        /// <summary>
        /// This may be null. In that case, a Copy action's parameter string is read as a single
        /// number instead of being parsed into several steps.
        /// </summary>
        private readonly IParamParser _parser;

        private IList<Models.SecContour> Contours { get => _profile.Contours; }
        private IList<Models.SecMaterial> Materials { get => _profile.Materials; }
        private IList<Models.SecEntity> Entities { get => _profile.Entities; }
        private IList<Models.SlvsParam> SlvsParams { get => _profile.SlvsParams; }
        private Models.SecParamContainer UserParams { get => _profile.UserParams; }
        private IList<Models.SecConjunction> Conjunctions { get => _profile.Conjunctions; }
        private IList<Models.SecBevel> Bevels { get => _profile.Bevels; }
        private IList<Models.SecAction> Actions { get => _profile.Actions; }


        public ContourGenerator(Models.SecProfile profile, IParamParser paramParser=null)
        {
            // Only the profile is required. A null parser is allowed and changes how Copy actions
            // are handled.
            _profile = profile ?? throw new ArgumentNullException(nameof(profile));
            _parser = paramParser; ;
        }

        /// <summary>
        /// Contours are handled in list order, and suppressed ones are skipped unless AddSupressed
        /// is set. AddRange enumerates each lazy iterator in full, so lookup failures and unknown
        /// action types throw here.
        /// </summary>
        public List<ISectionContour> GetSectionContours(int smoothness, bool AddSupressed = false)
        {
            List<ISectionContour> resList = new List<ISectionContour>();
            foreach(var ctr in Contours)
            {
                if (AddSupressed || !ctr.IsSupressed)
                {
                    resList.AddRange(GetSectionContours(ctr, smoothness));
                }
            }
            return resList;
        }

        private IEnumerable<ISectionContour> GetSectionContours(Models.SecContour contour, int smoothness)
        {
            // The contour's material id must match exactly one material, or Single throws.
            var mat = Materials.Where(m => m.Id == contour.Material).Single();
            var cirEnt = new List<Models.SecEntity>();
            foreach (var entNo in contour.Entities)
            {
                // Only ids that name a circle entity are kept. Ids of other entity kinds fall
                // through as null and are ignored.
                var ent = Entities.SingleOrDefault(e => e.EType == Models.EntityType.Circle && e.Id == entNo);
                if (ent != null)
                {
                    cirEnt.Add(ent);
                }
            }
            // Suppressed circles are dropped from drawing, but they still count in cirEnt, which
            // matters for the polygon check below.
            var cirlist = cirEnt.Cast<IParamCircle>().Where(e=>!e.IsSupressed).ToList();
            //SecCircleSectionContour
            foreach (var cir in cirlist)
            {
                // The centre is a point entity whose X and Y fields are ids into SlvsParams. The
                // radius is the value of the Param0 of a distance entity.
                var pt = Entities.Where(e => e.EType == Models.EntityType.Point && e.Id == cir.Center).Single();
                var ptx = SlvsParams.Where(p => p.Id == pt.X).Single().Value;
                var pty = SlvsParams.Where(p => p.Id == pt.Y).Single().Value;
                var dist = Entities.Where(e => e.EType == Models.EntityType.Distance && e.Id == cir.Radius).Single();
                var r = SlvsParams.Where(p => p.Id == dist.Param0).Single().Value;
                var cir2D = new CircleSectionContour(mat, ptx, pty, r, smoothness);
                // Every circle of a contour takes the contour's id, so actions that target this
                // contour apply to each of its circles.
                cir2D.Id = (int)contour.Id;
                cir2D.IsHole = contour.IsHole;
                yield return cir2D;
                foreach (var csc in this.GetCommandExecutedSectionContours(cir2D))
                    yield return csc;
            }
            //SecOtherEntitiesSectionContour
            var others = Entities.Where(e => e.EType == Models.EntityType.Point && !e.IsSupressed && contour.Points.Contains(e.Id)).ToList();
            // A polygon needs at least three points. With fewer, the contour yields only its
            // circles, if any.
            if(others.Count>=3)
            {
                // Any circle entity in the contour, even a suppressed one, ends the iterator here,
                // so no polygon is built.
                if (cirEnt.Count > 0)
                    yield break; //-- это для замкнутых контуров, но корма разомкнута!
                var ptlst = others.Cast<IParamPoint>().ToList();
                var pointList = new List<IPoint>();
                var conjDict = new Dictionary<IPoint, double>();
                var belDict = new Dictionary<IPoint, (double, double)>();
                //-- выбираем список точек - то чего и хотелось.
                //--+ вытаскиваем из них вершины с конусами и фасками в свои словари
                for (int i = 0; i < contour.Points.Count; i++)
                {
                    uint ptId = contour.Points[i];
                    var pt = new Core.Domain.Geometry.Point(ProfileHelper.GetX(_profile, ptId), ProfileHelper.GetY(_profile, ptId));
                    pointList.Add(pt);
                    // A rounding is applied only when exactly one unsuppressed conjunction sits on
                    // the point. Its radius comes from the user parameters.
                    var conjLst = Conjunctions.Where(c => c.Point == ptId && c.IsSupressed == false);
                    if (conjLst.Count() == 1)
                    {
                        var conj = UserParams.Params.Where(p => p.Id == conjLst.First().Radius).Single().Value;
                        conjDict.Add(pt, conj);
                    }
                    var bvlLst = Bevels.Where(b => b.Point == ptId && b.IsSupressed == false);
                    // A bevel needs exactly one unsuppressed bevel and no unsuppressed conjunction
                    // at the point. For example, a point with one of each gets only the rounding.
                    if (bvlLst.Count() == 1 && conjLst.Count() == 0)
                    {
                        var b1 = UserParams.Params.Where(p => p.Id == bvlLst.First().Lenght1).Single().Value;
                        var b2 = UserParams.Params.Where(p => p.Id == bvlLst.First().Lenght2).Single().Value;
                        belDict.Add(pt, (b1, b2));
                    }
                }
                var secContour = new SectionContour(mat, pointList) { Id=(int)contour.Id, IsHole=contour.IsHole };
                // All roundings are applied before any bevel, and only roundings use smoothness.
                foreach (var c in conjDict)
                    secContour.Conjugation(c.Key, c.Value, smoothness);
                foreach(var b in belDict)
                    secContour.Bevel(b.Key, b.Value.Item1, b.Value.Item2);
                yield return secContour;
                var csections = GetCommandExecutedSectionContours(secContour);
                foreach (var csc in csections)
                    yield return csc;
            }
        }

        /// <summary>
        /// Actions run in the profile's list order, and each one starts again from source. Copies
        /// are therefore not chained, unless an earlier in-place action has changed source itself.
        /// </summary>
        private IEnumerable<ISectionContour> GetCommandExecutedSectionContours(ISectionContour source)
        {
            var actLst = Actions.Where(act => !act.IsSupressed && act.Contours.Contains((uint)source.Id));
            foreach (var act in actLst)
            {
                // This is reset to source for each action, so a leftover result from a previous
                // action is never transformed.
                ISectionContour resCnt=source;
                switch (act.AType)
                {
                    case Models.ActionType.Copy:
                        {
                            var paramStr = act.Param;
                            // The angle is stored in degrees and converted to radians for Cos and
                            // Sin.
                            var angle = ProfileHelper.GetUserParamValue(_profile, act.UserParam1) * Math.PI / 180;
                            var valList = new List<double>();
                            if (_parser != null)
                            {
                                valList = _parser.ParseParameters(paramStr).ToList();
                            }
                            else
                            {
                                // Without a parser, a string that fails to parse yields no copies
                                // at all.
                                if (Double.TryParse(paramStr, out double dVal))
                                {
                                    valList.Add(dVal);
                                }
                            }
                            // Offsets add up. For steps 10 and 5 at angle 0, the copies are moved
                            // by 10 and then by 15 along X.
                            double summLen = 0;
                            for (int st = 0; st < valList.Count; st++)
                            {
                                summLen += valList[st];
                                var res = source.Copy();
                                GeometryService.Translate2D(res, summLen * Math.Cos(angle), summLen * Math.Sin(angle));
                                resCnt = res;
                                yield return resCnt;
                            }
                        }
                        break;
                    case Models.ActionType.Rotate:
                        {
                            // The rotation centre is the point Point1, and the angle comes from
                            // UserParam1 in degrees.
                            var cx = ProfileHelper.GetX(_profile, act.Point1);
                            var cy = ProfileHelper.GetY(_profile, act.Point1);
                            var angle = ProfileHelper.GetUserParamValue(_profile, act.UserParam1) * Math.PI / 180;
                            // When IsAnyParam is set, the source itself, already yielded, is rotated
                            // in place and not yielded again, so later actions on it see the rotated
                            // shape.
                            if (!act.IsAnyParam)
                            {
                                resCnt = source.Copy();
                            }
                            GeometryService.Rotate2D(resCnt, cx, cy, angle);
                            if (!act.IsAnyParam)
                                yield return resCnt;
                        }
                        break;
                    case Models.ActionType.MirrorBySegment:
                    case Models.ActionType.MirrorByTwoPoints:
                    case Models.ActionType.MirrorByPointAndAngle:
                        {
                            // Every mirror variant reduces to two points on the mirror line, which
                            // are turned into line coefficients for Mirror.
                            double x0, y0, x1, y1;
                            if (act.AType == Models.ActionType.MirrorBySegment)
                            {
                                var seg = ProfileHelper.GetEntity(_profile, act.Entity1);
                                x0 = ProfileHelper.GetX(_profile, seg.Point0);
                                y0 = ProfileHelper.GetY(_profile, seg.Point0);
                                x1 = ProfileHelper.GetX(_profile, seg.Point1);
                                y1 = ProfileHelper.GetY(_profile, seg.Point1);
                            }
                            else
                            {
                                x0 = ProfileHelper.GetX(_profile, act.Point1);
                                y0 = ProfileHelper.GetY(_profile, act.Point1);
                                if (act.AType == Models.ActionType.MirrorByTwoPoints)
                                {
                                    x1 = ProfileHelper.GetX(_profile, act.Point2);
                                    y1 = ProfileHelper.GetY(_profile, act.Point2);
                                }
                                else // act.AType == Models.ActionType.MirrorByPointAndAngle
                                {
                                    var angl = ProfileHelper.GetUserParamValue(_profile, act.UserParam1) * Math.PI / 180;
                                    // The second point lies one unit along the angle. For 90°, it
                                    // is (x0, y0+1), which gives a vertical mirror line.
                                    x1 = x0 + Math.Cos(angl);
                                    y1 = y0 + Math.Sin(angl);
                                }
                            }

                            GeometryService.LineCanonicalCoef(x0, y0, x1, y1, out double A, out double B, out double C);
                            if (!act.IsAnyParam)
                            {
                                resCnt = source.Copy();
                            }
                            GeometryService.Mirror(resCnt, A, B, C);
                            // Mirroring flips the winding, so the point order is reversed to
                            // restore it. With IsAnyParam this is the source itself, already
                            // yielded, so it is not yielded again.
                            ((SectionContour)resCnt).Points.Reverse();
                            if (!act.IsAnyParam)
                                yield return resCnt;
                        }
                        break;
                    case Models.ActionType.RectangleArrayByDelta:
                    case Models.ActionType.RectangleArrayByLength:
                        {
                            // Convert.ToInt32 rounds to the nearest integer, with halves going to
                            // even. So 2.5 copies becomes 2.
                            var copyCount = Convert.ToInt32(ProfileHelper.GetUserParamValue(_profile, act.UserParam3));
                            var rowCount = Convert.ToInt32(ProfileHelper.GetUserParamValue(_profile, act.UserParam4));
                            var dxVal = ProfileHelper.GetUserParamValue(_profile, act.UserParam1);
                            var dyVal = ProfileHelper.GetUserParamValue(_profile, act.UserParam2);
                            if (act.AType == Models.ActionType.RectangleArrayByLength)
                            {
                                // By length, the totals span copyCount-1 gaps. For a length of 100
                                // with 5 copies, dx is 25, which places copies at 25, 50, 75 and
                                // 100. A count of 1 or less leaves the value as is.
                                dxVal = dxVal / ((copyCount <= 1) ? (1) : (copyCount - 1));
                                dyVal = dyVal / ((rowCount <= 1) ? (1) : (rowCount - 1));
                            }
                            for (int ro = 0; ro < rowCount; ro++)
                            {
                                for (int co = 0; co < copyCount; co++)
                                {
                                    // Cell (0,0) is the source, which has already been yielded. A
                                    // 3-by-2 grid therefore adds 5 copies.
                                    if (co != 0 || ro != 0)
                                    {
                                        var res = source.Copy();
                                        GeometryService.Translate2D(res, co * dxVal, ro * dyVal);
                                        resCnt = res;
                                        yield return resCnt;
                                    }
                                }
                            }
                        }
                        break;
                    case Models.ActionType.RoundArray:
                        {
                            var copyCount = Convert.ToInt32(ProfileHelper.GetUserParamValue(_profile, act.UserParam3));
                            // Fewer than two copies produce nothing.
                            if (copyCount >= 2)
                            {
                                var cx = ProfileHelper.GetX(_profile, act.Point1);
                                var cy = ProfileHelper.GetY(_profile, act.Point1);
                                var rotAngle = ProfileHelper.GetUserParamValue(_profile, act.UserParam1) * Math.PI / 180;
                                var summAngle = ProfileHelper.GetUserParamValue(_profile, act.UserParam2) * Math.PI / 180;
                                // Angles run from one step to the whole span. With 0° and 360°
                                // over 4 copies, the step is 90°, and the copies sit at 90°, 180°,
                                // 270° and 360°, so the last one lands on the source.
                                var deltaAngle = (summAngle - rotAngle) / copyCount;
                                for (int n = 1; n <= copyCount; n++)
                                {
                                    var res = source.Copy();
                                    var angle = n * deltaAngle;
                                    GeometryService.Rotate2D(res, cx, cy, angle);
                                    if (!act.IsAnyParam)
                                    {
                                        // Without IsAnyParam, each copy is turned back about its
                                        // own centre, so it keeps the source's orientation.
                                        GeometryService.Rotate2D(res, GeometryService.GetCx(res), GeometryService.GetCy(res), -angle);
                                    }
                                    resCnt = res;
                                    yield return resCnt;
                                }
                            }
                        }
                        break;
                    default:
                        // Unknown action types throw during enumeration, after the results that
                        // were already yielded.
                        throw new NotImplementedException($"Отсутствует реализация для команды {act.Name}");
                }
            }
        }
    }
}
