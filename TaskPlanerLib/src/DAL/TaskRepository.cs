/*
 * Keeps a queue of pending task changes and reads tasks from the cached view vw_all_tasks, mapping
 * each row to a Task marked Update and clean. Add and Remove only queue. InternalCommit later
 * sends each dirty queued task through its own stored-procedure data set, choosing the create or
 * update/delete path by Mode. MassCloseOutCommit sends a separate one-row request for a whole
 * observation. Query filters are built from invariant-culture number text.
 */
#region

using Dralerix3d.Library.Interfaces;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using TaskPlanerLib.DAL.Enums;
using TaskPlanerLib.DAL.Interfaces;
using TaskPlanerLib.Helper;
using TaskPlanerLib.Model;

#endregion

namespace TaskPlanerLib.DAL
{
    public class TaskRepository : IRepository<ITask>, IInternalRepository, ITaskRepository
    {
        #region private members

        private readonly List<ITask> _entitiesToApply;

        private readonly ISqlAccess _sqlAccess;
        private readonly ISpeedCache _cache;

        #endregion

        #region constructors + destructors

        public TaskRepository(ISqlAccess sqlAccess, ISpeedCache cache)
        {
            _sqlAccess = sqlAccess;
            _cache = cache;
            _entitiesToApply = new List<ITask>();
        }

        #endregion

        #region public methods

        /// <summary>
        /// The result is false when any item failed. The queue is kept then, so a retry resends the
        /// items that are still dirty.
        /// </summary>
        public bool InternalCommit(bool doCacheUpdate)
        {
            var saveResult = true;

            foreach (var item in _entitiesToApply) {
                // Replace matches no case, so such items neither send anything nor change the
                // result.
                switch (item.Mode) {
                    case EntityMode.Create:
                        // The &= keeps saveResult false once any item fails, while the loop still
                        // tries every later item.
                        saveResult &= ExecuteCreateAction(item);
                        break;

                    case EntityMode.Update:
                    case EntityMode.Delete:
                        saveResult &= ExecuteUpdateDeleteAction(item);
                        break;
                }
            }

            if (saveResult) {
                _entitiesToApply.Clear();
            }

            UpdateDataCache(doCacheUpdate);

            return saveResult;
        }

        public bool MassCloseOutCommit(long referenceId)
        {
            // The request is a one-row data set built for the observation; the result is whatever
            // ExecuteStoredProcedure reports.
            var ds = CreateMassCloseOutDataSet(referenceId);
            var result = _sqlAccess.ExecuteStoredProcedure(ref ds);

            UpdateDataCache(true);

            return result;
        }

        public ITask GetById(int id)
        {
            // InvariantCulture keeps the number's text independent of the thread culture, e.g. id
            // 7 gives the filter Task_ID=7.
            var dt = _cache.read(this, "vw_all_tasks", "", "Task_ID=" + id.ToString(CultureInfo.InvariantCulture), true);

            // A null table or no matching row gives null; with several rows, only the first is
            // mapped.
            if (dt != null && dt.Rows.Count > 0) {
                return NewTaskFromDataRow(dt.Rows[0]);
            }
            return null;
        }

        public IEnumerable<ITask> GetAll()
        {
            var list = new List<ITask>();

            var dt = _cache.read(this, "vw_all_tasks", "", "", true);

            for (var i = 0; i < dt.Rows.Count; i++) {
                list.Add(NewTaskFromDataRow(dt.Rows[i]));
            }

            return list;
        }

        public void Add(ITask entity)
        {
            _entitiesToApply.Add(entity);
        }

        public void Remove(ITask entity)
        {
            // Setting Mode also sets IsDirty on Task, so the delete is sent even for a task that
            // was loaded clean.
            entity.Mode = EntityMode.Delete;
            _entitiesToApply.Add(entity);
        }

        public IEnumerable<ITask> GetAllByObservationID(long observationID)
        {
            return GetFilteredTaskList("Task_ObservationId=" + observationID.ToString(CultureInfo.InvariantCulture));
        }

        public bool? ObservationHasOpenTasks(long observationID)
        {
            // GetFilteredTaskList always returns a List, so the cast holds and the result is never
            // null; observation 42 gives Task_ObservationId=42 and Task_IsDone = 0.
            var listOpenTasks = (List<ITask>)GetFilteredTaskList("Task_ObservationId=" + observationID.ToString(CultureInfo.InvariantCulture) + " and Task_IsDone = 0");
            return listOpenTasks != null && listOpenTasks.Count > 0;
        }

        #endregion public methods

        #region private methods

        private void UpdateDataCache(bool doIt)
        {
        }

        private IEnumerable<ITask> GetFilteredTaskList(string filter)
        {
            var list = new List<ITask>();

            var dt = _cache.read(this, "vw_all_tasks", "", filter, true);

            if (dt != null && dt.Rows.Count > 0) {
                for (var i = 0; i < dt.Rows.Count; i++) {
                    list.Add(NewTaskFromTableRow(dt.Rows[i]));
                }
            }
            return list;
        }

        #region mapping

        /// <summary>
        /// Reads Task_ID as Int64, unlike NewTaskFromDataRow, which uses the Int32 converter; an id
        /// of 3000000000 stays intact here but becomes -1 there.
        /// </summary>
        private static ITask NewTaskFromTableRow(DataRow row)
        {
            var task = new Task {
                TaskId = SafeConverter.ConvertObjectToInt64(row["Task_ID"]),
                Description = SafeConverter.ConvertObjectToString(row["Task_Description"]),
                Responsible = SafeConverter.ConvertObjectToString(row["Task_Responsible"]),
                IsDone = SafeConverter.ConvertObjectToBool(row["Task_IsDone"]),
                Mode = EntityMode.Update,
                ObjectReferenceID = SafeConverter.ConvertObjectToInt64(row["Task_ObservationId"]),
                TargetDate = SafeConverter.ConvertObjectToDateTime(row["Task_TargetDate"])
            };
            // Each setter in the initializer set IsDirty, so it is cleared last; otherwise every
            // loaded task would be resent at the next commit.
            task.IsDirty = false;
            return task;
        }

        private static ITask NewTaskFromDataRow(DataRow row)
        {
            var task = new Task {
                TaskId = SafeConverter.ConvertObjectToInt(row["Task_ID"]),
                Description = SafeConverter.ConvertObjectToString(row["Task_Description"]),
                Responsible = SafeConverter.ConvertObjectToString(row["Task_Responsible"]),
                IsDone = SafeConverter.ConvertObjectToBool(row["Task_IsDone"]),
                Mode = EntityMode.Update,
                ObjectReferenceID = SafeConverter.ConvertObjectToInt64(row["Task_ObservationId"]),
                TargetDate = SafeConverter.ConvertObjectToDateTime(row["Task_TargetDate"])
            };
            task.IsDirty = false;
            return task;
        }

        #endregion

        #region store methods

        private bool ExecuteCreateAction(ITask task)
        {
            if (!task.IsDirty) {
                return true;
            }

            var ds = task.ConvertToDataSet();
            var isStored = _sqlAccess.ExecuteStoredProcedure(ref ds);
            // TaskId is set before IsDirty because its setter marks the task dirty; the next line
            // then leaves it dirty only if storing failed.
            task.TaskId = ReceiveNewId(ds);
            task.IsDirty = !isStored;
            // Success depends on the id, not on isStored, so an id of 0 fails the item.
            return task.TaskId != 0;
        }

        private static long ReceiveNewId(DataSet ds)
        {
            // Reads Task_NewID from ds after the call; no table or no row gives 0, and a DBNull
            // value gives -1 through SafeConverter.
            return (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0) ? SafeConverter.ConvertObjectToInt64(ds.Tables[0].Rows[0]["Task_NewID"]) : 0;
        }

        private bool ExecuteUpdateDeleteAction(ITask task)
        {
            if (!task.IsDirty) {
                return true;
            }

            // Update and Delete share this path; the Task_IsDelete column in the data set tells
            // them apart.
            var ds = task.ConvertToDataSet();
            task.IsDirty = !_sqlAccess.ExecuteStoredProcedure(ref ds);
            // A failure leaves IsDirty true, so the task is resent on the next commit.
            return !task.IsDirty;
        }

        private DataSet CreateMassCloseOutDataSet(long observationId)
        {
            var ds = new DataSet("ParameterList");
            var dt = new DataTable("prz_update_tasks_masscloseout");
            // Column names and types come from the SqlParameter, so Task_ObservationId becomes an
            // Int64 column marked NormalValue and ReturnCodeValue one marked ReturnValue.
            dt.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("Task_ObservationId", SqlDbType.BigInt)));
            dt.Columns.Add(DataColumnGenerator.CreateColumn(new SqlParameter("ReturnCodeValue", SqlDbType.BigInt), ParameterDirection.ReturnValue));

            // Values fill the columns by position: the observation id first, then 0 for
            // ReturnCodeValue.
            dt.Rows.Add(observationId, 0);
            ds.Tables.Add(dt);
            return ds;
        }

        #endregion store methods

        #endregion
    }
}
