/*
 * Represents one table row as a list of SecParam cells. Because the class is IEnumerable and has
 * an Add method, rows can be enumerated and filled with collection-initializer syntax.
 */
using BIT.Core.Domain.Params;
using System.Collections;
using System.Collections.Generic;

namespace BIT.Sec.Domain.Models
{
    public class SecDataRow : IEnumerable<SecParam>
    {
        /// <summary>
        /// Строка
        /// </summary>
        public List<SecParam> Row { get; set; } = new List<SecParam>();

        public IEnumerator<SecParam> GetEnumerator()
        {
            return Row.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(SecParam param)
        {
            Row.Add(param);
        }
    }
}
