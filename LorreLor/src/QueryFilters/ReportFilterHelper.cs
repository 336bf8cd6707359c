/*
 * Sets up FilterHelper to search inspection reports across ship, port, people, comment and
 * free-field columns. Integer words also prefix-match ids, cost and counts, and date words match
 * inspection dates. It also builds a fixed filter for reports that are still unfinished.
 */
using System.Collections.Generic;
using System.Linq;
using LorreLor.Helpers;

namespace LorreLor.QueryFilters
{
    public class ReportFilterHelper : FilterHelper
    {
        /// <summary>
        /// One status helper is shared by all instances and is created once, when the class is
        /// first used.
        /// </summary>
        private static readonly ReportStatusHelper StatusHelper = new ReportStatusHelper();

        protected override List<string> GetNumberFilterColumns()
        {
            return new List<string>
            {
                "report_id", "inspection_cost", "deficiencies", "observations"
            };
        }

        protected override List<string> GetTextFilterColumns()
        {
            return new List<string>
            {
                "Ship_name", "LRN", "report_type", "status", "template", "inspection_port", "company", 
                "comments", "ship_manager", "owner_rep_name", "master_name", "officer_1st_name", "officer_2nd_name", 
                "chief_eng_name", "inspector_name", "psc_auth_name", "psc_org_name", "field1", "field2", "field3", 
                "field4", "internalnumb", "comments"
            };
        }

        protected override List<string> GetDateFilterColumns()
        {
            return new List<string>
            {
                "inspection_date", "next_inspection_date"
            };
        }

        /// <summary>
        /// Each in-process and invited status adds " or status LIKE 'x'". Substring(4) then removes
        /// the first leading " or ". The result is "(status LIKE 'a' or ... or non_closed_fup &gt;
        /// 0)", so a report with open follow-ups counts as unfinished whatever its status.
        /// </summary>
        public string CreateUnfinishedInspectionFilter()
        {
            var aggregate = StatusHelper.GetInProcessStatusStrings().Aggregate("", (current, status) => current + (" or status LIKE '" + status + "'"));
            aggregate = StatusHelper.GetInvitedStatusStrings().Aggregate(aggregate, (current, status) => current + (" or status LIKE '" + status + "' "));

            if (aggregate.Length >0)
            {
                aggregate = aggregate.Substring(4);
            }
            return "(" + aggregate + " or non_closed_fup > 0)";
        }
    }
}
