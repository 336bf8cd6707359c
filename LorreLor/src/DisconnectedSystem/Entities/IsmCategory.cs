/*
 * ISM category with an id, a name, and a default deficiency flag.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class IsmCategory
    {
        public int Id { get; set; }
        public string IsmCategoryName { get; set; }
        public bool ByDefaultFlagAsDeficiency { get; set; }
    }
}
