/*
 * Looks up one ship in vw_ships by Imo and returns it as a Ship. It returns an EmptyShip when the
 * Imo is blank, is not all digits, or is not found.
 */
using System.Data;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class ShipQuery : QueryBase<Ship>
    {
        public string Imo { get; set; }

        public override Ship Execute()
        {
            if (string.IsNullOrWhiteSpace(Imo))
            {
                return new EmptyShip();
            }

            // Only digits, after trimming, may reach the LRN filter below. For example, "123A"
            // returns EmptyShip without any read.
            if (!Imo.Trim().All(char.IsDigit))
            {
                return new EmptyShip();
            }

            const bool returnTable = true;
            var table = Datasource.read(this, "vw_ships", "", "LRN=" + Imo, returnTable);
            {
                if (table.Rows.Count > 0)
                {
                    DataRow row = table.Rows[0];
                    return new Ship
                    {
                        Imo = row["lrn"] as string,
                        ShipName = row["ship_name"] as string,
                        ShipType = row["ship_type"] as string,
                        ShipManagerName = row["ship_manager"] as string,
                        ShipManagerId = ConvertHelper.ConvertToInteger(row["ship_mgr_id"]),
                    };
                }
            }
            return new EmptyShip();
        }
    }
}
