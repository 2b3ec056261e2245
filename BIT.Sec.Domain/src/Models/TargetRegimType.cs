using System.ComponentModel;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Режим команды. Работа с контурами (исходные, производные)
    /// </summary>
    [Description("Режим команды")]
    public enum TargetRegimType
    {
        /// <summary>
        /// Только к исходным контурам
        /// </summary>
        [Description("Только к исходным контурам")]
        ApplyToSourceContour = 0,
        
        /// <summary>
        /// Ко всем производным контурам
        /// </summary>
        [Description("Ко всем производным контурам")]
        ApplyToDerivedContours = 1
    }
}
