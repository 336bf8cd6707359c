// Stand-in for the maker's data-access library (assembly Dralerix3d.Library): the multi-value
// column format, a list of integers stored as one string enclosed in separators (";1;2;").
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace DraleRix_3DLocalSql.Core.ColumnDefinitions
{
    public static class MultiValueHelpers
    {
        /// <summary>
        /// Writes the values enclosed in separators; an empty or missing collection gives emptyValue.
        /// </summary>
        public static string ConvertFromIntegerCollectionToString(this Collection<int> values, char separator, string emptyValue = null)
        {
            if (values == null || values.Count == 0)
                return emptyValue;
            var text = separator.ToString();
            foreach (var value in values)
                text += value.ToString(CultureInfo.InvariantCulture) + separator;
            return text;
        }

        /// <summary>
        /// Reads back what ConvertFromIntegerCollectionToString wrote; null or DBNull give an empty collection.
        /// </summary>
        public static Collection<int> ConvertFromStringToIntegerCollection(object value, char separator)
        {
            var result = new Collection<int>();
            if (value == null || value == DBNull.Value)
                return result;
            foreach (var part in value.ToString().Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries))
                result.Add(int.Parse(part, CultureInfo.InvariantCulture));
            return result;
        }
    }
}
