/*
 * Reads the active report types and maps each row to a ReportType. It can keep only the types
 * active for the ship client, and it returns them sorted by sort order, then by name.
 */
namespace LorreLor.Queries
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using DisconnectedSystem.Entities;

    public class FindAllReportTypesQuery : QueryBase<Collection<ReportType>>
    {
        public bool ShowOnlyShipclientReports { get; set; }

        public override Collection<ReportType> Execute()
        {
            var query = Datasource.read(this, "vw_report_types", "report_type", "active=true", false);

            var list = new List<ReportType>();
            var mapper = new ReportTypeMapper();
            if (query != null)
            {
                foreach (DataRow row in query.Rows)
                {
                    ReportType reportType = mapper.Map(row);
                    // With ShowOnlyShipclientReports false, every mapped row is kept; with it
                    // true, only rows whose IsShipclientActive is set are kept.
                    if (!this.ShowOnlyShipclientReports || reportType.IsShipclientActive)
                    {
                        list.Add(reportType);
                    }
                }
            }

            // A null read result gives an empty collection.
            return new Collection<ReportType>(list.OrderBy(order => order.ReportTypeSortOrder).ThenBy(order => order.ReportTypeName).ToList());
        }
    }
}
