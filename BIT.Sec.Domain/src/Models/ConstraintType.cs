/*
 * Lists the kinds of geometric constraint, each tagged with a Category attribute naming its group
 * and a Description attribute holding its display text. The regions follow those categories, but
 * the numeric values do not. Every value is set by hand rather than by position, so a member can
 * move between regions without its value changing. Each value must stay unique, because two names
 * sharing one number would make converting a value back to its name ambiguous.
 */
using System.ComponentModel;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Виды ограничений
    /// </summary>
    [Description("Вид ограничения")]
    public enum ConstraintType
    {
        #region По совпадению
        
        /// <summary>
        /// The values leave gaps at 100002, 100004, 100005, 100007 and 100028, so they cannot serve
        /// as a dense index or as a loop range.
        /// </summary>
        [Category("Совмещение")]
        [Description("Совмещение точек")]
        Points_Coincident = 100000,

        [Category("Совмещение")]
        [Description("Совмещение точки и линии")]
        Pt_On_Line = 100006,

        [Category("Совмещение")]
        [Description("Точка на окружности")]
        Pt_On_Circle = 100022,
        
        #endregion

        #region По размерам

        [Category("Размеры")]
        [Description("Расстояние м/д точками")]
        Pt_Pt_Distance = 100001,

        [Category("Размеры")]
        [Description("Расстояние от точки до отрезка")]
        Pt_Line_Distance = 100003,

        [Category("Размеры")]
        [Description("Значение диаметра")]
        Diameter = 100021,
        
        [Category("Размеры")]
        [Description("Угол между прямыми")]
        Angle = 100024,

        [Category("Размеры")]
        [Description("Проекция на X")]
        XProj_Pt_Distance = 100030,

        /// <summary>
        /// This is the only value outside 100000–100033, sitting exactly 100000 above
        /// XProj_Pt_Distance at 100030, so code that assumes that range would miss it.
        /// </summary>
        [Category("Размеры")]
        [Description("Проекция на Y")]
        YProj_Pt_Distance = 200030,

        #endregion

        #region По значению

        [Category("По значению")]
        [Description("Равенство длин")]
        Eq_Length_Lines = 100008,

        /// <summary>
        /// Length_Ratio fixes a multiple between lengths, while Length_Difference, at the end of
        /// this region with the highest in-range value 100033, fixes their difference.
        /// </summary>
        [Category("По значению")]
        [Description("Кратность длин")]
        Length_Ratio = 100009,

        [Category("По значению")]
        [Description("Равенство длин отрезка и расстояния от точки до прямой")]
        Eq_Length_Pt_Line_Distance = 100010,

        [Category("По значению")]
        [Description("Равенство расстояний в двух парах точка - прямая")]
        Eq_Pt_Line_Distances = 100011,

        [Category("По значению")]
        [Description("Равенство углов между парами прямых")]
        Eq_Angle = 100012,

        [Category("По значению")]
        [Description("Равенство длин отрезка и дуги")]
        Eq_Line_Arc_Length = 100013,

        [Category("По значению")] 
        [Description("Разница длин отрезков")]
        Length_Difference = 100033,
        #endregion

        #region Симметрия

        /// <summary>
        /// Symmetric differs from the next three members in its reference: by its description it
        /// mirrors points about a plane rather than about an axis or a line.
        /// </summary>
        [Category("Симметрия")]
        [Description("Симметрия точек отн-но плоскости")]
        Symmetric = 100014,

        [Category("Симметрия")] 
        [Description("Симметрия точек отн-но горизонтальной оси")]
        Symmetric_Horizontal = 100015,

        [Category("Симметрия")]
        [Description("Симметрия точек отн-но вертикальной оси")]
        Symmetric_Vertical = 100016,

        [Category("Симметрия")]
        [Description("Симметрия точек относительно линии")]
        Symmetric_Line = 100017,

        #endregion
        
        #region Фиксация

        [Category("Фиксация")]
        [Description("Горизонтальность")]
        Horizontal = 100019,

        [Category("Фиксация")]
        [Description("Вертикальность")]
        Vertical = 100020,

        [Category("Фиксация")]
        [Description("Закрепление точки")]
        Fixed = 100031,
        
        /// <summary>
        /// At_Midpoint is grouped under fixation by its Category, although its value 100018 falls
        /// between the symmetry values and Horizontal at 100019.
        /// </summary>
        [Category("Фиксация")]
        [Description("Совпадение точки с серединой отрезка")]
        At_Midpoint = 100018,

        #endregion

        #region Идентичность

        [Category("Идентичность")]
        [Description("Идентичность нормалей")]
        Same_Orientation = 100023,

        [Category("Идентичность")]
        [Description("Параллельность")]
        Parallel = 100025,

        [Category("Идентичность")]
        [Description("Перпендикулярность")]
        Perpendicular = 100026,

        [Category("Идентичность")]
        [Description("Равенство радиусов")]
        Eq_Radius = 100029,

        #endregion
        
        #region Касательность

        [Category("Касательность")]
        [Description("Касательность прямой к дуге")]
        Arc_Line_Tangent = 100027,

        [Category("Касательность")]
        [Description("Касательность двух кривых")]
        Curve_Curve_Tangent = 100032, 
        
        #endregion
    }
}
