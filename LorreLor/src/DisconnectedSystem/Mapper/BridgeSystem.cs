/*
 * Brings locally stored, unsynchronized data into DataTables that the caller passes in, so the
 * tables show local changes next to the loaded data. Reports, observations and documents are
 * mapped to rows through ReportMapper. A newly created item is appended directly. Any other item
 * is looked up by primary key with Rows.Find and either overwrites the matching row's values or is
 * appended when no row matches. Because Rows.Find needs a primary key, those tables must have one
 * set before the merge methods are called. Inspectors and crew members are always appended without
 * a lookup.
 */
using System.Data;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Queries;
using LorreLor.DisconnectedSystem.VirtualStorage;
using LorreLor.Helpers;
using LorreLor.Mappers;
using System;

namespace LorreLor.DisconnectedSystem.Mapper
{
    public class BridgeSystem
    {
        private readonly IVirtualStorageService _virtualStorageService;
        private readonly DisconnectedDirectoryHelper _directoryHelper;

        public BridgeSystem(IVirtualStorageService virtualStorageService, DisconnectedDirectoryHelper directoryHelper)
        {
            _virtualStorageService = virtualStorageService;
            _directoryHelper = directoryHelper;
        }

        /// <summary>
        /// The table must have CREW_ID, FIRST_NAME, SURNAME and Name columns, or the indexer
        /// throws. Active and changedate are optional and are written only when the column exists.
        /// </summary>
        private DataRow CreateCrewRow(CrewMemberStorage crewMember, DataTable dataTable)
        {
            DataRow row = dataTable.NewRow();

            row["CREW_ID"] = crewMember.CrewMemberId;
            row["FIRST_NAME"] = crewMember.FirstName;
            row["SURNAME"] = crewMember.LastName;
            row["Name"] = StringHelper.AddWithSeperator(crewMember.LastName, crewMember.FirstName, ", ");
            if (row.Table.Columns.IndexOf("Active") != -1)
            {
                row["Active"] = true;
            }            

            if (row.Table.Columns.IndexOf("changedate") != -1)
            {
                // Stamps the row with the current local time in ticks, so rows get a new value on
                // every merge.
                row["changedate"] = DateTime.Now.Ticks;
            }

            return row;
        }

        /// <summary>
        /// Needs Inspector_ID, the two name columns, Name and report_type_id to exist in the table.
        /// Only changedate is optional.
        /// </summary>
        private DataRow CreateInspectorRow(InspectorStorage inspector, DataTable dataTable)
        {
            DataRow row = dataTable.NewRow();

            row["Inspector_ID"] = inspector.InspectorId;
            row["Inspector FIRST NAME"] = inspector.FirstName;
            row["INSPECTOR SURNAME"] = inspector.LastName;
            row["Name"] = StringHelper.AddWithSeperator(inspector.LastName, inspector.FirstName, ", ");
            row["report_type_id"] = inspector.RelatedReportTypeId;

            if (row.Table.Columns.IndexOf("changedate") != -1)
            {
                row["changedate"] = DateTime.Now.Ticks;
            }

            return row;
        }


        public void MergeObservations(ref DataTable dataTable, int reportId)
        {
            var readObservationsQuery = new DisconnectedObservationQuery(_directoryHelper);
            readObservationsQuery.ReportId = reportId;
            foreach (var observationStorage in readObservationsQuery.Execute())
            {
                DataRow observationRow = ReportMapper.MapToObservationRow(observationStorage, dataTable);
                // A new observation cannot already be in the table, so it is appended without a
                // lookup.
                if (observationStorage.NewlyCreatedObservation)
                {
                    dataTable.Rows.Add(observationRow);
                    continue;
                }

                // Looks up by the table's primary key, which must be the observation id for the
                // match to be correct.
                DataRow search = dataTable.Rows.Find(observationStorage.ObservationId);
                if (search == null)
                {
                    dataTable.Rows.Add(observationRow);
                }
                else
                {
                    // Copies every column value into the existing row in place, keeping its
                    // position and identity instead of adding a second row.
                    search.ItemArray = observationRow.ItemArray;
                }
            }
        }

        public void MergeObservations(ref DataTable dataTable)
        {
            // This overload passes true while MergeWithLocalReports passes false, and it merges
            // observations for each report returned.
            var unsynchronizedReports = _virtualStorageService.GetAllUnsynchronizedReports(true);
            foreach (var reportStorage in unsynchronizedReports)
            {
                MergeObservations(ref dataTable, reportStorage.ReportId);

            }
        }

        public void MergeInspectors(ref DataTable dataTable)
        {
            // Appends every inspector without checking for an existing row, unlike the report and
            // document merges.
            var inspectors = _virtualStorageService.GetAllLocallyStoredInspectors();
            foreach (var inspector in inspectors)
            {
                DataRow inspectorRow = CreateInspectorRow(inspector, dataTable);
                dataTable.Rows.Add(inspectorRow);
            }
        }

        public void MergeCrewMembers(ref DataTable dataTable)
        {
            // Appends every crew member without checking for an existing row.
            var crewMembers = _virtualStorageService.GetAllLocallyStoredCrewMembers();
            foreach (var crewMember in crewMembers)
            {
                DataRow crewRow = CreateCrewRow(crewMember, dataTable);
                dataTable.Rows.Add(crewRow);
            }
        }

        public void MergeWithLocalReports(ref DataTable dataTable)
        {
            var unsynchronizedReports= _virtualStorageService.GetAllUnsynchronizedReports(false);
            foreach (var reportStorage in unsynchronizedReports)
            {
                DataRow reportRow = ReportMapper.MapToReportRow(reportStorage, dataTable);

                // A reminder entry never replaces or adds a row. It only updates the three
                // counters on the existing report row and sets ReviewNeeded to true. If that row
                // is not in the table, nothing happens, and the reportRow built above is dropped.
                if (reportStorage.IsOnlyAReminderOfAModifiedObservation)
                {
                    var findTheParentRow = dataTable.Rows.Find(reportStorage.ReportId);
                    if (findTheParentRow != null)
                    {
                        RowWriterHelper helper = new RowWriterHelper(findTheParentRow);
                        helper.Write("deficiencies", reportStorage.DeficiencyCounter);
                        helper.Write("observations", reportStorage.ObservationCounter);
                        helper.Write("non_closed_fup", reportStorage.OpenObservationCounter);
                        helper.Write("ReviewNeeded", true);
                    }
                    continue;
                }
                if (reportStorage.NewlyCreatedInspection)
                {
                    dataTable.Rows.Add(reportRow);
                    continue;
                }

                // For a report that already exists, the locally stored version replaces the loaded
                // values. If the report is missing from the table, it is added.
                DataRow search = dataTable.Rows.Find(reportStorage.ReportId);
                if (search == null)
                {
                    dataTable.Rows.Add(reportRow);
                }
                else
                {
                    search.ItemArray = reportRow.ItemArray;
                }
            }
        }

        public void MergeDocuments(ref DataTable dataTable)
        {
            var unsynchronizedDocuments = _virtualStorageService.GetAllUnsynchronizedDocuments();
            foreach (var document in unsynchronizedDocuments)
            {
                DataRow documentRow = ReportMapper.MapToDocumentManagementRow(document, dataTable);
                // New documents are appended directly. Other documents are matched on Internalid
                // against the primary key and then either overwritten in place or appended.
                if (document.NewlyCreatedDocument)
                {
                    dataTable.Rows.Add(documentRow);
                    continue;
                }

                var search = dataTable.Rows.Find(document.Internalid);
                if (search != null)
                {
                    search.ItemArray = documentRow.ItemArray;
                }
                else
                {
                    dataTable.Rows.Add(documentRow);
                }
            }
        }
    }
}
