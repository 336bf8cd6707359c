/*
 * Subclass of ClientConfiguration that adds no members of its own.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyClientConfiguration : ClientConfiguration
    {
    }
}
