using System.Collections.Generic;
using BIT.Core.Domain.Sections;

namespace BIT.Sec.Domain.Services
{
    /// <summary>
    /// Генератор конутров профиля
    /// </summary>
    public interface IProfileContourGenerator
    {
        /// <summary>
        /// Получить контур
        /// </summary>
        /// <param name="smoothness">Подробность аппроксимации</param>
        /// <param name="AddSupressed">Добавлять подавленные контуры</param>
        /// <returns>Набор контуров</returns>
        List<ISectionContour> GetSectionContours(int smoothness, bool AddSupressed = false);
    }
}
