/*
 * Maps the question-text column of a questionnaire import to QuestionText. A column matches when
 * its name contains "qu" together with a text-like fragment, contains a spelled-out question-text
 * form, or is exactly "question". The cell text is stored with the escaped carriage-return marker
 * removed.
 */
using LorreLor.DisconnectedSystem.Entities;

namespace LorreLor.QuestionaireImport.FlexibleRowReaders
{
    public class QuestionTextReader : FlexibleRowReader<QuestionStorage>
    {
        public QuestionTextReader(string displayName) : base(displayName)
        {
        }

        /// <summary>
        /// The "qu" plus "tx" rule also covers names containing "txt" or "text", so most names with
        /// "qu" and "tx" in them match here.
        /// </summary>
        protected override bool IsThisAMatchingColumnNameImplementation(string columnName)
        {
            if (columnName.Contains("qu") && columnName.Contains("text"))
            {
                return true;
            }
            if (columnName.Contains("qu") && columnName.Contains("txt"))
            {
                return true;
            }
            if (columnName.Contains("qu") && columnName.Contains("tx"))
            {
                return true;
            }
            if (columnName.Contains("question_text"))
            {
                return true;
            }
            if (columnName.Contains("questiontext"))
            {
                return true;
            }
            if (columnName.Contains("question text"))
            {
                return true;
            }
            // Plain "question" must match the whole name exactly, so longer names that only
            // contain "question" do not match through this rule.
            if (columnName == "question")
            {
                return true;
            }
            if (columnName.Contains("qu_txt"))
            {
                return true;
            }
            if (columnName.Contains("qu text"))
            {
                return true;
            }
            if (columnName.Contains("qu. text"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every occurrence of the literal "_x000D_" is removed, which is how spreadsheet XML
        /// writes a carriage return. Other line breaks stay in the text.
        /// </summary>
        protected override void MapContent(QuestionStorage question, object content)
        {
            var cellText = content.ToString();
            cellText = cellText.Replace("_x000D_",string.Empty);

            question.QuestionText = cellText;
        }
    }
}
