/*
 * Holds one inspector's name with a local id, a related report type id, a saved-to-server flag and
 * the server's id for that inspector.
 */
namespace LorreLor.DisconnectedSystem.Model {
    public class InspectorStorage {
        public int InspectorId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int RelatedReportTypeId { get; set; }
        public bool SavedToServer { get; set; }
        public int ServerInspectorId { get; set; }
    }
}
