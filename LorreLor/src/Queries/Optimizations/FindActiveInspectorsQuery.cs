/*
 * Builds a reduced inspector table that keeps only the rows of vw_liste_inspectors whose inspector
 * is recently active according to vw_reports. Report rows with a usable inspector id become
 * InspectorInformation records. These are grouped by inspector name with spaces removed and
 * collapsed into one record per name, holding the report count and the newest inspection date.
 * Those counts and dates decide which inspector ids survive, and the pruned table is returned
 * without its report_type column. Execute is not supported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;

namespace LorreLor.Queries.Optimizations
{
    public class FindActiveInspectorsQuery : QueryBase<List<InspectorStorage>>
    {
        public DataTable GetOptimizedInspectorTable()
        {
            DataTable reportsTable = Datasource.read("FindActiveInspectorsQuery", "vw_reports", "", "", true);

            var inspectionsInRange = new List<InspectorInformation>();
            foreach (DataRow dataRow in reportsTable.Rows)
            {
                var inspectorId = ConvertHelper.ConvertToInteger(dataRow["inspector_id"]);
                // Rows whose inspector id is rejected by IntegerHelper.IsNotNullOrZero are
                // skipped, so they count toward no inspector.
                if (IntegerHelper.IsNotNullOrZero(inspectorId))
                {
                    var inspection = new InspectorInformation
                    {
                        Id = inspectorId,
                        ReportTypeId = ConvertHelper.ConvertToInteger(dataRow["report_type_id"]),
                        InspectionDate = ConvertHelper.ConvertToNullableDate(dataRow["inspection_date"]),
                        FullName = ConvertHelper.ConvertToString(dataRow["inspector_name"])
                    };
                    inspectionsInRange.Add(inspection);
                }
            }

            // Names that differ only in spaces, such as "A B" and "AB", land in one group, and the
            // key without spaces also becomes the record's FullName.
            var groups = inspectionsInRange.GroupBy(selector => selector.FullName.Trim().Replace(" ", "")).ToList();
            var finalGroups = new List<InspectorInformation>();
            for (int j = 0; j < groups.Count; j++)
            {
                var currentGroup = groups[j];
                var counter = currentGroup.Count();
                DateTime newestDate = DateTime.MinValue;
                int? reportTypeId = null;
                int? inspectorId = null;
                foreach (var currentInspector in currentGroup)
                {
                    // The id and report type are taken from the first report in the group, so if
                    // two ids share one name, only the first is kept.
                    if (reportTypeId.HasValue == false)
                    {
                        reportTypeId = currentInspector.ReportTypeId;
                    }
                    if (inspectorId.HasValue == false)
                    {
                        inspectorId = currentInspector.Id;
                    }
                    if (currentInspector.InspectionDate.HasValue)
                    {
                        if (newestDate < currentInspector.InspectionDate)
                        {
                            newestDate = currentInspector.InspectionDate.Value;
                        }
                    }
                }
                // newestDate stays DateTime.MinValue when no report in the group has a date, which
                // fails both date filters below.
                var info = new InspectorInformation { Id = inspectorId ?? 0, ReportTypeId = reportTypeId ?? 0, FullName = currentGroup.Key, InspectionDate = newestDate };
                info.SetCounter(counter);

                finalGroups.Add(info);
            }
            
            // An inspector counts as active with several reports whose newest is inside three
            // years, or with a single report inside two years. For example, three reports with the
            // newest 30 months ago is kept, while one report 30 months ago is dropped.
            var withSeveralReportsInLastThreeYears = finalGroups.Where(find => find.GetCounter() > 1 && find.InspectionDate > DateTime.Now.AddYears(-3));
            var withOneReportInLastTwoYears = finalGroups.Where(find => find.GetCounter() == 1).Where(find => find.InspectionDate > DateTime.Now.AddYears(-2));
            // The two sets cannot overlap because one needs a count above 1 and the other exactly
            // 1, so Union loses no records before projecting to ids.
            var relevantInspectors = withSeveralReportsInLastThreeYears.Union(withOneReportInLastTwoYears).Select(proj => proj.Id).ToArray();

            var inspectors = Datasource.read("FindActiveInspectors", "vw_liste_inspectors", "", "", true);
            // Loops backwards so that each Remove leaves the indices still to be visited
            // unchanged.
            for (int j = inspectors.Rows.Count - 1; j >= 0; j--)
            {
                DataRow row = inspectors.Rows[j];
                if (relevantInspectors.Contains(ConvertHelper.ConvertToInteger(row["inspector_id"])) == false)
                {
                    inspectors.Rows.Remove(row);
                }
            }

            inspectors.Columns.Remove(inspectors.Columns["report_type"]);
            return inspectors;
        }

        public override List<InspectorStorage> Execute()
        {
            throw new NotSupportedException();
        }
    }
}
