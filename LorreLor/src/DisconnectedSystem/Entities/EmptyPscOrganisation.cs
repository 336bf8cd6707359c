/*
 * Subclass of PscOrganisation that adds no members of its own.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyPscOrganisation : PscOrganisation
    {
    }
}
