// Stand-in for the server's stored procedures behind ISqlAccess: the two task procedures that
// TaskPlanerLib calls, run on the table behind vw_all_tasks of the server database.
using System;
using System.Data;
using Dralerix3d.Library.Interfaces;

namespace ServerStandIn
{
    public class SqlAccess : ISqlAccess
    {
        private readonly ServerDatabase _database;

        public SqlAccess(ServerDatabase database)
        {
            _database = database;
        }

        public bool ExecuteStoredProcedure(ref DataSet parameters)
        {
            var procedure = parameters.Tables[0];
            var values = procedure.Rows[0];
            switch (procedure.TableName)
            {
                case "prz_insert_update_delete_task":
                    SaveTask(values);
                    return true;
                case "prz_update_tasks_masscloseout":
                    _database.Execute("UPDATE vw_all_tasks SET Task_IsDone=1 WHERE Task_ObservationId=@p0", values["Task_ObservationId"]);
                    return true;
                default:
                    return false;
            }
        }

        private void SaveTask(DataRow values)
        {
            long taskId = Convert.ToInt64(values["Task_ID"]);
            if (values["Task_IsDelete"] is bool && (bool)values["Task_IsDelete"])
            {
                _database.Execute("DELETE FROM vw_all_tasks WHERE Task_ID=@p0", taskId);
                return;
            }
            object[] fields = { values["Task_Description"], values["Task_Responsible"], values["Task_TargetDate"], values["Task_IsDone"], values["Task_ObservationID"], taskId };
            if (taskId > 0)
            {
                _database.Execute("UPDATE vw_all_tasks SET Task_Description=@p0, Task_Responsible=@p1, Task_TargetDate=@p2, Task_IsDone=@p3, Task_ObservationId=@p4 WHERE Task_ID=@p5", fields);
                return;
            }
            values["Task_NewID"] = _database.Execute("INSERT INTO vw_all_tasks (Task_Description, Task_Responsible, Task_TargetDate, Task_IsDone, Task_ObservationId) VALUES (@p0, @p1, @p2, @p3, @p4); SELECT last_insert_rowid();", fields);
        }
    }
}
