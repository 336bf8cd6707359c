/*
 * Returns the inspection date plus one year whatever the report type, and null when there is no
 * inspection date.
 */
using System;

namespace LorreLor.Configuration
{
    public class ReportDetailsConfiguration
    {
        public static DateTime? GetNextInspectionDateForThisReportType(int reportType, DateTime? inspectionDate)
        {
            if (!inspectionDate.HasValue)
                return null;

            return inspectionDate.Value.AddYears(1);
        }
        
    }
}
