/*
 * Extension methods that turn loosely typed values, mostly cells read from a database, into typed
 * .NET values. Each converter first treats both null and DBNull.Value as "no value", then parses,
 * casts or passes the value through. The int, double and nullable converters use TryParse on
 * ToString(), so bad text falls back to a default or null. The long, date and boolean converters
 * use Parse or a direct cast, so bad input throws instead.
 */
using System;
using System.Drawing;
using System.IO;

namespace LorreLor.Helpers
{
    public static class ConvertHelper
    {
        /// <summary>
        /// Only a byte[] payload is decoded. null, DBNull and any other type, such as a string
        /// holding the same bytes, give null rather than an exception.
        /// </summary>
        public static Image ConvertToImage(this object dbObject)
        {
            if (dbObject == null)
            {
                return null;
            }

            if (dbObject == DBNull.Value)
            {
                return null;
            }

            if (dbObject is byte[])
            {
                return ConvertToImage((byte[])dbObject);
            }

            return null;
        }

        /// <summary>
        /// Any failure while decoding the bytes is caught and turned into null, so callers cannot
        /// tell an empty column from corrupt image data.
        /// </summary>
        public static Image ConvertToImage(this byte[] myByteArray)
        {
            if (myByteArray == null)
            {
                return null;
            }

            try
            {
                var ms = new MemoryStream(myByteArray, 0, myByteArray.Length);
                ms.Write(myByteArray, 0, myByteArray.Length);
                // The stream stays open, as the image reads from it for its whole lifetime.
                return Image.FromStream(ms, true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        // ReSharper disable once UnusedMember.Local
        private static object ConvertToDb(this object value)
        {
            // Maps null to DBNull.Value, and also any value whose ToString() is empty or
            // whitespace. For example "   " gives DBNull, while "x" and 0 are returned unchanged
            // as objects.
            if (value == null)
            {
                return DBNull.Value;
            }

            if (!string.IsNullOrWhiteSpace(value.ToString()))
            {
                return value;
            }

            return DBNull.Value;
        }

        /// <summary>
        /// Parses the value's text with int.TryParse. For example, a boxed 42 or "42" gives 42,
        /// while "4.2", "abc" or a value beyond int range gives defaultValue, which is 0 unless
        /// supplied.
        /// </summary>
        public static int ConvertToInteger(this object objectToConvert, int defaultValue = 0)
        {
            if (objectToConvert == null)
            {
                return defaultValue;
            }

            if (objectToConvert == DBNull.Value)
            {
                return defaultValue;
            }

            int value;

            if (int.TryParse(objectToConvert.ToString(), out value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Same pattern as ConvertToInteger, but double.TryParse uses the current culture, so the
        /// decimal separator it accepts follows the thread culture.
        /// </summary>
        public static double ConvertToDouble(this object objectToConvert, double defaultValue = 0)
        {
            if (objectToConvert == null)
            {
                return defaultValue;
            }

            if (objectToConvert == DBNull.Value)
            {
                return defaultValue;
            }

            double value;

            if (double.TryParse(objectToConvert.ToString(), out value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Unlike the int and double converters, this has no fallback: text that long.Parse
        /// rejects, such as "abc" or "", throws instead of returning 0. Only null and DBNull give
        /// 0.
        /// </summary>
        public static long ConvertToLong(this object objectToConvert)
        {
            if (objectToConvert == null)
            {
                return 0;
            }

            if (objectToConvert == DBNull.Value)
            {
                return 0;
            }

            return long.Parse(objectToConvert.ToString());
        }

        /// <summary>
        /// Gives null for null, DBNull or text that is not a valid int, so callers can tell
        /// "missing" apart from 0.
        /// </summary>
        public static int? ConvertToNullableInteger(this object objectToConvert)
        {
            if (objectToConvert == null)
            {
                return null;
            }

            if (objectToConvert == DBNull.Value)
            {
                return null;
            }

            int value;

            if (int.TryParse(objectToConvert.ToString(), out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// A plain unboxing cast: it works only for a boxed DateTime, and null, DBNull or a string
        /// all throw.
        /// </summary>
        public static DateTime ConvertToNotNullableDate(this object objectToConvert)
        {
            return (DateTime)objectToConvert;
        }

        /// <summary>
        /// Convert.ToDateTime parses strings with the current culture and returns DateTime.MinValue
        /// for null. DBNull and non-convertible types throw.
        /// </summary>
        public static DateTime ParseToNotNullableDate(this object objectToConvert)
        {
            return Convert.ToDateTime(objectToConvert);
        }

        /// <summary>
        /// After the null and DBNull checks this still unboxes directly, so a date stored as text
        /// throws here. ConvertToNullableDate handles that case.
        /// </summary>
        public static DateTime? ConvertToDate(this object objectToConvert)
        {
            if (objectToConvert == null)
            {
                return null;
            }

            if (objectToConvert == DBNull.Value)
            {
                return null;
            }

            return (DateTime)objectToConvert;
        }

        /// <summary>
        /// Chosen over the object overload when the argument is statically a string. Blank text
        /// gives null, but text that DateTime.Parse rejects throws.
        /// </summary>
        public static DateTime? ConvertToDate(this string objectToConvert)
        {
            if (objectToConvert == null)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(objectToConvert))
            {
                return null;
            }

            return DateTime.Parse(objectToConvert);
        }

        /// <summary>
        /// The most tolerant date converter. A boxed DateTime is returned as is, and anything else
        /// goes through DateTime.TryParse on its text, with unparsable text giving null.
        /// </summary>
        public static DateTime? ConvertToNullableDate(this object objectToConvert)
        {
            if (objectToConvert == null)
            {
                return null;
            }

            if (objectToConvert == DBNull.Value)
            {
                return null;
            }

            if (objectToConvert is DateTime)
            {
                return (DateTime) objectToConvert;
            }

            DateTime value;

            if (DateTime.TryParse(objectToConvert.ToString(), out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Keeps null for missing values; ConvertToString below returns string.Empty for the same
        /// inputs.
        /// </summary>
        public static string ConvertToNullableString(this object objectToConvert)
        {
            if (objectToConvert == null)
            {
                return null;
            }

            if (objectToConvert == DBNull.Value)
            {
                return null;
            }

            return objectToConvert.ToString();
        }

        public static string ConvertToString(this object objectToConvert)
        {
            if (objectToConvert == null)
            {
                return string.Empty;
            }

            if (objectToConvert == DBNull.Value)
            {
                return string.Empty;
            }

            return objectToConvert.ToString();
        }

        /// <summary>
        /// Only null and DBNull fall back to defaultValue. A boxed int such as 1 or the string
        /// "true" fails the cast and throws.
        /// </summary>
        public static bool ConvertToBoolean(this object objectToConvert, bool defaultValue = false)
        {
            if (objectToConvert == null)
            {
                return defaultValue;
            }

            if (objectToConvert == DBNull.Value)
            {
                return defaultValue;
            }

            return (bool)objectToConvert;
        }

        public static bool? ConvertToNullableBoolean(this object objectToConvert)
        {
            if (objectToConvert == null)
            {
                return null;
            }

            if (objectToConvert == DBNull.Value)
            {
                return null;
            }

            return (bool)objectToConvert;
        }

        public static int ConvertNullableBooleanToInteger(this object objectToConvert)
        {
            //return -1 if it's null to avoid ambigious -1, 0, 1

            if (objectToConvert == null)
            {
                return -1;
            }

            if (objectToConvert == DBNull.Value)
            {
                return -1;
            }

            // Example: a boxed true gives 1, false gives 0, and DBNull gives -1.
            if ((bool)objectToConvert)
            {
                return 1;
            }

            return 0;
        }
    }
}
