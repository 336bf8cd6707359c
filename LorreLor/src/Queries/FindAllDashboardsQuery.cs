/*
 * Loads dashboards that are not deleted and that belong to the current user, are flagged global,
 * or are not user-specific. Each dashboard is then merged with the user's visibility record. The
 * visibility records are fetched once by FindAllDashboardVisibilitiesQuery and matched in memory
 * by DashboardId.
 */
using System.Collections.ObjectModel;
using System.Data;
using LorreLor.Helpers;
using System.Linq;

namespace LorreLor.Queries
{
    public class FindAllDashboardsQuery : QueryBase<Collection<DashboardConfiguration>>
    {
        public override Collection<DashboardConfiguration> Execute()
        {
            // Loaded once before the loop, so each dashboard row is matched against this in-memory
            // collection rather than by a query per row.
            var dashboardVisibilties = new FindAllDashboardVisibilitiesQuery().Execute();
            var collection = new Collection<DashboardConfiguration>();
            var result = ReadFromServer(string.Format("Select * from vw_dashboards where deletedate is null and (userid={0} or DraleRixProvidedGlobalDashboard=1 or UserSpecific=0)", UserId), "DashboardId");

            foreach (DataRow reader in result.Rows)
            {
                var dashboard = new DashboardConfiguration();
                dashboard.DashboardId = ConvertHelper.ConvertToInteger(reader["DashboardId"], 0);
                dashboard.DashboardName = ConvertHelper.ConvertToString(reader["DashboardName"]);
                dashboard.DashboardXmlConfiguration = ConvertHelper.ConvertToString(reader["DashboardXml"]);
                dashboard.GlobalDashboard = ConvertHelper.ConvertToBoolean(reader["DraleRixProvidedGlobalDashboard"], false);
                // Overwrites the constructor's default of true with the row's UserSpecific value.
                dashboard.UserDashboard = ConvertHelper.ConvertToBoolean(reader["UserSpecific"], false);
                // If several visibility records share a DashboardId, the first one in the
                // collection wins.
                var visiblity = dashboardVisibilties.FirstOrDefault(find => find.DashboardId == dashboard.DashboardId);

                if(visiblity!=null)
                {
                    dashboard.Visible = visiblity.DashboardVisible;
                    dashboard.PageIndex = visiblity.PageIndex;
                }
                else
                {
                    // A dashboard with no visibility record is shown, and its PageIndex stays 0.
                    dashboard.Visible = true;
                }

                collection.Add(dashboard);
            }

            return collection;
        }
    }

    /// <summary>
    /// One per-user display setting for a dashboard, as read from vw_dashboard_visibility.
    /// </summary>
    public class DashboardVisibility
    {
        public int DashboardId
        {
            get; set;
        }

        public bool DashboardVisible
        {
            get; set;
        }

        public int PageIndex
        {
            get; set;
        }
    }

    /// <summary>
    /// Dashboard data plus per-user display state. The constructor defaults UserDashboard to true,
    /// and FindAllDashboardsQuery overwrites it from the row.
    /// </summary>
    public class DashboardConfiguration
    {
        public DashboardConfiguration()
        {
            this.UserDashboard = true;
        }
        public int? DashboardId
        {
            get; set;
        }

        public string DashboardName
        {
            get; set;
        }

        public string DashboardXmlConfiguration
        {
            get; set;
        }

        public bool GlobalDashboard
        {
            get; set;
        }

        public bool UserDashboard
        {
            get; set;
        }

        public bool Visible
        {
            get; set;
        }

        public int PageIndex
        {
            get; set;
        }

    }
}
