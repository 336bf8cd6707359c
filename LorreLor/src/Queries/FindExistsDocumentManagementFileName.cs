/*
 * Reports whether any row in vw_documentx has the given disk file name, returning true when one or
 * more rows match.
 */
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindExistsDocumentManagementFileName : QueryBase<bool>
    {
        public string Filename { get; set; }

        public override bool Execute()
        {
            // A null Filename is treated as an empty name, and quotes are doubled so the value
            // stays inside the SQL literal.
            string filter = string.Format(@"diskfilename='{0}'", (Filename ?? string.Empty).Replace("'", "''"));
            if (Datasource.read(this, @"vw_documentx", string.Empty, filter).Rows.Count > 0)
            {
                return true;
            }

            return false;
        }
    }
}
