/*
 * Loads every row of type 13 from the observations view and turns each into an HseEvent that holds
 * the report id and the question text. HseEventCalculator.Init uses the result to fill its cache.
 */
using System.Collections.ObjectModel;
using System.Data;
using LorreLor.Queries;

namespace LorreLor.Helpers
{
    public class FindAllHseEventsQuery : QueryBase<Collection<HseEvent>>
    {
        public override Collection<HseEvent> Execute()
        {
            var dataTable = Datasource.read(this, "vw_all_observations", "", "[Report_Type_ID]=13", true);
            var returnCollection = new Collection<HseEvent>();

            // A null table yields an empty collection, so callers never receive null.
            if (dataTable == null)
            {
                return returnCollection;
            }

            foreach (DataRow dataRow in dataTable.Rows)
            {
                // DBNull gives report id 0, and non-numeric text throws. Duplicate ids produce
                // separate entries.
                long reportId = ConvertHelper.ConvertToLong(dataRow["REPORT_ID"]);

                returnCollection.Add(new HseEvent
                {
                    HseEventName = dataRow["Question_Text"] as string,
                    ReportId = reportId
                });
            }
            
            return returnCollection;
        }
    }
}
