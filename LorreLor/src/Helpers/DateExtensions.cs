/*
 * Formats DateTime values, plain or nullable, as day/month/year text with the en-US culture. The
 * null overload returns the fixed text "no date set".
 */
using System;
using System.Globalization;

// ReSharper disable once CheckNamespace
namespace LorreLor.Helpers
{
    internal static class DateExtensions
    {
        public static string ToDateString(this DateTime dateToConvert)
        {
            // In "dd/MM/yyyy" the "/" is the culture's date separator. Pinning en-US keeps it a
            // slash whatever the user's regional settings are.
            return dateToConvert.ToString(GetDateFormatString(), GetSpecificCulture());
        }

        public static CultureInfo GetSpecificCulture()
        {
            return CultureInfo.CreateSpecificCulture("en-US");
        }

        public static string ToDateString(this DateTime? dateToConvert)
        {
            if (!dateToConvert.HasValue)
            {
                return "no date set";
            }

            return Convert.ToDateTime(dateToConvert).ToString(GetDateFormatString(), GetSpecificCulture());
        }


        public static string GetDateFormatString()
        {
            return ("dd/MM/yyyy");
        }
    }
}
