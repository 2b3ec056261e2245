/*
 * Lists command kinds from 0 to 7, each tagged with a Description attribute that holds its display
 * text.
 */
using System.ComponentModel;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Типы команд
    /// </summary>
    [Description("Тип команды")]
    public enum ActionType
    {
        [Description("Копирование")]
        Copy = 0,
        
        [Description("Поворот")]
        Rotate = 1,
        
        /// <summary>
        /// The three mirror members differ only in what the mirror is built from: a segment, two
        /// points, or a point and an angle.
        /// </summary>
        [Description("Зеркало от отрезку")]
        MirrorBySegment = 2,
        
        [Description("Зеркало от двух точек")]
        MirrorByTwoPoints = 3,
        
        [Description("Зеркало от точки и угла")]
        MirrorByPointAndAngle = 4,
        
        [Description("Массив по шагу")]
        RectangleArrayByDelta = 5,
        
        [Description("Массив по длине")]
        RectangleArrayByLength = 6,
        
        [Description("Круговой массив")]
        RoundArray = 7
    }
}
