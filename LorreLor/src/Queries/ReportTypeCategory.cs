namespace LorreLor.Queries
{
    /// <summary>
    /// Category that groups report types; categories are listed by their sort order.
    /// </summary>
    public class ReportTypeCategory
    {
        public int ReportTypeCategoryId { get; set; }
        public string ReportTypeCategoryName { get; set; }
        public int? ReportTypeCategorySortOrder { get; set; }
    }
}
