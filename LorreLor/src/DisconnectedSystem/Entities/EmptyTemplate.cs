/*
 * Subclass of Template that adds no members of its own.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyTemplate : Template
    {
    }
}
