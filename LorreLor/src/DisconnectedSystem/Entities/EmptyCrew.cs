/*
 * Crew whose five roles are each filled with a new EmptyPerson, so none starts null.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyCrew : Crew
    {
        public EmptyCrew()
        {
            Master = new EmptyPerson();
            FirstOfficer = new EmptyPerson();
            SecondOfficer = new EmptyPerson();
            ChiefEngineer = new EmptyPerson();
            CompanyRepresentative = new EmptyPerson();
        }
    }
}
