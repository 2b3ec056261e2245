/*
 * Lists the editing modes of the profile sketcher: selection, drawing modes, constraint modes and
 * a section mode. Each member's Description gives its display caption. Where a member has the
 * WhaitingFor attribute, it lists in order the entity types the mode collects before it can act,
 * for example two Points and then a Parameter for the horizontal projection. Selection, the plain
 * drawing modes, tangency and Section declare no such list.
 */
using BIT.Sec.App;
using BIT.Sec.Domain.Models;
using System.ComponentModel;

namespace BIT.Sec.UI.Events
{
   public enum ProfileRegim
   {
      /// <summary>
      /// As the first member, Selection has the value 0, which is the default of any uninitialised
      /// ProfileRegim.
      /// </summary>
      [Description("Выбор элементов")]
      Selection,
      [Description("Добавить точку")]
      AddPoint,
      [Description("Добавить отрезок по двум точкам")]
      AddSegmentByPoints,
      [Description("Добавить горизонтальную прямую")]
      AddHorizontalLine,
      [Description("Добавить вертикальную прямую")]
      AddVerticalLine,
      [Description("Добавить контур")]
      AddContour,
      [Description("Добавить прямоугольный контур")]
      AddRectangle,
      [Description("Добавить окружность")]
      AddCircle,
      /// <summary>
      /// Conjunction and bevel are the only drawing modes with an entity list: a Point followed by
      /// one Parameter here, and by two Parameters for the bevel.
      /// </summary>
      [Description("Добавить сопряжение")]
      [WhaitingFor(EntityType.Point, EntityType.Parameter)]
      AddConjunction,
      [Description("Добавить фаску")]
      [WhaitingFor(EntityType.Point, EntityType.Parameter, EntityType.Parameter)]
      AddBevel,


      // Ограничения
      [Description("Совмещение двух точек")]
      [WhaitingFor(EntityType.Point, EntityType.Point)]
      AddPointsCoincidentConstraint,
      /// <summary>
      /// Each dimension mode ends with a Parameter (the user parameter) after the entities it measures.
      /// </summary>
      [Description("Проекция по горизонтали между точками")]
      [WhaitingFor(EntityType.Point, EntityType.Point, EntityType.Parameter)]
      AddHorizontalDimentionConstraint,
      /// <summary>
      /// Vertical counterpart of the horizontal projection, with the same Point, Point, Parameter
      /// sequence.
      /// </summary>
      [Description("Проекция по вертикали между точками")]
      [WhaitingFor(EntityType.Point, EntityType.Point, EntityType.Parameter)]
      AddVerticalDimentionConstraint,
      /// <summary>
      /// Measures the straight distance between the two points rather than an axis projection.
      /// </summary>
      [Description("Расстояние между точками")]
      [WhaitingFor(EntityType.Point, EntityType.Point, EntityType.Parameter)]
      AddRotatedDimentinConstraint,
      /// <summary>
      /// The angle and right-angle modes take Segment, not Point, for their lines.
      /// </summary>
      [Description("Угол")]
      [WhaitingFor(EntityType.Segment, EntityType.Segment, EntityType.Parameter)]
      AddAngleDimentionConstraint,
      /// <summary>
      /// The right angle fixes the angle value itself, so unlike the angle dimension it asks for no
      /// Parameter.
      /// </summary>
      [Description("Прямой угол")]
      [WhaitingFor(EntityType.Segment, EntityType.Segment)]
      AddStraightAngleConstraint,
      [Description("Совпадение точки с серединой отрезка")]
      [WhaitingFor(EntityType.Point, EntityType.Segment)]
      AddConstraintMidPoint,
      /// <summary>
      /// The two points are collected first, then the segment that serves as the mirror line.
      /// </summary>
      [Description("Симметрия точек относительно линии")]
      [WhaitingFor(EntityType.Point, EntityType.Point, EntityType.Segment)]
      AddSymmetricLineConstraint,
      /// <summary>
      /// Diameter takes a single Circle, unlike the two-point dimensions.
      /// </summary>
      [Description("Диаметр окружности")]
      [WhaitingFor(EntityType.Circle, EntityType.Parameter)]
      AddDiameterDimentionConstraint,
      /// <summary>
      /// Horizontal and vertical line constraints each need just one Segment.
      /// </summary>
      [Description("Горизонтальность прямой")]
      [WhaitingFor(EntityType.Segment)]
      AddHorizontalLineConstraint,
      [Description("Вертикальность прямой")]
      [WhaitingFor(EntityType.Segment)]
      AddVerticalLineConstraint,
      [Description("Параллельность прямых")]
      [WhaitingFor(EntityType.Segment, EntityType.Segment)]
      AddParallelLineConstraint,
      [Description("Выравнивание точек по горизонтали")]
      [WhaitingFor(EntityType.Point, EntityType.Point)]
      AddHorizontalPointsConstraint,
      [Description("Выравнивание точек по вертикали")]
      [WhaitingFor(EntityType.Point, EntityType.Point)]
      AddVerticalPointsConstraint,
      /// <summary>
      /// Tangency carries no WhaitingFor attribute, so no entity sequence is declared for it.
      /// </summary>
      [Description("Касание")]
      AddTangentConstraint,
      [Description("Равенство длин")]
      [WhaitingFor(EntityType.Segment, EntityType.Segment)]
      AddEqualConstraint,
      [Description("Совмещение точки и линии")]
      [WhaitingFor(EntityType.Point, EntityType.Segment)]
      AddPointOnLineConstraint,
      /// <summary>
      /// The only mode that collects a single Point and nothing else.
      /// </summary>
      [Description("Фиксация точки")]
      [WhaitingFor(EntityType.Point)]
      AddLockPoint,
      /// <summary>
      /// Like Selection and the plain drawing modes, Section declares no entity list.
      /// </summary>
      [Description("Сечение")]
      Section,
   }
}
