/*
 * Holds one task's values together with change tracking, and builds the stored-procedure request
 * that TaskRepository sends. Every value setter, Mode included, marks the task dirty, and only the
 * IsDirty setter can clear it, so loaders and savers reset IsDirty after assigning.
 * ConvertToDataSet builds a fresh one-row table named prz_insert_update_delete_task on each call,
 * and Mode decides the Task_IsDelete flag.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;
using TaskPlanerLib.DAL.Enums;
using TaskPlanerLib.DAL.Interfaces;
using TaskPlanerLib.Helper;

#endregion

namespace TaskPlanerLib.Model
{
    public class Task : ITask
    {
        #region private members

        private long _taskid;
        private string _description;
        private DateTime _targetDate;
        private bool _isDone;
        private string _responsible;
        private EntityMode _mode;
        private bool _isDirty;
        private long _objectReferenceID;
        /// <summary>
        /// Replaced on every ConvertToDataSet call, so it only keeps the last table built.
        /// </summary>
        private DataTable _table;

        /// <summary>
        /// A constant 0, exposed through ReturnCodeValue and placed in the row that CreateTableRows
        /// builds.
        /// </summary>
        private const int _returnCodeValue = 0;

        #endregion

        #region properties


        public int ReturnCodeValue
        {
            get {
                return _returnCodeValue;
            }
        }

        public bool IsDirty
        {
            get {
                return _isDirty;
            }
            set {
                // This is the only setter that sets the flag without forcing it to true;
                // TaskRepository clears it after mapping and after a successful store.
                _isDirty = value;
            }
        }


        #endregion

        public long TaskId
        {
            get {
                return _taskid;
            }
            set {
                _taskid = value;
                // The flag is set even when the new value equals the old one, so assigning TaskId
                // = 5 to a task whose id is already 5 still makes it dirty.
                _isDirty = true;
            }
        }

        #region properties

        public string Description
        {
            get {
                return _description;
            }
            set {
                _description = value;
                _isDirty = true;
            }
        }

        public DateTime TargetDate
        {
            get {
                return _targetDate;
            }
            set {
                _targetDate = value;
                _isDirty = true;
            }
        }

        public bool IsDone
        {
            get {
                return _isDone;
            }
            set {
                _isDone = value;
                _isDirty = true;
            }
        }

        public string Responsible
        {
            get {
                return _responsible;
            }
            set {
                _responsible = value;
                _isDirty = true;
            }
        }

        public long ObjectReferenceID
        {
            get {
                return _objectReferenceID;
            }
            set {
                _objectReferenceID = value;
                _isDirty = true;
            }
        }

        public EntityMode Mode
        {
            get {
                return _mode;
            }
            set {
                _mode = value;
                // Changing Mode counts as a change too, which is how TaskRepository.Remove and
                // TaskController's mode setter get a task sent.
                _isDirty = true;
            }
        }

        #endregion properties

        #region methods

        public DataSet ConvertToDataSet()
        {
            // Each call builds a new DataSet named ParameterList around a newly built table.
            return new DataSet("ParameterList") { Tables = { ConvertTaskToDataTable() } };
        }

        private DataTable ConvertTaskToDataTable()
        {
            _table = CreateTable();
            _table = CreateTableColumns(_table);
            _table = CreateTableRows(_table);
            return _table;
        }

        private DataTable CreateTable()
        {
            return new DataTable() { TableName = "prz_insert_update_delete_task" };
        }

        private DataTable CreateTableColumns(DataTable table)
        {
            // The names and SqlDbTypes set each column's type through DataColumnGenerator;
            // Task_NewID is marked OutPut and ReturnCodeValue is marked ReturnValue.
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_ID", SqlDbType.BigInt)));
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_Description", SqlDbType.VarChar)));
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_Responsible", SqlDbType.VarChar)));
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_TargetDate", SqlDbType.DateTime)));
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_IsDone", SqlDbType.Bit)));
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_ObservationID", SqlDbType.BigInt)));
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_IsDelete", SqlDbType.Bit)));
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_NewID", SqlDbType.BigInt), ParameterDirection.Output));
            table.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("ReturnCodeValue", SqlDbType.BigInt), ParameterDirection.ReturnValue));
            return table;
        }

        private DataTable CreateTableRows(DataTable table)
        {
            // Delete is not a separate request: the same row carries Task_IsDelete set to true.
            var deleteRow = (Mode == EntityMode.Delete);
            // Rows.Add matches values to columns by position, so this order must follow
            // CreateTableColumns; changing one list means changing the other.
            table.Rows.Add(TaskId, Description, Responsible, TargetDate, IsDone, ObjectReferenceID, deleteRow, ReturnCodeValue);
            return table;
        }

        #endregion
    }
}
