/*
 * Supplies document suggestions by running FindAllDocumentsQuery with the input's search words and
 * optional virtual folder id, paged by the input's PagingInformation object as passed in.
 */
#region

using System.Collections.ObjectModel;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.Queries;

#endregion

namespace LorreLor.AutocompleteSystem
{
    public class FindDocumentsSuggestionMethod : ISuggestionMethod<PaginatedResult<Collection<DocumentManagementObject>>,
        DocumentSearchUserInput>
    {
        public PaginatedResult<Collection<DocumentManagementObject>> GetSuggestions(DocumentSearchUserInput userInput)
        {
            var query = new FindAllDocumentsQuery {SearchWords = userInput.SearchInput, VirtualFolderId = userInput.VirtualFolderId};
            return query.PaginatedExecute(userInput.Pageing);
        }
    }
}
