/*
 * Sets up FilterHelper to search observations. Words are matched as substrings over question,
 * comment, action, responsibility and free-field columns. Integer words also prefix-match report
 * and observation ids, and date words match target and close-out dates. The default and join means
 * every word must match somewhere.
 */
using System.Collections.Generic;

namespace LorreLor.QueryFilters
{
    public class ObservationFilterHelper : FilterHelper
    {
        protected override List<string> GetNumberFilterColumns()
        {
            return new List<string>
            {
                "report_id", "observation_id"
            };
        }

        protected override List<string> GetTextFilterColumns()
        {
            return new List<string>
            {
                "QuestionNo", "Question_Text", "Inspector_comment", "Owner_comment", "root_cause", "immediate_action",
                "suggested_action", "responsible", "closedoutby", "Severity_Description", "Cause_Description", "responsibility", "field1", "field2", "answer", "Gen_Ref_Text"
            };
        }

        /// <summary>
        /// A date word adds a one-day range on each of these two columns, joined with or.
        /// </summary>
        protected override List<string> GetDateFilterColumns()
        {
            return new List<string>
            {
                "targetdate", "Close_out_date"
            };
        }
    }
}
