/*
 * Extension method that appends one QuestionStorage as a new row of a DataTable whose columns
 * carry the names used below. A null table is skipped without adding anything.
 */
using System.Data;
using LorreLor.DisconnectedSystem.Entities;

namespace LorreLor.Queries.Optimizations
{
    public static class DataTableRowHelper
    {
        public static void AddQuestionStorageToTableRow(this DataTable table, QuestionStorage questionToAdd)
        {
            if (table == null)
            {
                return;
            }

            DataRow row = table.NewRow();
            {
                row["question_id"] = questionToAdd.QuestionId;
                // Deleted questions are written with -1 in place of their TemplateId.
                row["template_id"] = questionToAdd.IsDeleted ? -1 : questionToAdd.TemplateId;
                row["question_no"] = questionToAdd.QuestionNumber;
                row["question_text"] = questionToAdd.QuestionText;
                row["IsVisibleInReporting"] = questionToAdd.ReportingVisible;
                row["Gen_Ref_ID"] = questionToAdd.GeneralReferenceId;
                row["Type"] = questionToAdd.Answertype;
                row["Note"] = questionToAdd.GuidanceNotes;
                row["Stat_Ref"] = questionToAdd.StatutoryReference;
            }
            // NewRow only builds a row with the table's schema, and the row is not part of the
            // table until Rows.Add runs.
            table.Rows.Add(row);
        }
    }
}
