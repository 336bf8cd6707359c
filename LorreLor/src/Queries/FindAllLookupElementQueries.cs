/*
 * Three lookup queries, each reading one view through Datasource.read and mapping every row into a
 * small id/text object: acceptances, causes and general references. They differ in how they treat
 * null or unconvertible values.
 */
using System.Collections.ObjectModel;
using System.Data;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllAcceptancesQuery:QueryBase<Collection<Acceptance>>
    {
        public override Collection<Acceptance> Execute()
        {
            var result = Datasource.read(this, "vw_liste_acceptance_text", "ACCEPTANCE");

            var collection = new Collection<Acceptance>();

            // When no rows exist, a fresh empty collection is returned; otherwise the filled one.
            if (result.Rows.Count > 0)
            {
                foreach (DataRow reader in result.Rows)
                {
                    collection.Add(new Acceptance { AcceptanceId = ConvertHelper.ConvertToInteger(reader["ACCEPTED_ID"], 0), AcceptanceText = ConvertHelper.ConvertToString(reader["ACCEPTANCE"]) });
                }

                return collection;
            }

            return new Collection<Acceptance>();
        }
    }

    public class FindAllCauseQuery : QueryBase<Collection<Cause>>
    {
        public override Collection<Cause> Execute()
        {
            var result = Datasource.read(this, "vw_liste_cause", "cause_description");
            var collection = new Collection<Cause>();

            foreach (DataRow reader in result.Rows)
            {
                // cause_id is unboxed directly, so it must be a non-null int or the cast throws.
                // cause_description uses as, which yields null for DBNull.
                collection.Add(new Cause{ CauseName = reader["cause_description"] as string, CauseId = (int)reader["cause_id"] });
            }

            return collection;
        }
    }

    public class FindAllGeneralReferencesQuery:QueryBase<Collection<GeneralReference>>
    {
        public override Collection<GeneralReference> Execute()
        {
            var result = Datasource.read(this, "vw_gen_reference", "gen_ref_text");
            var collection = new Collection<GeneralReference>();

            // A null result gives an empty collection here instead of failing.
            if(result!=null)
            {
                foreach(DataRow reader in result.Rows)
                {
                    GeneralReference refObj = new GeneralReference();
                    refObj.GeneralReferenceId = ConvertHelper.ConvertToInteger(reader["gen_ref_id"], 0);
                    refObj.GeneralReferenceName = ConvertHelper.ConvertToNullableString(reader["gen_ref_text"]);
                    collection.Add(refObj);
                }
            }

            // The Collection<T>(IList<T>) constructor wraps the filled collection rather than
            // copying it.
            return new Collection<GeneralReference>(collection);
        }
    }
}
