using System.ComponentModel;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Тип привязки профиля к сборке
    /// </summary>
    [Description("Тип привязки профиля к сборке")]
    public enum LinkType
    {
        /// <summary>
        /// По ссылке или копирование
        /// </summary>
        [Description("По ссылке или копирование")]
        LindOrCopy = 0,
        
        /// <summary>
        /// Только по ссылке
        /// </summary>
        [Description("Только по ссылке")]
        LinkOnly = 1,
        
        /// <summary>
        /// Только копирование
        /// </summary>
        [Description("Только копирование")]
        CopyOnly = 2
    }
}
