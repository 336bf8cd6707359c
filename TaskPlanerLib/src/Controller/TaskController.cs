/*
 * Offers one entry point for reading, queuing and storing tasks, all routed through a single
 * UnitOfWork built from the given SQL access and cache. Reads go straight to the task repository.
 * AddTask and DeleteTask queue a task and commit at once, except that AddTask leaves non-Create
 * tasks queued until Commit is called.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Dralerix3d.Library.Interfaces;
using TaskPlanerLib.DAL;
using TaskPlanerLib.DAL.Interfaces;

#endregion

namespace TaskPlanerLib.Controller
{
    public class TaskController
    {
        private List<SqlParameter> _paramlist;
        private readonly IUnitOfWork _unitOfWork;

        public TaskController(ISqlAccess sqlacc, ISpeedCache cache)
        {
            _paramlist = new List<SqlParameter>();
            _unitOfWork = new UnitOfWork(sqlacc, cache);
        }

        public ITask GetTask(int id)
        {
            return _unitOfWork.TaskRepository.GetById(id);
        }

        public IEnumerable<ITask> GetAllTasksByObservationID(long id)
        {
            // The cast succeeds because UnitOfWork always creates a TaskRepository, which
            // implements ITaskRepository.
            return ((ITaskRepository)_unitOfWork.TaskRepository).GetAllByObservationID(id);
        }

        public bool? ObservationHasOpenTasks(long observationId)
        {
            return ((ITaskRepository)_unitOfWork.TaskRepository).ObservationHasOpenTasks(observationId);
        }

        public bool Commit()
        {
            return _unitOfWork.Commit(true);
        }

        public bool AddTask(ITask task)
        {
            _unitOfWork.TaskRepository.Add(task);

            // Only Create mode commits here, and that commit also sends anything queued earlier;
            // other modes stay queued, and the result is true either way.
            if (task.Mode == DAL.Enums.EntityMode.Create) {
                _unitOfWork.Commit(false);
            }

            return true;
        }

        public void DeleteTask(ITask task)
        {
            _unitOfWork.TaskRepository.Remove(task);
            _unitOfWork.Commit(false);
        }

        public void MassCloseOutTasks(long observationId)
        {
            _unitOfWork.MassCloseOut(observationId);
        }

        public DateTime SetDefaultTargetDateIfNeccessary(DateTime targetDate)
        {
            // A date read from a null or non-date column comes back as DateTime.MinValue, which
            // this turns into the current time.
            return (targetDate <= DateTime.MinValue)
                ? DateTime.Now
                : targetDate;
        }

        public void SetTaskInsertOrUpdateMode(ref ITask task)
        {
            // Ids of 0 or -1 give Create and 5 gives Update; setting Mode also marks the task
            // dirty so it gets sent.
            task.Mode = (task.TaskId > 0)
                ? DAL.Enums.EntityMode.Update
                : DAL.Enums.EntityMode.Create;
        }
    }
}
