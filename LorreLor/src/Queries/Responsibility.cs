/*
 * Plain data holder pairing a responsibility name with its id.
 */
namespace LorreLor.Queries
{
    public class Responsibility
    {
        public string ResponsibilityName { get; set; }
        public int ResponsibilityId { get; set; }
    }
}
