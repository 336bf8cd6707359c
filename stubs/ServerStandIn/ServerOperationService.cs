// Stand-in for the server's operations behind IServerOperationService, handed to
// DisconnectedSystemFacade.Init by the main application: saves reports, findings, crew members,
// inspectors and documents into the server database that the cache reads, with the ids and
// response codes the synchronization engine expects, and keeps uploaded files in a folder.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization;
using LorreLor.Helpers;
using LorreLor.Mappers;
using LorreLor.Queries;

namespace ServerStandIn
{
    public class ServerOperationService : IServerOperationService
    {
        // Written by the report mapper with the values of a new row; the client does not send them.
        private static readonly string[] NewReportColumns = { "ShowAllObservations", "changedate", "deletedate", "IsSpezial", "HasArchive", "IsArchived" };

        private readonly ServerDatabase _database;
        private readonly string _fileFolder;
        private readonly string _localCacheFolder;

        /// <summary>
        /// Uploaded files go to fileFolder; localCacheFolder is the client's cache of document files.
        /// </summary>
        public ServerOperationService(ServerDatabase database, string fileFolder, string localCacheFolder)
        {
            _database = database;
            _fileFolder = fileFolder;
            _localCacheFolder = localCacheFolder;
        }

        /// <summary>
        /// Inserts a newly created report under a new id, otherwise writes what the client sends onto
        /// the row of the report; refuses a second report of the same ship, type, date and port.
        /// </summary>
        public ReportServerResponse SaveReportToServer(ReportStorage report)
        {
            var table = ServerDatabase.Views.Tables["vw_reports"];
            var sent = Written(table);
            var row = ReportMapper.MapToReportRow(report, table);
            int serverId = report.NewlyCreatedInspection ? NextId("vw_reports", "report_id") : report.ReportId;
            var sameReports = _database.Execute("SELECT COUNT(*) FROM vw_reports WHERE lrn=@p0 AND Report_Type_ID=@p1 AND inspection_date=@p2 AND inspection_port=@p3 AND report_id<>@p4",
                row["lrn"], row["Report_Type_ID"], row["inspection_date"], row["inspection_port"], serverId);
            if (Convert.ToInt32(sameReports) > 0)
                return new ReportServerResponse { ServerReturnCode = ServerResponseCode.SameReportExists };

            row["report_id"] = serverId;
            Store(row, report.NewlyCreatedInspection, sent.Except(NewReportColumns));
            return new ReportServerResponse { ServerId = serverId, ServerReturnCode = ServerResponseCode.Success };
        }

        /// <summary>
        /// Inserts a newly created finding under a new id, written back into the finding, which is
        /// then no longer new, otherwise writes what the client sends onto its row; the finding's
        /// report must exist. The columns the view takes from the report come from its row.
        /// </summary>
        public virtual ServerResponseCode SaveObservationToServer(ObservationStorage observation)
        {
            if (Convert.ToInt32(_database.Execute("SELECT COUNT(*) FROM vw_reports WHERE report_id=@p0", observation.ReportId)) == 0)
                return ServerResponseCode.RelatedReportNotExisting;

            if (observation.NewlyCreatedObservation)
                observation.ObservationId = NextId("vw_all_observations", "observation_id");
            var table = ServerDatabase.Views.Tables["vw_all_observations"];
            var sent = Written(table);
            Store(ReportMapper.MapToObservationRow(observation, table), observation.NewlyCreatedObservation, sent);
            _database.Execute("UPDATE vw_all_observations SET (Report_Type_ID, lrn, Ship_Name, Inspection_Date, Inspection_port) = " +
                "(SELECT Report_Type_ID, lrn, ship_name, inspection_date, inspection_port FROM vw_reports WHERE report_id=@p0), QuestionNo=question_no WHERE observation_id=@p1",
                observation.ReportId, observation.ObservationId);
            observation.NewlyCreatedObservation = false;
            return ServerResponseCode.Success;
        }

        /// <summary>
        /// Returns the new crew id, -1 when the server could not store it.
        /// </summary>
        public int SaveCrewMemberToServer(CrewMemberStorage crewMember)
        {
            try
            {
                int crewId = NextId("vw_liste_crew", "CREW_ID");
                _database.Insert("vw_liste_crew", new Dictionary<string, object>
                {
                    { "CREW_ID", crewId }, { "FIRST_NAME", crewMember.FirstName }, { "SURNAME", crewMember.LastName },
                    { "Name", StringHelper.AddWithSeperator(crewMember.LastName, crewMember.FirstName, ", ") }, { "Active", true }
                });
                return crewId;
            }
            catch (SQLiteException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the new inspector id, -1 when the server could not store it.
        /// </summary>
        public int SaveInspectorToServer(InspectorStorage inspector)
        {
            try
            {
                int inspectorId = NextId("vw_liste_inspectors", "Inspector_ID");
                _database.Insert("vw_liste_inspectors", new Dictionary<string, object>
                {
                    { "Inspector_ID", inspectorId }, { "Inspector FIRST NAME", inspector.FirstName }, { "INSPECTOR SURNAME", inspector.LastName },
                    { "Name", StringHelper.AddWithSeperator(inspector.LastName, inspector.FirstName, ", ") },
                    { "report_type_id", inspector.RelatedReportTypeId },
                    { "report_type", new ReportTypeQuery { ReportTypeId = inspector.RelatedReportTypeId }.Execute().ReportTypeName }
                });
                return inspectorId;
            }
            catch (SQLiteException)
            {
                return -1;
            }
        }

        /// <summary>
        /// The cache reads the server database itself, so there is nothing to download.
        /// </summary>
        public bool DownloadAllUpdatesForOfflineTables()
        {
            return true;
        }

        public bool DownloadAffectedTableMap()
        {
            return true;
        }

        /// <summary>
        /// Copies the document's file into the server's folder; its name there is the cloud id.
        /// </summary>
        public string UploadFile(DocumentManagementObject currentDocument)
        {
            var cloudId = Guid.NewGuid().ToString("N") + Path.GetExtension(currentDocument.SourceFile);
            Directory.CreateDirectory(_fileFolder);
            File.Copy(currentDocument.SourceFile, Path.Combine(_fileFolder, cloudId));
            return cloudId;
        }

        /// <summary>
        /// Inserts a newly created document under a new id, otherwise replaces its row; the id is
        /// written back and the document is no longer new.
        /// </summary>
        public void UploadDocument(DocumentManagementObject currentDocument)
        {
            if (currentDocument.NewlyCreatedDocument)
                currentDocument.Internalid = NextId("vw_documentx", "internalid");
            var table = ServerDatabase.Views.Tables["vw_documentx"];
            table.Rows.Add(ReportMapper.MapToDocumentManagementRow(currentDocument, table));
            _database.Storage.UpdateTable(table);
            currentDocument.NewlyCreatedDocument = false;
        }

        public TableResult GetNewDocumentList()
        {
            return new TableResult { DataTable = _database.Storage.GetTable("vw_documentx") };
        }

        /// <summary>
        /// The cached copy, kept under the document's disk file name, takes the cloud id as its name.
        /// </summary>
        public void ChangeDocumentNameInLocalCacheToNewCloudIdName(DocumentManagementObject document)
        {
            var cached = Path.Combine(_localCacheFolder, document.Diskfilename ?? string.Empty);
            if (!string.IsNullOrEmpty(document.Diskfilename) && File.Exists(cached))
                File.Move(cached, Path.Combine(_localCacheFolder, document.CloudId));
            document.Diskfilename = document.CloudId;
        }

        /// <summary>
        /// The names of the columns written into the table's rows from now on.
        /// </summary>
        private static HashSet<string> Written(DataTable table)
        {
            var columns = new HashSet<string>();
            table.ColumnChanged += (sender, change) => columns.Add(change.Column.ColumnName);
            return columns;
        }

        /// <summary>
        /// Adds a new row whole; of an existing one only the columns the client sent are written.
        /// </summary>
        private void Store(DataRow row, bool isNew, IEnumerable<string> sentColumns)
        {
            if (isNew)
            {
                row.Table.Rows.Add(row);
                _database.Storage.UpdateTable(row.Table);
            }
            else
                _database.Update(row, sentColumns);
        }

        private int NextId(string view, string keyColumn)
        {
            return Convert.ToInt32(_database.Execute(string.Format("SELECT IFNULL(MAX([{0}]), 0) + 1 FROM {1}", keyColumn, view)));
        }
    }
}
