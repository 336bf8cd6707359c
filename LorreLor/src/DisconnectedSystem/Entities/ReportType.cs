/*
 * Holds a report type's id, name, sort and category fields, optional default template and layout
 * code, the field definitions for its UI, and flags for default states, single-observation use and
 * ship-client availability.
 */
using LorreLor.ViewDefinition;

namespace LorreLor.DisconnectedSystem.Entities
{
    public class ReportType
    {
        public int ReportTypeId { get; set; }
        public string ReportTypeName { get; set; }
        public bool UseDefaultReportStates { get; set; }
        public ReportTypeFieldDefinitions UiDescription { get; set; }
        public int? DefaultTemplate { get; set; }
        public int? ReportLayoutStyleCode { get; set; }
        public string ReportTypeCategoryName { get; set; }
        public int? ReportTypeCategorySortOrder { get; set; }
        public int? ReportTypeSortOrder { get; set; }
        public bool SingleObservationReport { get; set; }
        public int ReportTypeCategoryId { get; set; }
        public bool IsShipclientActive { get; set; }
    }
}
