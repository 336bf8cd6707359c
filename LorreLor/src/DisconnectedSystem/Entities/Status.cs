/*
 * Report status with an id, a name, and the id of the report type it belongs to.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class Status
    {
        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public int BelongsToReportType { get; set; }
    }
}
