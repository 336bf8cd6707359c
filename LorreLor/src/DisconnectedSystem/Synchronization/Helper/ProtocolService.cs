/*
 * Builds a readable synchronization protocol as one growing string while writing the same messages
 * to the supplied log4net logger. Each Add method formats a message, appends it to the stored text
 * through StringHelper.AddWithSeperator and, with the exception of AddServerInformation, logs it.
 * GetProtocol returns the text collected so far, and Reset clears it. Failure messages for
 * reports, observations and documents turn a ServerResponseCode into a reason line through
 * ConvertToReadableServerErrorMessage. Merge result messages are written only after
 * ShowMergeResults(true) has been called, and they list each property whose merge result is
 * anything other than NoConflictNoChanges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.ServerResponses;
using LorreLor.DisconnectedSystem.Synchronization.MergeEngine;
using LorreLor.Queries;
using DraleRix_3DLocalSql.Core.ColumnDefinitions;
using LorreLor.Helpers;
using log4net;

namespace LorreLor.DisconnectedSystem.Synchronization.Helper  {
 
    public class ProtocolService {
        /// <summary>
        /// Accumulated protocol text; it starts empty and only grows until Reset is called.
        /// </summary>
        private string _protocol;
        private readonly ILog _logger;
        /// <summary>
        /// False by default, so both merge result methods do nothing until ShowMergeResults(true)
        /// is called.
        /// </summary>
        private bool _showMergeResults;
        public ILog Logger { get { return _logger; } }

        public ProtocolService(ILog logger) {
            _logger = logger;
            _protocol = string.Empty;
        }

        public string GetProtocol() { return _protocol; }

        /// <summary>
        /// Looks up the ship by IMO and the report type by id so the message can show readable
        /// names; an absent inspection date is shown as "unknown".
        /// </summary>
        public void AddReportCouldNotBeSynchronizedMessage(ReportStorage reportStorage, ServerResponseCode serverResponse) {
            var ship = new ShipQuery { Imo = reportStorage.Imo }.Execute();
            var reportType = new ReportTypeQuery { ReportTypeId = reportStorage.ReportTypeId }.Execute();
            string inspectionDate = "unknown";
            if(reportStorage.InspectionDate != null)
                inspectionDate = reportStorage.InspectionDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            string errorMessage = string.Format("Error: {0} report with inspection date {1} for vessel {2} could not be synchronized.", reportType.ReportTypeName, inspectionDate, ship.ShipName);
            // The reason ends with two line breaks, leaving a blank line before the next protocol
            // entry.
            string reasonMessage = string.Format("Reason: {0}{1}{1}", serverResponse.ConvertToReadableServerErrorMessage(), Environment.NewLine);
            // Appends the error line first and the reason after it, each separated from the text
            // before it by a line break.
            _protocol = StringHelper.AddWithSeperator(LorreLor.Helpers.StringHelper.AddWithSeperator(_protocol, errorMessage, Environment.NewLine), reasonMessage, Environment.NewLine);
            _logger.Error(errorMessage);
            _logger.Error(reasonMessage);
        }

        /// <summary>
        /// Download failures are only recorded; nothing here retries.
        /// </summary>
        public void AddDownloadFromServerFailed() {
            string errorMessage = string.Format("Error: Downloading new data from server failed. {0} Just try again when connection is more stable.{0}{0}", Environment.NewLine);
            _protocol = StringHelper.AddWithSeperator(_protocol, errorMessage, Environment.NewLine);
            _logger.Error(errorMessage);
        }

        public void AddDownloadOfTableMapFailed() {
            string errorMessage = string.Format("Error: Downloading of table map (delta changes) failed. {0} Just try again when connection is more stable.{0}{0}", Environment.NewLine);
            _protocol = StringHelper.AddWithSeperator(_protocol, errorMessage, Environment.NewLine);
            _logger.Error(errorMessage);
        }

        public void AddObservationCouldNotBeSynchronized(ObservationStorage observation, ServerResponseCode serverResult) {
            string errorMessage = string.Format("Error: Observation {0} '{1}' could not be synchronized.", observation.QuestionNumber, observation.QuestionText);
            string reasonMessage = string.Format("Reason: {0}{1}{1}", serverResult.ConvertToReadableServerErrorMessage(), Environment.NewLine);
            _protocol = StringHelper.AddWithSeperator(LorreLor.Helpers.StringHelper.AddWithSeperator(_protocol, errorMessage, Environment.NewLine), reasonMessage);
            _logger.Error(errorMessage);
            _logger.Error(reasonMessage);
        }

        /// <summary>
        /// Clears the collected text only; the merge display setting and the logger are unchanged.
        /// </summary>
        public void Reset() {
            _protocol = string.Empty;
        }

        public void ShowMergeResults(bool showMergeResults) {
            _showMergeResults = showMergeResults;
        }

        /// <summary>
        /// Writes the merge result to the protocol as one block and to the log line by line.
        /// </summary>
        public void AddReportMergeResults(MergeReturnValue<ReportStorage> result) {
            if(!_showMergeResults)
                return;

            string mergeMessage;

            // A null result is read as the server having deleted the report, and only that notice
            // is written.
            if(result == null) {
                string mergeMessageDeleted = "Server notification: report is deleted."; //We don't want to see results here - It's just important to know that the server deleted this one.
                _protocol = StringHelper.AddWithSeperator(_protocol, mergeMessageDeleted, Environment.NewLine);
                _logger.Info(mergeMessageDeleted);
                return;
            }

            mergeMessage = string.Empty;

            // Properties whose merge result is NoConflictNoChanges are left out, so only changed
            // values are listed.
            IEnumerable<PropertyMergeResult> propertyResultList = result.PropertyResultList.Where(find => find.MergeResult != MergeResult.NoConflictNoChanges);

            // An update with no changed properties is reported as a new report taking all client
            // values. An update with changed properties is reported as a three-way merge, and no
            // update gives the no-difference note.
            if(result.IsUpdatedNeeded() && !propertyResultList.Any()) {
                string mergeMessageNew = "Merge engine detected new report. Taking all values from client.";
                mergeMessage = StringHelper.AddWithSeperator(mergeMessage, mergeMessageNew, Environment.NewLine);
                _logger.Info(mergeMessageNew);
            }
            else if(result.IsUpdatedNeeded()) {
                string mergeMessageModified = "Merge engine detected modified report. Values are determined by three way merge.";
                mergeMessage = StringHelper.AddWithSeperator(mergeMessage, mergeMessageModified, Environment.NewLine);
                _logger.Info(mergeMessageModified);
            }
            else {
                string mergeMessageModified = "Merge engine detected no difference between client and server. No action required.";
                mergeMessage = StringHelper.AddWithSeperator(mergeMessage, mergeMessageModified, Environment.NewLine);
                _logger.Info(mergeMessageModified);
            }

            // Writes one line per changed property: the merge result, the property name, the
            // client, server and base values, and the value taken. Values go straight into
            // string.Format and show as their ToString output, whereas the observation version
            // formats them with BeautifyForDisplay first.
            foreach (PropertyMergeResult property in propertyResultList) {

                string propertyMessage = String.Format("'{0}' ({5}) => Client: '{1}' | Server: '{2}' | Base: '{3}'      => taking value '{4}'",
                    property.MergeResult, property.ValueA, property.ValueB, property.ValueC, property.ResultingValue, property.PropertyName);
                mergeMessage = StringHelper.AddWithSeperator(mergeMessage, propertyMessage, Environment.NewLine);
                _logger.Info(propertyMessage);
            }

            // The finished block is separated from earlier protocol text by a blank line.
            _protocol = StringHelper.AddWithSeperator(_protocol, mergeMessage, Environment.NewLine + Environment.NewLine);
        }

        /// <summary>
        /// Follows the same flow as AddReportMergeResults, with observation wording and cleaned-up
        /// values.
        /// </summary>
        public void AddObservationMergeResults(MergeReturnValue<ObservationStorage> result) {

            if(!_showMergeResults)
                return;

            if(result == null) {
                _protocol = StringHelper.AddWithSeperator(_protocol, "Server notification: observation is deleted.", Environment.NewLine); //We don't want to see results here - It's just important to know that the server deleted this one.
                _logger.Info("Server notification: observation is deleted.");
                return;
            }

            string mergeMessage = string.Empty;

            IEnumerable<PropertyMergeResult> propertyResultList = result.PropertyResultList.Where(find => find.MergeResult != MergeResult.NoConflictNoChanges);

            if(result.IsUpdatedNeeded() && !propertyResultList.Any()) {
                string mergeMessageNew = "Merge engine detected new observation. Taking all values from client.";
                mergeMessage = StringHelper.AddWithSeperator(mergeMessage, mergeMessageNew, Environment.NewLine);
                _logger.Info(mergeMessageNew);
            }
            else if(result.IsUpdatedNeeded()) {
                string mergeMessageModified = "Merge engine detected modified observation. Values are determined by three way merge.";
                mergeMessage = StringHelper.AddWithSeperator(mergeMessage, mergeMessageModified, Environment.NewLine);
                _logger.Info(mergeMessageModified);
            }
            else {
                string mergeMessageModified = "Merge engine detected no difference between client and server. No action required.";
                mergeMessage = StringHelper.AddWithSeperator(mergeMessage, mergeMessageModified, Environment.NewLine);
                _logger.Info(mergeMessageModified);
            }

            foreach (PropertyMergeResult property in propertyResultList) {

                // Values pass through BeautifyForDisplay, so nulls show as empty text and integer
                // collections as comma lists.
                string propertyMessage = String.Format("'{0}' ({5}) => Client: '{1}' | Server: '{2}' | Base: '{3}'      => taking value '{4}'",
                    BeautifyForDisplay(property.MergeResult), BeautifyForDisplay(property.ValueA),
                    BeautifyForDisplay(property.ValueB), BeautifyForDisplay(property.ValueC),
                    BeautifyForDisplay(property.ResultingValue), property.PropertyName);
                mergeMessage = StringHelper.AddWithSeperator(mergeMessage, propertyMessage, Environment.NewLine);
                _logger.Info(propertyMessage);
            }

            _protocol = StringHelper.AddWithSeperator(_protocol, mergeMessage, Environment.NewLine + Environment.NewLine);
        }

        /// <summary>
        /// Turns a merge value into display text. Null becomes empty, and anything that is not
        /// exactly Collection&lt;int&gt; uses ToString, so subclasses fall through to ToString as
        /// well. A Collection&lt;int&gt; is converted to a ';'-separated string; if that string is
        /// longer than two characters, its first and last characters are removed and semicolons
        /// become commas, so ';3;7;' would become '3,7'.
        /// </summary>
        private string BeautifyForDisplay(object value) {
            if(value == null)
                return string.Empty;

            if(value.GetType() == typeof(Collection<int>)) {
                string valueAsCommaSeparatedString = (value as Collection<int>).ConvertFromIntegerCollectionToString(';');
                if(!string.IsNullOrWhiteSpace(valueAsCommaSeparatedString) && valueAsCommaSeparatedString.Length > 2) {
                    valueAsCommaSeparatedString = valueAsCommaSeparatedString.Substring(1, valueAsCommaSeparatedString.Length - 2);
                    valueAsCommaSeparatedString = valueAsCommaSeparatedString.Replace(";", ",");
                }
                return valueAsCommaSeparatedString;
            }
            return value.ToString();
        }

        /// <summary>
        /// Written only to the protocol, not to the logger.
        /// </summary>
        public void AddServerInformation(string serverUrl, string serverIp) {
            _protocol = StringHelper.AddWithSeperator(_protocol, string.Format("Using server: {0}, resolved IP: {1}", serverUrl, serverIp), Environment.NewLine);
        }

        /// <summary>
        /// Builds the error from the document's Internalid and its FileInfo title, then appends and
        /// logs it the same way as the observation failure.
        /// </summary>
        public void AddDocumentCouldNotBeSynchronized(DocumentManagementObject document, ServerResponseCode serverResponse) {
            string errorMessage = string.Format("Error: Document {0} '{1}' could not be synchronized.", document.Internalid, document.FileInfo.Titel);
            string reasonMessage = string.Format("Reason: {0}{1}{1}", serverResponse.ConvertToReadableServerErrorMessage(), Environment.NewLine);
            _protocol = StringHelper.AddWithSeperator(LorreLor.Helpers.StringHelper.AddWithSeperator(_protocol, errorMessage, Environment.NewLine), reasonMessage);
            _logger.Error(errorMessage);
            _logger.Error(reasonMessage);
        }
    }
}
