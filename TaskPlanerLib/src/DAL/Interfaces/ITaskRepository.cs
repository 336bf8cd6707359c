/*
 * Observation queries, reached by TaskController through a cast of the generic task repository.
 */
#region

using System.Collections.Generic;

#endregion

namespace TaskPlanerLib.DAL.Interfaces
{
    interface ITaskRepository
    {
        IEnumerable<ITask> GetAllByObservationID(long observationID);
        bool? ObservationHasOpenTasks(long observationID);
    }
}
