/*
 * Loads the people for a report's five crew role ids with one read of the crew view. Each role
 * then takes the row whose CREW_ID matches its id, or an EmptyPerson when no row matches.
 */
namespace LorreLor.Queries
{
    using System.Data;
    using System.Linq;
    using DisconnectedSystem.Entities;
    using Helpers;

    /// <summary>
    /// Reads the five crew roles of a report in one query; a role whose id is 0 or unknown holds
    /// an EmptyPerson, so no role is ever null.
    /// </summary>
    public class CrewQuery : QueryBase<Crew>
    {
        public int MasterId { get; set; }
        public int FirstOfficerId { get; set; }
        public int SecondOfficerId { get; set; }
        public int ChiefEngineerId { get; set; }
        public int CompanyRepresentativeId { get; set; }

        public override Crew Execute()
        {
            // All five ids go into the IN list as they are, zeros and duplicates included; with
            // every id 0 the filter is CREW_ID in (0,0,0,0,0).
            var ids = new[] { MasterId, FirstOfficerId, SecondOfficerId, ChiefEngineerId, CompanyRepresentativeId };
            var query = Datasource.read(this, "vw_liste_crew", "", "CREW_ID in (" + string.Join(",", ids) + ")");
            var people = query.Rows.Cast<DataRow>().Select(row => new Person
                             {
                                 PersonId = ConvertHelper.ConvertToInteger(row["CREW_ID"]),
                                 PersonName = row["Name"] as string
                             }).ToList();

            return new Crew
                       {
                           Master = FindPerson(people, MasterId),
                           FirstOfficer = FindPerson(people, FirstOfficerId),
                           SecondOfficer = FindPerson(people, SecondOfficerId),
                           ChiefEngineer = FindPerson(people, ChiefEngineerId),
                           CompanyRepresentative = FindPerson(people, CompanyRepresentativeId)
                       };
        }

        private static Person FindPerson(System.Collections.Generic.IEnumerable<Person> people, int personId)
        {
            // The personId != 0 test keeps a role with id 0 empty even when a row carries CREW_ID
            // 0. Roles that share an id get the same Person instance: MasterId 7 and
            // FirstOfficerId 7 both resolve to the one row with CREW_ID 7.
            return people.FirstOrDefault(find => personId != 0 && find.PersonId == personId) ?? new EmptyPerson();
        }
    }
}
