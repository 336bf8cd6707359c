/*
 * Subclass of OilMajor with an empty constructor and no extra members.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyOilMajor : OilMajor
    {
        public EmptyOilMajor()
        {
            
        }
    }
}
