/*
 * Returns the active responsible persons, optionally limited to one user name, as Person objects.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllResponsiblesQuery : QueryBase<Collection<Person>>
    {
        public string UserName { get; set; }

        public override Collection<Person> Execute()
        {
            string filter = "active=true";
            if (!string.IsNullOrEmpty(UserName))
            {
                // Single quotes in the user name are doubled so it stays inside the SQL literal.
                filter = filter.AddWithSeperator(string.Format("Responsible='{0}'", UserName.Replace("'", "''")), " AND ");
            }
            DataTable datatable = Datasource.read(this, @"vw_liste_responsible", @"responsible_id", filter, false);
            var list = new List<Person>();
            // A null table yields an empty collection rather than an exception.
            if (datatable != null)
            {
                foreach (DataRow row in datatable.Rows)
                {
                    // Rows are checked for active again in code, so a row whose active value is
                    // missing or cannot be converted counts as inactive and is skipped, even if
                    // the view returned it.
                    if (ConvertHelper.ConvertToBoolean(row["active"], false))
                    {
                        var responsible = new Person();
                        // An id that cannot be converted becomes 0.
                        responsible.PersonId = ConvertHelper.ConvertToInteger(row["responsible_id"], 0);
                        responsible.PersonName = ConvertHelper.ConvertToNullableString(row["Responsible"]);
                        list.Add(responsible);
                    }
                }
            }

            return new Collection<Person>(list);
        }
    }
}
