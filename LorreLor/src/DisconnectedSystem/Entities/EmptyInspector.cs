/*
 * Subclass of Inspector that adds no members of its own.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyInspector : Inspector
    {
    }
}
