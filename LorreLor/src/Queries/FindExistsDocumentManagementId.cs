/*
 * Reports whether any row in vw_documentx has the given internal id, returning true when one or
 * more rows match.
 */
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindExistsDocumentManagementId : QueryBase<bool>
    {
        public int Id { get; set; }

        public override bool Execute()
        {
            // The id is written as a quoted literal, e.g. internalid='12'.
            string filter = string.Format(@"internalid='{0}'", Id);
            if (Datasource.read(this, @"vw_documentx", string.Empty, filter).Rows.Count > 0)
            {
                return true;
            }

            return false;
        }
    }
}
