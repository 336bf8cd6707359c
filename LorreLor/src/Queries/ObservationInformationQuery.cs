/*
 * Reads every row of the observation view for one report id and turns each row into an
 * ObservationInformation holding its id, its reporting_visible value and its fup flag.
 */
using System.Collections.ObjectModel;
using System.Data;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    /// <summary>
    /// Reads the deficiency and follow-up flags of every observation of one report, the input of
    /// the report's counters.
    /// </summary>
    public class ObservationInformationQuery : QueryBase<Collection<ObservationInformation>>
    {
        public int ReportId { get; set; }

        public override Collection<ObservationInformation> Execute()
        {
            // A ReportId of 0 is not treated specially; it goes into the filter as report_id=0.
            DataTable datatable = Datasource.read(this, "vw_all_observations", "", "report_id=" + ReportId);
            var result = new Collection<ObservationInformation>();
            foreach (DataRow row in datatable.Rows)
            {
                // IsDeficiency is taken from the reporting_visible column.
                result.Add(new ObservationInformation
                {
                    ObservationId = ConvertHelper.ConvertToInteger(row["observation_id"], 0),
                    IsDeficiency = ConvertHelper.ConvertNullableBooleanToInteger(row["reporting_visible"]),
                    FollowUpRequired = ConvertHelper.ConvertToBoolean(row["fup"], false)
                });
            }
            return result;
        }
    }
}
