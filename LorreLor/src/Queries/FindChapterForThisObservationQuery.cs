/*
 * Derives a chapter from a question name by taking the text before the first dot.
 */
using System;

namespace LorreLor.Queries
{
    public class FindChapterForThisObservationQuery : QueryBase<string>
    {
        public string QuestionName {get;set;}

        public override string Execute()
        {
            if (!string.IsNullOrWhiteSpace(QuestionName) && QuestionName.Contains("."))
            {
                // For example "4.12.3" gives "4" and ".5" gives an empty string.
                return QuestionName.Substring(0, QuestionName.IndexOf(".", StringComparison.Ordinal));
            }

            // A blank name or one without a dot also gives an empty string.
            return string.Empty;
        }
    }
}
