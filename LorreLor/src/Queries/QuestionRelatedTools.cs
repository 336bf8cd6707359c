/*
 * Text helpers for question numbers. ExtractQuestionNumber reads the leading number from a text,
 * ExtractChapter and IsQuestionAChapterQuestion classify a number, ExtractQuestionText strips the
 * number and a following mark, and CreateDisplayText builds labels. The comparers and the question
 * cache depend on these results, so changing them changes sort order and chapter grouping.
 */
namespace LorreLor.Queries
{
    using System;
    using System.Collections.Generic;    
    using System.Linq;
    using DisconnectedSystem.Entities;    
    using Helpers;

    public class QuestionRelatedTools
    {
        private const string DefaultQuestionNumber = "0.0";

        public string ExtractQuestionNumber(string completeQuestionText)
        {
            if (string.IsNullOrWhiteSpace(completeQuestionText))
            {
                return QuestionRelatedTools.DefaultQuestionNumber;
            }

            // Produces at most 10 parts, so anything past the ninth separator stays joined in the
            // tenth part, which ends the scan unless it is a single number or letter.
            var splitted = completeQuestionText.Split(new[] { ".", "-", " " }, 10, StringSplitOptions.RemoveEmptyEntries);
            if (!splitted.Any())
            {
                return DefaultQuestionNumber;
            }

            // If the first part is neither a number nor a single letter, the loop stops at once
            // and an empty string is returned rather than "0.0".
            string result = string.Empty;
            foreach (var item in splitted)
            {
                int number;
                bool success = int.TryParse(item, out number);

                // Es war keine zahl, aber auch kein buchstaben. Nun endet die nummernerkennung
                if (!success && !this.IsEnglishLetter(item))
                {
                    break;
                }

                // Single letters are uppercased, so "2.a" and "2.A" give the same result.
                if (!success && this.IsEnglishLetter(item))
                {
                    result = StringHelper.AddWithSeperator(result, item.ToUpper(), ".");
                }                
                else
                {
                    result = StringHelper.AddWithSeperator(result, ConvertHelper.ConvertToString(number), ".");
                }                
            }

            return result;
        }

        /// <summary>
        /// True only for a single ASCII letter; longer words and accented letters return false.
        /// </summary>
        private bool IsEnglishLetter(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            if (text.Length > 1)
            {
                return false;
            }

            return text.All(c => (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'));
        }

        public string ExtractChapter(string questionName)
        {
            // Returns the text before the first dot: "3.1" gives "3", and "12.4.1" gives "12".
            // Without a dot, the result is empty.
            return !string.IsNullOrWhiteSpace(questionName) && questionName.Contains(".") ? questionName.Substring(0, questionName.IndexOf(".", StringComparison.Ordinal)) : string.Empty;
        }

        /// <summary>
        /// Drops as many leading characters as questionNumber has, without checking that fullText
        /// starts with it. It then removes everything up to and including a dash, slash, backslash
        /// or angle bracket found at index 1 to 3 of the remainder. Example: "3.1 - Is the log
        /// kept?" with "3.1" leaves " - Is the log kept?", the dash sits at index 1, and the result
        /// is "Is the log kept?".
        /// </summary>
        public string ExtractQuestionText(string fullText, string questionNumber)
        {
            if (string.IsNullOrWhiteSpace(questionNumber))
            {
                return fullText;
            }
            if (string.IsNullOrWhiteSpace(fullText))
            {
                return string.Empty;
            }
            if (fullText.Length <= questionNumber.Length)
            {
                return string.Empty;
            }

            var result = fullText.Substring(questionNumber.Length);

            // Every mark is looked up in the text after the number.
            var positions = new List<int>()
                                {
                                    result.IndexOf("-", StringComparison.Ordinal),
                                    result.IndexOf("\\", StringComparison.Ordinal),
                                    result.IndexOf("/", StringComparison.Ordinal),
                                    result.IndexOf(">", StringComparison.Ordinal),
                                    result.IndexOf("<", StringComparison.Ordinal)
                                };
            // Sorted ascending, so the first position found is the smallest one that is not -1;
            // 0 when none of the marks occur.
            positions.Sort();
            int firstOccurance = positions.Find(position => position >= 0);
            // A mark at index 0 is kept, because 0 is also the value used when no mark is found.
            if (firstOccurance != 0 && firstOccurance <= 3)
            {
                result = result.Substring(firstOccurance + 1);
            }

            return result.Trim();
        }

        public string CreateDisplayText(QuestionStorage questionStorage)
        {
            if (questionStorage == null)
            {
                return DefaultQuestionNumber + " - (Custom Question)";
            }

            string displayText = StringHelper.AddWithSeperator(questionStorage.QuestionNumber, questionStorage.QuestionText, " - ");
            if (questionStorage.CustomQuestion)
            {
                displayText = StringHelper.AddWithSeperator(displayText, @"(Custom Question)", " ");
            }

            return displayText;
        }

        public bool IsQuestionAChapterQuestion(string questionName)
        {
            // True for numbers ending in ".0" after trimming, such as "3.0" or "3.1.0"; "3.10"
            // gives false.
            return !string.IsNullOrWhiteSpace(questionName) && questionName.Contains(".") && questionName.Trim().EndsWith(".0");
        }
    }
}
