/*
 * Plain data holder for a virtual folder with an optional parent id, a name, an access level and a
 * delete flag.
 */
namespace LorreLor.Queries
{
    public class VirtualFolder
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string Name { get; set; }        
        public int AccessLevel { get; set; }
        public bool DeleteThisFolder { get; set; }
    }
}
