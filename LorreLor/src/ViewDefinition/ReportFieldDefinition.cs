/*
 * Describes one report field: its label plus its Active and Required flags.
 */
namespace LorreLor.ViewDefinition
{
    public class ReportFieldDefinition
    {
        public string Description { get; set; }
        public bool Active { get; set; }
        public bool Required { get; set; }
    }
}
