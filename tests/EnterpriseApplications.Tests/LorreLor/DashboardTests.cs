/*
 * Tests which dashboards FindAllDashboardsQuery returns, and with what visibility. The expected
 * result fits a current user with id 1: the query keeps that user's own dashboards and the global
 * and shared ones, and skips other users' dashboards and deleted ones.
 */
using System;
using System.Linq;
using LorreLor.Queries;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The dashboards of the singleton's user, read through the table-creation function.
    /// </summary>
    public class DashboardTests
    {
        [Fact]
        public void DashboardsOfTheUserWithTheirVisibility()
        {
            // Dashboard 2 belongs only to user 2, and dashboard 5 has a delete date.
            TestApplication.Fill("vw_dashboards",
                Row("DashboardId", 1, "DashboardName", "Fleet", "UserSpecific", true, "userid", 1, "DashboardXml", "<dashboard/>"),
                Row("DashboardId", 2, "DashboardName", "Mine", "UserSpecific", true, "userid", 2),
                Row("DashboardId", 3, "DashboardName", "Global", "DraleRixProvidedGlobalDashboard", true, "UserSpecific", true, "userid", 2),
                Row("DashboardId", 4, "DashboardName", "Shared", "UserSpecific", false, "userid", 2),
                Row("DashboardId", 5, "DashboardName", "Deleted", "UserSpecific", true, "userid", 1, "deletedate", new DateTime(2025, 1, 1)));
            // The visibility row for dashboard 3 belongs to user 2, so it does not apply to the
            // expected user.
            TestApplication.Fill("vw_dashboard_visibility",
                Row("VisibilityId", 1, "DashboardId", 1, "userid", 1, "Visible", false, "PageIndex", 2),
                Row("VisibilityId", 2, "DashboardId", 3, "userid", 2, "Visible", false, "PageIndex", 1));

            var dashboards = new FindAllDashboardsQuery().Execute();

            // Dashboard 1 takes its own visibility row (hidden, page 2); 3 and 4 have none and
            // read visible, page 0.
            Assert.Equal("1:Fleet:False:2,3:Global:True:0,4:Shared:True:0", string.Join(",", dashboards.Select(dashboard => string.Join(":", dashboard.DashboardId, dashboard.DashboardName, dashboard.Visible, dashboard.PageIndex))));
            Assert.Equal(3, dashboards.Single(dashboard => dashboard.GlobalDashboard).DashboardId);
            // Dashboard 4 is the only one not marked user-specific.
            Assert.Equal(4, dashboards.Single(dashboard => !dashboard.UserDashboard).DashboardId);
        }
    }
}
