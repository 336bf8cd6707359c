/*
 * Data holder for one port state control action code; IsSelected starts false and is not set by
 * FindAllPscActionItemsQuery.
 */
namespace LorreLor.Queries
{
    public class PscActionCodeItem
    {
        public int Id { get; set; }
        public string PscActionCodeName { get; set; }
        public string PscActionCodeDescription { get; set; }
        public bool IsSelected { get; set; }
    }
}
