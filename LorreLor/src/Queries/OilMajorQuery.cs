namespace LorreLor.Queries
{
    using System.Data;
    using DisconnectedSystem.Entities;
    using Helpers;

    /// <summary>
    /// Reads one oil major by its identifier.
    /// </summary>
    public class OilMajorQuery : QueryBase<OilMajor>
    {
        public int OilMajorId { get; set; }

        public override OilMajor Execute()
        {
            var query = Datasource.read(this, "vw_liste_oil_majors", "", "company_id=" + this.OilMajorId);
            if (query.Rows.Count > 0)
            {
                DataRow row = query.Rows[0];
                return new OilMajor
                           {
                               OilMajorId = ConvertHelper.ConvertToInteger(row["company_id"]),
                               OilMajorName = row["company_name"] as string
                           };
            }
            // Unknown ids give an EmptyOilMajor object instead of null.
            return new EmptyOilMajor();
        }
    }
}
