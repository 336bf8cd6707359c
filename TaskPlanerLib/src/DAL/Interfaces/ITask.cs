/*
 * Task values plus change tracking: IsDirty marks unsent changes, Mode picks create, update or
 * delete, and ConvertToDataSet builds the request.
 */
using System;
using System.Data;
using TaskPlanerLib.DAL.Enums;

namespace TaskPlanerLib.DAL.Interfaces
{
    public interface ITask
    {
        bool IsDirty { get; set; }
        long TaskId { get; set; }
        string Description { get; set; }
        DateTime TargetDate { get; set; }
        bool IsDone { get; set; }
        string Responsible { get; set; }
        long ObjectReferenceID { get; set; }
        EntityMode Mode { get; set; }

        DataSet ConvertToDataSet();
    }
}
