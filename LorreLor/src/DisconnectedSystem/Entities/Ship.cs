/*
 * Ship identified by an IMO string, with its name, type, and manager name and id.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class Ship
    {
        public string Imo { get; set; }
        public string ShipName { get; set; }
        public string ShipType { get; set; }
        public string ShipManagerName { get; set; }

        public int ShipManagerId { get; set; }
    }
}
