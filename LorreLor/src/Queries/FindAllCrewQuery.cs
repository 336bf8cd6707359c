/*
 * Builds a filter on the crew view from whichever of id, first name and surname are set, and
 * returns one Person for each row the read yields.
 */
using System.Collections.ObjectModel;
using System.Data;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    /// <summary>
    /// Finds crew members by id, by first and last name, or both; an unset criterion does not
    /// filter.
    /// </summary>
    public class FindAllCrewQuery : QueryBase<Collection<Person>>
    {
        public int CrewId { get; set; }
        public string CrewFirstName { get; set; }
        public string CrewLastName { get; set; }

        public override Collection<Person> Execute()
        {
            string filter = string.Empty;
            // An id of 0 counts as unset; with nothing set the filter stays empty.
            if (CrewId != 0)
            {
                filter = filter.AddWithSeperator("CREW_ID=" + CrewId, " and ");
            }
            if (CrewFirstName != null)
            {
                // Doubling each single quote keeps a name inside its quoted literal, so O'Brien
                // becomes FIRST_NAME='O''Brien'. An empty name is not null, so it still filters,
                // on FIRST_NAME=''.
                filter = filter.AddWithSeperator("FIRST_NAME='" + CrewFirstName.Replace("'", "''") + "'", " and ");
            }
            if (CrewLastName != null)
            {
                filter = filter.AddWithSeperator("SURNAME='" + CrewLastName.Replace("'", "''") + "'", " and ");
            }

            DataTable datatable = Datasource.read(this, "vw_liste_crew", "Name", filter);
            var result = new Collection<Person>();
            foreach (DataRow row in datatable.Rows)
            {
                result.Add(new Person
                {
                    PersonId = ConvertHelper.ConvertToInteger(row["CREW_ID"], 0),
                    PersonName = row["Name"] as string
                });
            }
            return result;
        }
    }
}
