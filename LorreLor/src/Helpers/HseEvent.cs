/*
 * Holds one Hse event name keyed by report id, plus a flag that forces reloading.
 */
namespace LorreLor.Helpers
{
    public class HseEvent
    {
        public string HseEventName { get; set; }
        public long ReportId { get; set; }
        public bool RecalculationNeeded { get; set; }
    }
}
