/*
 * Oil major record made of a numeric id and a name.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class OilMajor
    {
        public int OilMajorId { get; set; }
        public string OilMajorName { get; set; }
    }
}
