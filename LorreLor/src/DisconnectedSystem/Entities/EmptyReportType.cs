/*
 * Subclass of ReportType with an empty constructor and no extra members.
 */
namespace LorreLor.DisconnectedSystem.Entities
{
    public class EmptyReportType : ReportType
    {
        public EmptyReportType()
        {

        }
    }
}
