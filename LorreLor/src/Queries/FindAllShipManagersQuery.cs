/*
 * Reads every ship manager from vw_ship_manager, passing "SHIP_MANAGER", and returns them as
 * ShipManager objects, with an id that cannot be converted becoming 0.
 */
using System.Collections.ObjectModel;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllShipManagersQuery : QueryBase<Collection<ShipManager>>
    {
        public override Collection<ShipManager> Execute()
        {
            var datatable = Datasource.read(this, @"vw_ship_manager", @"SHIP_MANAGER", @"");

            Collection<ShipManager> result = new Collection<ShipManager>();

            // With no rows a fresh empty collection is returned, which matches what the loop would
            // have produced.
            if (datatable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in datatable.Rows)
                {
                    result.Add(new ShipManager() {
                        ShipManagerId = ConvertHelper.ConvertToInteger(row["SHIP_MGR_ID"], 0),
                        ShipManagerName = ConvertHelper.ConvertToString(row["SHIP_MANAGER"]),
                    });
                }
                return result;
            }

            return new Collection<ShipManager>();
        }
    }
}
