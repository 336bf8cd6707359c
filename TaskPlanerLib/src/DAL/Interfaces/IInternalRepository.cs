/*
 * Commit operations that UnitOfWork reaches by casting its task repository.
 */
#region


#endregion

namespace TaskPlanerLib.DAL.Interfaces
{
    public interface IInternalRepository
    {
        bool InternalCommit(bool doCacheUpdate);
        bool MassCloseOutCommit(long referenceId);
    }
}
