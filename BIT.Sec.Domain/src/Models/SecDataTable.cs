/*
 * A named table with a list of header strings and a list of SecDataRow rows. Rows enumerate in
 * insertion order, and because the class is IEnumerable with an Add method, tables can be built
 * with collection initializers.
 */
using System.Collections;
using System.Collections.Generic;

namespace BIT.Sec.Domain.Models
{
    public class SecDataTable : IEnumerable<SecDataRow>
    {
        public string Name { get; set; }
        public bool IsSystem { get; set; }
        public List<string> Headers { get; set; } = new List<string>();
        public List<SecDataRow> Rows { get; set; } = new List<SecDataRow>();

        public IEnumerator<SecDataRow> GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(SecDataRow row)
        {
            Rows.Add(row);
        }
    }
}
