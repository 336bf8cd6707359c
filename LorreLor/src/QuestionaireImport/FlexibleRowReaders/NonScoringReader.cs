/*
 * Reads the non-scoring column of a questionnaire import into ReportingVisible. Only a cell whose
 * text is "ns" hides the question; every other value, and a null cell, leaves it visible. A false
 * value here is what the observation tree's DeficienciesOnly filter later checks on template
 * questions.
 */
using System;
using LorreLor.DisconnectedSystem.Entities;

namespace LorreLor.QuestionaireImport.FlexibleRowReaders
{
    public class NonScoringReader : FlexibleRowReader<QuestionStorage>
    {
        public NonScoringReader(string displayName) : base(displayName)
        {
        }

        /// <summary>
        /// The text is trimmed and compared without regard to case, so " NS " hides the question,
        /// while an empty or other value sets ReportingVisible to true.
        /// </summary>
        protected override void MapContent(QuestionStorage question, object content)
        {
            var cellText = content.ToString();
            question.ReportingVisible = cellText.ToLower().Trim() != "ns";
        }

        /// <summary>
        /// A column matches when any one of these checks succeeds. The first check needs all four
        /// parts, including the full "non_scoring_question", so it only matches names that contain
        /// that exact text.
        /// </summary>
        protected override bool IsThisAMatchingColumnNameImplementation(string columnName)
        {
            if (columnName.Contains("no") && columnName.Contains("scor") && columnName.Contains("qu") && columnName.Contains("non_scoring_question") )
            {
                return true;
            }
            if (columnName.Contains("non scoring question") )
            {
                return true;
            }
            if (columnName.Contains("nonscoringquestion") )
            {
                return true;
            }
            if (columnName.Contains("non scoring") )
            {
                return true;
            }
            if (columnName.Contains("non-scoring") )
            {
                return true;
            }
            if (columnName.Contains("non scor. quest."))
            {
                return true;
            }
            if (columnName.Contains("nonscorque"))
            {
                return true;
            }
            return false;
        }

        protected override void DefaultWhenNull(QuestionStorage question)
        {
            question.ReportingVisible = true;
        }
    }
}
