/*
 * Treats two DataColumns as equal when their names match exactly, case included, and their
 * DataTypes are the same; other column settings are ignored. The constructor is private, so only
 * the shared Instance is used.
 */
#region

using System.Collections.Generic;
using System.Data;

#endregion

namespace LorreLor.Cache.DatatableExtensions
{
    public class DataColumnEqualityComparer : IEqualityComparer<DataColumn>
    {
        public static DataColumnEqualityComparer Instance = new DataColumnEqualityComparer();

        private DataColumnEqualityComparer()
        {
        }

        public bool Equals(DataColumn x, DataColumn y)
        {
            if (x.ColumnName != y.ColumnName)
                return false;
            if (x.DataType != y.DataType)
                return false;
            return true;
        }

        /// <summary>
        /// Combines the same two fields with the 17/31 scheme, so equal columns always hash alike,
        /// which Except relies on.
        /// </summary>
        public int GetHashCode(DataColumn obj)
        {
            int hash = 17;
            hash = hash*31 + obj.ColumnName.GetHashCode();
            hash = hash*31 + obj.DataType.GetHashCode();
            return hash;
        }
    }
}
