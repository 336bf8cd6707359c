/*
 * Status whose StatusName starts as an empty string instead of null.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyStatus : Status
    {
        public EmptyStatus()
        {
            StatusName = string.Empty;
        }
    }
}
