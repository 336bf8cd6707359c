/*
 * Turns SqlParameter definitions into DataColumns whose type and extended properties describe a
 * stored-procedure argument. It also provides helpers for moving values between DataRow cells and
 * typed fields. CreateColumn asks DbTypeHelper for the .NET type that matches the parameter's
 * DbType and records the direction as text. SafeConverter never throws: each converter returns a
 * fixed fallback when the value is null or cannot be cast or converted.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;

#endregion

namespace TaskPlanerLib.Helper
{
    public static class DataColumnGenerator
    {
        public static DataColumn CreateColumn(SqlParameter sqlparam, ParameterDirection direction = ParameterDirection.Input)
        {
            // A SqlParameter built from a SqlDbType carries the matching DbType, so BigInt gives
            // DbType.Int64 and an Int64 column, and VarChar gives AnsiString and a string column;
            // the DbType is also stored under DbDataType.
            return new DataColumn(sqlparam.ParameterName) { DataType = DbTypeHelper.GetSystemType(sqlparam.DbType), ExtendedProperties = { { "Direction", ParameterDirectionToString(direction) }, { "DbDataType", sqlparam.DbType } } };
        }

        private static string ParameterDirectionToString(ParameterDirection direction)
        {
            // Input and InputOutput both fall through to NormalValue; the texts, including the
            // capital P in OutPut, are stored exactly as written.
            switch (direction) {
                case ParameterDirection.Output:
                    return "OutPut";
                case ParameterDirection.ReturnValue:
                    return "ReturnValue";
                default:
                    return "NormalValue";
            }
        }
    }

    public static class DbTypeHelper
    {
        public static Type GetSystemType(DbType dbtype)
        {
            // Any DbType without a case keeps object as the column type.
            var systemtype = typeof(object);
            switch (dbtype) {
                case DbType.AnsiString:
                    systemtype = typeof(string);
                    break;

                case DbType.Binary:
                    systemtype = typeof(Byte[]);
                    break;

                case DbType.Byte:
                    systemtype = typeof(Byte);
                    break;

                case DbType.Boolean:
                    systemtype = typeof(Boolean);
                    break;

                // Currency, Decimal and VarNumeric map to decimal, so exact values stay exact.
                case DbType.Currency:
                    systemtype = typeof(decimal);
                    break;

                // Date, Time, DateTime and DateTime2 all map to DateTime, while DateTimeOffset
                // keeps its own type so the offset survives.
                case DbType.Date:
                    systemtype = typeof(DateTime);
                    break;

                case DbType.DateTime:
                    systemtype = typeof(DateTime);
                    break;

                case DbType.Decimal:
                    systemtype = typeof(decimal);
                    break;

                case DbType.Double:
                    systemtype = typeof(double);
                    break;

                case DbType.Guid:
                    systemtype = typeof(Guid);
                    break;

                // Int16 is widened to Int32, which holds every Int16 value.
                case DbType.Int16:
                    systemtype = typeof(Int32);
                    break;

                case DbType.Int32:
                    systemtype = typeof(Int32);
                    break;

                case DbType.Int64:
                    systemtype = typeof(Int64);
                    break;

                case DbType.Object:
                    systemtype = typeof(Object);
                    break;

                case DbType.SByte:
                    systemtype = typeof(SByte);
                    break;

                case DbType.Single:
                    systemtype = typeof(float);
                    break;

                case DbType.String:
                    systemtype = typeof(string);
                    break;

                case DbType.Time:
                    systemtype = typeof(DateTime);
                    break;

                case DbType.UInt16:
                    systemtype = typeof(Int32);
                    break;

                case DbType.UInt32:
                    systemtype = typeof(Int32);
                    break;

                case DbType.UInt64:
                    systemtype = typeof(Int32);
                    break;

                case DbType.VarNumeric:
                    systemtype = typeof(decimal);
                    break;

                case DbType.AnsiStringFixedLength:
                    systemtype = typeof(string);
                    break;

                case DbType.StringFixedLength:
                    systemtype = typeof(string);
                    break;

                case DbType.Xml:
                    systemtype = typeof(string);
                    break;

                case DbType.DateTime2:
                    systemtype = typeof(DateTime);
                    break;

                case DbType.DateTimeOffset:
                    systemtype = typeof(DateTimeOffset);
                    break;
            }
            return systemtype;
        }

        public static object ConvertNullToDBNull(object item)
        {
            if (item == null) {
                return DBNull.Value;
            }
            // Besides null, any value whose text is empty or exactly <unknown> becomes DBNull;
            // e.g. an empty string gives DBNull, while 0 is kept.
            if (item.ToString() == "<unknown>" || string.IsNullOrEmpty(item.ToString())) {
                return DBNull.Value;
            }
            return item;
        }

        public static object ConvertDBNullToNull(object item)
        {
            // DBNull.Value is a single shared instance, so a reference comparison finds it; every
            // other value, including null, is returned as it is.
            return item == DBNull.Value ? null : item;
        }
    }

    /// <summary>
    /// Each converter returns a fallback instead of throwing: an empty string, -1 for numbers,
    /// false, or the default DateTime, so a stored -1 and a failed conversion look the same.
    /// </summary>
    internal static class SafeConverter
    {
        public static string ConvertObjectToString(object o)
        {
            string returnValue;
            if (o != null) {
                try {
                    // ToString runs inside the try, so an override that throws still yields an
                    // empty string.
                    returnValue = o.ToString();
                }
                catch (Exception) {
                    returnValue = "";
                }
            }
            else {
                return "";
            }
            return returnValue;
        }

        public static int ConvertObjectToInt(object o)
        {
            int returnValue;
            if (o != null) {
                try {
                    // Convert.ToInt32 rounds fractions to even, so 2.5 gives 2 and 3.5 gives 4;
                    // DBNull, non-numeric text and values beyond the Int32 range give -1.
                    returnValue = Convert.ToInt32(o);
                }
                catch (Exception) {
                    returnValue = -1;
                }
            }
            else {
                return -1;
            }
            return returnValue;
        }

        /// <summary>
        /// Convert.ToInt64 also takes other numbers and parses strings; DBNull and overflow give -1.
        /// </summary>
        public static long ConvertObjectToInt64(object o)
        {
            long returnValue;
            if (o != null) {
                try {
                    returnValue = Convert.ToInt64(o);
                }
                catch (Exception) {
                    returnValue = -1;
                }
            }
            else {
                return -1;
            }
            return returnValue;
        }

        public static double ConvertObjectToDouble(object o)
        {
            double returnValue;
            if (o != null) {
                try {
                    returnValue = Convert.ToDouble(o);
                }
                catch (Exception) {
                    returnValue = -1;
                }
            }
            else {
                return -1;
            }
            return returnValue;
        }

        public static bool ConvertObjectToBool(object o)
        {
            bool returnValue;
            if (o != null) {
                try {
                    // This is a direct unboxing cast, so only a boxed bool works; an int 1, the
                    // text true or DBNull all give false.
                    returnValue = (bool)o;
                }
                catch (Exception) {
                    returnValue = false;
                }
            }
            else {
                return false;
            }
            return returnValue;
        }

        public static DateTime ConvertObjectToDateTime(object o)
        {
            var returnValue = new DateTime();
            if (o != null) {
                try {
                    // This is also an unboxing cast, so only a boxed DateTime is returned; null,
                    // DBNull or date text give DateTime.MinValue, the value of new DateTime().
                    returnValue = (DateTime)o;
                }
                catch {
                }
            }
            return returnValue;
        }
    }
}
