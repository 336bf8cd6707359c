/*
 * Loads one report by id from the reports view and maps its first row to a ReportStorage,
 * returning null when no row is found.
 */
namespace LorreLor.Queries
{
    using Helpers;

    public class FindReportByReportIdQuery : QueryBase<DisconnectedSystem.Model.ReportStorage>
    {
        public int ReportId { get; set; }
        public bool UseDisconnectedSystem { get; set; }
        public bool IgnoreLocalChanges { get; set; }

        public override DisconnectedSystem.Model.ReportStorage Execute()
        {
            var condition = string.Format("report_id={0}", this.ReportId); 
            var query = Datasource.read(this, "vw_reports", null, condition, true, 0, null, this.IgnoreLocalChanges);
            // The status converter is initialised with UseDisconnectedSystem on every call, before
            // mapping and even when no row comes back.
            InspectionOverdueStatusToStatusEnumerationConverter.Init(this.UseDisconnectedSystem);

            if (query != null && query.Rows.Count > 0)
            {
                return Mappers.ReportMapper.MapRowToReportStorage(query.Rows[0]);
            }
            return null;
        }        
    }
}
