/*
 * Reads every row of vw_report_type_categories into ReportTypeCategory objects and returns them
 * sorted by their nullable sort order. Id defaults to 0, and name and sort order stay null when
 * the columns cannot be converted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllReportTypeCategories : QueryBase<Collection<ReportTypeCategory>>
    {
        public override Collection<ReportTypeCategory> Execute()
        {
            var datatable = Datasource.read(this, @"vw_report_type_categories", "", "");

            List<ReportTypeCategory> result = new List<ReportTypeCategory>();
            foreach (System.Data.DataRow row in datatable.Rows)
            {
                ReportTypeCategory reportTypeCategory = new ReportTypeCategory();
                reportTypeCategory.ReportTypeCategoryId = ConvertHelper.ConvertToInteger(row["ReportTypeCategoryId"], 0);
                reportTypeCategory.ReportTypeCategoryName = ConvertHelper.ConvertToNullableString(row["ReportTypeCategory"]);
                reportTypeCategory.ReportTypeCategorySortOrder = ConvertHelper.ConvertToNullableInteger(row["ReportTypeCategorySortOrder"]);
                result.Add(reportTypeCategory);
            }

            // LINQ OrderBy puts null sort orders before any number and is stable, so categories
            // with equal or missing sort orders keep the order in which the view returned them.
            return new Collection<ReportTypeCategory>(result.OrderBy(order => order.ReportTypeCategorySortOrder).ToList());
        }

    } 
}
