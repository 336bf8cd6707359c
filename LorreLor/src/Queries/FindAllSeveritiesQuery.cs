/*
 * Reads all severities from vw_liste_severity, passing "severity_id", and returns them as Severity
 * objects in the order the rows arrive, without the position ranking used by FindAllSeverityQuery.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllSeveritiesQuery : QueryBase<Collection<Severity>>
    {
        public override Collection<Severity> Execute()
        {
            DataTable datatable = Datasource.read(this, @"vw_liste_severity", @"severity_id", "", false);
            List<Severity> list = new List<Severity>();
            // A null table yields an empty collection. An id that cannot be converted becomes 0,
            // and the name becomes null when the description cannot be converted.
            if (datatable != null)
            {
                foreach (DataRow row in datatable.Rows)
                {
                    var severity = new Severity();
                    severity.SeverityId = ConvertHelper.ConvertToInteger(row["Severity_Id"], 0);
                    severity.SeverityName = ConvertHelper.ConvertToNullableString(row["Severity_Description"]);
                    list.Add(severity);
                }
            }

            return new Collection<Severity>(list);
        }
    }
}
