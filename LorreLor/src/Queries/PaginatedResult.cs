namespace LorreLor.Queries
{
    /// <summary>
    /// Container for final result of the paginated query.
    /// Place the paginated query parameters inside the result
    /// for easy query load more mechanism
    /// </summary>
    /// <typeparam name="T">Result container type</typeparam>
    public class PaginatedResult<T> where T : new()
    {
        /// <summary>
        /// The constraint allows ResultSet to be created here, so it is never null after
        /// construction.
        /// </summary>
        public PaginatedResult()
        {
            this.ResultSet = new T();            
        }
        
        public T ResultSet { get; set; }
        public bool MorePagesAvailable { get; set; }

        /// <summary>
        /// PageSize and CurrentIndex echo the request, so the next page can be asked for from the
        /// result.
        /// </summary>
        public int PageSize { get; set; }

        public int CurrentIndex { get; set; }

        public int TotalItemCount { get; set; }
    }
}
