/*
 * Plain property bags handed to the parameter dialog as its input object. Their DisplayName and
 * Description attributes supply the caption and text shown for each property, and the add commands
 * read the edited values back.
 */
using System.ComponentModel;

namespace BIT.Sec.UI.ViewModels
{
    /// <summary>
    /// A material as edited in the parameter dialog.
    /// </summary>
    public class Параметры_материала
    {
        [DisplayName("Наименование")]
        public string Name { get; set; }

        [DisplayName("E")]
        [Description("Модуль упругости")]
        public double E { get; set; }

        [DisplayName("v")]
        [Description("Коэффициент Пуассона")]
        public double v { get; set; }

        /// <summary>
        /// The caption is R while the property is Ry; the add-material command passes Ry on.
        /// </summary>
        [DisplayName("R")]
        [Description("Предел прочности")]
        public double Ry { get; set; }
    }
}

namespace BIT.Sec.UI.ViewModels.DialogParameters
{
    /// <summary>
    /// A user parameter as edited in the parameter dialog.
    /// </summary>
    public class Параметр
    {
        [DisplayName("Наименование")]
        public string Name { get; set; }

        [DisplayName("Описание")]
        public string Description { get; set; }

        [DisplayName("Формула")]
        public string Formula { get; set; }

        /// <summary>
        /// The add-param command never reads Value; it passes on only Name, Description, Formula
        /// and IsPublic.
        /// </summary>
        [DisplayName("Значение")]
        [ReadOnly(true)]
        public double Value { get; set; }

        [DisplayName("Публичный")]
        public bool IsPublic { get; set; }
    }
}
