/*
 * Inspector record made of a numeric id and a display name.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class Inspector
    {
        public int InspectorId { get; set; }
        public string InspectorName { get; set; }
    }
}
