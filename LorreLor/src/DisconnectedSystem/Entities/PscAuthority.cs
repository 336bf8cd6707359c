/*
 * PSC authority with its id, its name, and the id of its owning organisation.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class PscAuthority
    {
        public int PscAuthorityId { get; set; }
        public string PscAuthorityName { get; set; }
        public int PscOrganisationId { get; set; }        
    }
}
