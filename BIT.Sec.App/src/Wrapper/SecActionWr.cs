/*
 * Wraps a SecAction model so it can be edited. Every scalar value is read and written through the
 * ModelWrapper accessors, each paired with an OriginalValue and an IsChanged view, while Contours
 * becomes a ChangeValueCollection registered against the model list. ToString turns the current
 * values into a one-line Russian summary, and Validate reports which required references are still
 * zero or empty for the current action type. Both read AType to decide what the shared slots mean,
 * so one slot can be an angle for one type and a step or count for another.
 */
using BIT.Core.App.Wrapper;
using BIT.Core.Domain.Params;
using BIT.Sec.Domain.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BIT.Sec.App.Wrapper
{
    public class SecActionWr : ModelWrapper<SecAction>, IParamBase
    {
        /// <summary>
        /// Builds a fresh SecAction from the given values and wraps it; the contours list is placed
        /// into the model as passed, and InitializeCollectionProperties rejects it if it is null.
        /// </summary>
        public SecActionWr(uint id,
                        uint group,
                        string name,
                        ActionType type,
                        List<uint> contours)
            : base(new SecAction() { Id = id, Group = group, Name = name, AType = type, Contours = contours })
        {
        }

        /// <summary>
        /// Starts with the number, the quoted name and the contour count, then appends each nonzero
        /// parameter, point and entity reference in a fixed order, then Param and the IsAnyParam
        /// suffix. Example: Id 5, Name "Plate", two contours, UserParam1 7 and Point1 3 give "№ 5
        /// 'Plate', контуры (2), пар. № 7, т. № 3".
        /// </summary>
        public override string ToString()
        {
            string info = string.Format("№ {0} '{1}', контуры ({2})", Id, Name, Contours.Count);
            // Zero stands for an unset reference, as in Validate, so unset slots leave no trace;
            // all four parameters share one label, so the text does not show which slot a number
            // came from.
            if (UserParam1 > 0)
                info += string.Format(", пар. № {0}", UserParam1);
            if (UserParam2 > 0)
                info += string.Format(", пар. № {0}", UserParam2);
            if (UserParam3 > 0)
                info += string.Format(", пар. № {0}", UserParam3);
            if (UserParam4 > 0)
                info += string.Format(", пар. № {0}", UserParam4);

            if (Point1 > 0)
                info += string.Format(", т. № {0}", Point1);
            if (Point2 > 0)
                info += string.Format(", т. № {0}", Point2);

            if (Entity1 > 0)
                info += string.Format(", отр. № {0}", Entity1);
            if (Entity2 > 0)
                info += string.Format(", отр. № {0}", Entity2);

            // Param is appended verbatim after the distance label, without parsing.
            if (!string.IsNullOrEmpty(Param))
                info += ", расст.: " + Param;

            // The suffix depends only on AType: Rotate gets the rotation word, every other type
            // gets the delete word.
            if (IsAnyParam)
            {
                if (AType == ActionType.Rotate)
                    info += ", поворот.";
                else
                    info += ", удалить";
            }

            return info;
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is checked until the caller enumerates, and
        /// checks see the values at that moment. Each missing item yields its own result naming one
        /// property, so several can come out together: a Rotate with no contours, UserParam1 0 and
        /// Point1 0 yields three. Zero on a uint slot and null or empty on Param count as missing;
        /// nonzero values get no range or existence check.
        /// </summary>
        public override IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Applies to every action type, before the type-specific checks.
            if (Contours.Count < 1)
                yield return new ValidationResult(
                    "Необходимо указать контуры",
                    new[] { "Contours" });

            // Action types with no case here pass with only the contour check.
            switch (AType)
            {
                // A copy needs an angle parameter and a non-empty distance list in Param.
                case ActionType.Copy:

                    if (UserParam1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр угла",
                            new[] { "UserParam1" });
                    if (string.IsNullOrEmpty(Param))
                        yield return new ValidationResult(
                            "Необходимо указать массив расстояний",
                            new[] { "Param" });
                    break;
                // Rotate needs an angle parameter in UserParam1 and the pivot in Point1.
                case ActionType.Rotate:

                    if (UserParam1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр угла",
                            new[] { "UserParam1" });
                    if (Point1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать точку поворота",
                            new[] { "Point1" });
                    break;
                // Only the segment reference is checked; no case requires Entity2.
                case ActionType.MirrorBySegment:

                    if (Entity1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать отрезок",
                            new[] { "Entity1" });
                    break;
                // Both points are checked independently, so leaving both at zero yields two
                // results.
                case ActionType.MirrorByTwoPoints:

                    if (Point1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать первую точку",
                            new[] { "Point1" });
                    if (Point2 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать вторую точку",
                            new[] { "Point2" });
                    break;
                // A mirror by point and angle needs a start point and an angle parameter.
                case ActionType.MirrorByPointAndAngle:

                    if (Point1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать начальную точку",
                            new[] { "Point1" });
                    if (UserParam1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр угла",
                            new[] { "UserParam1" });
                    break;
                // The slots hold the X step, Y step, X count and Y count in that order; all four
                // must be nonzero.
                case ActionType.RectangleArrayByDelta:

                    if (UserParam1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для шага массива вдоль оси X",
                            new[] { "UserParam1" });
                    if (UserParam2 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для шага массива вдоль оси Y",
                            new[] { "UserParam2" });
                    if (UserParam3 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для числа элементов массива вдоль оси X",
                            new[] { "UserParam3" });
                    if (UserParam4 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для числа элементов массива вдоль оси Y",
                            new[] { "UserParam4" });
                    break;
                // Same order as RectangleArrayByDelta, but the first two parameters hold the total length
                // along X and Y instead of the step.
                case ActionType.RectangleArrayByLength:

                    if (UserParam1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для длины массива вдоль оси X",
                            new[] { "UserParam1" });
                    if (UserParam2 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для длины массива вдоль оси Y",
                            new[] { "UserParam2" });
                    if (UserParam3 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для числа элементов массива вдоль оси X",
                            new[] { "UserParam3" });
                    if (UserParam4 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для числа элементов массива вдоль оси Y",
                            new[] { "UserParam4" });
                    break;
                // Center in Point1, start and end angles in UserParam1 and UserParam2, count in
                // UserParam3; UserParam4 is not checked for this type.
                case ActionType.RoundArray:

                    if (Point1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать центральную точку",
                            new[] { "Point1" });
                    if (UserParam1 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр начального угла",
                            new[] { "UserParam1" });
                    if (UserParam2 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр конечного угла",
                            new[] { "UserParam2" });
                    if (UserParam3 == 0)
                        yield return new ValidationResult(
                            "Необходимо указать параметр для числа элементов массива",
                            new[] { "UserParam3" });
                    break;
            }
        }

        /// <summary>
        /// Wraps an existing model as it is; its Contours list must not be null or
        /// InitializeCollectionProperties rejects it.
        /// </summary>
        public SecActionWr(SecAction model) : base(model)
        {
        }

        /// <summary>
        /// Every value property from here on repeats one pattern: the getter and setter go through
        /// the base accessors, and two read-only companions expose the original value and whether
        /// it has changed.
        /// </summary>
        public uint Id
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint IdOriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool IdIsChanged
        {
            get { return GetIsChanged(); }
        }

        public uint Group
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint GroupOriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool GroupIsChanged
        {
            get { return GetIsChanged(); }
        }

        public string Name
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }
        public string NameOriginalValue
        {
            get { return GetOriginalValue<string>(); }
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

        /// <summary>
        /// A plain int kept beside EType and AType; neither ToString nor Validate reads Type or
        /// EType, only AType drives both.
        /// </summary>
        public int Type
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }
        public int TypeOriginalValue
        {
            get { return GetOriginalValue<int>(); }
        }
        public bool TypeIsChanged
        {
            get { return GetIsChanged(); }
        }

        public EntityType EType
        {
            get { return GetValue<EntityType>(); }
            set { SetValue(value); }
        }
        public EntityType ETypeOriginalValue
        {
            get { return GetOriginalValue<EntityType>(); }
        }
        public bool ETypeIsChanged
        {
            get { return GetIsChanged(); }
        }

        public ActionType AType
        {
            get { return GetValue<ActionType>(); }
            set { SetValue(value); }
        }
        public ActionType ATypeOriginalValue
        {
            get { return GetOriginalValue<ActionType>(); }
        }
        public bool ATypeIsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Free text; Copy requires it non-empty, and ToString shows it as a distance.
        /// </summary>
        public string Param
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }
        public string ParamOriginalValue
        {
            get { return GetOriginalValue<string>(); }
        }
        public bool ParamIsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Read here only by ToString, where it adds the closing rotation or delete word.
        /// </summary>
        public bool IsAnyParam
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
        public bool IsAnyParamOriginalValue
        {
            get { return GetOriginalValue<bool>(); }
        }
        public bool IsAnyParamIsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Meaning follows AType in Validate: an angle for Copy, Rotate and MirrorByPointAndAngle,
        /// the X step or X length for the two rectangle arrays, and the start angle for RoundArray.
        /// </summary>
        public uint UserParam1
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint UserParam1OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool UserParam1IsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// The Y step or Y length for rectangle arrays and the end angle for RoundArray.
        /// </summary>
        public uint UserParam2
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint UserParam2OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool UserParam2IsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// The X element count for rectangle arrays and the element count for RoundArray.
        /// </summary>
        public uint UserParam3
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint UserParam3OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool UserParam3IsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Required only by the two rectangle array types, as the Y element count.
        /// </summary>
        public uint UserParam4
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint UserParam4OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool UserParam4IsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// The pivot for Rotate, the first point for MirrorByTwoPoints, the start point for
        /// MirrorByPointAndAngle and the center for RoundArray.
        /// </summary>
        public uint Point1
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint Point1OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool Point1IsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Required only by MirrorByTwoPoints.
        /// </summary>
        public uint Point2
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint Point2OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool Point2IsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Required only by MirrorBySegment; Entity2 below appears in ToString but no Validate case
        /// requires it.
        /// </summary>
        public uint Entity1
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint Entity1OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool Entity1IsChanged
        {
            get { return GetIsChanged(); }
        }

        public uint Entity2
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }
        public uint Entity2OriginalValue
        {
            get { return GetOriginalValue<uint>(); }
        }
        public bool Entity2IsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Neither ToString nor Validate reads this value.
        /// </summary>
        public TargetRegimType TargetRegim
        {
            get { return GetValue<TargetRegimType>(); }
            set { SetValue(value); }
        }
        public TargetRegimType TargetRegimOriginalValue
        {
            get { return GetOriginalValue<TargetRegimType>(); }
        }
        public bool TargetRegimIsChanged
        {
            get { return GetIsChanged(); }
        }

        /// <summary>
        /// Assigned only in InitializeCollectionProperties; the private setter keeps callers from
        /// replacing the collection, so they change its contents instead.
        /// </summary>
        public ChangeValueCollection<uint> Contours { get; private set; }

        /// <summary>
        /// Rejects a null model list but accepts an empty one, which Validate reports later
        /// instead.
        /// </summary>
        protected override void InitializeCollectionProperties(SecAction model)
        {
            if (model.Contours == null)
                throw new System.ArgumentException("Коллекция 'Contours' должна быть инициализирована");

            // The wrapper collection is filled with the model's contour ids unchanged, then
            // registered with the model list through the base class; Contours must be assigned
            // first because that call passes the property itself.
            Contours = new ChangeValueCollection<uint>(model.Contours
                .Select(e => e));
            RegisterValueCollection<uint>(Contours, model.Contours);
        }
    }
}
