/*
 * Builds a filter on the inspector view from the criteria that are set, joining each one with "
 * and ", and returns one Inspector for each row the read yields.
 */
using System.Collections.ObjectModel;
using System.Data;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    /// <summary>
    /// Finds inspectors by id, report type, first and last name; an unset criterion does not
    /// filter. Inspectors belong to one report type.
    /// </summary>
    public class FindAllInspectorsQuery : QueryBase<Collection<Inspector>>
    {
        public int InspectorId { get; set; }
        public int ReportTypeId { get; set; }
        public string InspectorFirstName { get; set; }
        public string InspectorLastName { get; set; }

        public override Collection<Inspector> Execute()
        {
            string filter = string.Empty;
            // Id and report type count as unset at 0, the names at null; an empty name is still a
            // criterion and matches only ''.
            if (InspectorId != 0)
            {
                filter = filter.AddWithSeperator("Inspector_ID=" + InspectorId, " and ");
            }
            if (ReportTypeId != 0)
            {
                filter = filter.AddWithSeperator("report_type_id=" + ReportTypeId, " and ");
            }
            if (InspectorFirstName != null)
            {
                // These column names contain spaces, so they are bracketed. Single quotes in a
                // name are doubled, so D'Souza is written as 'D''Souza'.
                filter = filter.AddWithSeperator("[Inspector FIRST NAME]='" + InspectorFirstName.Replace("'", "''") + "'", " and ");
            }
            if (InspectorLastName != null)
            {
                filter = filter.AddWithSeperator("[INSPECTOR SURNAME]='" + InspectorLastName.Replace("'", "''") + "'", " and ");
            }

            // Unlike InspectorQuery, which passes an empty string here, this read passes "Name" as
            // its third argument.
            DataTable datatable = Datasource.read(this, "vw_liste_inspectors", "Name", filter);
            var result = new Collection<Inspector>();
            foreach (DataRow row in datatable.Rows)
            {
                result.Add(new Inspector
                {
                    InspectorId = ConvertHelper.ConvertToInteger(row["Inspector_ID"], 0),
                    InspectorName = row["Name"] as string
                });
            }
            return result;
        }
    }
}
