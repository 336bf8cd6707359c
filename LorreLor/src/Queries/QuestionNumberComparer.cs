/*
 * Sorts questions by number, comparing each number as a sequence of integers so that "3.10" comes
 * after "3.9". CompareMethod first reduces each QuestionNumber with ExtractQuestionNumber, then
 * passes both results to the static QuestionNumberComparingAlgorithm, which
 * ObservationByQuestionNumberComparer also uses.
 */
namespace LorreLor.Queries
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DisconnectedSystem.Entities;
    using Helpers;

    public class QuestionNumberComparer : IComparer<QuestionStorage>
    {
        private QuestionRelatedTools _questionRelatedTool;

        public QuestionNumberComparer()
        {
            this._questionRelatedTool = new QuestionRelatedTools();
        }

        public int Compare(QuestionStorage question1, QuestionStorage question2)
        {
            return CompareMethod(question1, question2);
        }

        public int CompareMethod(QuestionStorage question1, QuestionStorage question2)
        {
            // Null questions sort first, and two nulls compare equal.
            if (question1 == null && question2 == null)
            {
                return 0;
            }

            if (question1 == null)
            {
                return -1;
            }

            if (question2 == null)
            {
                return 1;
            }            

            string number1 = this._questionRelatedTool.ExtractQuestionNumber(question1.QuestionNumber);
            string number2 = this._questionRelatedTool.ExtractQuestionNumber(question2.QuestionNumber);            

            return QuestionNumberComparingAlgorithm(number1, number2);
        }

        /// <summary>
        /// Blank numbers sort before all others and equal each other. Both numbers are split on the
        /// listed separators with empty parts dropped, so "3..1" reads as 3 and 1.
        /// </summary>
        public static int QuestionNumberComparingAlgorithm(string questionNumber1, string questionNumber2)
        {
            if (string.IsNullOrWhiteSpace(questionNumber1) && string.IsNullOrWhiteSpace(questionNumber2))
            {
                return 0;
            }
            if (string.IsNullOrWhiteSpace(questionNumber1))
            {
                return -1;
            }
            if (string.IsNullOrWhiteSpace(questionNumber2))
            {
                return 1;
            }

            string[] split1 = questionNumber1.Split(new[] { ".", ",", " ", ";", "-", "/", "\\", "_" }, StringSplitOptions.RemoveEmptyEntries);
            string[] split2 = questionNumber2.Split(new[] { ".", ",", " ", ";", "-", "/", "\\", "_" }, StringSplitOptions.RemoveEmptyEntries);

            // Each part goes through ConvertHelper.ConvertToInteger, so parts are compared as
            // numbers and 10 ranks above 9.
            List<int> number1 = split1.Select(proj => ConvertHelper.ConvertToInteger(proj)).ToList();
            List<int> number2 = split2.Select(proj => ConvertHelper.ConvertToInteger(proj)).ToList();

            int number2Count = number2.Count;

            // Walks the parts in order, and the first differing part decides. If number1 still has
            // parts after number2 has run out, number1 is the longer one and ranks greater.
            for (int index = 0; index < number1.Count; index++)
            {
                int integer1 = number1[index];

                if (index >= number2Count)
                {
                    return 1;
                }
                int integer2 = number2[index];

                if (integer1 > integer2)
                {
                    return 1;
                }
                if (integer1 < integer2)
                {
                    return -1;                    
                }
            }

            // Reached only when every shared part matches. Equal lengths give 0; otherwise number2
            // is longer, so "3.1" sorts before "3.1.2".
            if (number1.Count() == number2Count)
            {
                return 0;
            }

            return -1;
        }
    }
}
