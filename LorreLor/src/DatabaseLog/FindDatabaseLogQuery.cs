/*
 * Loads audit-log rows for a set of tables and row keys and folds them into one
 * DatabaseTransactionLog per audit transaction. Execute builds an OR-of-AND SQL filter from
 * Tables, reads the view newest transaction first, and walks the rows in order: a change of
 * transaction id starts a new log whose header comes from that row, and each row adds one
 * translated column change. Names and values are turned into display text by a
 * ReportTypeFieldTranslator for ReportTypeId; afterwards the ModifiedBy and ModifiedById entries
 * move into each log's user fields and empty logs are removed.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using LorreLor.Helpers;
using LorreLor.Queries;

namespace LorreLor.DatabaseLog
{
    public class FindDatabaseLogQuery : QueryBase<Collection<DatabaseTransactionLog>>
    {
        public Collection<LogTableDefinition> Tables { get; set; }
        public int ReportTypeId { get; set; }

        public override Collection<DatabaseTransactionLog> Execute()
        {
            // Column labels depend on the report type, so its field definitions are loaded before
            // any row is read.
            var translator = new ReportTypeFieldTranslator(new ReportTypeQuery {ReportTypeId = ReportTypeId}.Execute().UiDescription);
            
            var filter = CreateFilter();

            // Ordering by transaction id keeps the rows of one transaction adjacent, which the
            // grouping loop below depends on.
            var result = ReadFromServer(
                String.Format(
                    "SELECT * from vw_database_log WHERE {0} order by AUDIT_LOG_TRANSACTION_ID DESC,MODIFIED_DATE DESC",
                    filter),
                           "[AUDIT_LOG_DATA_ID]");
          
            // -1 makes the first row open a transaction, so temporyLog is set before any entity is
            // added to it.
            int lastTransactionId =-1;
            var logs = new Collection<DatabaseTransactionLog>();
            DatabaseTransactionLog temporyLog = null;
            // Fallback user name: MODIFIED_BY of the first row that has a non-blank one, which
            // under the descending order is the newest such transaction.
            string lastUsedModifiedBy = string.Empty;
            foreach (DataRow dbRow in result.Rows)
            {
                if (string.IsNullOrWhiteSpace(lastUsedModifiedBy))
                {
                    lastUsedModifiedBy = dbRow["MODIFIED_BY"].ConvertToString();
                }

                // Create a new transaction
                if (lastTransactionId != dbRow["AUDIT_LOG_TRANSACTION_ID"].ConvertToInteger())
                {
                    // A transaction whose rows were all ignored or unchanged is dropped when the
                    // next one starts; those left empty by the user columns are dropped below.
                    if (logs.Any())
                    {
                        var lastLog = logs.Last();
                        if (!lastLog.Entities.Any())
                        {
                            logs.Remove(lastLog);
                        }
                    }

                    lastTransactionId = dbRow["AUDIT_LOG_TRANSACTION_ID"].ConvertToInteger();
                    temporyLog = new DatabaseTransactionLog();
                    temporyLog.ModifiedTable = dbRow["TABLE_NAME"].ConvertToString();
                    temporyLog.ModificationDate = dbRow["MODIFIED_DATE"].ConvertToDate().Value;
                    temporyLog.Action = GetAction(dbRow["AUDIT_ACTION_ID"].ConvertToInteger());
                    temporyLog.Key1 = dbRow["KEY1"].ConvertToString();
                    temporyLog.Key2 = dbRow["KEY2"].ConvertToString();
                    temporyLog.Key3 = dbRow["KEY3"].ConvertToString();
                    temporyLog.Key4 = dbRow["KEY4"].ConvertToString();
                    temporyLog.PrimaryKey = dbRow["PRIMARY_KEY"].ConvertToString();
                    logs.Add(temporyLog);
                }

                
                // Ignored columns still open their transaction, so a transaction made only of them
                // stays empty and is removed.
                if (ShouldBeIgnored(dbRow["COL_NAME"].ConvertToString()))
                    continue;
                
                var databaseLogEntity = new DatabaseLogEntity();
                // Translated labels are stored, so later lookups by ColumnField compare against
                // labels; names the translator does not know, such as ModifiedBy, keep their raw
                // spelling.
                databaseLogEntity.ColumnField = translator.ColumnTranslation(dbRow["COL_NAME"].ConvertToString());
                
                var oldValue = translator.ConvertDbValueToReadableValue(dbRow["COL_NAME"].ConvertToString(),dbRow["OLD_VALUE_LONG"].ConvertToString());
                databaseLogEntity.OldValue = oldValue;
                var newValue = translator.ConvertDbValueToReadableValue(dbRow["COL_NAME"].ConvertToString(), dbRow["NEW_VALUE_LONG"].ConvertToString());
                databaseLogEntity.NewValue = newValue;
                // Columns whose old and new display values match are skipped, except ModifiedBy and
                // ModifiedById, which are needed below to find the user name and id.
                if (newValue.Equals(oldValue) && !AlwaysAddEntity(databaseLogEntity))
                    continue;

                temporyLog.Add(databaseLogEntity);
            }

            // The user name is the ModifiedBy entry's new value, or lastUsedModifiedBy when that
            // is missing or blank; both user entries are removed so they do not show as changes.
            foreach (var databaseTransactionLog in logs)
            {
                const string KeyForUser = "ModifiedBy";
                const string KeyForUserById = "ModifiedById";

                var findByUserName = databaseTransactionLog.Entities.FirstOrDefault(find => find.ColumnField == KeyForUser);
                var userName = findByUserName != null ? findByUserName.NewValue : null;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = lastUsedModifiedBy;
                }
                databaseTransactionLog.UserName = userName;
                if(findByUserName!=null)
                    databaseTransactionLog.Entities.Remove(findByUserName);

                
                var findByUserId = databaseTransactionLog.Entities.FirstOrDefault(find => find.ColumnField == KeyForUserById);
                // Without a ModifiedById entry the UserId is 0.
                databaseTransactionLog.UserId = (findByUserId != null ? findByUserId.NewValue : "0").ConvertToInteger();
                if (findByUserId != null)
                    databaseTransactionLog.Entities.Remove(findByUserId);
            }

            // Transactions that held only the user columns, the final one included, show nothing.
            foreach (var emptyLog in logs.Where(log => !log.Entities.Any()).ToList())
                logs.Remove(emptyLog);
            
            return logs;
        }

        /// <summary>
        /// Each table becomes a parenthesised group of its table_name and key equalities joined by
        /// ' and ', and the groups are joined by ' or '. Tables must hold at least one definition
        /// for the WHERE clause to have a condition.
        /// </summary>
        private string CreateFilter()
        {
            string filter = string.Empty;

            foreach (LogTableDefinition tableDefinition in Tables)
            {
                // Key names go into the SQL as column names unchanged; only table names and key
                // values are escaped.
                string filterForOneTable = String.Format("table_name='{0}'", EscapeSqlLiteral(tableDefinition.TableName));
                foreach (PrimaryKeyForLog keyLog in tableDefinition.PrimaryKeys)
                {
                    filterForOneTable = filterForOneTable.AddWithSeperator(
                        String.Format("{0}='{1}'", keyLog.KeyName, EscapeSqlLiteral(keyLog.KeyValue)), " and ");
                }
                filter = filter.AddWithSeperator("(" + filterForOneTable + ")", " or ");
            }
           
            
            return filter;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling single quotes keeps a value inside its SQL string literal, e.g. it's
            // becomes it''s; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private bool ShouldBeIgnored(string columnName)
        {
            // Blank column names and three bookkeeping columns, compared case-insensitively, never
            // become entities.
            if (string.IsNullOrWhiteSpace(columnName))
                return true;

            switch (columnName.ToLower())
            {
                case "lastmodificationdate":
                    return true;
                case "modificationsendbyshipclient":
                    return true;
                case "isarchived":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Keeps ModifiedBy and ModifiedById even when unchanged, because they carry the user name
        /// and id for the transaction.
        /// </summary>
        private bool AlwaysAddEntity(DatabaseLogEntity newEntity)
        {
            // Compared exactly and case-sensitively against the translated label, which for these
            // columns is the raw name.
            if (newEntity.ColumnField == "ModifiedBy" || newEntity.ColumnField == "ModifiedById")
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Maps the view's AUDIT_ACTION_ID: 1 is update, 2 insert, 3 delete, and any other id is
        /// Unknown.
        /// </summary>
        private DatabaseLogAction GetAction(int actionId)
        {
            if (actionId == 1)
                return DatabaseLogAction.Update;
            if (actionId == 2)
                return DatabaseLogAction.Insert;
            if(actionId == 3)
                return DatabaseLogAction.Delete;

            return DatabaseLogAction.Unknown;
        }
    }

    /// <summary>
    /// Names one audited table and the key columns and values that select its rows in the filter.
    /// </summary>
    public class LogTableDefinition
    {
        /// <summary>
        /// Chains to the parameterless constructor so PrimaryKeys exists before the first key is
        /// added.
        /// </summary>
        public LogTableDefinition(string tableName, string Key1Name, string Key1Value)
            : this()
        {
            this.TableName = tableName;
            PrimaryKeys.Add(new PrimaryKeyForLog(Key1Name, Key1Value));
        }

        public LogTableDefinition()
        {
            PrimaryKeys = new Collection<PrimaryKeyForLog>();
        }

        /// <summary>
        /// Builds on the one-key constructor, so the first key comes before the second in the
        /// filter.
        /// </summary>
        public LogTableDefinition(string tableName, string Key1Name, string Key1Value, string Key2Name, string Key2Value)
            :this(tableName,Key1Name,Key1Value)
        {
            PrimaryKeys.Add(new PrimaryKeyForLog(Key2Name, Key2Value));
            
        }

        public string TableName { get; set; }
        public Collection<PrimaryKeyForLog> PrimaryKeys { get; set; }
    }

    /// <summary>
    /// One key column name and the value it must equal in the filter.
    /// </summary>
    public class PrimaryKeyForLog
    {
        public PrimaryKeyForLog(string keyName, string keyValue)
        {
            KeyName = keyName;
            KeyValue = keyValue;
        }
        public string KeyName { get; set; }
        public string KeyValue { get; set; }
    }
}
