/*
 * Holds one cause entry: its display name paired with a numeric identifier.
 */
namespace LorreLor.Queries
{
    public class Cause
    {
        public string CauseName { get; set; }
        public int CauseId { get; set; }
    }
}
