/*
 * Subclass of Ship that adds no members of its own.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyShip : Ship
    {

    }
}
