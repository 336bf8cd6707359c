// Stand-in for the server's database: one SQLite store, kept by the project's own
// FileStorageService, that holds the views of ServerViews.xsd. What the stand-ins write into it is
// what the libraries read next.
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LorreLor.Cache;

namespace ServerStandIn
{
    public class ServerDatabase
    {
        private readonly string _folder;

        /// <summary>
        /// Opens the store in the folder, creating every view that is not there yet.
        /// </summary>
        public ServerDatabase(string folder)
        {
            _folder = folder;
            Storage = new FileStorageService(folder);
            foreach (DataTable view in Views.Tables)
                Storage.StoreTable(view);
        }

        public FileStorageService Storage { get; private set; }

        /// <summary>
        /// The empty views, typed as the schema file gives them.
        /// </summary>
        public static DataSet Views
        {
            get
            {
                var views = new DataSet();
                using (var schema = typeof(ServerDatabase).Assembly.GetManifestResourceStream("ServerViews.xsd"))
                    views.ReadXmlSchema(schema);
                return views;
            }
        }

        /// <summary>
        /// Adds the rows to the view; columns the rows leave out stay empty.
        /// </summary>
        public void Insert(string view, params IDictionary<string, object>[] rows)
        {
            foreach (var row in rows)
            {
                var columns = row.Keys.ToList();
                Execute(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", view,
                    string.Join(", ", columns.Select(column => "[" + column + "]")),
                    string.Join(", ", columns.Select((column, i) => "@p" + i))), columns.Select(column => row[column]).ToArray());
            }
        }

        /// <summary>
        /// Writes the row's values of the columns onto the view's row with the same key; the other
        /// columns keep theirs.
        /// </summary>
        public void Update(DataRow row, IEnumerable<string> columns)
        {
            var key = row.Table.PrimaryKey[0];
            var names = columns.ToList();
            Execute(string.Format("UPDATE {0} SET {1} WHERE [{2}]=@p{3}", row.Table.TableName,
                string.Join(", ", names.Select((column, i) => "[" + column + "]=@p" + i)), key.ColumnName, names.Count),
                names.Select(column => row[column]).Concat(new[] { row[key] }).ToArray());
        }

        /// <summary>
        /// Runs one statement whose values are the parameters @p0, @p1, ...; returns the first
        /// value of the first row, if any.
        /// </summary>
        public object Execute(string sql, params object[] values)
        {
            using (var connection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", Path.Combine(_folder, "db.lite"))))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    for (int i = 0; i < values.Length; i++)
                        command.Parameters.AddWithValue("@p" + i, values[i]);
                    return command.ExecuteScalar();
                }
            }
        }
    }
}
