/*
 * Holds one acceptance entry: a numeric identifier paired with its display text.
 */
namespace LorreLor.Queries
{
    public class Acceptance
    {
        public int AcceptanceId { get; set; }
        public string AcceptanceText { get; set; }
    }
}
