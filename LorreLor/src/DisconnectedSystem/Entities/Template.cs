/*
 * Template tied to a report type, with a flag and category id for use as a standalone type.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class Template
    {
        public int TemplateId { get; set; }
        public string TemplateName { get; set; }
        public int ReportTypeId { get; set; }

        public bool UseAsStandaloneType { get; set; }

        public int StandaloneTypeCategoryId { get; set; }
    }
}
