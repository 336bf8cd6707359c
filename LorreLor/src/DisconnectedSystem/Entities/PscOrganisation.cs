/*
 * PSC organisation record made of a numeric id and a name.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class PscOrganisation
    {
        public int PscOrganisationId { get; set; }        
        public string PscOrganisationName { get; set; }
    }
}
