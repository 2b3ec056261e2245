using BIT.Sec.App;
using BIT.Sec.Domain.Models;
using System.ComponentModel;

namespace BIT.Sec.UI.Events
{
   /// <summary>
   /// Editor modes: drawing tools first, then constraints. Members are numbered from 0 in
   /// declaration order, so inserting one renumbers every member after it.
   /// </summary>
   public enum ProfileRegim
   {
      /// <summary>
      /// Description holds the Russian label of each mode.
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
      /// WhaitingFor lists entity types one entry per entity, so a repeated type means that many of
      /// it.
      /// </summary>
      [Description("Добавить сопряжение")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_segment)]
      AddConjunction,
      [Description("Добавить фаску")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_segment, EntityType.geom_segment)]
      AddBevel,


      // Ограничения
      [Description("Совмещение двух точек")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_point)]
      AddPointsCoincidentConstraint,
      /// <summary>
      /// Each dimension mode ends with a geom_segment after the entities it measures.
      /// </summary>
      [Description("Проекция по горизонтали между точками")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_point, EntityType.geom_segment)]
      AddHorizontalDimentionConstraint,
      [Description("Проекция по вертикали между точками")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_point, EntityType.geom_segment)]
      AddVerticalDimentionConstraint,
      [Description("Расстояние между точками")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_point, EntityType.geom_segment)]
      AddRotatedDimentinConstraint,
      /// <summary>
      /// The angle and right-angle modes take geom_path, not geom_point, for their lines.
      /// </summary>
      [Description("Угол")]
      [WhaitingFor(EntityType.geom_path, EntityType.geom_path, EntityType.geom_segment)]
      AddAngleDimentionConstraint,
      [Description("Прямой угол")]
      [WhaitingFor(EntityType.geom_path, EntityType.geom_path)]
      AddStraightAngleConstraint,
      [Description("Совпадение точки с серединой отрезка")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_path)]
      AddConstraintMidPoint,
      [Description("Симметрия точек относительно линии")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_point, EntityType.geom_path)]
      AddSymmetricLineConstraint,
      /// <summary>
      /// Diameter takes a single geom_circle, unlike the two-point dimensions.
      /// </summary>
      [Description("Диаметр окружности")]
      [WhaitingFor(EntityType.geom_circle, EntityType.geom_segment)]
      AddDiameterDimentionConstraint,
      [Description("Горизонтальность прямой")]
      [WhaitingFor(EntityType.geom_path)]
      AddHorizontalLineConstraint,
      [Description("Вертикальность прямой")]
      [WhaitingFor(EntityType.geom_path)]
      AddVerticalLineConstraint,
      [Description("Параллельность прямых")]
      [WhaitingFor(EntityType.geom_path, EntityType.geom_path)]
      AddParallelLineConstraint,
      [Description("Выравнивание точек по горизонтали")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_point)]
      AddHorizontalPointsConstraint,
      [Description("Выравнивание точек по вертикали")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_point)]
      AddVerticalPointsConstraint,
      /// <summary>
      /// AddTangentConstraint is the only constraint mode with no WhaitingFor list.
      /// </summary>
      [Description("Касание")]
      AddTangentConstraint,
      [Description("Равенство длин")]
      [WhaitingFor(EntityType.geom_path, EntityType.geom_path)]
      AddEqualConstraint,
      [Description("Совмещение точки и линии")]
      [WhaitingFor(EntityType.geom_point, EntityType.geom_path)]
      AddPointOnLineConstraint,
      [Description("Фиксация точки")]
      [WhaitingFor(EntityType.geom_point)]
      AddLockPoint,
   }
}
