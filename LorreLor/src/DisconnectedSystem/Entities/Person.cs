/*
 * Person record made of a numeric id and a name.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class Person
    {
        public int PersonId { get; set; }
        public string PersonName { get; set; }
    }
}
