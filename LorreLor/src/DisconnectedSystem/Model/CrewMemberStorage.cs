/*
 * Holds one crew member's name with a local id, a flag for whether it was saved to the server, and
 * the server's id for it.
 */
namespace LorreLor.DisconnectedSystem.Model {
    public class CrewMemberStorage {
        public int CrewMemberId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool SavedToServer { get; set; }
        public int ServerCrewId { get; set; }
    }
}
