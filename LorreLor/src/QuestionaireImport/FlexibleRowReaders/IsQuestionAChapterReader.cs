/*
 * Decides, during questionnaire import, whether each question row is a chapter. A column counts as
 * the chapter flag when its name contains one of several chapter-like words. A boolean true or a
 * yes-like string sets IsChapter; other values leave it as it was. When the cell is null, the flag
 * comes from the question number instead, and AlwaysApplyEvenWithoutSourceColumn returning true
 * lets that rule run even when no such column exists.
 */
using LorreLor.Helpers;

namespace LorreLor.QuestionaireImport.FlexibleRowReaders
{
    public class IsQuestionAChapterReader : FlexibleRowReader<DisconnectedSystem.Entities.QuestionStorage>
    {
        public IsQuestionAChapterReader(string displayName) : base(displayName)
        {
        }
        protected override bool IsThisAMatchingColumnNameImplementation(string columnName)
        {
            if (columnName.Contains("chapter"))
            {
                return true;
            }
            if (columnName.Contains("ischapter"))
            {
                return true;
            }
            if (columnName.Contains("chap."))
            {
                return true;
            }
            if (columnName.Contains("useaschapter"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A true bool or a yes-like string sets the flag; false, "no" and other values leave
        /// IsChapter as it was.
        /// </summary>
        protected override void MapContent(DisconnectedSystem.Entities.QuestionStorage question, object content)
        {
            if (content is bool)
            {
                var isChapter = (bool) content;

                if (isChapter)
                {
                    question.IsChapter = true;
                }
                return;
            }

            string stringRepresentation = content as string;

            // Matching ignores case but does not trim spaces, so " yes" is not accepted. Content
            // that is neither a bool nor a string, such as a numeric cell, is ignored.
            if (stringRepresentation != null && !string.IsNullOrWhiteSpace(stringRepresentation))
            {
                if (stringRepresentation.ToLower() == "y" || stringRepresentation.ToLower() == "yes" || stringRepresentation.ToLower() == "true" ||
                    stringRepresentation.ToLower() == "t" || stringRepresentation.ToLower() == "1")
                {
                    question.IsChapter = true;
                }
            }
        }

        /// <summary>
        /// "3" and "3.0" become chapters, "3.1" does not. QuestionNumber must already be set,
        /// because calling EndsWith on null throws.
        /// </summary>
        protected override void DefaultWhenNull(DisconnectedSystem.Entities.QuestionStorage question)
        {
            question.IsChapter = question.QuestionNumber.EndsWith(".0") || !question.QuestionNumber.Contains(".");
        }

        protected override bool AlwaysApplyEvenWithoutSourceColumn()
        {
            return true;
        }
    }
}
