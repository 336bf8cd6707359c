/*
 * Looks up one PSC authority row by psc_auth_id. It returns the row's id, its name and the
 * psc_org_id that PscOrganisationQuery looks up by, or an EmptyPscAuthority when no row is found.
 */
namespace LorreLor.Queries
{
    using System.Data;
    using DisconnectedSystem.Entities;
    using Helpers;

    /// <summary>
    /// Reads one PSC authority by its identifier.
    /// </summary>
    public class PscAuthorityQuery : QueryBase<PscAuthority>
    {
        public int PscAuthorityId { get; set; }

        public override PscAuthority Execute()
        {
            var query = Datasource.read(this, "vw_liste_psc_authorities", "", "psc_auth_id=" + this.PscAuthorityId);
            // When more than one row matches, only the first is read.
            if (query.Rows.Count > 0)
            {
                DataRow row = query.Rows[0];
                return new PscAuthority
                           {
                               PscAuthorityId = ConvertHelper.ConvertToInteger(row["psc_auth_id"]),
                               PscAuthorityName = row["psc_auth_name"] as string,
                               PscOrganisationId = ConvertHelper.ConvertToInteger(row["psc_org_id"])
                           };
            }
            // Unknown ids give an EmptyPscAuthority object instead of null.
            return new EmptyPscAuthority();
        }
    }
}
