/*
 * Holds the task repository and sends its queued changes, or a mass close-out, to storage.
 */
#region

using System;

#endregion

namespace TaskPlanerLib.DAL.Interfaces
{
    public interface IUnitOfWork : IDisposable
    {
        IRepository<ITask> TaskRepository { get; }


        bool Commit(bool doCacheUpdate);

        bool MassCloseOut(long referenceId);
    }
}
