/*
 * Subclass of PscAuthority that adds no members of its own.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyPscAuthority : PscAuthority
    {
    }
}
