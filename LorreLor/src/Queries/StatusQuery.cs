/*
 * Loads one inspection status by id and returns an EmptyStatus, never null, when no row matches.
 */
namespace LorreLor.Queries
{    
    using System.Data;
    using DisconnectedSystem.Entities;
    using Helpers;

    public class StatusQuery : QueryBase<Status>
    {
        public int StatusId { get; set; }

        public override Status Execute()
        {
            // The id is appended as a number; for example, StatusId 7 gives the filter
            // "Status_ID=7".
            var query = Datasource.read(this, "vw_liste_insp_status", "", "Status_ID=" + this.StatusId);
            if (query.Rows.Count > 0)
            {
                DataRow row = query.Rows[0];
                return new Status
                           {
                               StatusId = ConvertHelper.ConvertToInteger(row["status_id"]),
                               StatusName = row["status"] as string
                           }; 
            }
            return new EmptyStatus();
        }        
    }
}
