/*
 * Wraps a cross-section profile model and edits its sketch: user parameters, solver parameters
 * (SlvsParams), geometric entities, constraints, contours, materials, conjunctions, bevels and
 * actions, each held in a collection built from the model in InitializeCollectionProperties.
 * Points store their coordinates as two SlvsParam ids, segments and circles refer to points by id,
 * and contours list point ids from which UpdateContourSegments derives closing segments; new ids
 * are the current maximum plus one. Add methods open an undo/redo batch only when none is running,
 * so nested calls fold into the caller's batch, while Delete methods remove an item only after
 * queries find nothing that still refers to it. Initialize creates the contour generator and makes
 * sure a fixed coordinate frame (origin, X and Y axes) exists, and enumerating the profile yields
 * generated section contours when it is valid.
 */
using BIT.Core.App.Params;
using BIT.Core.App.Wrapper;
using BIT.Core.Domain;
using BIT.Core.Domain.Geometry;
using BIT.Core.Domain.Params;
using BIT.Core.Domain.Sections;
using BIT.Core.Domain.Slvs;
using BIT.Sec.App.Services;
using BIT.Sec.App.SlvsSolver;
using BIT.Sec.Domain.Models;
using BIT.Sec.Domain.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SlvsParam = BIT.Sec.Domain.Models.SlvsParam;


namespace BIT.Sec.App.Wrapper
{
    /// <summary>
    /// Определение профиля поперечного сечения
    /// </summary>
    public class SecProfileWr : ModelWrapper<SecProfile>, ISectionDefinition, IEnumerable<ISectionContour>, IParamBase
    {
        /// <summary>
        /// Генератор контуров профиля
        /// </summary>
        IProfileContourGenerator _contourGenerator;

        /// <summary>
        /// Идентификатор константного параметра - начала координат СК
        /// </summary>
        public SecEntityWr _OriginPoint;

        /// <summary>
        /// Идентификатор константного параметра - оси X
        /// </summary>
        private SecEntityWr _XAxis;

        /// <summary>
        /// Идентификатор константного параметра - оси Y
        /// </summary>
        private SecEntityWr _YAxis;

        public SecProfileWr(SecProfile model)
            : base(model)
        {
        }

        /// <summary>
        /// Creates a fresh SecProfile carrying only Id, Group and Name, and wraps it.
        /// </summary>
        public SecProfileWr(uint id, uint group, string name)
            : base(new SecProfile() { Id = id, Group = group, Name = name })
        {
        }

        /// <summary>
        /// Размерные ограничения
        /// </summary>
        public readonly ConstraintType[] DimentionConstraints = new ConstraintType[]
        {
            ConstraintType.Pt_Pt_Distance,
            ConstraintType.Pt_Line_Distance,
            ConstraintType.Pt_On_Line,
            ConstraintType.Eq_Length_Lines,
            ConstraintType.Length_Ratio,
            ConstraintType.Length_Difference,
            ConstraintType.Eq_Angle,
            ConstraintType.Eq_Line_Arc_Length,
            ConstraintType.Length_Ratio,
            ConstraintType.Symmetric,
            ConstraintType.Symmetric_Line,
            ConstraintType.At_Midpoint,
            ConstraintType.Diameter,
            ConstraintType.Pt_Line_Distance,
            ConstraintType.Eq_Radius,
            ConstraintType.XProj_Pt_Distance,
            ConstraintType.YProj_Pt_Distance
        };

        /// <summary>
        /// Возвращает ограничения, в которых задействована данная сущность
        /// </summary>
        /// <param name="entity">Сущность (может быть точкой, линией и пр.)</param>
        /// <returns></returns>
        public SecConstraintWr[] GetConstraints(SecEntityWr entity)
        {
            // Scans every constraint and tests the entity id against EntityA, EntityB, PointA and
            // PointB separately, so a constraint naming the entity in two slots is returned twice;
            // Other and Value are not checked. Example: a constraint with PointA = 7 and EntityA =
            // 7 appears twice for entity 7.
            List<SecConstraintWr> rs = new List<SecConstraintWr>();
            foreach (var c in Constraints.Constraints)
            {
                if (c.EntityA == entity.Id)
                    rs.Add(c);
                if (c.EntityB == entity.Id)
                    rs.Add(c);
                if (c.PointA == entity.Id)
                    rs.Add(c);
                if (c.PointB == entity.Id)
                    rs.Add(c);
            }
            return rs.ToArray();
        }

        private void ContourPointsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Matches by reference: the sender is the Points collection that raised the event, and
            // the contour owning that exact collection gets its segments rebuilt. A contour not
            // yet in Contours is not found, so nothing happens for it.
            var cnt = Contours.Where(c => c.Points == sender).FirstOrDefault();
            if (cnt != null)
                UpdateContourSegments(cnt);
        }

        [Obsolete]
        public void DeleteUnusedGeometry(SecContourWr[] contours)
        {
            // Flattens the point ids of all given contours, and next their segment ids; Union then
            // merges both and drops repeated ids.
            var cntPnt = contours.SelectMany(cnt => cnt.Points.Select(p => p));
            var cntSeg = contours.SelectMany(cnt => cnt.Entities.Select(p => p));

            var used = cntPnt.Union(cntSeg);
            Entities.Where(e => e.Name.StartsWith("s") && !used.Contains(e.Id)).ToList();
        }

        [Obsolete]
        public IEnumerable<SecEntityWr> GetEntitiesByUsedEntity(uint entityId)
        {
            // This is an iterator, so nothing here runs until the result is enumerated; an unknown
            // entityId then throws from GetEntity's Single at the first MoveNext rather than at
            // the call.
            var entity = GetEntity(entityId);
            // A point's users are entities holding it in any of the four point slots; entity types
            // other than Point and Distance yield nothing.
            switch (entity.EType)
            {
                case EntityType.Point:
                    foreach (var ent in Entities)
                    {
                        if (ent.Point0 == entityId || ent.Point1 == entityId || ent.Point2 == entityId || ent.Point3 == entityId)
                            yield return ent;
                    }
                    break;
                case EntityType.Distance:
                    // A distance's users are entities whose Distance field holds it, such as the
                    // circle AddCircleEntity links to its radius entity.
                    var rel = Entities.Where(e => e.Distance == entityId);
                    foreach (var ent in rel)
                    {
                        yield return ent;
                    }
                    break;
            }
        }

        [Obsolete]
        public IEnumerable<SecConstraintWr> GetConstraintsByUsedEntity(uint entityId)
        {
            // Unlike GetConstraints, this also matches the Other slot, where AddConstraint stores
            // its marker point, and yields each constraint at most once.
            foreach (var ent in Constraints.Constraints)
            {
                if (ent.PointA == entityId || ent.PointB == entityId || ent.EntityA == entityId || ent.EntityB == entityId || ent.Other == entityId)
                    yield return ent;
            }
        }

        [Obsolete]
        public void DeleteEntity(uint entityId, bool withFreeEntities = true)
        {
            var ent = GetEntity(entityId);
            // With withFreeEntities, Point0 is deleted first when GetEntitiesByUsedEntity finds no
            // entity referencing it; then every entity referencing entityId is deleted recursively
            // before the entity itself is removed. Constraints are not consulted.
            if (withFreeEntities && GetEntitiesByUsedEntity(ent.Point0).Count() == 0)
            {
                DeleteEntity(ent.Point0, true);
            }
            foreach (var ety in GetEntitiesByUsedEntity(entityId))
            {
                DeleteEntity(ety.Id, withFreeEntities);
            }
            Entities.Remove(ent);
        }

        public IEnumerable<SecConstraintWr> GetConstraintsForParameter(uint userParamId)
        {
            // Constraint.Value holds a user parameter id. Like the other Get*For* queries this is
            // a deferred Where, so it reflects the collections at the moment it is enumerated.
            return Constraints.Constraints.Where(c=> c.Value == userParamId);
        }

        public IEnumerable<SecConjunctionWr> GetConjunctionsForParameter(uint userParamId)
        {
            // A conjunction's Radius field is compared with a user parameter id here.
            return Conjunctions.Where(c=> c.Radius == userParamId);
        }

        public IEnumerable<SecBevelWr> GetBevelsForParameter(uint userParamId)
        {
            // A bevel depends on a parameter through either of its two length slots.
            return Bevels.Where(b=> b.Lenght1 == userParamId || b.Lenght2 == userParamId);
        }


        public IEnumerable<SecActionWr> GetActionsForParameter(uint userParamId)
        {
            // An action may reference up to four user parameters; a match in any slot counts.
            return Actions.Where(a=> a.UserParam1 == userParamId || a.UserParam2 == userParamId || a.UserParam3 == userParamId || a.UserParam4 == userParamId);
        }

        public bool DeleteParam(uint paramId)
        {
            // GetUserParam throws if the id is missing. The && chain stops at the first dependent
            // that still exists and returns false without removing anything; Remove runs only when
            // no constraint, bevel, conjunction or action uses the parameter.
            var param = GetUserParam(paramId);
            return GetConstraintsForParameter(paramId).Count() == 0 &&
                GetBevelsForParameter(paramId).Count() == 0 &&
                GetConjunctionsForParameter(paramId).Count() == 0 &&
                GetActionsForParameter(paramId).Count() == 0 &&
                UserParams.Params.Remove(param);
        }
        public bool DeleteConstraint(uint constraintId)
        {
            // Single throws when no constraint, or more than one, has this id, so false comes back
            // only when Remove itself reports failure. The same holds for DeleteConjunction,
            // DeleteBevel and DeleteAction.
            var constraint = Constraints.Constraints.Where(c => c.Id == constraintId).Single();
            return Constraints.Constraints.Remove(constraint);
        }
        public bool DeleteConjunction(uint conjunctionId)
        {
            var conjunction = Conjunctions.Where(c => c.Id == conjunctionId).Single();
            return Conjunctions.Remove(conjunction);
        }
        public bool DeleteBevel(uint bevelId)
        {
            var bevel = Bevels.Where(b => b.Id == bevelId).Single();
            return Bevels.Remove(bevel);
        }

        public bool DeleteAction(uint actionId)
        {
            var action = Actions.Where(a => a.Id == actionId).Single();
            return Actions.Remove(action);
        }

        public IEnumerable<SecContourWr> GetContoursForMaterial(uint materialId)
        {
            return Contours.Where(c => c.Material == materialId);
        }
        public bool DeleteMaterial(uint materialId)
        {
            var material = Materials.Where(m => m.Id == materialId).Single();
            // A material is removed only when no contour uses it and it is not the last one left;
            // with a single material the result is false even if unused. Single throws for an
            // unknown id before these checks.
            return GetContoursForMaterial(materialId).Count() == 0 && Materials.Count > 1 && Materials.Remove(material);
        }
        public IEnumerable<SecEntityWr> GetEntitiesForPoint(uint pointId)
        {
            // A point is in use by any entity naming it in Point0 to Point3; this is the eager
            // counterpart of the Point case of GetEntitiesByUsedEntity.
            return Entities.Where(e => e.Point0 == pointId || e.Point1 == pointId || e.Point2 == pointId || e.Point3 == pointId);
        }
        public IEnumerable<SecConjunctionWr> GetConjunctionsForPoint(uint pointId)
        {
            return Conjunctions.Where(c => c.Point == pointId);
        }
        public IEnumerable<SecConstraintWr> GetConstraintsForPoint(uint pointId)
        {
            return Constraints.Constraints.Where(c => c.PointA == pointId || c.PointB == pointId);
        }
        public IEnumerable<SecActionWr> GetActionsForPoint(uint pointId)
        {
            return Actions.Where(a => a.Point1 == pointId || a.Point2 == pointId);
        }
        public IEnumerable<SecContourWr> GetContoursForPoint(uint pointId)
        {
            // Contours keep their vertices as point ids, so membership in Points marks the point
            // as a contour vertex.
            return Contours.Where(c => c.Points.Contains(pointId));
        }

        public bool DeletePoint(uint pointId)
        {
            // Non-point ids return false without change; an unknown id throws from GetEntity. The
            // five dependency checks run in order and the point is removed only when all of them
            // are empty.
            var point = GetEntity(pointId);
            if (point.EType != EntityType.Point)
                return false;

            return GetEntitiesForPoint(pointId).Count() == 0 &&
                GetConjunctionsForPoint(pointId).Count() == 0 &&
                GetConstraintsForPoint(pointId).Count() == 0 &&
                GetActionsForPoint(pointId).Count() == 0 &&
                GetContoursForPoint(pointId).Count() == 0 &&
                Entities.Remove(point);
        }
        public IEnumerable<SecConstraintWr> GetConstraintsForEntity(uint segmentId)
        {
            // Non-point entities are referenced by constraints only through EntityA and EntityB.
            return Constraints.Constraints.Where(c => c.EntityA == segmentId || c.EntityB == segmentId);
        }
        public IEnumerable<SecActionWr> GetActionsForEntity(uint segmentId)
        {
            return Actions.Where(a => a.Entity1 == segmentId || a.Entity2 == segmentId);
        }
        public IEnumerable<SecContourWr> GetContoursForEntity(uint segmentId)
        {
            // Contours list their segments, and for circle contours the circle, in Entities.
            return Contours.Where(c => c.Entities.Contains(segmentId));
        }

        private bool DeleteEntityInternal(uint entityId)
        {
            var segment = GetEntity(entityId);

            // Shared by segment, circle and distance deletion: the entity is removed only when no
            // constraint, action or contour refers to it. Unlike DeletePoint, it does not look for
            // other entities or conjunctions that reference the id.
            return GetConstraintsForEntity(entityId).Count() == 0 &&
                GetActionsForEntity(entityId).Count() == 0 &&
                GetContoursForEntity(entityId).Count() == 0 &&
                Entities.Remove(segment);
        }

        public bool DeleteSegment(uint segmentId)
        {
            // A segment needs nothing beyond the shared dependency test.
            return DeleteEntityInternal(segmentId);
        }

        public bool DeleteCircle(uint circleId)
        {
            // The circle is fetched before anything is removed, which keeps its Distance id at
            // hand for the second step; an unknown id throws here.
            var circle = GetEntity(circleId);
            // The circle is removed first, and its radius DISTANCE entity only if that succeeds.
            // Each step applies the unused-by-constraints/actions/contours test to its own id.
            return DeleteEntityInternal(circleId) && DeleteEntityInternal(circle.Distance);
        }

        public bool DeleteEntity(uint entityId)
        {
            var entity = GetEntity(entityId);
            // A call with a single argument binds to this overload rather than the older one with
            // an optional flag, since C# prefers a candidate that needs no default arguments. Each
            // case dispatches to the matching checked delete.
            switch (entity.EType)
            {
                case EntityType.Point: return DeletePoint(entityId);
                case EntityType.Segment: return DeleteSegment(entityId);
                case EntityType.Circle: return DeleteCircle(entityId);
                // Arc entities cannot be deleted through this method; the call throws.
                case EntityType.Arc: throw new NotImplementedException("DeleteEntity (Arc)");
                // The id is looked up again in Contours, not in Entities, so a contour entity must
                // carry the same id in both collections for this case to work.
                case EntityType.Contour: return DeleteContour(entityId);
                case EntityType.Distance: return DeleteEntityInternal(entityId);
                default:
                    throw new NotImplementedException("DeleteEntity");
            }
        }

        #region Настройка контура

        public IEnumerable<SecActionWr> GetActionsForContour(uint contourId)
        {
            // Actions list the contours they apply to; any action naming the contour blocks its
            // deletion.
            return Actions.Where(a => a.Contours.Contains(contourId));
        }
        public bool DeleteContour(uint contourId)
        {
            // GetContour throws for an unknown id. Only actions are checked, and the contour's
            // points and segments stay in Entities after it is removed.
            var contour = GetContour(contourId);
            return GetActionsForContour(contourId).Count() == 0 &&
                Contours.Remove(contour);
        }
        public bool DeleteGroup(uint groupId)
        {
            // Dependent entities are removed before what they reference. CIRCLE and DISTANCE come
            // before segments, and segments before points, so a point's users are already gone
            // when it is checked.
            EntityType[] deleteOrder = new EntityType[] { EntityType.Circle, EntityType.Distance, EntityType.Arc,
                EntityType.Segment, EntityType.Point };
            foreach(var tp in deleteOrder)
            {
                // ToList takes a snapshot of the group's entities of this type, so removing them
                // inside the loop does not disturb the query being iterated.
                List<SecEntityWr> ents = Entities.Where(e => e.Group == groupId && e.EType == tp).ToList();
                // Walks newest to oldest within each type. It stops at the first entity still in
                // use and returns false, leaving whatever was already removed deleted. Points get
                // the checks DeleteEntity makes for a point.
                for (int i = ents.Count - 1; i >= 0; i--)
                    if (!(tp == EntityType.Point ? DeletePoint(ents[i].Id) : DeleteEntityInternal(ents[i].Id)))
                        return false;
            }

            // Reached only when every entity of every listed type in the group was removed.
            // Contours, constraints and the other collections are not touched by this method.
            return true;
        }

        private void UpdateContourSegments(SecContourWr cnt)
        {
            // segments and points are the contour's own collections, so edits through either name
            // change the contour directly. The loop below drops trailing segment ids until there
            // are no more segments than points: with 5 segments and 3 points, indexes 4 and 3 are
            // removed.
            ChangeValueCollection<uint> segments = cnt.Entities;
            ChangeValueCollection<uint> points = cnt.Points;
            for (int i = segments.Count-1; i > points.Count-1; i--)            
                cnt.Entities.Remove(segments[i]);

            // A contour of zero or one point gets no segments; this is the case for the one-point
            // contours from AddContour and AddCircleContour, whose circle id is then added by the
            // caller.
            if (points.Count < 2)
                return;

            // Segment i joins point i to point i+1, and the last point wraps to point 0, closing
            // the loop. For points [a, b, c] the segments run a-b, b-c, c-a; for two points [a, b]
            // they are a-b and b-a.
            for (int i = 0; i < points.Count; i++)
            {
                int next = i == points.Count - 1 ? 0 : i + 1;
                if (i < cnt.Entities.Count)
                {
                    // An existing slot is rewired only when it names a Segment; other entity types
                    // in that slot, such as a circle, are left untouched.
                    SecEntityWr seg = Entities.Where(e => e.EType == EntityType.Segment && e.Id == cnt.Entities[i]).FirstOrDefault();
                    if (seg != null)
                    {
                        seg.Point0 = points[i];
                        seg.Point1 = points[next];
                    }
                }
                else
                {
                    // New segments are named by position (s1, s2, ...) and addIfExist is true, so
                    // a fresh segment is created even when one already joins the same points.
                    // Adding to segments appends to cnt.Entities, keeping slot i aligned with
                    // point i.
                    SecEntityWr seg = __AddSegmentByPoints($"s{i + 1}", points[i], points[next], true);
                    segments.Add(seg.Id);
                }
            }
        }

        #endregion

        #region ISectionDefinition

        /// <summary>
        /// Инициализация объекта
        /// </summary>
        protected override void Initialize()
        {
            // The generator is built over the model and a parser bound to the current
            // user-parameter solver; GetContourGenerator builds the same pair if this field is
            // still null.
            var slvsPrm = new ParamParser(UserParams.GetParamSolver());
            _contourGenerator = new ContourGenerator(Model, slvsPrm);

            // Called for its effect: when the first entity is not a point named x0y,
            // GetOriginPoint builds the whole coordinate frame, so a new profile starts with it.
            GetOriginPoint();
        }

        #region ПСК

        private void AddPSK()
        {
            // When Entities is empty, the five frame entities get ids 1 to 5 and occupy positions
            // 0 to 4 in the order origin, x, y, X axis, Y axis, which is what GetOriginPoint,
            // GetXAxis and GetYAxis test on a loaded profile. All of them are in group 1.
            _OriginPoint = __AddPoint(1, "x0y", 0, 0, false);
            var pointX = __AddPoint(_OriginPoint.Group, "x", 1, 0, false); pointX.IsSystem = true;
            var pointY = __AddPoint(_OriginPoint.Group, "y", 0, 1, false); pointY.IsSystem = true;
            // The axes are plain segments from the origin to the unit points; AddSegmentEntity
            // already takes the larger group of its two points, and the group is then set again to
            // the origin's group.
            _XAxis = AddSegmentEntity("X", _OriginPoint.Id, pointX.Id, false);
            _XAxis.Group = _OriginPoint.Group;
            _YAxis = AddSegmentEntity("Y", _OriginPoint.Id, pointY.Id, false);
            _YAxis.Group = _OriginPoint.Group;

            // These return the fields just assigned, since all three are non-null at this point.
            var pOrigin = GetOriginPoint();
            var pAxX = GetXAxis();
            var pAxY = GetYAxis();

            // Fixes the frame: X horizontal, Y vertical (so perpendicular), origin pinned. The axis
            // length is then tied to the "AxesLength" user parameter, 1.0, through the distance
            // from the origin to the X axis end point.
            AddConstraint(ConstraintType.Horizontal, 0, 0, 0, pAxX.Id, 0).IsSystem = true;
            AddConstraint(ConstraintType.Vertical, 0, 0, 0, pAxY.Id, 0).IsSystem = true;
            AddConstraint(ConstraintType.Fixed, 0, pOrigin.Id, 0, 0, 0).IsSystem = true;
            // AxesLength is created with the formula 1.0 in group 1 and flagged IsSystem.
            var paramAx = __AddUserParam("AxesLength", "Длина осей", "1.0", false);
            paramAx.IsSystem = true;

            var pParam = pAxX.Point1;
            // pParam is the X axis end point, so the constraint ties the distance from the origin
            // to (1, 0) to AxesLength. Through AddConstraint it also creates a marker point named
            // % at the midpoint (0.5, 0).
            AddConstraint(ConstraintType.Pt_Pt_Distance, paramAx.Id, pOrigin.Id, pParam, 0, 0).IsSystem = true;
            UserParams.ReCalculate();
        }

        /// <summary>
        /// Возвращает начало СК
        /// </summary>
        /// <returns></returns>
        public SecEntityWr GetOriginPoint()
        {
            // On a loaded profile the origin is recognized by position and name and returned
            // without caching, so _OriginPoint stays null and the check repeats on each call.
            if (_OriginPoint == null)
            {
                if (Entities.Count > 0 && Entities[0].EType == EntityType.Point && Entities[0].Name == "x0y")
                {
                    return Entities[0];
                }
                else
                {
                    // Otherwise the frame is built, which assigns all three cached fields.
                    AddPSK();
                }
            }
            return _OriginPoint;
        }

        /// <summary>
        /// Возвращает ось X СК
        /// </summary>
        /// <returns></returns>
        public SecEntityWr GetXAxis()
        {
            if (_XAxis == null)
            {
                // The X axis is expected at position 3, after the three frame points; if that
                // entry is missing or has another name or type, AddPSK runs and adds a new frame.
                if (Entities.Count > 3 && Entities[3].EType == EntityType.Segment && Entities[3].Name == "X")
                {
                    return Entities[3];
                }
                AddPSK();
            }
            return _XAxis;
        }

        /// <summary>
        /// Возвращает ось Y СК
        /// </summary>
        /// <returns></returns>
        public SecEntityWr GetYAxis()
        {
            if (_YAxis == null)
            {
                // Same test for the Y axis at position 4.
                if (Entities.Count > 4 && Entities[4].EType == EntityType.Segment && Entities[4].Name == "Y")
                {
                    return Entities[4];
                }
                AddPSK();
            }
            return _YAxis;
        }
        #endregion ПСК

        #region Структурная валиация
        public override IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            {
                // Each block yields its own result, so a profile can get both the Id and the Name
                // message. For a UInt32, 0 is the only value below 1.
                if (Id < 1)
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Id профиля должен быть > 0", new string[] { "Id" });
            }
            {
                if (string.IsNullOrWhiteSpace(Name))
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult("Имя профиля должно быть задано", new string[] { "Name" });
            }
        }
        #endregion

        #region ISectionDefinition Members

        /// <summary>
        /// Момент инерции It
        /// </summary>
        public double It
        {
            get
            {
                double it = 0;
                try
                {
                    // The inertia value is computed on a copy of this wrapper, and any exception
                    // from the calculation yields 0.
                    it = Services.ProfileWrGeometry.GetIt(this.Copy());
                }
                catch (Exception)
                {
                    return it;
                }
                return it;
            }
        }

        /// <summary>
        /// Текущее значение для гладкости окружностей
        /// </summary>
        public int CurrentSmothness { get; set; }

        #endregion

        #region IEnumerable<ISectionContour> Members

        public IEnumerator<ISectionContour> GetEnumerator()
        {
            // An invalid profile enumerates as empty instead of reaching the generator.
            if (!IsValid)
                return new List<SectionContour>().GetEnumerator();

            // Each enumeration regenerates contours with the current CurrentSmothness value; the
            // second argument is passed as false.
            return GetContourGenerator().GetSectionContours(CurrentSmothness, false).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator delegates to the generic one, so both see the same
            // contours.
            return GetEnumerator();
        }

        #endregion
        #endregion

        /// <summary>
        /// Generate countour by profile
        /// </summary>
        /// <returns></returns>
        private IProfileContourGenerator GetContourGenerator()
        {
            // Lazy creation covers wrappers where Initialize has not assigned the generator; once
            // set, the same instance is reused.
            if (_contourGenerator == null)
            {
                var slvsPrm = new ParamParser(UserParams.GetParamSolver());
                _contourGenerator = new ContourGenerator(Model, slvsPrm);
            }

            return _contourGenerator;
        }

        #region ISectionDefinition Members
        public SectionDefinition GetSectionDefinition()
        {
            // Wraps this profile in a new SectionDefinition on each call.
            return new SectionDefinition(this);
        }

        public override string ToString()
        {
            // Returns the profile name; SlvsCalculate uses this text for its error entries.
            return this.Name;
        }
        #endregion

        #region Команды

        public object Execute(string expression)
        {
            // The batch pattern used throughout: a batch is opened only when none is running and
            // closed only by the method that opened it, so calls nested inside another command
            // join that command's single undo step.
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();
            // A null result means no method matched the expression, and it is reported as
            // MissingMethodException. The batch is closed even when the command throws.
            object result;
            try
            {
                result = FuncExecuter.ExecuteMethod(this, expression);
            }
            finally
            {
                if (!wasInBatch)
                    UndoRedoEndBatch();
            }
            if (result == null)
            {
                throw new MissingMethodException(expression);
            }
            return result;
        }

        public SecActionWr AddAction(ActionType type, List<uint> contours)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // Ids and groups are numbered separately as current maximum plus one, both starting at
            // 1 for an empty list. With action ids up to 4 and groups up to 2, the new action gets
            // id 5 and group 3.
            int idG = Actions.Count <= 0 ? 1 : (int)Actions.Max(p => p.Id) + 1;
            uint group = (uint)(Actions.Count > 0 ? Actions.Max(p => (int)p.Group) + 1 : 1);

            string name = type.ToName();
            SecActionWr ent = new SecActionWr((uint)idG, group, name, type, contours);
            Actions.Add(ent);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return ent;
        }

        public uint AddSlvsParam(uint group, double value)
        {
            // Solver parameter ids follow the same maximum-plus-one rule; this method opens no
            // undo batch and relies on its caller's.
            uint newID = SlvsParams.Count > 0 ? SlvsParams.Max(p => p.Id) + 1 : 1;
            SlvsParams.Add(new SlvsParam()
            {
                Id = newID,
                Group = group,
                Value = value,
            });
            return newID;
        }

        public SecEntityWr AddPointEntity(uint group, string name, uint x, uint y, bool addIfExist = false)
        {
            // Without addIfExist, a point already built on exactly these two parameter ids is
            // returned instead of a new one; coordinate values are not compared here.
            if (!addIfExist)
            {
                var ent = Entities.Where(e => e.EType == EntityType.Point && e.Param0 == x && e.Param1 == y).FirstOrDefault();
                if (ent != null) return ent;
            }
            // Ids come from the maximum existing entity id, so gaps left by deletions are not
            // reused: with ids 1 to 5 and 9 the new id is 10.
            uint newID = Entities.Count > 0 ? Entities.Max(p => p.Id) + 1 : 1;
            var nEnt = new SecEntityWr(new SecEntity()
            {
                Name = name,
                Param0 = x,
                Param1 = y,
                Id = newID,
                EType = EntityType.Point,
                Group = group,
            });
            // The handler keeps the point's coordinate parameters in the same group as the point
            // whenever its Group change is reported.
            nEnt.PropertyChanged += Ent_PropertyChanged;
            Entities.Add(nEnt);
            return nEnt;
        }

        private void Ent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs evArg)
        {
            // Only a point's Group change matters; both coordinate parameters are moved to the new
            // group by writing them back into SlvsParams.
            var ent = sender as SecEntityWr;
            if (ent != null 
                && ent.EType == EntityType.Point
                && evArg.PropertyName == "Group")
            {
                SetSlvsParamGroup(ent.Param0, ent.Group);
                SetSlvsParamGroup(ent.Param1, ent.Group);
            }
        }

        internal SecEntityWr AddSegmentEntity(string name, uint p1, uint p2, bool addIfExist = false)
        {
            if (!addIfExist)
            {
                // A segment joining the same two points in either direction counts as existing and
                // is returned unchanged.
                var ent = Entities.Where(e => e.EType == EntityType.Segment && (e.Point0 == p1 && e.Point1 == p2 || e.Point0 == p2 && e.Point1 == p1)).FirstOrDefault();
                if (ent != null) return ent;
            }
            uint newID = Entities.Count > 0 ? Entities.Max(p => p.Id) + 1 : 1;
            // The segment takes the higher group of its endpoints; GetEntity throws if either
            // point id is unknown. Endpoints in groups 2 and 4 give group 4.
            uint grPoint = Math.Max(GetEntity(p1).Group, GetEntity(p2).Group);
            var nEnt = new SecEntityWr(new SecEntity()
            {
                Name = name,
                Point0 = p1,
                Point1 = p2,
                Id = newID,
                EType = EntityType.Segment,
                Group = grPoint,
            });
            Entities.Add(nEnt);
            return nEnt;
        }

        [Obsolete]
        public SecEntityWr CopyPoint(uint point, uint dX, uint dY)
        {
            // Each lookup uses Single, so the point, its coordinate parameters and both offset
            // parameters must each exist exactly once.
            var pt0 = Entities.Where(e => e.Id == point && e.EType == EntityType.Point).Single();
            var px0 = SlvsParams.Where(p => p.Id == pt0.Param0).Single();
            var py0 = SlvsParams.Where(p => p.Id == pt0.Param1).Single();

            var dx = SlvsParams.Where(p => p.Id == dX).Single();
            var dy = SlvsParams.Where(p => p.Id == dY).Single();
            // The copy sits at the original position plus the offsets: a point at (2, 3) with
            // offsets 5 and -1 is copied to (7, 2).
            double xx = px0.Value + dx.Value;
            double yy = py0.Value + dy.Value;

            var nx = AddSlvsParam(pt0.Group, xx);
            var ny = AddSlvsParam(pt0.Group, yy);
            string name = pt0.Name + "_copy";
            var pt1 = AddPointEntity(pt0.Group, name, nx, ny, false);

            // The offset parameter ids are reused as the constraint values; both constraints have
            // type XProj_Pt_Distance, the first referring to the X axis and the second to the Y
            // axis.
            AddConstraint(ConstraintType.XProj_Pt_Distance, dX, pt0.Id, pt1.Id, GetXAxis().Id, 0);
            AddConstraint(ConstraintType.XProj_Pt_Distance, dY, pt0.Id, pt1.Id, GetYAxis().Id, 0);

            return pt1;
        }

        [Obsolete]
        public SecEntityWr CopySegment(uint segment, uint dX, uint dY)
        {
            var sgm0 = Entities.Where(e => e.Id == segment && e.EType == EntityType.Segment).Single();

            // Both end points are copied with the same offsets before a segment is added between
            // the copies.
            var pt0 = CopyPoint(sgm0.Point0, dX, dY);
            var pt1 = CopyPoint(sgm0.Point1, dX, dY);

            string name = sgm0.Name + "_copy";
            var sgm1 = AddSegmentEntity(name, pt0.Id, pt1.Id, false);
            return sgm1;
        }

        [Obsolete]
        public void SlvsCalculate()
        {
            // The profile is converted into a solver definition and solved as one unit; on success
            // every solved value is copied back into SlvsParams by its handle.
            var slSP = new SlvsSecProfileDefinition(this);
            slSP.GenerateSlvsDefinition(1);
            var slSolver = new BIT.Core.Domain.Slvs.SlvsSolver();
            slSolver.AddDefinition(slSP);

            SlvsResultType res = slSolver.GetResult();
            if (res != SlvsResultType.OK)
            {
                // The error entry is keyed by the result's name; ConvertAll maps each failed item
                // to this profile's name, so the list holds that name once per failure.
                this.Errors.Add(BIT.Core.Domain.EnumService.ToName(res),
                    slSolver.GetFaileds().ConvertAll(x => this.ToString()));
            }
            else
            {
                foreach (var par in slSP.Params)
                {
                    // Single throws when a solved handle has no matching SlvsParam.
                    var prm = SlvsParams.Where(v => v.Id == par.h).Single();
                    prm.Value = par.val;
                }
            }
        }

        public SecConstraintWr AddConstraint(ConstraintType type, uint userValueId, uint pointA, uint pointB, uint entityA, uint entityB)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();
            
            // An X or Y projection distance with no reference entity falls back to the frame's X
            // or Y axis, which builds the frame if needed.
            if (type == ConstraintType.XProj_Pt_Distance && entityA == 0)
                entityA = GetXAxis().Id;
            if (type == ConstraintType.YProj_Pt_Distance && entityA == 0)
                entityA = GetYAxis().Id;

            // The container creates the constraint; the rest of this method sets its group and,
            // for some dimension types, a marker point in Other.
            var ent = Constraints.AddConstraint(type, userValueId, pointA, pointB, entityA, entityB);
            List<uint> groups = new List<uint>();
            // The group is the largest among 1 and the groups of every referenced point and
            // entity. A constraint on a point in group 3 and an entity in group 5 goes to group 5;
            // one with no references stays in group 1. GetEntity throws for any nonzero id that
            // does not exist.
            groups.Add(1);
            if (pointA > 0)
                groups.Add(GetEntity(pointA).Group);
            if (pointB > 0)
                groups.Add(GetEntity(pointB).Group);
            if (entityA > 0)
                groups.Add(GetEntity(entityA).Group);
            if (entityB > 0)
                groups.Add(GetEntity(entityB).Group);
            ent.Group = groups.Max();

            // Only Pt_Pt_Distance, the two projection distances and Diameter get a marker point
            // below; the other listed types add nothing here.
            if (DimentionConstraints.Contains(type))
            {
                if (type == ConstraintType.Pt_Pt_Distance || type == ConstraintType.XProj_Pt_Distance
                    || type == ConstraintType.YProj_Pt_Distance)
                {
                    // The marker is a new point (addIfExist true) named % at the midpoint of the
                    // two points, flagged IsOther and IsSystem, in the higher of their groups.
                    // Points at (0, 0) and (4, 2) give a marker at (2, 1).
                    if (pointA > 0 && pointB > 0)
                    {
                        var x0 = GetX(pointA);
                        var y0 = GetY(pointA);
                        var x1 = GetX(pointB);
                        var y1 = GetY(pointB);
                        var xg = 0.5 * (x0 + x1);
                        var yg = 0.5 * (y0 + y1);

                        var otherGroup = Math.Max(GetEntity(pointA).Group, GetEntity(pointB).Group);
                        var ppt = __AddPoint(otherGroup, "%", xg, yg, true);
                        ppt.IsOther = true;
                        ppt.IsSystem = true;
                        ent.Other = ppt.Id;
                    }
                }
                if (type == ConstraintType.Diameter)
                {
                    if (entityA > 0)
                    {
                        // entityA must name an entity whose Radius field names another entity;
                        // each Single throws otherwise.
                        var circle = Entities.Where(e => e.Id == entityA).Single();
                        var radEnt = Entities.Where(x => x.Id == circle.Radius).Single();
                        var Rad = GetSlvsParamValue(radEnt.Param0);
                        var x0 = GetX(circle.Center);
                        var y0 = GetY(circle.Center);
                        // The marker is placed halfway from the center toward a point one unit
                        // away at 45 degrees, independent of the radius value; a center at (10,
                        // 20) gives about (10.354, 20.354).
                        var x1 = x0 + Math.Cos(Math.PI / 4);
                        var y1 = y0 + Math.Sin(Math.PI / 4);
                        var xg = 0.5 * (x0 + x1);
                        var yg = 0.5 * (y0 + y1);

                        var ppt = __AddPoint(circle.Group, "%", xg, yg, true);
                        ppt.IsOther = true;
                        ppt.IsSystem = true;
                        ent.Other = ppt.Id;
                    }
                }
                if (type == ConstraintType.XProj_Pt_Distance)
                {
                    // This branch needs both entities and reads Point0 and Point1 of each, so both
                    // must have points in their first two slots. It runs after the point-pair
                    // branch, so when both apply, its marker replaces ent.Other.
                    if (entityA > 0 && entityB > 0)
                    {
                        var ln = Entities.Where(e => e.Id == entityA).Single();
                        var pt = Entities.Where(e => e.Id == entityB).Single();
                        var l0 = new Point(GetX(ln.Point0), GetY(ln.Point0));
                        var l1 = new Point(GetX(ln.Point1), GetY(ln.Point1));

                        var p0 = new Point(GetX(pt.Point0), GetY(pt.Point0));
                        var p1 = new Point(GetX(pt.Point1), GetY(pt.Point1));
                        // The four end points form a temporary contour with a default material,
                        // and the point GetC returns for it becomes the marker position.
                        var cen = GeometryService.GetC(new SectionContour(new SectionMaterial(), new List<IPoint>()
                        {
                            l0, l1, p0, p1
                        }));

                        var otherGroup = Math.Max(ln.Group, pt.Group);
                        var ppt = __AddPoint(otherGroup, "%", cen.X, cen.Y, true);
                        ppt.IsOther = true;
                        ppt.IsSystem = true;
                        ent.Other = ppt.Id;
                    }
                }
            }

            if (!wasInBatch)
                UndoRedoEndBatch();

            return ent;
        }

        [Command(Order = 10)]
        [System.ComponentModel.DisplayName("Добавить пользовательский параметр")]
        [System.ComponentModel.Description("Cоздать и добавить новый пользовательский параметр")]
        public SecParamWr __AddUserParam(string name, string description, string formula, bool isPublic = false)
        {
            // User parameters created here always go to group 1; isPublic defaults to false.
            return UserParams.AddParam(1, name, description, formula, isPublic);
        }

        [Command(Order = 11)]
        [System.ComponentModel.DisplayName("Добавить изменяемый параметр")]
        [System.ComponentModel.Description("Cоздать и добавить новый изменяемый параметр")]
        public uint __AddSlvsParam(uint group, double value)
        {
            // Command entry with the same behavior as AddSlvsParam.
            return AddSlvsParam(group, value);
        }

        [System.ComponentModel.DisplayName("Добавить точку")]
        [System.ComponentModel.Description("Cоздать и добавить новую точку по координатам")]
        public SecEntityWr __AddPoint(uint group, string name, double x, double y, bool addIfExist = false)
        {
            if (!addIfExist)
            {
                // Without addIfExist, an existing point whose coordinates match under IsEqual with
                // tolerance 0.001 is returned as is, keeping its own name and group; the requested
                // group and name are then ignored.
                var ent = Entities.Where(e => e.EType == EntityType.Point && x.IsEqual(GetX(e.Id), 0.001) && y.IsEqual(GetY(e.Id), 0.001)).FirstOrDefault();
                if (ent != null) return ent;
            }
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // Each point owns two new solver parameters in the requested group, x first and then
            // y, and AddPointEntity links them by id.
            uint newParamID1 = AddSlvsParam(group, x);
            uint newParamID2 = AddSlvsParam(group, y);
            var pnt = AddPointEntity(group, name, newParamID1, newParamID2, false);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return pnt;
        }

        [System.ComponentModel.DisplayName("Добавить отрезок")]
        [System.ComponentModel.Description("Cоздать и добавить новый отрезок по координатам")]
        public SecEntityWr __AddSegment(uint group, string name, double x1, double y1, double x2, double y2, bool addIfExist = false)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // Either end may come back as an existing point at the same coordinates.
            var p1 = __AddPoint(group, name + ".1", x1, y1, false);
            var p2 = __AddPoint(group, name + ".2", x2, y2, false);
            // Assigning the second point's group goes through Ent_PropertyChanged, which moves its
            // coordinate parameters when the change is reported; the segment then gets that shared
            // group.
            p2.Group = p1.Group;
            var sgm = AddSegmentEntity(name, p1.Id, p2.Id, false);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return sgm;
        }
         
        [System.ComponentModel.DisplayName("Добавить отрезок")]
        [System.ComponentModel.Description("Cоздать и добавить новый отрезок по точкам")]
        public SecEntityWr __AddSegmentByPoints(string name, uint p1, uint p2, bool addIfExist = false)
        {
            // Used by UpdateContourSegments with addIfExist true to force new segments.
            return AddSegmentEntity(name, p1, p2, addIfExist);
        }

        [System.ComponentModel.DisplayName("Добавить материал")]
        [System.ComponentModel.Description("Cоздать и добавить новый материал")]
        public SecMaterialWr __AddMaterial(string name, double E, double nu, double Ry)
        {
            // Material ids follow the maximum-plus-one rule; no undo batch is opened here.
            var mat = new SecMaterialWr(
                Materials.Count > 0 ? Materials.Max(m => m.Id) + 1 : 1,
                name, E, nu, Ry);
            Materials.Add(mat);
            return mat;
        }

        public SecContourWr __AddContour(string name, uint material, bool isHole, uint[] points)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // Contour ids follow the maximum-plus-one rule; the point array is copied into a new
            // list.
            int id = Contours.Count <= 0 ? 1 : (int)Contours.Max(c => c.Id) + 1;
            var ptCol = new List<uint>(points);
            var entCol = new List<uint>();

            SecContourWr contour = new SecContourWr((uint)id, 1, name, material, ptCol, entCol, isHole);
            // The contour starts in group 1 and moves to its first point's group when points are
            // given; GetEntity throws if that id is unknown.
            if (points.Length > 0)
                contour.Group = GetEntity(points.FirstOrDefault()).Group;
            // Segments are built directly before the handler is attached, so this first build does
            // not go through ContourPointsCollectionChanged.
            UpdateContourSegments(contour);
            
            // Later changes to the point list rebuild the segments through the handler, which
            // finds this contour once it is in Contours.
            contour.Points.CollectionChanged += ContourPointsCollectionChanged;
            Contours.Add(contour);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return contour;
        }

        public SecConjunctionWr AddConjunction(string name, uint point, uint radius)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            int idc = Conjunctions.Count <= 0 ? 1 : (int)Conjunctions.Max(c => c.Id) + 1;
            // The conjunction takes its point's group; Single throws for an unknown point. The
            // radius id is stored as given.
            var pt = Entities.Where(p => p.Id == point).Single();
            var cnj = new SecConjunctionWr((uint)idc, pt.Group, name, point, radius);
            Conjunctions.Add(cnj);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return cnj;
        }

        public SecBevelWr AddBevel(string name, uint point, uint length1, uint length2)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            int idb = Bevels.Count <= 0 ? 1 : (int)Bevels.Max(c => c.Id) + 1;
            // Same for bevels: the group comes from the point, and both length ids are stored as
            // given.
            var pt = Entities.Where(p => p.Id == point).Single();
            var bevel = new SecBevelWr((uint)idb, pt.Group, name, point, length1, length2);
            Bevels.Add(bevel);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return bevel;
        }

        public SecContourWr AddOrthogonalRectangleContourByTwoPoints(uint group, string name, uint material, bool isHole, double x1, double y1, double x2, double y2)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // The two given corners become points named 1 and 2, or existing points at those
            // coordinates.
            var p1 = __AddPoint(group, "1", x1, y1, false);
            var p2 = __AddPoint(group, "2", x2, y2, false);

            var contour = AddOrthogonalRectangleContourByTwoPoints(name, material, isHole, p1.Id, p2.Id);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return contour;
        }

        public SecContourWr AddOrthogonalRectangleContourByTwoPoints(string name, uint material, bool isHole, uint p1, uint p2)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            double x1 = GetX(p1);
            double y1 = GetY(p1);
            double x2 = GetX(p2);
            double y2 = GetY(p2);

            double xa, xb, ya, yb;
            bool seq = true; // последовательность задания точек для контура

            // When both coordinates grow together, or shrink together, from p1 to p2, the extra
            // corners are (x2, y1) and (x1, y2) and the order p1, p3, p2, p4 is used. For p1 (0,
            // 0) and p2 (4, 2): p3 = (4, 0) and p4 = (0, 2), giving segments p1-p3 horizontal,
            // p3-p2 vertical, p2-p4 horizontal and p4-p1 vertical.
            if (x1 < x2 && y1 < y2 || x1 > x2 && y1 > y2)
            {
                xa = x2;
                ya = y1;
                xb = x1;
                yb = y2;
            }
            else
            {
                // Otherwise the corners are (x1, y2) and (x2, y1) and the order p4, p1, p3, p2 is
                // used. For p1 (0, 2) and p2 (4, 0): p3 = (0, 0) and p4 = (4, 2), and again the
                // first segment p4-p1 is horizontal, as the constraints of
                // AddOrthogonalRectangleContourBy4Points expect. Equal x or equal y also lands
                // here.
                xa = x1;
                ya = y2;
                xb = x2;
                yb = y1;
                seq = false;
            }

            var pt0 = GetEntity(p1);

            // The computed corners may resolve to existing points at those coordinates; setting
            // the group afterwards moves such points into p1's group, and Ent_PropertyChanged
            // moves their coordinate parameters when the change is reported.
            var p3 = __AddPoint(pt0.Group, "3", xa, ya, false);
            var p4 = __AddPoint(pt0.Group, "4", xb, yb, false);
            p3.Group = pt0.Group;
            p4.Group = pt0.Group;
            SecContourWr contour;
            if(seq)
                contour = AddOrthogonalRectangleContourBy4Points(name, material, isHole, p1, p3.Id, p2, p4.Id);
            else
                contour = AddOrthogonalRectangleContourBy4Points(name, material, isHole, p4.Id, p1, p3.Id, p2);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return contour;
        }

        public SecContourWr AddOrthogonalRectangleContourBy4Points(string name, uint material, bool isHole, uint p1_BottomLeft, uint p2_BottomRight, uint p3_TopRight, uint p4_TopLeft)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // The contour receives four segments in point order; the corner parameter names are
            // not checked, so the caller's order decides which segments the next constraints act
            // on.
            var contour = __AddContour(name, material, isHole, new uint[] { p1_BottomLeft, p2_BottomRight, p3_TopRight, p4_TopLeft });
            uint l1 = contour.Entities[0];
            uint l2 = contour.Entities[1];
            uint l3 = contour.Entities[2];
            uint l4 = contour.Entities[3];

            // Segments 0 and 2 are made horizontal and segments 1 and 3 vertical, so the points
            // must alternate horizontal and vertical edges starting from the first point.
            AddConstraint(ConstraintType.Horizontal, 0, 0, 0, l1, 0);
            AddConstraint(ConstraintType.Vertical, 0, 0, 0, l2, 0);
            AddConstraint(ConstraintType.Horizontal, 0, 0, 0, l3, 0);
            AddConstraint(ConstraintType.Vertical, 0, 0, 0, l4, 0);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return contour;
        }

        public SecContourWr AddContour(string contourName, uint material, bool isHole, string pointName, double startX, double startY)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // A contour started this way gets a new group one above the highest entity group: with
            // groups up to 4 it uses group 5. An existing point at the same coordinates keeps its
            // own group.
            uint grb = Entities.Count > 0 ? Entities.Max(e => e.Group) + 1 : 1;
            var pb = __AddPoint(grb, pointName, startX, startY, false).Id;

            // A one-point contour has no segments yet; they appear once more points are added.
            var contour = __AddContour(contourName, material, isHole, new uint[] { pb });

            if (!wasInBatch)
                UndoRedoEndBatch();

            return contour;
        }

        public bool ModifyContour(uint contourId, string name, uint material, bool isHole)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // The contour id must match exactly one contour and the material id exactly one
            // material; otherwise false is returned with the batch closed and nothing changed.
            var contour = Contours.Where(c => c.Id == contourId);
            if (contour.Count() != 1)
            {
                if (!wasInBatch)
                    UndoRedoEndBatch();
                return false;
            }

            var cnt = contour.Single();
            if (Materials.Where(m => m.Id == material).Count() != 1)
            {
                if (!wasInBatch)
                    UndoRedoEndBatch();
                return false;
            }
            // All three fields are set only after both checks pass.
            cnt.Name = name;
            cnt.Material = material;
            cnt.IsHole = isHole;

            if (!wasInBatch)
                UndoRedoEndBatch();

            return true;
        }

        public bool AddPointsToContour(uint contourId, uint[] points)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            var contourColl = Contours.Where(c => c.Id == contourId);
            if (contourColl.Count() != 1)
            {
                if (!wasInBatch)
                    UndoRedoEndBatch();
                return false;
            }

            var cnt = contourColl.Single();
            uint grp = 0;
            // When the contour already has points, the added points are moved to the first point's
            // group, with Ent_PropertyChanged carrying their coordinate parameters along. An
            // unknown point id throws from Single before anything is appended.
            if (cnt.Points.Count > 0)
            {
                grp = Entities.Where(e => e.Id == cnt.Points.FirstOrDefault()).Single().Group;
            }
            if (grp > 0)
                foreach (var pt in points)
                    Entities.Where(e => e.Id == pt).Single().Group = grp;

            // Points is the collection ContourPointsCollectionChanged watches; segments are
            // rebuilt from it when it reports the change.
            cnt.Points.AddRange(points);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return true;
        }

        public bool AddPointToContour(uint contourId, string pointName, double x, double y)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // The point is created in group 1, or reused if one exists at those coordinates;
            // AddPointsToContour then regroups it to the contour's group. When the contour id is
            // invalid the point still stays in Entities.
            var pt = __AddPoint(1, pointName, x, y).Id;
            var ret = AddPointsToContour(contourId, new uint[] { pt });

            if (!wasInBatch)
                UndoRedoEndBatch();

            return ret;
        }

        public bool RemovePointsFromContour(uint contourId, uint[] points)
        {
            // No undo batch is opened here; false is returned when the id does not match exactly
            // one contour.
            var contourColl = Contours.Where(c => c.Id == contourId);
            if (contourColl.Count() != 1)
                return false;

            var cnt = contourColl.Single();
            return cnt.Points.RemoveRange(points); 
        }

        public SecEntityWr AddCircleEntity(uint group, string name, double centerX, double centerY, double radius)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            var circles = Entities.Where(e => e.EType == EntityType.Circle);
            // The center point is named by the circle count plus one: with two circles present it
            // is named 3. Count() evaluates the deferred query each time it is used.
            uint circleNumber = (uint)(circles != null && circles.Count() > 0 ? circles.Count()+1 : 1);
            var ptCenter = __AddPoint(group, circleNumber.ToString(), centerX, centerY, false);
            // The radius is a new solver parameter in the requested group, not a user parameter.
            var radiusValue = AddSlvsParam(group, radius);
            var circle = AddCircleEntity(name, ptCenter.Id, radiusValue);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return circle;
        }

        public SecEntityWr AddCircleEntity(string name, uint center, uint radius)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // Two consecutive ids are used: the radius Distance entity gets the next free id and
            // the circle the one after, so with a maximum id of 12 they are 13, named @radius13,
            // and 14.
            uint newID = Entities.Count > 0 ? Entities.Max(p => p.Id) + 1 : 1;
            uint grPoint = GetEntity(center).Group;

            // The Distance entity refers to the radius parameter through Param0 and is a system
            // entity in the center's group.
            var nEntRad = new SecEntityWr(new SecEntity()
            {
                Name = $"@radius{newID}",
                Id = newID,
                Param0 = radius,
                EType = EntityType.Distance,
                IsSystem = true,
                Group = grPoint,
            });
            Entities.Add(nEntRad);

            // The circle links its center through Point0 and its radius entity through Distance;
            // DeleteCircle relies on this link to remove both.
            var nEnt = new SecEntityWr(new SecEntity()
            {
                Name = name,
                Point0 = center,
                Distance = nEntRad.Id,
                Id = newID + 1u,
                EType = EntityType.Circle,
                Group = grPoint,
            });
            Entities.Add(nEnt);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return nEnt;
        }

        public SecContourWr AddCircleContour(uint group, string name, uint material, bool isHole, double centerX, double centerY, double radius)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            var circle = AddCircleEntity(group, name, centerX, centerY, radius);
            var contour = __AddContour(name, material, isHole, new uint[] { circle.Point0 });
            // The contour holds only the center as its point, so UpdateContourSegments adds no
            // segments, and the circle id is appended to Entities by hand. This does not touch
            // Points, so no rebuild is triggered.
            contour.Entities.Add(circle.Id);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return contour;
        }

        [Obsolete]
        public SecContourWr AddCircleContour(string name, uint material, bool isHole, uint centerPoint, uint radius, bool addRadiusConstrain)
        {
            bool wasInBatch = UndoRedoIsInBatch;
            if (!wasInBatch)
                UndoRedoBeginBatch();

            // The square contour is built in the circle's group around the center, with half-width
            // equal to the radius parameter value: center (0, 0) and radius 1 give corners (-1,
            // -1), (1, -1), (1, 1) and (-1, 1).
            uint group = AddCircleEntity(name, centerPoint, radius).Group;

            var cx = GetX(centerPoint);
            var cy = GetY(centerPoint);
            var r = GetSlvsParamValue(radius);

            uint p1p = __AddPoint(group, name + ".1", cx - r, cy - r).Id;
            uint p2p = __AddPoint(group, name + ".2", cx + r, cy - r).Id;
            uint p3p = __AddPoint(group, name + ".3", cx + r, cy + r).Id;
            uint p4p = __AddPoint(group, name + ".4", cx - r, cy + r).Id;

            var contour = AddOrthogonalRectangleContourBy4Points(name, material, isHole,
                p1p, p2p, p3p, p4p);

            // Each corner gets a conjunction with the same radius id, named from the contour id:
            // contour 3 gives 3c1 to 3c4.
            AddConjunction(string.Format("{0}c1", contour.Id), p1p, radius);
            AddConjunction(string.Format("{0}c2", contour.Id), p2p, radius);
            AddConjunction(string.Format("{0}c3", contour.Id), p3p, radius);
            AddConjunction(string.Format("{0}c4", contour.Id), p4p, radius);

            if (!wasInBatch)
                UndoRedoEndBatch();

            return contour;
        }

        public double GetUserParamValue(uint paramId)
        {
            // The Get and Set helpers below use Single, so an unknown or duplicated id throws.
            return UserParams.Params.Where(p => p.Id == paramId).Single().Value;
        }
        public void SetUserParamValue(uint paramId, double value)
        {
            UserParams.Params.Where(p => p.Id == paramId).Single().Value = value;
        }

        public double GetSlvsParamValue(uint paramId)
        {
            return SlvsParams.Where(p => p.Id == paramId).Single().Value;
        }
        public uint GetSlvsParamGroup(uint paramId)
        {
            // Zero is the only uint value this test accepts, and it returns group 0 without a
            // lookup.
            if (paramId <= 0)
                return 0;
            return SlvsParams.Where(p => p.Id == paramId).Single().Group;
        }
        public void SetSlvsParamValue(uint paramId, double value)
        {
            // The element is read, changed and stored back through the indexer, which keeps the
            // change even if SlvsParam is a struct; an unknown id is ignored without error.
            for (int i = 0; i < SlvsParams.Count; i++)
                if (SlvsParams[i].Id == paramId)
                {
                    var p = SlvsParams[i];
                    p.Value = value;
                    SlvsParams[i] = p;
                    break;
                }
        }

        public void SetSlvsParamGroup(uint paramId, uint group)
        {
            // Same read-modify-store pattern for the group; Ent_PropertyChanged calls it for both
            // coordinates of a regrouped point.
            for (int i = 0; i < SlvsParams.Count; i++)
                if (SlvsParams[i].Id == paramId)
                {
                    var p = SlvsParams[i];
                    p.Group = group;
                    SlvsParams[i] = p;
                    break;
                }
        }

        public double GetX(uint point)
        {
            // The id must name a Point; its X field gives the solver parameter that holds the
            // coordinate.
            return GetSlvsParamValue(Entities.Where(p => p.Id == point && p.EType == EntityType.Point).Single().X);
        }

        public double GetY(uint point)
        {
            // Same as GetX, through the point's Y field.
            return GetSlvsParamValue(Entities.Where(p => p.Id == point && p.EType == EntityType.Point).Single().Y);
        }

        public SecEntityWr GetEntity(uint Id)
        {
            // These lookups also use Single and throw when no item, or more than one, has the id.
            return Entities.Where(e => e.Id == Id).Single();
        }

        public SecContourWr GetContour(uint Id)
        {
            return Contours.Where(c => c.Id == Id).Single();
        }

        public SecParamWr GetUserParam(uint Id)
        {
            return UserParams.Params.Where(p => p.Id == Id).Single();
        }

        public SecMaterialWr GetMaterial(uint Id)
        {
            return Materials.Where(m => m.Id == Id).Single();
        }

        private string CheckParamName(string paramName)
        {
            string nm = paramName;
            if (UserParams.Params.Where(p => p.Name == nm).Any())
            {
                var spNum = nm.GetSuffixNumber();
                if (spNum.HasValue)
                {
                    spNum = spNum + 1;
                }
                else spNum = 1;
                nm = StringService.TryIncreaceSuffix(nm);
            }
            return nm;
        }

        private string GetIncName(string name)
        {
            var spNum = name.GetSuffixNumber();
            if (spNum == null)
            {
                return name + "1";
            }
            return StringService.TryIncreaceSuffix(name);
        }

        #endregion Команды
        #region Wrapped properties
        
        /// <summary>
        /// Validate requires Id to be at least 1.
        /// </summary>
        public UInt32 Id
        {
          get { return GetValue<UInt32>(); }
          set { SetValue(value); }
        }
        
        public UInt32 IdOriginalValue
        {
          get { return GetOriginalValue<UInt32>(); }
        }
        
        public bool IdIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public UInt32 Group
        {
          get { return GetValue<UInt32>(); }
          set { SetValue(value); }
        }
        
        public UInt32 GroupOriginalValue
        {
          get { return GetOriginalValue<UInt32>(); }
        }
        
        public bool GroupIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        /// <summary>
        /// Validate requires a non-blank Name, and ToString returns it.
        /// </summary>
        public String Name
        {
          get { return GetValue<String>(); }
          set { SetValue(value); }
        }
        
        public String NameOriginalValue
        {
          get { return GetOriginalValue<String>(); }
        }
        
        public bool NameIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public bool IsSystem
        {
          get { return GetValue<bool>(); }
          set { SetValue(value); }
        }
        
        public bool IsSystemOriginalValue
        {
          get { return GetOriginalValue<bool>(); }
        }
        
        public bool IsSystemIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public bool IsSupressed
        {
          get { return GetValue<bool>(); }
          set { SetValue(value); }
        }
        
        public bool IsSupressedOriginalValue
        {
          get { return GetOriginalValue<bool>(); }
        }
        
        public bool IsSupressedIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public Int32 Type
        {
          get { return GetValue<Int32>(); }
          set { SetValue(value); }
        }
        
        public Int32 TypeOriginalValue
        {
          get { return GetOriginalValue<Int32>(); }
        }
        
        public bool TypeIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public BIT.Sec.Domain.Models.EntityType EType
        {
          get { return GetValue<BIT.Sec.Domain.Models.EntityType>(); }
          set { SetValue(value); }
        }
        
        public BIT.Sec.Domain.Models.EntityType ETypeOriginalValue
        {
          get { return GetOriginalValue<BIT.Sec.Domain.Models.EntityType>(); }
        }
        
        public bool ETypeIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public BIT.Sec.Domain.Models.LinkType Link
        {
          get { return GetValue<BIT.Sec.Domain.Models.LinkType>(); }
          set { SetValue(value); }
        }
        
        public BIT.Sec.Domain.Models.LinkType LinkOriginalValue
        {
          get { return GetOriginalValue<BIT.Sec.Domain.Models.LinkType>(); }
        }
        
        public bool LinkIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public bool IsConstraintsShow
        {
          get { return GetValue<bool>(); }
          set { SetValue(value); }
        }
        
        public bool IsConstraintsShowOriginalValue
        {
          get { return GetOriginalValue<bool>(); }
        }
        
        public bool IsConstraintsShowIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public bool IsAuxiliaryShow
        {
          get { return GetValue<bool>(); }
          set { SetValue(value); }
        }
        
        public bool IsAuxiliaryShowOriginalValue
        {
          get { return GetOriginalValue<bool>(); }
        }
        
        public bool IsAuxiliaryShowIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public bool IsAutoConstraints
        {
          get { return GetValue<bool>(); }
          set { SetValue(value); }
        }
        
        public bool IsAutoConstraintsOriginalValue
        {
          get { return GetOriginalValue<bool>(); }
        }
        
        public bool IsAutoConstraintsIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        public String DatabankFileName
        {
          get { return GetValue<String>(); }
          set { SetValue(value); }
        }
        
        public String DatabankFileNameOriginalValue
        {
          get { return GetOriginalValue<String>(); }
        }
        
        public bool DatabankFileNameIsChanged
        {
          get { return GetIsChanged(); }
        }
        
        
        /// <summary>
        /// TypeId has no setter, so this wrapper only reads it.
        /// </summary>
        public Int32 TypeId
        {
          get { return GetValue<Int32>(); }
        }
        
        public Int32 TypeIdOriginalValue
        {
          get { return GetOriginalValue<Int32>(); }
        }
        
        public bool TypeIdIsChanged
        {
          get { return GetIsChanged(); }
        }

        
        #endregion
        #region Wrapped child elements
        
        /// <summary>
        /// UserParams supplies the solver used to build the contour generator and receives every
        /// user parameter added through __AddUserParam.
        /// </summary>
        public SecParamContainerWr UserParams { get; private set; }
        
        public SecConstraintContainerWr Constraints { get; private set; }
        
        public SecDataTableWr Databank { get; private set; }

        #endregion
        #region Wrapped child collections
        
        /// <summary>
        /// SlvsParams holds the numeric values that points (two per point) and radius Distance
        /// entities reference by id.
        /// </summary>
        public ChangeValueCollection<SlvsParam> SlvsParams { get; private set; }

        public ChangeTrackingCollection<SecMaterialWr> Materials { get; private set; }

        public ChangeTrackingCollection<SecActionWr> Actions { get; private set; }

        public ChangeTrackingCollection<SecEntityWr> Entities { get; private set; }

        public ChangeTrackingCollection<SecContourWr> Contours { get; private set; }

        public ChangeTrackingCollection<SecConjunctionWr> Conjunctions { get; private set; }

        public ChangeTrackingCollection<SecBevelWr> Bevels { get; private set; }

        #endregion
        #region Model to wrapper complex initialization
        
        protected override void InitializeComplexProperties(SecProfile model)
        {
          // Each child container must already exist in the model; a missing one throws
          // ArgumentException naming the property, before the later ones are wrapped.
          if (model.UserParams == null)
            throw new ArgumentException("Свойство 'UserParams' должно быть инициализировано");
          UserParams = new SecParamContainerWr(model.UserParams);
          RegisterComplex<SecParamContainer>(UserParams);
          if (model.Constraints == null)
            throw new ArgumentException("Свойство 'Constraints' должно быть инициализировано");
          Constraints = new SecConstraintContainerWr(model.Constraints);
          RegisterComplex<SecConstraintContainer>(Constraints);
          if (model.Databank == null)
            throw new ArgumentException("Свойство 'Databank' должно быть инициализировано");
          Databank = new SecDataTableWr(model.Databank);
          RegisterComplex<SecDataTable>(Databank);
        }
        #endregion

        #region Model to wrapper collection initialization
        
        protected override void InitializeCollectionProperties(SecProfile model)
        {
          // Every collection must be present in the model, even if empty; the first null one
          // throws ArgumentException.
          if (model.SlvsParams == null)
            throw new ArgumentException("Коллекция 'SlvsParams' должна быть инициализирована");
          // SlvsParams elements are taken from the model as they are, without a wrapper, and
          // registered as a value collection.
          SlvsParams = new ChangeValueCollection<SlvsParam>(model.SlvsParams.Select(e => {return e;}));
                    RegisterValueCollection<SlvsParam>(SlvsParams, model.SlvsParams);
          if (model.Materials == null)
            throw new ArgumentException("Коллекция 'Materials' должна быть инициализирована");
          // Materials, actions, conjunctions and bevels each get one wrapper per model element,
          // with no extra event handler.
          Materials = new ChangeTrackingCollection<SecMaterialWr>(model.Materials.Select(e => {return new SecMaterialWr(e);}));
                    RegisterCollection(Materials, model.Materials);
          if (model.Actions == null)
            throw new ArgumentException("Коллекция 'Actions' должна быть инициализирована");
          Actions = new ChangeTrackingCollection<SecActionWr>(model.Actions.Select(e => {return new SecActionWr(e);}));
                    RegisterCollection(Actions, model.Actions);
          if (model.Entities == null)
            throw new ArgumentException("Коллекция 'Entities' должна быть инициализирована");
          // Entities, contours and the other children are each wrapped once here. Loaded points
          // and contours get the handlers that AddPointEntity and __AddContour attach.
          Entities = new ChangeTrackingCollection<SecEntityWr>(model.Entities.Select(e => {var w = new SecEntityWr(e); if (w.EType == EntityType.Point) w.PropertyChanged += Ent_PropertyChanged; return w;}));
                    RegisterCollection(Entities, model.Entities);
          if (model.Contours == null)
            throw new ArgumentException("Коллекция 'Contours' должна быть инициализирована");
          Contours = new ChangeTrackingCollection<SecContourWr>(model.Contours.Select(e => {var w = new SecContourWr(e); w.Points.CollectionChanged += ContourPointsCollectionChanged; return w;}));
                    RegisterCollection(Contours, model.Contours);
          if (model.Conjunctions == null)
            throw new ArgumentException("Коллекция 'Conjunctions' должна быть инициализирована");
          Conjunctions = new ChangeTrackingCollection<SecConjunctionWr>(model.Conjunctions.Select(e => {return new SecConjunctionWr(e);}));
                    RegisterCollection(Conjunctions, model.Conjunctions);
          if (model.Bevels == null)
            throw new ArgumentException("Коллекция 'Bevels' должна быть инициализирована");
          Bevels = new ChangeTrackingCollection<SecBevelWr>(model.Bevels.Select(e => {return new SecBevelWr(e);}));
                    RegisterCollection(Bevels, model.Bevels);
        }
        
        #endregion
    }
}
