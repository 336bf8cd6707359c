using System.Collections.Generic;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// One row of a server view from alternating column names and values.
    /// </summary>
    public static class ViewRows
    {
        public static Dictionary<string, object> Row(params object[] columnsAndValues)
        {
            var row = new Dictionary<string, object>();
            for (int i = 0; i < columnsAndValues.Length; i += 2)
                row[(string)columnsAndValues[i]] = columnsAndValues[i + 1];
            return row;
        }
    }
}
