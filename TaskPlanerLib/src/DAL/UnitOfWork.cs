/*
 * Wraps one TaskRepository and forwards commits and mass close-outs to its IInternalRepository
 * side, so callers see only the IRepository interface.
 */
#region

using TaskPlanerLib.DAL.Interfaces;
using Dralerix3d.Library.Interfaces;

#endregion

namespace TaskPlanerLib.DAL
{
    public class UnitOfWork : IUnitOfWork
    {
        #region privates

        private readonly IRepository<ITask> _taskRepository;

        #endregion

        #region constructors

        public UnitOfWork(ISqlAccess sqlAccess, ISpeedCache cache)
        {
            // The repository and its change queue live as long as this object, so one controller
            // shares one queue across all its calls.
            _taskRepository = new TaskRepository(sqlAccess, cache);
        }

        #endregion

        #region properties

        public IRepository<ITask> TaskRepository
        {
            get {
                return _taskRepository;
            }
        }

        #endregion

        #region public methods

        public bool Commit(bool doCacheUpdate)
        {
            // The cast succeeds because the field always holds a TaskRepository, which implements
            // IInternalRepository; the commit result is returned unchanged.
            return ((IInternalRepository)_taskRepository).InternalCommit(doCacheUpdate);
        }

        public bool MassCloseOut(long referenceId)
        {
            ((IInternalRepository)_taskRepository).MassCloseOutCommit(referenceId);
            return true;
        }

        #endregion

        #region destructors

        public void Dispose()
        {
        }

        #endregion
    }
}
