/*
 * Looks up one PSC organisation row by psc_org_id and returns its id and name, or an
 * EmptyPscOrganisation when the read finds no row.
 */
namespace LorreLor.Queries
{
    using System.Data;
    using DisconnectedSystem.Entities;
    using Helpers;

    /// <summary>
    /// Reads one PSC organisation by its identifier.
    /// </summary>
    public class PscOrganisationQuery : QueryBase<PscOrganisation>
    {
        public int PscOrganistationId { get; set; }

        public override PscOrganisation Execute()
        {
            // The id goes into the filter as it is, so 0 is queried like any other id and, if no
            // row has it, yields the empty object.
            var query = Datasource.read(this, "vw_liste_psc_organisations", "", "psc_org_id=" + this.PscOrganistationId);
            if (query.Rows.Count > 0)
            {
                DataRow row = query.Rows[0];
                return new PscOrganisation
                           {
                               PscOrganisationId = ConvertHelper.ConvertToInteger(row["psc_org_id"]),
                               PscOrganisationName = row["psc_org_name"] as string
                           };
            }
            // Unknown ids give an EmptyPscOrganisation object instead of null.
            return new EmptyPscOrganisation();
        }
    }
}
