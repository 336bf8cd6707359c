/*
 * Builds readable names for a stored report by looking up its report type, ship and template
 * through queries keyed on the report's ids. A new set of queries is created on every call. One
 * form produces a file name with underscores, another produces a display title, and a third
 * produces the file name for exported base data. A null report gives an empty string.
 */
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.Queries;

namespace LorreLor.QuickFillerSystem.Helpers
{
    public class ReadableReportHelper
    {
        public string GetReadableFileName(ReportStorage report)
        {
            if (report == null)
            {
                return string.Empty;
            }

            // The report's ids are resolved into names here: report type by id, ship by IMO
            // number, and template by id.
            var reportTypeQuery = new ReportTypeQuery();
            var shipQuery = new ShipQuery();
            var templateQuery = new TemplateQuery();

            reportTypeQuery.ReportTypeId = report.ReportTypeId;
            shipQuery.Imo = report.Imo;
            templateQuery.TemplateId = report.TemplateId;

            ReportType reportType = reportTypeQuery.Execute();
            Ship ship = shipQuery.Execute();
            Template template = templateQuery.Execute();

            // Example shape: date_port_shipname_templatename_reporttypename.
            string fileName = report.InspectionDate.ToDateString() + "_" + report.InspectionPort + "_" + ship.ShipName + "_" + template.TemplateName + "_" +
                        reportType.ReportTypeName;

            // Every "/" in the joined text, including any inside the date text or names, becomes
            // "_" so that the result has no path separators.
            return fileName.Replace("/", "_");
        }

        public string GetFileNameForQuickFillerBaseData(string user, System.DateTime currentDate)
        {
            // Example shape: date (with "/" replaced by "_") + "_" + user +
            // "_quickfiller_base_data.3dd".
            return currentDate.ToDateString().Replace("/", "_") + "_" + user + "_quickfiller_base_data" + ".3dd";
        }

        public string GetReadableReportName(ReportStorage report, bool ignoreNewReportFlag = false)
        {
            if (report == null)
            {
                return string.Empty;
            }

            var reportTypeQuery = new ReportTypeQuery();
            reportTypeQuery.ReportTypeId = report.ReportTypeId;
            ReportType reportType = reportTypeQuery.Execute();

            // A newly created report gets a short title, and only its report type is looked up.
            // Passing ignoreNewReportFlag as true forces the full title.
            if (report.NewlyCreatedInspection && !ignoreNewReportFlag)
            {
                return "new report (" + reportType.ReportTypeName + ")";
            }

            var shipQuery = new ShipQuery();
            var templateQuery = new TemplateQuery();
            shipQuery.Imo = report.Imo;
            templateQuery.TemplateId = report.TemplateId;

            Ship ship = shipQuery.Execute();
            Template template = templateQuery.Execute();

            // Example shape: "date port : shipname reporttypename (templatename)". Unlike the file
            // name, slashes are kept here.
            return report.InspectionDate.ToDateString() + " " + report.InspectionPort + " : " + 
                                  ship.ShipName + " " + reportType.ReportTypeName + " (" + template.TemplateName + ")";
        }
    }
}
