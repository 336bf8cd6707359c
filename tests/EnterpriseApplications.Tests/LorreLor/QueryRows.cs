using System.Collections.Generic;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// One view row from column, value pairs.
    /// </summary>
    internal static class QueryRows
    {
        public static Dictionary<string, object> Of(params object[] pairs)
        {
            var row = new Dictionary<string, object>();
            for (int i = 0; i < pairs.Length; i += 2)
                row[(string)pairs[i]] = pairs[i + 1];
            return row;
        }
    }
}
