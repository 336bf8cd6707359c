// Stand-in for the main application's table-creation function, registered with
// MainApplicationApiSingleton.SetDataTableCreationMethod: runs the select on the server database,
// types its columns as the views of ServerViews.xsd do and sets the named primary key.
using System;
using System.Data;
using System.Linq;

namespace ServerStandIn
{
    public class TableCreation
    {
        private readonly ServerDatabase _database;

        public TableCreation(ServerDatabase database)
        {
            _database = database;
        }

        public DataTable Create(string selectStatement, string primaryKeyColumnName, bool primaryKeyExisting)
        {
            var raw = _database.Storage.ExecuteSql(selectStatement);
            var views = ServerDatabase.Views.Tables.Cast<DataTable>()
                .Where(view => selectStatement.IndexOf(view.TableName, StringComparison.OrdinalIgnoreCase) >= 0).ToList();

            var table = new DataTable();
            foreach (DataColumn column in raw.Columns)
            {
                var typed = views.Where(view => view.Columns.Contains(column.ColumnName)).Select(view => view.Columns[column.ColumnName]).FirstOrDefault();
                table.Columns.Add(column.ColumnName, typed != null ? typed.DataType : column.DataType);
            }
            foreach (DataRow row in raw.Rows)
                table.Rows.Add(row.ItemArray.Select((value, i) => value == DBNull.Value || value.GetType() == table.Columns[i].DataType
                    ? value : Convert.ChangeType(value, table.Columns[i].DataType)).ToArray());

            var key = (primaryKeyColumnName ?? string.Empty).Trim('[', ']');
            if (primaryKeyExisting && table.Columns.Contains(key))
                table.PrimaryKey = new[] { table.Columns[key] };
            return table;
        }
    }
}
