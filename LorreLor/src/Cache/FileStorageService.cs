/*
 * Caches DataTables on disk in a SQLite file, db.lite, inside a given directory, with one XML
 * schema file per table stored beside it under the table's name. StoreTable creates and fills a
 * table once and writes its schema. UpdateTable then upserts or deletes rows depending on a
 * deletedate column. GetTable reads rows back, optionally filtered, ordered and paged, into a
 * DataTable rebuilt from that schema. Each operation opens and closes its own connection; table
 * names, filters and orderings go into SQL text as given, while row values are bound as
 * parameters.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LorreLor.Cache.DatatableExtensions;
using LorreLor.Helpers;

#endregion

namespace LorreLor.Cache
{
    public class FileStorageService
    {
        /// <summary>
        /// Added to the MAX(changedate) result, so a stored maximum of 5.0 is returned as
        /// 5.0000000001.
        /// </summary>
        private const double Sqlepsilonvalue = 0.0000000001;
        private readonly string _path;
        private string _dbFileName;

        /// <summary>
        /// Creates the directory and an empty db.lite if they are missing; an existing database is
        /// reused with its tables.
        /// </summary>
        public FileStorageService(string path)
        {
            _path = path;
            if (!Directory.Exists(_path))
                Directory.CreateDirectory(_path);
            _dbFileName = Path.Combine(_path, "db.lite");
            CreateDb(_dbFileName);
        }

        private SQLiteConnection OpenConnection()
        {
            var connectionstring = string.Format("Data Source={0};Version=3;", _dbFileName);
            var connection = new SQLiteConnection(connectionstring);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Table names are inserted unquoted and column names bracketed. A long key column Id
        /// becomes "[Id] INTEGER PRIMARY KEY"; for a string column Name, Trim drops the trailing
        /// space and leaves "[Name] TEXT".
        /// </summary>
        private string ConstructCreateTableSql(DataTable table)
        {
            string tablename = table.TableName;
            string columndefenitions = string.Empty;
            foreach (DataColumn column in table.Columns)
            {
                string columnname = column.ColumnName;
                string sqliteType = GetSqliteType(column.DataType);
                string primaryKeySql = GetPrimaryKeySql(column, table);
                string columndefenition = string.Format("[{0}] {1} {2}", columnname, sqliteType, primaryKeySql).Trim();
                columndefenitions = columndefenitions.AddWithSeperator(columndefenition, ", ");
            }
            return string.Format("CREATE TABLE {0} ({1});", tablename, columndefenitions);
        }

        /// <summary>
        /// Primary key columns are matched by exact, case-sensitive name.
        /// </summary>
        private string GetPrimaryKeySql(DataColumn column, DataTable table)
        {
            if (table.PrimaryKey.Any(find => find.ColumnName.Equals(column.ColumnName)))
            {
                return "PRIMARY KEY";
            }
            return string.Empty;
        }

        /// <summary>
        /// Any unlisted type uses its full type name as the declared type, for example
        /// System.TimeSpan, and SQLite derives an affinity for it from its own naming rules.
        /// </summary>
        private string GetSqliteType(Type columnDataType)
        {
            if (columnDataType == typeof(long)) return "INTEGER";
            if (columnDataType == typeof(int)) return "INTEGER";
            if (columnDataType == typeof(short) || columnDataType == typeof(byte)) return "INTEGER";
            if (columnDataType == typeof(string)) return "TEXT";
            if (columnDataType == typeof(DateTime)) return "TEXT";
            if (columnDataType == typeof(bool)) return "NUMERIC";
            if (columnDataType == typeof(float)) return "REAL";
            if (columnDataType == typeof(double)) return "REAL";
            if (columnDataType == typeof(object)) return "BLOB";
            if (columnDataType == typeof(decimal)) return "NUMERIC";
            if (columnDataType == typeof(Guid)) return "GUID";
            if (columnDataType == typeof(byte[])) return "BLOB";
            return columnDataType.ToString();
        }

        public void RemoveTable(string tableToDrop)
        {
            if (tableToDrop == null) return;
            if (TableExists(tableToDrop))
            {
                DropTable(tableToDrop);
            }
        }

        /// <summary>
        /// Also deletes the table's XML schema file, so GetSchemaTable and CheckSchema treat the
        /// table as absent afterwards.
        /// </summary>
        public void DropTable(string tableToDrop)
        {
            SQLiteConnection connection = OpenConnection();

            SQLiteCommand command = connection.CreateCommand();
            SQLiteTransaction trans = connection.BeginTransaction();

            string sql = string.Format("DROP TABLE IF EXISTS {0}", tableToDrop);
            command.CommandText = sql;
            command.ExecuteNonQuery();

            trans.Commit();
            trans.Dispose();
            command.Dispose();

            connection.Close();

            var backup = Path.Combine(_path, tableToDrop);
            if (File.Exists(backup))
            {
                File.Delete(backup);
            }
        }

        /// <summary>
        /// Stores a table only the first time: if a table of that name already exists, nothing is
        /// written, rows included, and later changes go through UpdateTable. Clone copies the
        /// schema without rows, and that schema is written to the file that GetTable and
        /// GetSchemaTable read back.
        /// </summary>
        public void StoreTable(DataTable tableToStore)
        {
            if (tableToStore == null) return;
            if (!TableExists(tableToStore))
            {
                CreateNewTableFor(tableToStore);
                StoreRows(tableToStore);
                var backup = tableToStore.Clone();
                backup.WriteXml(Path.Combine(_path, tableToStore.TableName), XmlWriteMode.WriteSchema);
            }
        }

        /// <summary>
        /// Returns 0 when the table has no rows or only null dates. The unboxing cast needs the
        /// value to come back as a double, so changedate has to hold REAL values.
        /// </summary>
        public double GetLatestChangedate(string tableName)
        {
            SQLiteConnection connection = OpenConnection();
            SQLiteCommand command = connection.CreateCommand();

            string sql = string.Format("SELECT MAX(changedate) FROM {0}", tableName);
            command.CommandText = sql;
            SQLiteDataReader reader = command.ExecuteReader();

            double result = 0;
            while (reader.Read())
            {
                var maxQueryvalue = reader[0];
                if (maxQueryvalue == DBNull.Value)
                {
                    result = 0;
                }
                else
                {
                    result = (double)maxQueryvalue;
                    result = result + Sqlepsilonvalue;
                }
            }

            reader.Close();
            command.Dispose();
            connection.Close();
            return result;
        }

        /// <summary>
        /// Rows are split on a column named deletedate, matched case-insensitively. Rows where it
        /// is DBNull are upserted and the rest are deleted by primary key; without that column
        /// every row is upserted. Upserts run before deletes, each batch in its own transaction.
        /// </summary>
        public void UpdateTable(DataTable tableIncludingTheUpdates)
        {
            bool hasDeleteFlag = tableIncludingTheUpdates.Columns.Cast<DataColumn>().Any(find => find.ColumnName.ToLower().Equals("deletedate"));
            var rowsWithoutDeleteFlag = hasDeleteFlag
                                            ? tableIncludingTheUpdates.Rows.Cast<DataRow>().Where(myRow => myRow["deletedate"] == DBNull.Value).ToList()
                                            : tableIncludingTheUpdates.Rows.Cast<DataRow>().ToList();
            var rowsWithDeleteFlag = new List<DataRow>();
            if (hasDeleteFlag)
            {
                rowsWithDeleteFlag = tableIncludingTheUpdates.Rows.Cast<DataRow>().Where(myRow => !(myRow["deletedate"] == DBNull.Value)).ToList();
            }

            UpdateRows(tableIncludingTheUpdates, rowsWithoutDeleteFlag);
            DeleteRows(tableIncludingTheUpdates, rowsWithDeleteFlag);
        }

        /// <summary>
        /// Only the first primary key column is used, so the table must have a PrimaryKey set. The
        /// same DELETE runs once per flagged row inside one transaction.
        /// </summary>
        private void DeleteRows(DataTable table, List<DataRow> rowsWithDeleteFlag)
        {
            string tablename = table.TableName;

            if (!rowsWithDeleteFlag.Any()) return;

            DataColumn primarykeycolumn = table.PrimaryKey[0];
            string where = string.Format("[{0}]=@parm", primarykeycolumn.ColumnName);

            SQLiteConnection connection = OpenConnection();
            SQLiteCommand command = connection.CreateCommand();
            SQLiteTransaction trans = connection.BeginTransaction();
            string sql = string.Format("DELETE FROM {0} WHERE ({1});", tablename, where);
            command.CommandText = sql;

            foreach (DataRow row in rowsWithDeleteFlag)
            {
                object keyvalue = row[primarykeycolumn];
                command.Parameters.AddWithValue("@parm", keyvalue);
                command.ExecuteNonQuery();
            }

            trans.Commit();
            trans.Dispose();
            command.Dispose();

            connection.Close();
        }

        /// <summary>
        /// Returns false when the incoming table is null, when the local table or its schema file
        /// is missing, or when columns differ by count, name or type.
        /// </summary>
        public bool CheckSchema(DataTable tableFromServer)
        {
            if (tableFromServer == null) return false;
            string tablename = tableFromServer.TableName;
            DataTable schemaLocal = GetSchemaTable(tablename);
            if (schemaLocal == null) return false;
            return (tableFromServer.SchemaEquals(schemaLocal));
        }

        private void UpdateRows(DataTable table, List<DataRow> rowsWithoutDeleteFlag)
        {
            string tablename = table.TableName;
            string columnparamnames = string.Empty;
            string columns = string.Empty;
            if (!rowsWithoutDeleteFlag.Any()) return;
            for (int i = 0; i < table.Columns.Count; i++)
            {
                DataColumn column = table.Columns[i];
                columns = columns.AddWithSeperator("[" + column.ColumnName + "]", ", ");
                columnparamnames = columnparamnames.AddWithSeperator("@parm" + i, ", ");
            }

            SQLiteConnection connection = OpenConnection();
            SQLiteCommand command = connection.CreateCommand();
            SQLiteTransaction trans = connection.BeginTransaction();
            string sql = string.Format("REPLACE INTO {0} ({1}) VALUES ({2});", tablename, columns, columnparamnames);
            command.CommandText = sql;

            foreach (DataRow row in rowsWithoutDeleteFlag)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    command.Parameters.AddWithValue("@parm" + i, row[i]);
                }
                command.ExecuteNonQuery();
            }

            trans.Commit();
            trans.Dispose();
            command.Dispose();

            connection.Close();
        }

        public DataTable GetTable(string view, string filterFromUserInput)
        {
            return GetTable(view, filterFromUserInput, null);
        }

        /// <summary>
        /// Only columns named in the stored XML schema are copied, by name, from the reader. filter
        /// becomes a raw WHERE clause and orderby a raw ORDER BY list. A pageSize of 0 means no
        /// paging; otherwise LIMIT uses SQLite's offset, count form, so startIndex 20 and pageSize
        /// 10 give rows 21 to 30.
        /// </summary>
        public DataTable GetTable(string tableName, string filter, string[] orderby, int startIndex, int pageSize)
        {
            var table = new DataTable(tableName);
            table.ReadXml(Path.Combine(_path, tableName));

            SQLiteConnection connection = OpenConnection();
            SQLiteCommand command = connection.CreateCommand();

            string filterStatement = string.Empty;
            string limit = string.Empty;
            string order = string.Empty;
            if (pageSize != 0)
            {
                limit = string.Format("LIMIT {0}, {1}", startIndex, pageSize);
            }
            if (!string.IsNullOrWhiteSpace(filter))
            {
                filterStatement = string.Format("WHERE {0}", filter);
            }
            if (orderby != null && orderby.Any())
            {
                string orderstring = string.Empty;
                foreach (string s in orderby)
                {
                    orderstring = orderstring.AddWithSeperator(s, ", ");
                }
                if (!string.IsNullOrWhiteSpace(orderstring))
                {
                    order = string.Format("ORDER BY {0}", orderstring);
                }
            }
            string sql = string.Format("Select * from {0} {1} {2} {3}", tableName, filterStatement, order, limit).Trim();

            // Paged reads also count every row matching the filter, regardless of LIMIT, and store
            // that count as the TotalItemCount extended property, with 0 passed as the default.
            if (pageSize != 0)
            {
                string countsql = string.Format("Select count(*) from {0} {1}", tableName, filterStatement).Trim();
                SQLiteCommand countcommand = connection.CreateCommand();
                countcommand.CommandText = countsql;
                object scalar = countcommand.ExecuteScalar();
                countcommand.Dispose();
                table.ExtendedProperties.Add("TotalItemCount", ConvertHelper.ConvertToInteger(scalar, 0));
            }
            command.CommandText = sql;
            SQLiteDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                DataRow row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    row[column] = reader[column.ColumnName];
                }
                table.Rows.Add(row);
            }

            reader.Close();
            connection.Close();
            command.Dispose();

            return table;
        }

        public DataTable GetTable(string tableName)
        {
            return GetTable(tableName, null);
        }

        /// <summary>
        /// The result table's columns come from the query itself, not from a stored schema.
        /// </summary>
        public DataTable ExecuteSql(string sqlStatement)
        {
            SQLiteConnection connection = OpenConnection();
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = sqlStatement;
            SQLiteDataReader reader = command.ExecuteReader();
            var table = new DataTable();
            table.Load(reader);

            reader.Close();
            connection.Close();
            command.Dispose();

            return table;
        }

        public void ExecuteSqlCommand(string sqlStatement)
        {
            SQLiteConnection conn = OpenConnection();
            SQLiteCommand cmd = conn.CreateCommand();
            SQLiteTransaction trans = conn.BeginTransaction();

            cmd.CommandText = sqlStatement;
            cmd.ExecuteNonQuery();

            trans.Commit();
            trans.Dispose();
            cmd.Dispose();

            conn.Close();
        }

        /// <summary>
        /// Bulk insert into a freshly created table: one INSERT with positional parameters runs per
        /// row inside a single transaction.
        /// </summary>
        private void StoreRows(DataTable tableToStore)
        {
            string tablename = tableToStore.TableName;
            string columnparamnames = string.Empty;
            string columns = string.Empty;
            for (int i = 0; i < tableToStore.Columns.Count; i++)
            {
                DataColumn column = tableToStore.Columns[i];
                columns = columns.AddWithSeperator("[" + column.ColumnName + "]", ", ");
                columnparamnames = columnparamnames.AddWithSeperator("@parm" + i, ", ");
            }

            SQLiteConnection connection = OpenConnection();
            SQLiteCommand command = connection.CreateCommand();
            SQLiteTransaction trans = connection.BeginTransaction();
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2});", tablename, columns, columnparamnames);
            command.CommandText = sql; 

            foreach (DataRow row in tableToStore.Rows)
            {
                for (int i = 0; i < tableToStore.Columns.Count; i++)
                {
                    command.Parameters.AddWithValue("@parm" + i, row[i]);
                }
                command.ExecuteNonQuery();
            }

            trans.Commit();
            trans.Dispose();
            command.Dispose();

            connection.Close();
        }

        private void CreateNewTableFor(DataTable tableToStore)
        {
            SQLiteConnection connection = OpenConnection();
            var cmd = new SQLiteCommand(ConstructCreateTableSql(tableToStore), connection);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            connection.Close();
        }

        public bool TableExists(DataTable tableToStore)
        {
            return TableExists(tableToStore.TableName);
        }

        /// <summary>
        /// SQLiteConnection.CreateFile makes an empty database file; an existing file is left alone
        /// so cached tables survive.
        /// </summary>
        private void CreateDb(string databaseFileName)
        {
            if (File.Exists(databaseFileName))
            {
                return;
            }
            SQLiteConnection.CreateFile(databaseFileName);
        }

        public bool DeleteDb()
        {
            return DeleteDbFile(_dbFileName);
        }

        /// <summary>
        /// Returns true when there is no file. Otherwise the database is renamed to .bak, after any
        /// leftover .bak is removed, and the method returns false if the rename throws. The .bak is
        /// then deleted. The per-table XML schema files stay in place.
        /// </summary>
        private bool DeleteDbFile(string databaseFileName)
        {
            if (!File.Exists(databaseFileName))
            {
                return true;
            }
            
            var backup = databaseFileName + ".bak";
            if (File.Exists(backup))
            {
                DeleteFile(backup);
            }
            try
            {
                File.Move(databaseFileName, backup);
            }
            catch (Exception)
            {
                return false;
            }
            
            if (File.Exists(backup))
            {
                DeleteFile(backup);
            }

            return true;
        }

        /// <summary>
        /// Turns any exception from File.Delete into false.
        /// </summary>
        private bool DeleteFile(string backup)
        {
            try
            {
                File.Delete(backup);
            }
            catch (Exception)
            {
             return false;   
            }
            return true;
        }

        /// <summary>
        /// Looks the name up in sqlite_master through a bound parameter; the = comparison is
        /// case-sensitive.
        /// </summary>
        public bool TableExists(string tableName)
        {
            SQLiteConnection connection = OpenConnection();
            var cmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=@name",
                                        connection);
            cmd.Parameters.AddWithValue("@name", tableName);

            DbDataReader rd = cmd.ExecuteReader();
            bool result = rd.HasRows;
            rd.Close();
            cmd.Dispose();
            connection.Close();
            return result;
        }

        /// <summary>
        /// Returns a row-less DataTable holding the table's schema from its XML file, or null
        /// unless both the SQLite table and that file exist.
        /// </summary>
        public DataTable GetSchemaTable(string view)
        {
            var backup = Path.Combine(_path, view);
            if (TableExists(view) && File.Exists(backup))
            {
                var table = new DataTable(view);
                table.ReadXml(backup);
                return table;
            }
            return null;
        }

        /// <summary>
        /// Passing a pageSize of 0 skips both LIMIT and the count query.
        /// </summary>
        public DataTable GetTable(string tableName, string filter, string[] orderby)
        {
            return GetTable(tableName, filter, orderby, 0, 0);
        }
    }
}
