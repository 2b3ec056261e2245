using System.ComponentModel;

namespace BIT.Sec.Domain.Models
{
    /// <summary>
    /// Типы примитивов
    /// </summary>
    [Description("Тип примитива")]
    public enum EntityType
    {
        /// <summary>
        /// Точка
        /// </summary>
        [Description("Точка")]
        Point = 50001,

        /// <summary>
        /// Нормаль
        /// </summary>
        [Description("Нормаль")]
        Normal = 60001,

        /// <summary>
        /// Расстояние
        /// </summary>
        [Description("Расстояние")]
        Distance = 70000,

        /// <summary>
        /// Отрезок
        /// </summary>
        [Description("Отрезок")]
        Segment = 80001,

        /// <summary>
        /// Окружность
        /// </summary>
        [Description("Окружность")]
        Circle = 80003,

        /// <summary>
        /// Дуга
        /// </summary>
        [Description("Дуга")]
        Arc = 80004,

        /// <summary>
        /// Контур
        /// </summary>
        [Description("Контур")]
        Contour = 90000,

        /// <summary>
        /// Профиль
        /// </summary>
        [Description("Профиль")]
        Profile = 90010,

        /// <summary>
        /// Сборка
        /// </summary>
        [Description("Сборка")]
        Assembly = 90020,

        /// <summary>
        /// Действие
        /// </summary>
        [Description("Действие")]
        Action = 100010,

        /// <summary>
        /// Ограничения
        /// </summary>
        [Description("Ограничение")]
        Constraint = 100020,

        /// <summary>
        /// Сопряжение
        /// </summary>
        [Description("Сопряжение")]
        Conjunction = 100030,

        /// <summary>
        /// Фаска
        /// </summary>
        [Description("Фаска")]
        Bevel = 100040,

        /// <summary>
        /// Материал
        /// </summary>
        [Description("Материал")]
        Material = 100050,

        /// <summary>
        /// Параметр
        /// </summary>
        [Description("Параметр")]
        Parameter = 100060,

        /// <summary>
        /// Контейнер параметров
        /// </summary>
        [Description("Контейнер параметров")]
        ParamContainer = 100061,

        /// <summary>
        /// Параметр Slvs
        /// </summary>
        [Description("Параметр Slvs")]
        SlvsParameter = 100065,

        /// <summary>
        /// Набор параметров
        /// </summary>
        [Description("Набор параметров")]
        DataRow = 100070,

        /// <summary>
        /// Таблица параметров
        /// </summary>
        [Description("Таблица параметров")]
        DataTable = 100080
    }
}
