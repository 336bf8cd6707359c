/*
 * Lists the virtual document folders directly under one parent, or the top-level folders when no
 * parent is given, optionally narrowed to one exact folder name.
 */
using System.Collections.ObjectModel;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllVirtualFoldersQuery : QueryBase<Collection<VirtualFolder>>
    {
        public int? ParentFolderId { get; set; }
        public string FolderName { get; set; }

        public override Collection<VirtualFolder> Execute()
        {
            string filter = string.Empty;

            if (ParentFolderId.HasValue)
            {
                filter = string.Format(@"ParentDirectoryId = {0}", ParentFolderId);
            }
            else
            {
                // A null parent uses "is null", because an "= null" comparison would match no rows
                // in SQL, so this returns the root folders.
                filter = "ParentDirectoryId is null";
            }

            if (!string.IsNullOrWhiteSpace(FolderName))
            {
                // Quotes in the name are doubled so the value stays inside the literal. For
                // example parent 7 and name O'Brien give a filter on ParentDirectoryId = 7 and
                // VirtualDirectoryName='O''Brien'.
                filter = filter.AddWithSeperator(string.Format("VirtualDirectoryName='{0}'", FolderName.Replace("'", "''")), " and ");
            }

            System.Data.DataTable datatable = Datasource.read(this, @"vw_virtual_document_directories", @"VirtualDirectoryName", filter);
            Collection<VirtualFolder> result = new Collection<VirtualFolder>();

            foreach (System.Data.DataRow row in datatable.Rows)
            {
                // ParentId stays nullable, so top-level folders keep a null parent instead of 0.
                result.Add(new VirtualFolder()
                {
                    Id = ConvertHelper.ConvertToInteger(row["VirtualDirectoryId"], 0),
                    ParentId = ConvertHelper.ConvertToNullableInteger(row["ParentDirectoryId"]),
                    Name = ConvertHelper.ConvertToString(row["VirtualDirectoryName"])
                });
            }

            return result;
        }
    }
}
