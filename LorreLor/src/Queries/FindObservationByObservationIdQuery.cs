/*
 * Looks up one observation by id in vw_all_observations, excluding rows with a delete date, and
 * maps it into an ObservationStorage.
 */
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.Mappers;

namespace LorreLor.Queries
{
    public class FindObservationByObservationIdQuery : QueryBase<ObservationStorage>
    {
        public int ObservationId { get; set; }

        public override ObservationStorage Execute()
        {
            string filter = string.Format("observation_id={0} and deletedate is null", ObservationId);
            var datatable = Datasource.read(this, @"vw_all_observations", string.Empty, filter);

            if (datatable == null)
            {
                return null;
            }

            // The loop returns on its first row, so only the first match is mapped. No rows, like
            // a null table, gives null.
            foreach (var observation in datatable.Rows)
            {
                return ReportMapper.MapToObservationStorage((System.Data.DataRow) observation);
            }

            return null;
        }
    }
}
