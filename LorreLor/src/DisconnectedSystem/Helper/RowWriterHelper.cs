using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace LorreLor.DisconnectedSystem.Helper
{
    /// <summary>
    /// Lets callers read and write a row by column name without failing when the table lacks that
    /// column.
    /// </summary>
    public class RowWriterHelper
    {
        private readonly DataRow _currentRow;

        public RowWriterHelper(DataRow currentRow)
        {
            _currentRow = currentRow;
        }

        /// <summary>
        /// Will check if column is existing, in case value is null it will switch to DBNull.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool Write(string column, object value)
        {
            // Returns false and leaves the row unchanged when the column is missing.
            if (_currentRow.Table.Columns.Contains(column))
            {
                if (value == null)
                {
                    // DataRow does not accept null, so a missing value is stored as DBNull.
                    value = DBNull.Value;
                }
                _currentRow[column] = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Will check if column is existing, in case it is missing it will return the default value which you can provide if wanted.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="defaultValue">The default value. default null</param>
        /// <returns></returns>
        public object Read(string column, object defaultValue = null)
        {
            // An existing column holding no value returns DBNull.Value, not defaultValue; the
            // default applies only to missing columns.
            if (_currentRow.Table.Columns.Contains(column))
            {
                return _currentRow[column];
            }
            return defaultValue;
        }
    }
}
