/*
 * Finds the question that an observation answers, matching the observation's template id and
 * question number in vw_questions, and builds a QuestionStorage from the first matching row.
 */
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.Mappers;

namespace LorreLor.Queries
{
    public class FindQuestionByObservationQuery : QueryBase<QuestionStorage>
    {
        public ObservationStorage Observation { get; set; }

        public override QuestionStorage Execute()
        {
            // Observation must be set, because its TemplateId and QuestionNumber are read
            // directly. A null question number is compared as an empty string, and quotes are
            // doubled.
            var rows = Datasource.read(this, "vw_questions", string.Empty, "template_id=" + Observation.TemplateId + " and question_no='" + (Observation.QuestionNumber ?? string.Empty).Replace("'", "''") + "'");

            if (rows.Rows.Count > 0)
            {
                var row = rows.Rows[0];

                // Values that cannot be read fall back as follows: ids become 0, text columns
                // become null for DBNull, and ReportingVisible is null unless the column holds a
                // bool.
                return new QuestionStorage()
                {
                    QuestionId = ConvertHelper.ConvertToInteger(row["question_id"], 0)
                    , QuestionNumber = row["question_no"] as string
                    , QuestionText = row["question_text"] as string
                    , IsChapter = new QuestionRelatedTools().IsQuestionAChapterQuestion(row["question_no"] as string)
                    , ReportingVisible = row["IsVisibleInReporting"] as bool?
                    , GeneralReferenceId = ConvertHelper.ConvertToInteger(row["Gen_Ref_ID"], 0)
                    , Answertype = row["Type"] as string
                    , GuidanceNotes = row["Note"] as string
                    , StatutoryReference = row["Stat_Ref"] as string
                };
            }
            else
            {
                // Without a matching question, a minimal QuestionStorage is returned instead of
                // null, with the question number also used as its text and every other field left
                // at its default.
                return new QuestionStorage()
                {
                    QuestionNumber = Observation.QuestionNumber
                    ,
                    QuestionText = Observation.QuestionNumber
                };
            }
        }

    }
}
