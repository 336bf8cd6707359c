/*
 * Reads vw_liste_responsibility, passing "resp_description", and returns one Responsibility per
 * row.
 */
using System.Collections.ObjectModel;
using System.Data;

namespace LorreLor.Queries
{
    public class FindAllResponsibilityQuery : QueryBase<Collection<Responsibility>>
    {
        public override Collection<Responsibility> Execute()
        {
            DataTable datatable = Datasource.read(this, @"vw_liste_responsibility", @"resp_description", "");
            Collection<Responsibility> result = new Collection<Responsibility>();
            foreach (DataRow row in datatable.Rows)
            {
                // A DBNull description becomes null through "as string", but responsibility_id
                // must hold a boxed int or the cast throws.
                result.Add(new Responsibility() {
                    ResponsibilityName = row["resp_description"] as string,
                    ResponsibilityId = (int) row["responsibility_id"]
                });
            }
            return result;
        }
    }
}
