/*
 * Supplies report suggestions. FindAllReportsQuery takes the search text, external filter and
 * unfinished-inspections flag from each UserInput, and the imo value, filter mode and
 * disconnected-system flag from the constructor. The query runs paged by the input's
 * PaginationInformation, and the result is mapped to ReportViewModel objects.
 */
#region

using System.Collections.ObjectModel;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Queries;

#endregion

namespace LorreLor.AutocompleteSystem
{
    public class FindReportsSuggestionMethod :
        ISuggestionMethod<PaginatedResult<Collection<ReportViewModel>>, UserInput>
    {
        private readonly bool _useDisconnectedSystem;
        private readonly SuggestionMode _mode;
        private readonly ReportStorageToReportViewModelMapper _mapper;
	    private string _imo;
	    
	    /// <summary>
	    /// imo defaults to null and is handed to every query unchanged.
	    /// </summary>
	    public FindReportsSuggestionMethod(bool useDisconnectedSystem, SuggestionMode mode, string imo = null)
        {
            _useDisconnectedSystem = useDisconnectedSystem;
            _mode = mode;
	        _imo = imo;
            _mapper = new ReportStorageToReportViewModelMapper();
        }

        public PaginatedResult<Collection<ReportViewModel>> GetSuggestions(UserInput userInput)
        {
            var query = new FindAllReportsQuery
                            {
                                SearchString = userInput.UserSearchText,
                                ExternalFilterString = userInput.ExternalFilter,
                                Imo = _imo,
                                UseOnlyUnfinishedInspections = userInput.UseOnlyUnfinishedInspections
                            };

            query.SetFilterMode(_mode);
            query.UseDisconnectedSystem = _useDisconnectedSystem;
            // PaginationInformation must be set; only its item offset and page size are read, not
            // its page numbers.
            var index = userInput.PaginationInformation.CurrentIndex;
            
            var result = query.PaginatedExecute(index, userInput.PaginationInformation.PageSize);
           
            return _mapper.MapDomainToViewModel(result, _useDisconnectedSystem);
        }
    }
}
