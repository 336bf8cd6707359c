/*
 * Reads the current user's rows from vw_dashboard_visibility and maps each one to a
 * DashboardVisibility holding the dashboard id, the visible flag and the page index.
 * FindAllDashboardsQuery uses this collection to overlay per-user visibility on dashboards.
 */
using System.Collections.ObjectModel;
using System.Data;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllDashboardVisibilitiesQuery : QueryBase<Collection<DashboardVisibility>>
    {
        public override Collection<DashboardVisibility> Execute()
        {
            var collection = new Collection<DashboardVisibility>();

            // UserId comes from QueryBase and is formatted straight into the SQL text.
            // "VisibilityId" is the second argument to ReadFromServer.
            var result = ReadFromServer(string.Format("Select * from vw_dashboard_visibility where userid={0}", UserId), "VisibilityId");

            foreach (DataRow reader in result.Rows)
            {
                var visibility = new DashboardVisibility();
                visibility.DashboardId = ConvertHelper.ConvertToInteger(reader["DashboardId"], 0);
                // Passes false to ConvertHelper as the fallback for the Visible column.
                visibility.DashboardVisible = ConvertHelper.ConvertToBoolean(reader["Visible"], false);
                visibility.PageIndex = ConvertHelper.ConvertToInteger(reader["PageIndex"], 0);

                collection.Add(visibility);
            }

            return collection;
        }
    }
}
