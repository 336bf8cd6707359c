/*
 * Provides string extension methods for XML cleanup, HTML line breaks, joining with separators,
 * case changes, suffix handling and simple line wrapping. Most of them treat a null, empty or
 * whitespace-only string as missing and return the other argument or the input unchanged instead
 * of throwing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace LorreLor.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Matches a low surrogate without a high surrogate before it, a high surrogate without a
        /// low surrogate after it, and control, byte order mark and noncharacter code points; tab,
        /// line feed and carriage return are not matched, so they survive.
        /// </summary>
        private static readonly Regex _invalidXMLChars = new Regex(
            @"(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]" +
            @"|[\uD800-\uDBFF](?![\uDC00-\uDFFF])" +
            @"|[\x00-\x08\x0B\x0C\x0E-\x1F\x7F-\x9F\uFEFF\uFFFE\uFFFF]",
            RegexOptions.Compiled);


        public static string RemoveInvalidXmlChars(this string currentString)
        {
            // Null and empty input are returned as they are.
            if (string.IsNullOrEmpty(currentString)) return currentString;
            return _invalidXMLChars.Replace(currentString, string.Empty);
        }

        

        /// <summary>
        /// Adds breakpoints when necessary (e.g. when user settings enter button)
        /// </summary>
        /// <param name="currentString"></param>
        /// <returns></returns>
        public static string ToHtmlStringWithBreakpoints(this string currentString)
        {
            // "\r\n" is replaced first so a Windows line break becomes one break rather than two;
            // a lone "\n" is left unchanged.
            if (string.IsNullOrWhiteSpace(currentString)) return string.Empty;
            return currentString.Replace("\r\n", "<br/>").Replace("\r", "<br/>");
        }


        /// <summary>
        /// Adds string properly seperated
        /// </summary>
        /// <param name="currentString"></param>
        /// <param name="stringToAdd"></param>
        /// <returns></returns>
        public static string AddWithSeperator(this string currentString, string stringToAdd)
        {
            // The default separator is a comma followed by a newline.
            return AddWithSeperator(currentString, stringToAdd, $",{Environment.NewLine}");
        }


        /// <summary>
        /// Blank current returns stringToAdd even when that is blank too; the separator appears
        /// only when both parts have content.
        /// </summary>
        public static string AddWithSeperator(this string currentString, string stringToAdd, string seperator)
        {
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return stringToAdd;
            }

            if (string.IsNullOrWhiteSpace(stringToAdd))
            {
                return currentString;
            }

            return $"{currentString}{seperator}{stringToAdd}";
        }


        /// <summary>
        /// Makes the first letter a lower letter
        /// </summary>
        /// <param name="currentString"></param>
        /// <returns></returns>
        public static string FirstLetterToLower(this string currentString)
        {
            if (string.IsNullOrEmpty(currentString) || Char.IsLower(currentString, 0))
                return currentString;
            return Char.ToLowerInvariant(currentString[0]) + currentString.Substring(1);
        }


        /// <summary>
        /// Adds string only when the string is not empty
        /// </summary>
        /// <param name="currentString"></param>
        /// <param name="stringToAdd"></param>
        /// <returns></returns>
        public static string AddWhenNotEmpty(this string currentString, string stringToAdd)
        {
            // A blank current string comes back unchanged, so no suffix is added to it.
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return currentString;
            }

            return $"{currentString}{stringToAdd}";
        }

        public static string IfStringIsNotEmpty(this string currentString, string stringToUseWhenNotEmpty, string stringToUseWhenEmpty)
        {
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return stringToUseWhenEmpty;
            }

            return stringToUseWhenNotEmpty;
        }

        /// <summary>
        /// The format gets currentString as {0} and newString as {1}, so Combine("a", "b", "{0} -
        /// {1}") returns "a - b"; it is applied only when both are non-blank.
        /// </summary>
        public static string Combine(this string currentString, string newString, string combinationFormat = "{0}{1}")
        {
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return newString;
            }

            if (string.IsNullOrWhiteSpace(newString))
            {
                return currentString;
            }

            return string.Format(combinationFormat, currentString, newString);
            
        }

        /// <summary>
        /// A blank current string yields just stringToAdd.
        /// </summary>
        public static string AddAtBeginning(this string currentString, string stringToAdd)
        {
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return stringToAdd;
            }

            return $"{stringToAdd}{currentString}";
        }

        /// <summary>
        /// Only when it is missing
        /// </summary>
        /// <param name="currentString"></param>
        /// <param name="stringToAdd"></param>
        /// <returns></returns>
        public static string AddWhenMissing(this string currentString, string stringToAdd)
        {
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return stringToAdd;
            }

            if (string.IsNullOrWhiteSpace(stringToAdd))
            {
                return currentString;
            }

            // The suffix check ignores case, so "Rotterdam Port" with " port" is returned
            // unchanged.
            if (currentString.ToLower().EndsWith(stringToAdd.ToLower()))
            {
                return currentString;
            }

            return $"{currentString}{stringToAdd}";
        }

        public static string AddAtEnd(this string currentString, string stringToAdd)
        {
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return stringToAdd;
            }

            return $"{currentString}{stringToAdd}";
        }

        /// <summary>
        /// Makes the first letter an upper letter
        /// </summary>
        /// <param name="currentString"></param>
        /// <returns></returns>
        public static string FirstLetterToUpper(this string currentString)
        {
            if (string.IsNullOrEmpty(currentString) || Char.IsUpper(currentString, 0))
                return currentString;
            return Char.ToUpperInvariant(currentString[0]) + currentString.Substring(1);
        }


        /// <summary>
        /// Removes given word from current String.
        /// </summary>
        /// <param name="currentString"></param>
        /// <param name="stringToRemove"></param>
        /// <returns></returns>
        public static string RemoveWord(this string currentString, string stringToRemove)
        {
            // Blank input is returned unchanged.
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return currentString;
            }

            // Only a case-insensitive match at the end is cut, together with the spaces before it,
            // for example "Rotterdam port" minus "port" gives "Rotterdam".
            if (currentString.ToLower().EndsWith(stringToRemove.ToLower()))
            {
                // The match needs no word boundary, so "Newport" minus "port" gives "New".
                return currentString.Substring(0, currentString.Length - stringToRemove.Length).TrimEnd();
            }

            return currentString;
        }


        /// <summary>
        /// Converts collection content to string representation
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static string ConvertToString<T>(this Collection<T> myCollection, Func<T, string> propertyToUse)
        {
            // Joins with a newline between items.
            return ConvertToString(myCollection, propertyToUse, Environment.NewLine);
        }

        /// <summary>
        /// Converts collection content to string representation
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static string ConvertToString<T>(this Collection<T> myCollection, Func<T, string> propertyToUse, string seperatorToUse)
        {
            // Starting from an empty string, the first non-blank item is taken alone and blank
            // items are skipped, so "a", "" and "b" with ", " give "a, b".
            return myCollection.Aggregate(string.Empty, (current, text) => current.AddWithSeperator(propertyToUse(text), seperatorToUse));
        }

        /// <summary>
        /// Performs Text wrap based on characters
        /// </summary>
        /// <param name="currentString"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string AutoTextWrap(this string currentString, int maxLength = 55)
        {
            // Only one line break is ever inserted, so a second line longer than maxLength stays
            // unwrapped.
            if (string.IsNullOrWhiteSpace(currentString))
            {
                return currentString;
            }

            // A string of exactly maxLength characters is still wrapped.
            if (currentString.Length < maxLength)
            {
                return currentString;
            }            

            // The last space among the first maxLength - 1 characters is used, so with the default
            // 55 a space at index 50 gives 50 characters, a newline, then the rest starting with
            // that space.
            int breakIndex = currentString.Substring(0, maxLength - 1).LastIndexOf(" ", StringComparison.Ordinal);

            if (breakIndex == -1)
            {
                // Without a space the string is cut hard at maxLength characters.
                breakIndex = maxLength;
            }

            var firstPartString = currentString.Substring(0, breakIndex);
            var secondPartString = currentString.Substring(breakIndex);

            return $"{firstPartString}{Environment.NewLine}{secondPartString}";
        }

    }
}
