/*
 * Plain data holder pairing a ship manager id with its name.
 */
namespace LorreLor.Queries
{
    public class ShipManager
    {
        public int ShipManagerId { get; set; }
        public string ShipManagerName { get; set; }
    }
}
