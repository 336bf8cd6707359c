namespace LorreLor.AutocompleteSystem
{
    /// <summary>
    /// Use to promt the Document Mangement for suggestions
    /// </summary>
    public class DocumentSearchUserInput
    {
        public string SearchInput { get; set; }
        /// <summary>
        /// Handed unchanged to the paginated query by FindDocumentsSuggestionMethod.
        /// </summary>
        public PagingInformation Pageing { set; get; }
        public int? VirtualFolderId { get; set; }
    }
}
