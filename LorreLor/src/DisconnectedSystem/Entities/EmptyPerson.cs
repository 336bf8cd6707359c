/*
 * Subclass of Person that adds no members of its own.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyPerson : Person
    {
    }
}
