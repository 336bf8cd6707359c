/*
 * Groups five named shipboard roles, each held as a Person.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class Crew
    {
        public Person Master { get; set; }
        public Person FirstOfficer { get; set; }
        public Person SecondOfficer { get; set; }
        public Person ChiefEngineer { get; set; }
        public Person CompanyRepresentative { get; set; }
    }
}
