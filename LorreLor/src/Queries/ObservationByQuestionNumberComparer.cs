/*
 * Orders observations by question number. Each QuestionNumber is reduced with
 * QuestionRelatedTools, and the two results go through the numeric, part-by-part algorithm of
 * QuestionNumberComparer.
 */
namespace LorreLor.Queries
{
    using System.Collections.Generic;    
    using DisconnectedSystem.Model;

    public class ObservationByQuestionNumberComparer : IComparer<ObservationStorage>
    {
        private QuestionRelatedTools _questionRelatedTool;

        public ObservationByQuestionNumberComparer()
        {
            this._questionRelatedTool = new QuestionRelatedTools();
        }

        public int Compare(ObservationStorage observation1, ObservationStorage observation2)
        {
            return CompareMethod(observation1, observation2);
        }

        public int CompareMethod(ObservationStorage observation1, ObservationStorage observation2)
        {
            // Null observations sort before any non-null one, and two nulls compare equal.
            if (observation1 == null && observation2 == null)
            {
                return 0;
            }

            if (observation1 == null)
            {
                return -1;
            }

            if (observation2 == null)
            {
                return 1;
            }

            // Extraction turns a blank QuestionNumber into "0.0" and stops at the first word, so
            // "3.1 Bridge" and "3.1" reduce to the same value and compare as equal.
            var number1 = this._questionRelatedTool.ExtractQuestionNumber(observation1.QuestionNumber);
            var number2 = this._questionRelatedTool.ExtractQuestionNumber(observation2.QuestionNumber);

            return QuestionNumberComparer.QuestionNumberComparingAlgorithm(number1, number2);            
        }        
    }
}
