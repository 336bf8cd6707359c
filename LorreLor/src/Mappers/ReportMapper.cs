/*
 * Converts inspection data between storage objects (reports, observations, questions and
 * documents) and ADO.NET DataRows, in both directions. The row-building methods take a DataTable
 * only for its schema: they call NewRow and return the detached row, so the caller still has to
 * add it to the table's Rows. MapToReportRow also runs one lookup query per referenced id to fill
 * in display names before it writes anything. The reading methods pass column values through
 * ConvertHelper, with 0 as the fallback for integer ids. ReadFromRow and Columns.Contains checks
 * let some columns be absent, and ConvertToDb turns null or blank values into DBNull before they
 * are written.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.Queries;

namespace LorreLor.Mappers
{
    /// <summary>
    /// The report mapper.
    /// </summary>
    public class ReportMapper
    {
        /// <summary>
        /// Builds a detached document row, one named column per value taken from the document and
        /// its FileInfo. Every column name written here must exist in currentTable's schema.
        /// document.FileInfo is dereferenced many times and Thumbnail is handed to ImageToByte, so
        /// both must be non-null.
        /// </summary>
        public static DataRow MapToDocumentManagementRow(DocumentManagementObject document, DataTable currentTable)
        {
            var dataRow = currentTable.NewRow();
            // Every Write goes through this one RowWriterHelper, which wraps dataRow, so each call
            // sets a column of that row by name.
            var writeHelper = new RowWriterHelper(dataRow);
            writeHelper.Write("internalid", document.Internalid);
            writeHelper.Write("index", document.Index);
            writeHelper.Write("table", document.Table);
            writeHelper.Write("diskfilename", document.Diskfilename);
            writeHelper.Write("filetype", document.FileType);
            // The thumbnail is stored as PNG bytes (see ImageToByte);
            // MapRowToDocumentManagementObject turns the "thumbnail" column back into an image
            // through ConvertHelper.ConvertToImage.
            writeHelper.Write("Thumbnail", ImageToByte(document.Thumbnail));
            writeHelper.Write("title", document.FileInfo.Titel);
            writeHelper.Write("comment", document.FileInfo.Comments);
            writeHelper.Write("category", document.FileInfo.Category);
            writeHelper.Write("author", document.FileInfo.Author);
            writeHelper.Write("keywords", document.FileInfo.Keywords);
            writeHelper.Write("towhom", document.FileInfo.Towhom);
            writeHelper.Write("created", document.FileInfo.Created);
            writeHelper.Write("parent", document.Parent);
            // Childs is written as a string while Parent is a nullable integer, matching the
            // converters MapRowToDocumentManagementObject uses for the same two columns.
            writeHelper.Write("childs", document.Childs);
            writeHelper.Write("fulltext", document.FileInfo.FullText);
            writeHelper.Write("FileSize", document.FileSize);
            writeHelper.Write("TableInfo", document.TableInfo);
            writeHelper.Write("IndexInfo", document.IndexInfo);
            writeHelper.Write("CloudId", document.CloudId);
            writeHelper.Write("VirtualDirectoryId", document.FileInfo.VirtualDirectoryId);
            writeHelper.Write("DueDate", document.FileInfo.DueDate);
            writeHelper.Write("IssueDate", document.FileInfo.IssueDate);
            // The column name PeriodicalVerificationDate differs from the property name
            // NextVerificationDate; MapRowToDocumentManagementObject maps the same pair back.
            writeHelper.Write("PeriodicalVerificationDate", document.FileInfo.NextVerificationDate);
            writeHelper.Write("VesselName", document.FileInfo.VesselName);
            writeHelper.Write("ImoNumber", document.FileInfo.ImoNumber);
            writeHelper.Write("CrewName", document.FileInfo.CrewName);
            writeHelper.Write("CrewId", document.FileInfo.CrewId);
            writeHelper.Write("IsCertificateFile", document.FileInfo.IsCertificate);
            writeHelper.Write("DocumentType", document.FileInfo.DocumentType);
            writeHelper.Write("IsActive", document.FileInfo.IsActive);
            writeHelper.Write("ResponsibleName", document.FileInfo.ResponsibleName);
            writeHelper.Write("ResponsibleId", document.FileInfo.ResponsibleId);
            writeHelper.Write("SourceFile", document.SourceFile);
            writeHelper.Write("SuccessorId", document.SuccessorId);
            // These three columns get fixed values rather than document data: customer 0,
            // changedate 0 as a double, and deletedate null.
            writeHelper.Write("customer", 0);
            writeHelper.Write("changedate", 0d);
            writeHelper.Write("deletedate", null);

            return dataRow;
        }

        /// <summary>
        /// Encodes the image as PNG into an in-memory stream and returns its bytes, whatever format
        /// the image had before. img must be non-null because Save is called on it. ToArray copies
        /// the written bytes into a new array before the using block disposes the stream.
        /// </summary>
        public static byte[] ImageToByte(System.Drawing.Image img)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Convert Report Storage object to DataRow
        /// </summary>
        /// <param name="reportStorage">ReportStorage object</param>
        /// <param name="currentTable">Report Table</param>
        /// <returns>DataRow object</returns>
        public static DataRow MapToReportRow(ReportStorage reportStorage, DataTable currentTable)
        {
            // Before any column is written, display data is resolved with one query per reference:
            // ship by Imo, report type, template, oil major, the five crew roles in one CrewQuery,
            // status, PSC organisation, PSC authority and inspector. Each Execute result is
            // dereferenced below without a check, so every query must return an object, and so
            // must each crew role property. All nine queries run on every call.
            var ship = new ShipQuery
                {
                    Imo = reportStorage.Imo
                }.Execute();

            var reportType = new ReportTypeQuery
                {
                    ReportTypeId = reportStorage.ReportTypeId
                }.Execute();

            var template = new TemplateQuery
                {
                    TemplateId = reportStorage.TemplateId
                }.Execute();

            var oilMajor = new OilMajorQuery
                {
                    OilMajorId = reportStorage.OilMajorId
                }.Execute();

            var crew = new CrewQuery
                {
                    MasterId = reportStorage.MasterId,
                    FirstOfficerId = reportStorage.FirstOfficerId,
                    SecondOfficerId = reportStorage.SecondOfficerId,
                    ChiefEngineerId = reportStorage.ChiefEngineerId,
                    CompanyRepresentativeId = reportStorage.CompanyRepresentativeId   
                }.Execute();

            var status = new StatusQuery
                {
                    StatusId = reportStorage.StatusId
                }.Execute();

            var pscOrganisation = new PscOrganisationQuery
                {
                    PscOrganistationId = reportStorage.PscOrganisationId
                }.Execute();

            var pscAuthority = new PscAuthorityQuery
                {
                    PscAuthorityId = reportStorage.PscAuthorityId
                }.Execute();

            var inspector = new InspectorQuery
                {
                    InspectorId = reportStorage.InspectorId
                }.Execute();

            // NewRow gives a row with currentTable's schema that is not yet in its Rows; the
            // caller adds it.
            var dataRow = currentTable.NewRow();
            var rowWriterHelper = new RowWriterHelper(dataRow);

            // report_id keeps the raw integer, while inspection_id_str further down holds a
            // display form of the same id.
            rowWriterHelper.Write("report_id", reportStorage.ReportId);
            rowWriterHelper.Write("ship_name", ship.ShipName);
            // The lrn column holds the Imo value; MapRowToReportStorage reads it back into Imo
            // from "LRN".
            rowWriterHelper.Write("lrn", reportStorage.Imo);
            rowWriterHelper.Write("Report_Type_ID", reportStorage.ReportTypeId);
            rowWriterHelper.Write("Report_Type", reportType.ReportTypeName);
            // ConvertToDb writes a null or blank date as DBNull; a set date is written as itself.
            rowWriterHelper.Write("inspection_date", ConvertToDb(reportStorage.InspectionDate));
            rowWriterHelper.Write("next_inspection_date", ConvertToDb(reportStorage.NextInspectionDate));
            rowWriterHelper.Write("inspection_port", reportStorage.InspectionPort);
            // company and company_name both receive the oil major name looked up by OilMajorId.
            rowWriterHelper.Write("company", oilMajor.OilMajorName);
            rowWriterHelper.Write("company_name", oilMajor.OilMajorName);
            rowWriterHelper.Write("company_id", reportStorage.OilMajorId);
            rowWriterHelper.Write("status", status.StatusName);
            // status_id and inspection_status_id get the same StatusId; MapRowToReportStorage
            // reads the id back from inspection_status_id only.
            rowWriterHelper.Write("status_id", reportStorage.StatusId);
            rowWriterHelper.Write("inspection_status_id", reportStorage.StatusId);
            rowWriterHelper.Write("SHIP_TYPE", ship.ShipType);
            rowWriterHelper.Write("ship_mgr_insp_id", reportStorage.ShipManagerAtInspectionId);
            rowWriterHelper.Write("ship_manager", ship.ShipManagerName);
            rowWriterHelper.Write("template_id", reportStorage.TemplateId);
            rowWriterHelper.Write("template", template.TemplateName);
            rowWriterHelper.Write("inspector_id", reportStorage.InspectorId);
            rowWriterHelper.Write("inspector_name", inspector.InspectorName);
            rowWriterHelper.Write("Owner_Rep_ID", reportStorage.CompanyRepresentativeId);
            // Each crew name comes from the matching role on the CrewQuery result, and the id next
            // to it comes from reportStorage, so name and id columns are written in pairs per
            // role.
            rowWriterHelper.Write("owner_rep_name", crew.CompanyRepresentative.PersonName);
            rowWriterHelper.Write("master_id", reportStorage.MasterId);
            rowWriterHelper.Write("master_name", crew.Master.PersonName);
            rowWriterHelper.Write("1stofficer_id", reportStorage.FirstOfficerId);
            rowWriterHelper.Write("officer_1st_name", crew.FirstOfficer.PersonName);
            rowWriterHelper.Write("2ndofficer_id", reportStorage.SecondOfficerId);
            rowWriterHelper.Write("officer_2nd_name", crew.SecondOfficer.PersonName);
            rowWriterHelper.Write("chief_eng_id", reportStorage.ChiefEngineerId);
            rowWriterHelper.Write("chief_eng_name", crew.ChiefEngineer.PersonName);
            rowWriterHelper.Write("inspection_cost", reportStorage.InspectionCosts);
            rowWriterHelper.Write("comments", reportStorage.ReportComments);

            // The three counters are copied as stored; nothing here counts observations again.
            rowWriterHelper.Write("observations", reportStorage.ObservationCounter);
            rowWriterHelper.Write("deficiencies", reportStorage.DeficiencyCounter);
            rowWriterHelper.Write("non_closed_fup", reportStorage.OpenObservationCounter);

            rowWriterHelper.Write("psc_org_id", reportStorage.PscOrganisationId);
            rowWriterHelper.Write("psc_org_name", pscOrganisation.PscOrganisationName);
            rowWriterHelper.Write("psc_auth_id", reportStorage.PscAuthorityId);
            rowWriterHelper.Write("psc_auth_name", pscAuthority.PscAuthorityName);

            // The flexible fields and internal number are copied unchanged, and
            // MapRowToReportStorage reads them back from the same column names.
            rowWriterHelper.Write("field1", reportStorage.FlexibelField1);
            rowWriterHelper.Write("field2", reportStorage.FlexibelField2);
            rowWriterHelper.Write("field3", reportStorage.FlexibelField3);
            rowWriterHelper.Write("field4", reportStorage.FlexibelField4);
            rowWriterHelper.Write("internalnumb", reportStorage.InternalNumber);

            // A report flagged NewlyCreatedInspection shows the text "(unsynchronized)" instead of
            // its id; otherwise the id is written as text, e.g. ReportId 1234 gives "1234".
            rowWriterHelper.Write("inspection_id_str",reportStorage.NewlyCreatedInspection ? "(unsynchronized)": reportStorage.ReportId.ToString());
            // ShowAllObservations is a fixed false, and changedate and deletedate below are set to
            // DBNull, whatever reportStorage holds.
            rowWriterHelper.Write("ShowAllObservations", false);
            rowWriterHelper.Write("changedate", DBNull.Value);
            rowWriterHelper.Write("deletedate", DBNull.Value);

            // procedure_id holds RiskAssessmentProcedureId, which MapRowToReportStorage reads back
            // from the same column.
            rowWriterHelper.Write("procedure_id", reportStorage.RiskAssessmentProcedureId);
            // IsSpezial, HasArchive and isArchived are always written as false here, even though
            // MapRowToReportStorage reads IsArchived back into the storage object.
            rowWriterHelper.Write("IsSpezial", false);

            rowWriterHelper.Write("HasArchive", false);

            rowWriterHelper.Write("isArchived", false);

            // Review and approval values are copied directly from reportStorage, without passing
            // through ConvertToDb.
            rowWriterHelper.Write("ReviewNeeded", reportStorage.ReportNeedsReview);

            rowWriterHelper.Write("ApprovedBy", reportStorage.ApprovedBy);
            rowWriterHelper.Write("ApprovedById", reportStorage.ApprovedById);
            rowWriterHelper.Write("ApprovalDate", reportStorage.ApprovalDate);


            return dataRow;
        }

        /// <summary>
        /// Convert Observation Storage to DataRow
        /// </summary>
        /// <param name="observationStorage">Observation Storage</param>
        /// <returns>DataRow</returns>
        public static DataRow MapToObservationRow(ObservationStorage observationStorage, DataTable dataTable)
        {
            // Fills the detached row by direct column assignment rather than RowWriterHelper, so
            // every column named here must exist in dataTable or the DataRow indexer throws an
            // ArgumentException. Most values are written as stored; only reporting_visible, the
            // two dates and direct_causes_ids are transformed.
            var dataRow = dataTable.NewRow();
            dataRow["report_id"] = observationStorage.ReportId;
            dataRow["observation_id"] = observationStorage.ObservationId;
            dataRow["lrn"] = observationStorage.Imo;
            dataRow["question_no"] = observationStorage.QuestionNumber;
            dataRow["question_text"] = observationStorage.QuestionText;
            dataRow["template_id"] = observationStorage.TemplateId;
            dataRow["root_cause"] = observationStorage.RootCause;
            dataRow["immediate_action"] = observationStorage.ImmediateAction;
            dataRow["suggested_action"] = observationStorage.SuggestedAction;
            dataRow["preventive_action"] = observationStorage.PreventiveAction;
            dataRow["severity_id"] = observationStorage.SeverityId;
            dataRow["severity_description"] = observationStorage.SeverityName;
            dataRow["cause_id"] = observationStorage.RootCauseId;
            dataRow["cause_description"] = observationStorage.RootCauseName;
            dataRow["responsibility_id"] = observationStorage.ResponsibilityId;
            dataRow["responsibility"] = observationStorage.ResponsibilityName;
            dataRow["answer"] = observationStorage.Answer;
            dataRow["field2"] = observationStorage.Field2;
            dataRow["fup"] = observationStorage.FollowUpRequired;
            dataRow["gen_ref_id"] = observationStorage.GeneralReferenceId;
            dataRow["gen_ref_text"] = observationStorage.GeneralReferenceName;
            dataRow["inspector_comment"] = observationStorage.InspectorComment;
            dataRow["owner_comment"] = observationStorage.OwnerComment;
            // ReportingVisible uses -1 for no value: -1 is written as DBNull, and any other
            // integer such as 0 or 1 is written as is. The cast to object lets both branches of
            // the conditional share one type.
            dataRow["reporting_visible"] = observationStorage.ReportingVisible == -1 ? (object)DBNull.Value : observationStorage.ReportingVisible;
            // The close-out and target dates pass through ConvertToDb, so a null or blank date
            // becomes DBNull.
            dataRow["close_out_date"] = ConvertToDb(observationStorage.CloseOutDate);
            dataRow["targetdate"] = ConvertToDb(observationStorage.TargetDate);
            dataRow["responsible_id"] = observationStorage.ResponsibleId;
            dataRow["responsible"] = observationStorage.ResponsibleName;
            dataRow["closedoutby_id"] = observationStorage.ClosedOutById;
            dataRow["closedoutby"] = observationStorage.ClosedOutByName;
            // The integer collection is joined into one string with ';' as the separator.
            // MapToObservationStorage splits the column on the same ';', so the separator must
            // stay the same on both sides.
            dataRow["direct_causes_ids"] = DraleRix_3DLocalSql.Core.ColumnDefinitions.MultiValueHelpers.ConvertFromIntegerCollectionToString(observationStorage.DirectCausesIDs, ';', null);
            dataRow["ismcategory_id"] = observationStorage.IsmCategoryId;
            dataRow["IsmCategoryName"] = observationStorage.IsmCategoryName;

            return dataRow;
        }

        /// <summary>
        /// maps a question request response row to a QuestionStorage
        /// </summary>
        /// <param name="questionRow">DataRow</param>
        /// <returns>Question Storage</returns>
        public static QuestionStorage MapRowToQuestionStorage(DataRow questionRow)
        {
            // Reads one question row by column name, so each listed column must be present or the
            // indexer throws. Integer ids pass 0 as the fallback argument, text goes through
            // ConvertToNullableString, and ReportingVisible is read as a nullable boolean from
            // IsVisibleInReporting. The row's "Type" column becomes Answertype, "Note" becomes
            // GuidanceNotes and "Stat_Ref" becomes StatutoryReference.
            return new QuestionStorage
                {
                    QuestionId = ConvertHelper.ConvertToInteger(questionRow["question_id"], 0),
                    TemplateId = ConvertHelper.ConvertToInteger(questionRow["template_id"], 0),
                    QuestionNumber = ConvertHelper.ConvertToNullableString(questionRow["question_no"]),
                    QuestionText = ConvertHelper.ConvertToNullableString(questionRow["question_text"]),
                    ReportingVisible = ConvertHelper.ConvertToNullableBoolean(questionRow["IsVisibleInReporting"]),
                    GeneralReferenceId = ConvertHelper.ConvertToInteger(questionRow["Gen_Ref_ID"], 0),
                    Answertype = ConvertHelper.ConvertToNullableString(questionRow["Type"]),
                    GuidanceNotes = ConvertHelper.ConvertToNullableString(questionRow["Note"]),
                    StatutoryReference = ConvertHelper.ConvertToNullableString(questionRow["Stat_Ref"])
                };
        }

        /// <summary>
        /// maps a observation request response row to a ObservationStorage
        /// </summary>
        /// <param name="sourceRow">DataRow</param>
        /// <returns>ObservationStorage</returns>
        public static ObservationStorage MapToObservationStorage(DataRow sourceRow)
        {
            // Every indexer lookup in this initializer needs its column; the later direct-cause
            // and ISM fields go through ReadFromRow and tolerate missing columns. The severity,
            // cause, responsibility and general reference names use ConvertToString, while other
            // text uses ConvertToNullableString. Field2 uses plain ToString, so a DBNull value
            // becomes an empty string.
            var destinationObservation = new ObservationStorage
                {
                    ReportId = ConvertHelper.ConvertToInteger(sourceRow["report_id"], 0),
                    ReportTypeId = ConvertHelper.ConvertToInteger(sourceRow["report_type_id"], 0),
                    ObservationId = ConvertHelper.ConvertToInteger(sourceRow["observation_id"], 0),
                    QuestionNumber = ConvertHelper.ConvertToNullableString(sourceRow["question_no"]),
                    QuestionText = ConvertHelper.ConvertToNullableString(sourceRow["question_text"]),
                    TemplateId = ConvertHelper.ConvertToInteger(sourceRow["template_id"], 0),
                    RootCause = ConvertHelper.ConvertToNullableString(sourceRow["root_cause"]),
                    ImmediateAction = ConvertHelper.ConvertToNullableString(sourceRow["immediate_action"]),
                    SuggestedAction = ConvertHelper.ConvertToNullableString(sourceRow["suggested_action"]),
                    PreventiveAction = ConvertHelper.ConvertToNullableString(sourceRow["preventive_action"]),
                    SeverityId = ConvertHelper.ConvertToInteger(sourceRow["severity_id"], 0),
                    SeverityName = ConvertHelper.ConvertToString(sourceRow["Severity_Description"]),
                    RootCauseId = ConvertHelper.ConvertToInteger(sourceRow["cause_id"], 0),
                    RootCauseName = ConvertHelper.ConvertToString(sourceRow["Cause_Description"]),
                    ResponsibilityId = ConvertHelper.ConvertToInteger(sourceRow["responsibility_id"], 0),
                    ResponsibilityName = ConvertHelper.ConvertToString(sourceRow["responsibility"]),
                    GeneralReferenceId = ConvertHelper.ConvertToInteger(sourceRow["gen_ref_id"], 0),
                    GeneralReferenceName = ConvertHelper.ConvertToString(sourceRow["Gen_Ref_Text"]),
                    Answer = ConvertHelper.ConvertToNullableString(sourceRow["answer"]),
                    Field2 = sourceRow["field2"].ToString(),
                    FollowUpRequired = ConvertHelper.ConvertToBoolean(sourceRow["fup"], false),
                    InspectorComment = ConvertHelper.ConvertToNullableString(sourceRow["inspector_comment"]),
                    OwnerComment = ConvertHelper.ConvertToNullableString(sourceRow["owner_comment"]),
                    ReportingVisible = ConvertHelper.ConvertNullableBooleanToInteger(sourceRow["reporting_visible"]),
                    CloseOutDate = ConvertHelper.ConvertToDate(sourceRow["close_out_date"]),
                    ChangeDate = ConvertHelper.ConvertToDouble(sourceRow["changedate"], 0d)
                };

                // The target date and responsible person are read only when the row's fup flag
                // converts to true; otherwise these properties keep the values a new
                // ObservationStorage starts with. The flag is converted again with the same false
                // fallback, so this test matches FollowUpRequired.
                if (ConvertHelper.ConvertToBoolean(sourceRow["fup"], false))
                {
                    destinationObservation.TargetDate = ConvertHelper.ConvertToDate(sourceRow["targetdate"]);
                    destinationObservation.ResponsibleId = ConvertHelper.ConvertToInteger(sourceRow["responsible_id"], 0);
                    destinationObservation.ResponsibleName = ConvertHelper.ConvertToNullableString(sourceRow["responsible"]);
                }

                // The closer's id is read only when a close-out date was parsed. The closer's name
                // on the next line is read in every case, so a row without a close-out date can
                // still carry a name.
                if(destinationObservation.CloseOutDate.HasValue)
                {
                    destinationObservation.ClosedOutById = ConvertHelper.ConvertToInteger(sourceRow["closedoutby_id"], 0);
                }
                destinationObservation.ClosedOutByName = ConvertHelper.ConvertToNullableString(sourceRow["closedoutby"]);

                // ReadFromRow returns null for a missing column, so rows without these four
                // columns still map. The ids string is split on ';' to match the way
                // MapToObservationRow joins it.
                destinationObservation.DirectCausesIDs = DraleRix_3DLocalSql.Core.ColumnDefinitions.MultiValueHelpers.ConvertFromStringToIntegerCollection(ReadFromRow(sourceRow, "direct_causes_ids"), ';');
                destinationObservation.DirectCausesText = ConvertHelper.ConvertToString(ReadFromRow(sourceRow, "direct_causes_text"));
                destinationObservation.IsmCategoryId= ConvertHelper.ConvertToInteger(ReadFromRow(sourceRow, "ismcategory_id"),  0);
                destinationObservation.IsmCategoryName = ConvertHelper.ConvertToString(ReadFromRow(sourceRow, "IsmCategoryName"));
            

            return destinationObservation;
        }

        /// <summary>
        /// Returns the named column's value, or null when the row is null or its table has no such
        /// column. Callers hand that null on to the converters, so an optional column that is
        /// absent does not throw as the plain indexer would.
        /// </summary>
        private static object ReadFromRow(DataRow sourceRow, string columnName)
        {
            if (sourceRow == null)
            {
                return null;
            }

            if (sourceRow.Table.Columns.Contains(columnName))
            {
                return sourceRow[columnName];
            }

            return null;
        }

        /// <summary>
        /// Prepares a value for writing to a row: null gives DBNull, a value whose ToString is
        /// empty or whitespace gives DBNull, and anything else is returned unchanged. For example
        /// "" and "   " become DBNull, while a DateTime or the integer 0 is kept because its text
        /// is not blank. A nullable DateTime with no value is boxed to null and so also becomes
        /// DBNull.
        /// </summary>
        private static object ConvertToDb(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }

            if (!string.IsNullOrWhiteSpace(value.ToString()))
            {
                return value;
            }
            return DBNull.Value;
        }


        /// <summary>
        /// maps a report request response row to a ReportStorage
        /// </summary>
        /// <param name="currentRow">Current DataRow</param>
        /// <returns>ReportStorage</returns>
        public static ReportStorage MapRowToReportStorage(DataRow currentRow)
        {
            // Required columns are read with the plain indexer, so a missing one throws. Integers
            // pass 0 as the fallback and text goes through ConvertToNullableString. The
            // modification and approval columns further down are optional and are checked with
            // Columns.Contains first.
            var reportStorage = new ReportStorage();
            reportStorage.ReportId = ConvertHelper.ConvertToInteger(currentRow["report_id"], 0);
            // The IMO number comes from the LRN column, which MapToReportRow fills from Imo.
            reportStorage.Imo = ConvertHelper.ConvertToNullableString(currentRow["LRN"]);
            reportStorage.ReportTypeName = ConvertHelper.ConvertToNullableString(currentRow["report_type"]);
            reportStorage.IsArchived = ConvertHelper.ConvertToBoolean(currentRow["IsArchived"], false);
            reportStorage.ReportNeedsReview = ConvertHelper.ConvertToBoolean(currentRow["ReviewNeeded"], false);
            reportStorage.ShipName = ConvertHelper.ConvertToNullableString(currentRow["ship_name"]);
            reportStorage.ShipType = ConvertHelper.ConvertToNullableString(currentRow["ship_type"]);
            reportStorage.ReportTypeId = ConvertHelper.ConvertToInteger(currentRow["report_type_id"], 0);
            // The status id is taken from inspection_status_id, not status_id; MapToReportRow
            // writes the same value to both.
            reportStorage.StatusId = ConvertHelper.ConvertToInteger(currentRow["inspection_status_id"], 0);
            reportStorage.StatusName = ConvertHelper.ConvertToNullableString(currentRow["status"]);
            reportStorage.TemplateId = ConvertHelper.ConvertToInteger(currentRow["template_id"], 0);
            reportStorage.TemplateName = ConvertHelper.ConvertToNullableString(currentRow["template"]);
            reportStorage.InspectionPort = ConvertHelper.ConvertToNullableString(currentRow["inspection_port"]);
            reportStorage.InspectionDate = ConvertHelper.ConvertToDate(currentRow["inspection_date"]);
            reportStorage.NextInspectionDate = ConvertHelper.ConvertToDate(currentRow["next_inspection_date"]);
            reportStorage.OilMajorId = ConvertHelper.ConvertToInteger(currentRow["company_id"], 0);
            reportStorage.OilMajorName = ConvertHelper.ConvertToNullableString(currentRow["company"]);

            // InspectionCosts is read as an integer with 0 as the fallback.
            reportStorage.InspectionCosts = ConvertHelper.ConvertToInteger(currentRow["inspection_cost"], 0);
            reportStorage.ReportComments = ConvertHelper.ConvertToNullableString(currentRow["comments"]);
            reportStorage.ShipManagerAtInspectionId = ConvertHelper.ConvertToInteger(currentRow["ship_mgr_insp_id"], 0);
            reportStorage.ShipManagerAtInspectionName = ConvertHelper.ConvertToNullableString(currentRow["ship_manager"]);
            reportStorage.CompanyRepresentativeId = ConvertHelper.ConvertToInteger(currentRow["owner_rep_id"], 0);
            reportStorage.CompanyRepresentativeName = ConvertHelper.ConvertToNullableString(currentRow["owner_rep_name"]);
            reportStorage.MasterId = ConvertHelper.ConvertToInteger(currentRow["master_id"], 0);
            reportStorage.MasterName = ConvertHelper.ConvertToNullableString(currentRow["master_name"]);
            reportStorage.FirstOfficerId = ConvertHelper.ConvertToInteger(currentRow["1stofficer_id"], 0);
            reportStorage.FirstOfficerName = ConvertHelper.ConvertToNullableString(currentRow["officer_1st_name"]);
            reportStorage.SecondOfficerId = ConvertHelper.ConvertToInteger(currentRow["2ndofficer_id"], 0);
            reportStorage.SecondOfficerName = ConvertHelper.ConvertToNullableString(currentRow["officer_2nd_name"]);
            reportStorage.ChiefEngineerId = ConvertHelper.ConvertToInteger(currentRow["chief_eng_id"], 0);
            reportStorage.ChiefEngineerName = ConvertHelper.ConvertToNullableString(currentRow["chief_eng_name"]);
            reportStorage.InspectorId = ConvertHelper.ConvertToInteger(currentRow["inspector_id"], 0);
            reportStorage.InspectorName = ConvertHelper.ConvertToNullableString(currentRow["inspector_name"]);
            reportStorage.PscAuthorityName = ConvertHelper.ConvertToNullableString(currentRow["psc_auth_name"]);
            reportStorage.PscOrganisationName = ConvertHelper.ConvertToNullableString(currentRow["psc_org_name"]);

            reportStorage.PscAuthorityId = ConvertHelper.ConvertToInteger(currentRow["psc_auth_id"], 0);
            reportStorage.PscOrganisationId = ConvertHelper.ConvertToInteger(currentRow["psc_org_id"], 0);

            reportStorage.InternalNumber = ConvertHelper.ConvertToNullableString(currentRow["internalnumb"]);
            reportStorage.FlexibelField1 = ConvertHelper.ConvertToNullableString(currentRow["field1"]);
            reportStorage.FlexibelField2 = ConvertHelper.ConvertToNullableString(currentRow["field2"]);
            reportStorage.FlexibelField3 = ConvertHelper.ConvertToNullableString(currentRow["field3"]);
            reportStorage.FlexibelField4 = ConvertHelper.ConvertToNullableString(currentRow["field4"]);
            reportStorage.RiskAssessmentProcedureId = ConvertHelper.ConvertToInteger(currentRow["procedure_id"], 0);
            // xmlreport_id is required here even though MapToReportRow never writes that column,
            // so the source table must provide it.
            reportStorage.SireXmlId = ConvertHelper.ConvertToNullableString(currentRow["xmlreport_id"]);

            reportStorage.ObservationCounter = ConvertHelper.ConvertToInteger(currentRow["observations"], 0);
            reportStorage.DeficiencyCounter = ConvertHelper.ConvertToInteger(currentRow["deficiencies"], 0);
            reportStorage.OpenObservationCounter = ConvertHelper.ConvertToInteger(currentRow["non_closed_fup"], 0);

            // Each of these six columns is optional; when a column is absent, its property keeps
            // the value it had after new ReportStorage().
            if (currentRow.Table.Columns.Contains("ModifiedById"))
            {
                reportStorage.UserId = ConvertHelper.ConvertToInteger(currentRow["ModifiedById"], 0);
            }
            if (currentRow.Table.Columns.Contains("ModifiedBy"))
            {
                reportStorage.UserName = ConvertHelper.ConvertToString(currentRow["ModifiedBy"]);
            }
            if (currentRow.Table.Columns.Contains("ModificationDate"))
            {
                reportStorage.ModificationDate = ConvertHelper.ConvertToDate(currentRow["ModificationDate"]);
            }

            if (currentRow.Table.Columns.Contains("ApprovedById"))
            {
                reportStorage.ApprovedById = ConvertHelper.ConvertToInteger(currentRow["ApprovedById"], 0);
            }
            if (currentRow.Table.Columns.Contains("ApprovedBy"))
            {
                reportStorage.ApprovedBy = ConvertHelper.ConvertToString(currentRow["ApprovedBy"]);
            }
            if (currentRow.Table.Columns.Contains("ApprovalDate"))
            {
                reportStorage.ApprovalDate = ConvertHelper.ConvertToDate(currentRow["ApprovalDate"]);
            }

            // These two derived values must be set last: InspectionStatus is computed from
            // StatusName and OverdueStatus from ReportId, both assigned above.
            reportStorage.InspectionStatus = InspectionStatusToStatusEnumerationConverter.Convert(reportStorage.StatusName);
            reportStorage.OverdueStatus = InspectionOverdueStatusToStatusEnumerationConverter.Convert(reportStorage.ReportId);
 

            return reportStorage;
        }

        /// <summary>
        /// Maps QuestionStorage into Observation Storage
        /// </summary>
        /// <param name="questions">Collection of QuestionStorage</param>
        /// <returns>Collection of ObservationStorage</returns>
        public static Collection<ObservationStorage> MapQuestionStorageToObservationStorage(Collection<QuestionStorage> questions)
        {
            // Produces one ObservationStorage per question, in the collection's order. An empty
            // collection gives an empty result, and a null one throws when the foreach starts.
            var observations = new Collection<ObservationStorage>();
            foreach (QuestionStorage question in questions)
            {
                observations.Add(MapQuestionStorageToObservationStorage(question));
            }
            return observations;
        }

        /// <summary>
        /// Maps QuestionStorage into ObservationStorage
        /// </summary>
        /// <param name="question">Instance of QuestionStorage</param>
        /// <returns>Instance of ObservationStorage</returns>
        public static ObservationStorage MapQuestionStorageToObservationStorage(QuestionStorage question)
        {
            // Builds a blank observation from a question. Only the question number, text and
            // template id are copied; ReportId, ReportTypeId, ObservationId and GeneralReferenceId
            // are 0. ReportingVisible is 0 rather than -1, so MapToObservationRow would write 0
            // for it and not DBNull.
            return new ObservationStorage
               {
                   ReportId = 0,
                   ReportTypeId = 0,
                   ObservationId = 0,
                   QuestionNumber = question.QuestionNumber,
                   QuestionText = question.QuestionText,
                   TemplateId = question.TemplateId,
                   GeneralReferenceId = 0,
                   ReportingVisible = 0,
               };
        }

        /// <summary>
        /// Maps Row from DataTable into DocumentManagementObject
        /// </summary>
        /// <param name="dataRow">DataRow from request</param>
        /// <returns>DocumentManagementObject</returns>
        public static DocumentManagementObject MapRowToDocumentManagementObject(DataRow dataRow)
        {
            // Reads document columns by name, so each must exist in the row's table or the indexer
            // throws. Ids and dates go through the nullable converters, and other text goes
            // through ConvertToString.
            var document = new DocumentManagementObject();
            document.Internalid = ConvertHelper.ConvertToNullableInteger(dataRow["internalid"]);
            document.SuccessorId = ConvertHelper.ConvertToNullableInteger(dataRow["successorid"]);
            document.Index = ConvertHelper.ConvertToString(dataRow["index"]);
            document.Table = ConvertHelper.ConvertToString(dataRow["table"]);
            document.Diskfilename = ConvertHelper.ConvertToString(dataRow["diskfilename"]);
            document.FileType = ConvertHelper.ConvertToString(dataRow["filetype"]);
            // The thumbnail bytes are turned back into an image; MapToDocumentManagementRow writes
            // them as PNG.
            document.Thumbnail = ConvertHelper.ConvertToImage(dataRow["thumbnail"]);
            document.FileSize = ConvertHelper.ConvertToInteger(dataRow["filesize"], 0);
            document.Childs = ConvertHelper.ConvertToString(dataRow["childs"]);
            document.Parent = ConvertHelper.ConvertToNullableInteger(dataRow["parent"]);
            // FileInfo is used here without being created, so a new DocumentManagementObject must
            // already provide it.
            document.FileInfo.Titel = ConvertHelper.ConvertToString(dataRow["title"]);
            document.FileInfo.Comments = ConvertHelper.ConvertToString(dataRow["comment"]);
            document.FileInfo.Category = ConvertHelper.ConvertToString(dataRow["category"]);
            document.FileInfo.Author = ConvertHelper.ConvertToString(dataRow["author"]);
            document.FileInfo.Towhom = ConvertHelper.ConvertToString(dataRow["towhom"]);
            document.FileInfo.Keywords = ConvertHelper.ConvertToString(dataRow["keywords"]);
            document.FileInfo.Created = ConvertHelper.ConvertToNullableDate(dataRow["created"]);
            document.FileInfo.FullText = ConvertHelper.ConvertToString(dataRow["fulltext"]);
            document.TableInfo = ConvertHelper.ConvertToString(dataRow["tableinfo"]);
            document.IndexInfo = ConvertHelper.ConvertToString(dataRow["indexinfo"]);
            document.CloudId = ConvertHelper.ConvertToString(dataRow["CloudId"]);
            document.FileInfo.VirtualDirectoryId = ConvertHelper.ConvertToNullableInteger(dataRow["VirtualDirectoryId"]);
            document.FileInfo.DueDate = ConvertHelper.ConvertToNullableDate(dataRow["DueDate"]);
            document.FileInfo.IssueDate = ConvertHelper.ConvertToNullableDate(dataRow["IssueDate"]);
            document.FileInfo.NextVerificationDate = ConvertHelper.ConvertToNullableDate(dataRow["PeriodicalVerificationDate"]);
            document.FileInfo.VesselName = ConvertHelper.ConvertToString(dataRow["VesselName"]);
            document.FileInfo.ImoNumber = ConvertHelper.ConvertToString(dataRow["ImoNumber"]);
            document.FileInfo.CrewName = ConvertHelper.ConvertToString(dataRow["CrewName"]);
            document.FileInfo.CrewId = ConvertHelper.ConvertToNullableInteger(dataRow["CrewId"]);
            // Titel is assigned a second time, from "Title", so this value replaces the one read
            // from "title" above.
            document.FileInfo.Titel =ConvertHelper.ConvertToString(dataRow["Title"]);
            document.FileInfo.ResponsibleName = ConvertHelper.ConvertToString(dataRow["ResponsibleName"]);
            document.FileInfo.ResponsibleId = ConvertHelper.ConvertToNullableInteger(dataRow["ResponsibleId"]);
            // IsActive falls back to false and DocumentType to 0, as passed to the converters.
            document.FileInfo.IsActive = ConvertHelper.ConvertToBoolean(dataRow["IsActive"], false);
            document.FileInfo.DocumentType = ConvertHelper.ConvertToInteger(dataRow["DocumentType"], 0);
            // Internalid is assigned again here from "InternalId"; a missing id stays null.
            document.Internalid = ConvertHelper.ConvertToNullableInteger(dataRow["InternalId"]);
            return document;
        }
    }
}
