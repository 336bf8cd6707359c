/*
 * Severity level holding a name, an id, and a position value.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class Severity
    {
        public string SeverityName { get; set; }

        public int SeverityId { get; set; }

        public int SeverityPosition { get; set; }
    }
}
