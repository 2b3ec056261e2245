/*
 * Carries tabular data: column names, rows as arrays of string cells, and indices of grouped
 * columns, with a description that has a default text.
 */
using System.Collections.Generic;

namespace BIT.Core.App.DataAccess
{
    public class GridData
    {
        public IEnumerable<string> ColumnNames { get; set; }

        public IEnumerable<int> GroupedColumns { get; set; }

        public string[][] Rows { get; set; }

        public string DataDescription { get; set; } = "[сведения таблицы]";
    }
}
