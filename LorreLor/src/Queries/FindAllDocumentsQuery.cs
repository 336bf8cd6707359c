/*
 * Reads document rows from vw_documentx, either all at once through Execute or one page at a time
 * through PaginatedExecute. Both map each row with ReportMapper.MapRowToDocumentManagementObject.
 * Both add a SuccessorId condition to CustomFilter, and PaginatedExecute first adds a search-word
 * group and a virtual-folder condition. The conditions are written back into the CustomFilter
 * property itself, so each call extends whatever value the previous call left there.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using LorreLor.AutocompleteSystem;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.Helpers;
using LorreLor.Mappers;
using LorreLor.QueryFilters;

namespace LorreLor.Queries
{
    public class FindAllDocumentsQuery : QueryBase<Collection<DocumentManagementObject>>
    {
        public string CustomFilter
        {
            get; set;
        }

        public int StartIndex
        {
            get; set;
        }

        public int Limit
        {
            get; set;
        }

        public int? SuccessorId
        {
            get; set;
        }

        public string SearchWords
        {
            get; set;
        }

        public int? VirtualFolderId
        {
            get; set;
        }

        public override Collection<DocumentManagementObject> Execute()
        {
            // With a SuccessorId, rows having that successor are selected. Without one, only rows
            // with no successor are selected.
            if (SuccessorId.HasValue)
            {
                CustomFilter = StringHelper.AddWithSeperator(CustomFilter, string.Format("SuccessorId={0}", SuccessorId), " and ");
            }
            else
            {
                CustomFilter = StringHelper.AddWithSeperator(CustomFilter, "SuccessorId is null", " and ");
            }

            var result = Datasource.read(this, "vw_documentx", "", CustomFilter);
            var col = new Collection<DocumentManagementObject>();

            // A null result and an empty result both yield an empty collection.
            if (result == null)
            {
                return col;
            }

            if (result.Rows.Count == 0)
            {
                return col;
            }

            foreach (DataRow reader in result.Rows)
            {
                DocumentManagementObject dirItem = ReportMapper.MapRowToDocumentManagementObject(reader);
                col.Add(dirItem);
            }

            return col;
        }

        public PaginatedResult<Collection<DocumentManagementObject>> PaginatedExecute(PagingInformation pageing)
        {
            var extraFilter = string.Empty;

            if (!string.IsNullOrWhiteSpace(SearchWords))
            {
                // Quotes are doubled and each word list is wrapped in % wildcards. A row matches
                // if the text appears anywhere in any of the seven columns.
                var searchWords = SearchWords.Replace("'", "''");
                extraFilter = StringHelper.AddWithSeperator(extraFilter, string.Format("[title] like '%{0}%'", searchWords), " or ");
                extraFilter = StringHelper.AddWithSeperator(extraFilter, string.Format("[comment] like '%{0}%'", searchWords), " or ");
                extraFilter = StringHelper.AddWithSeperator(extraFilter, string.Format("[category] like '%{0}%'", searchWords), " or ");
                extraFilter = StringHelper.AddWithSeperator(extraFilter, string.Format("[author] like '%{0}%'", searchWords), " or ");
                extraFilter = StringHelper.AddWithSeperator(extraFilter, string.Format("[keywords] like '%{0}%'", searchWords), " or ");
                extraFilter = StringHelper.AddWithSeperator(extraFilter, string.Format("[towhom] like '%{0}%'", searchWords), " or ");
                extraFilter = StringHelper.AddWithSeperator(extraFilter, string.Format("[fulltext] like '%{0}%'", searchWords), " or ");
                // The OR group is parenthesized. Otherwise, when it is joined with " and "
                // conditions, SQL precedence would bind the last OR term to the and-condition
                // alone.
                extraFilter = string.Format("({0})", extraFilter);
            }

            if (VirtualFolderId.HasValue)
            {
                extraFilter = StringHelper.AddWithSeperator(extraFilter, string.Format("virtualdirectoryid={0}", VirtualFolderId), " and ");
            }

            CustomFilter = StringHelper.AddWithSeperator(CustomFilter, extraFilter, " and ");

            if (SuccessorId.HasValue)
            {
                CustomFilter = StringHelper.AddWithSeperator(CustomFilter, string.Format("SuccessorId={0}", SuccessorId), " and ");
            }
            else
            {
                CustomFilter = StringHelper.AddWithSeperator(CustomFilter, "SuccessorId is null", " and ");
            }

            // Asks the data source for one page, using the caller's current index and page size
            // together with the combined filter.
            var result = Datasource.paginate(pageing.CurrentIndex, pageing.PageSize, "vw_documentx", null, CustomFilter);

            var pr = new PaginatedResult<Collection<DocumentManagementObject>>();
            // MorePagesAvailable is never set to true here. Callers can compare TotalItemCount
            // with the index and page size instead.
            pr.MorePagesAvailable = false;
            pr.PageSize = pageing.PageSize;
            pr.CurrentIndex = pageing.CurrentIndex;

            if (result == null)
            {
                return pr;
            }

            if (result.Rows.Count == 0)
            {
                return pr;
            }

            // Set only when rows came back; empty results keep the default. This requires the data
            // source to store a boxed int under TotalItemCount, otherwise the unboxing cast
            // throws.
            pr.TotalItemCount = (int)result.ExtendedProperties["TotalItemCount"];

            foreach (DataRow reader in result.Rows)
            {
                DocumentManagementObject dirItem = ReportMapper.MapRowToDocumentManagementObject(reader);
                pr.ResultSet.Add(dirItem);
            }

            return pr;
        }
    }
}
