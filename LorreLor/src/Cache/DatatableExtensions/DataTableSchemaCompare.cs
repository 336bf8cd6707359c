/*
 * Adds a DataTable extension that is true when both tables have equally many columns and every
 * column of the first has a name and type match in the second, in any order; Id as int against Id
 * as long gives false.
 */
using System.Data;
using System.Linq;

namespace LorreLor.Cache.DatatableExtensions
{
    public static class DataTableSchemaCompare
    {
        public static bool SchemaEquals(this DataTable dt, DataTable value)
        {
            if (dt.Columns.Count != value.Columns.Count)
                return false;

            var beforeColumns = dt.Columns.Cast<DataColumn>();
            var afterColumns = value.Columns.Cast<DataColumn>();

            return (beforeColumns.Except(afterColumns, DataColumnEqualityComparer.Instance).Count() == 0);
        }
    }
}
