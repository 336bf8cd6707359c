/*
 * Reads vw_liste_ship_type, passing "[SHIP_TYPE]", and returns one ShipType per row.
 */
using System.Collections.ObjectModel;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllShipTypesQuery : QueryBase<Collection<ShipType>>
    {
        public override Collection<ShipType> Execute()
        {
            var datatable = Datasource.read(this, @"vw_liste_ship_type", @"[SHIP_TYPE]", @"");

            Collection<ShipType> result = new Collection<ShipType>();

            if (datatable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in datatable.Rows)
                {
                    // The code and name become null for DBNull through "as string". vetting_active
                    // defaults to false when it cannot be converted.
                    result.Add(new ShipType() {
                        VesselTypeCode = row["SHIP_TYPE_CODE"] as string,
                        VesselType = row["SHIP_TYPE"] as string,
                        VettingActive = ConvertHelper.ConvertToBoolean(row["vetting_active"], false)
                    });
                }
                return result;
            }

            return new Collection<ShipType>();
        }
    }
}
