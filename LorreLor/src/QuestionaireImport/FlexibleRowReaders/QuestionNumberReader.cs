/*
 * Maps the question-number column of a questionnaire import to QuestionNumber. The name matching
 * is wide: any name containing "number", or containing both "qu" and "no", is accepted, so
 * unrelated columns can also match. The cell value is stored as its ToString text.
 */
using System;
using LorreLor.DisconnectedSystem.Entities;

namespace LorreLor.QuestionaireImport.FlexibleRowReaders
{
    public class QuestionNumberReader : FlexibleRowReader<QuestionStorage>
    {
        public QuestionNumberReader(string displayName) : base(displayName)
        {
        }

        /// <summary>
        /// The checks only return true, so their order decides nothing; adding a narrower rule
        /// cannot make a match stricter, because the wide "number" and "qu"+"no" rules still apply.
        /// </summary>
        protected override bool IsThisAMatchingColumnNameImplementation(string columnName)
        {
            if (columnName.Contains("qu") && columnName.Contains("number"))
            {
                return true;
            }
            if (columnName.Contains("qu") && columnName.Contains("no"))
            {
                return true;
            }
            if (columnName.Contains("question_number"))
            {
                return true;
            }
            if (columnName.Contains("questionnumber"))
            {
                return true;
            }
            if (columnName.Contains("question number"))
            {
                return true;
            }
            if (columnName.Contains("question no"))
            {
                return true;
            }
            if (columnName.Contains("number"))
            {
                return true;
            }
            if (columnName.Contains("quno"))
            {
                return true;
            }
            if (columnName.Contains("qu. no."))
            {
                return true;
            }
            if (columnName.Contains("qu no"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A cell that arrives as a number is turned into text by its ToString, so a double 1.10
        /// becomes "1.1". IsQuestionAChapterReader and the tree's dotted-number ordering then work
        /// on that text.
        /// </summary>
        protected override void MapContent(QuestionStorage question, object content)
        {
            question.QuestionNumber = content.ToString();
        }
    }
}
