/*
 * Carries one report search request: its text, external filter, unfinished-only flag and paging
 * state.
 */
namespace LorreLor.AutocompleteSystem
{
    public class UserInput
    {
        public string UserSearchText { get; set; }

        public bool UseOnlyUnfinishedInspections { get; set; }

        public string ExternalFilter { get; set; }

        public PagingInformation PaginationInformation { get; set; }
    }
}
