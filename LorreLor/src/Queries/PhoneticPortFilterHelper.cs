/*
 * Turns a port search word into a rough phonetic form and matches it with a like pattern against
 * the PhoneticName column only. No number or date columns are searched.
 */
namespace LorreLor.Queries
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using QueryFilters;

    public class PhoneticPortFilterHelper : FilterHelper
    {
        protected override List<string> GetNumberFilterColumns()
        {
            return new List<string>();
        }

        protected override List<string> GetTextFilterColumns()
        {
            return new List<string>() { "PhoneticName" };
        }

        protected override List<string> GetDateFilterColumns()
        {
            return new List<string>();
        }

        protected override string GetEqualOperatorForTextColumn()
        {
            // The transformed word is placed between percent signs, so it matches anywhere inside
            // PhoneticName.
            return " like '%{0}%'";
        }

        /// <summary>
        /// The order of the replacements matters: "ck" becomes "g" before "c" and "k" are handled,
        /// and "h" is removed before "c" becomes "g". Example: " Hamburg" trims and lowers to
        /// "hamburg", the vowel step gives "hambarg", dropping "h" gives "ambarg", and "m" to "n"
        /// gives "anbarg".
        /// </summary>
        protected override string TransformSearchWordForTextColumn(string searchword)
        {
            string toLower = searchword.Trim().ToLower();
            string removedDiacritics = RemoveDiacritics(toLower);

            return removedDiacritics
                .Replace("e", "a").Replace("i", "a").Replace("o", "a")
                .Replace("u", "a").Replace("y", "a")
                .Replace("t", "d")
                .Replace("h", "")
                .Replace("ck", "g").Replace("c", "g").Replace("k", "g")
                .Replace("p", "b")
                .Replace("m", "n")
                .Replace("z", "s")
                .Replace("f", "v");
        }

        /// <summary>
        /// FormD splits a letter such as "ö" into "o" plus a combining mark. The marks are dropped
        /// and FormC recombines the rest, so "köln" becomes "koln".
        /// </summary>
        private string RemoveDiacritics(string text)
        {
            string normalized = text.Normalize(NormalizationForm.FormD);
            var builder = new StringBuilder();

            foreach (var c in normalized)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    builder.Append(c);
                }
            }

            return builder.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
