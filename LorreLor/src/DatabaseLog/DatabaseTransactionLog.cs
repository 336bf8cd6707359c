/*
 * Groups the column changes of one audit transaction with who made them, when, on which table, the
 * action and the row keys.
 */
using System;
using System.Collections.ObjectModel;

namespace LorreLor.DatabaseLog
{
    public class DatabaseTransactionLog
    {
        public DatabaseTransactionLog()
        {
            // Entities is created here and has a private setter, so Add and direct edits through
            // Entities work on the same collection.
            Entities = new Collection<DatabaseLogEntity>();
        }

        public string UserName { get; set; }
        public int? UserId { get; set; }
        public DateTime ModificationDate { get; set; }
        public string ModifiedTable { get; set; }
        public Collection<DatabaseLogEntity> Entities { get; private set; }
        public DatabaseLogAction Action { get; set; }
        public string Key1 { get; set; }
        public string Key2 { get; set; }
        public string Key3 { get; set; }
        public string Key4 { get; set; }
        public string PrimaryKey { get; set; }

        public void Add(DatabaseLogEntity entity)
        {
            Entities.Add(entity);
        }
    }
}
