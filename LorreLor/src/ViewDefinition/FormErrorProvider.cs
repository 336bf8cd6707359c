/*
 * Keeps one error text per control object and counts the controls whose text is not blank. Setting
 * empty text therefore clears a control's error without removing its entry.
 */
using System.Collections.Generic;

namespace LorreLor.ViewDefinition
{
    public class FormErrorProvider
    {
         private readonly Dictionary<object, string> errorMap;

        public FormErrorProvider()
        {
            errorMap = new Dictionary<object, string>();
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers affect later counts.
        /// </summary>
        public Dictionary<object, string> GetErrorMap()
        {
            return errorMap;
        }

        public void SetError(string ErrorText, object Control)
        {
            if (errorMap.ContainsKey(Control))
            {
                errorMap[Control] = ErrorText;
            }
            else
            {
                errorMap.Add(Control, ErrorText);
            }
        }

        public int GetErrorCount()
        {
            int errorCount = 0;
            foreach (var key in errorMap.Keys)
            {
                // Null, empty or whitespace texts are not counted.
                if (!string.IsNullOrWhiteSpace(errorMap[key]))
                {
                    errorCount++;
                }
            }
            return errorCount;
        }
    }
}
