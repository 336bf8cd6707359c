/*
 * Decides what a local report or observation should look like before it is saved to the server,
 * using a three-way merge. The three inputs are the client copy, the current server copy and the
 * last stored server image, which serves as the common ancestor. New items skip the merge, and an
 * item missing on the server yields ServerMissingCouldNotProceed. A missing ancestor image throws.
 * Lists of property names are excluded from each merge.
 */
using System;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Queries;
using LorreLor.DisconnectedSystem.Synchronization.MergeEngine;
using LorreLor.DisconnectedSystem.Synchronization.Parts.ProtocolDecorators;
using LorreLor.Queries;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public class ReportAndObservationMergeService : IReportAndObservationMergeService
    {
        private readonly DisconnectedDirectoryHelper _directoryHelper;
        /// <summary>
        /// Created here rather than injected; the same helper serves both overloads.
        /// </summary>
        private readonly ObjectMergeHelper _mergeHelper;

        public ReportAndObservationMergeService(DisconnectedDirectoryHelper directoryHelper)
        {
            _directoryHelper = directoryHelper;
            _mergeHelper = new ObjectMergeHelper();
        }

        public ReportMergeResult CheckForServerChanges(ReportStorage currentClientReport)
        {
            // A newly created report has no server version to compare against, so the client copy
            // is wrapped unmerged with Success status.
            if (currentClientReport.NewlyCreatedInspection)
            {
                return new ReportMergeResult
                           {
                               MergeResults = new MergeReturnValue<ReportStorage>(currentClientReport, true),
                               Status = MergeProcessStatus.Success
                           };
            }

            //get the merge ancestor
            ReportStorage serverReport = new FindLastServerReportImageQuery(_directoryHelper) { ReportId = currentClientReport.ReportId }.Execute();
            // IgnoreLocalChanges makes the query return the server-side state instead of the
            // locally edited copy.
            ReportStorage actualServerReport = new FindReportByReportIdQuery { ReportId = currentClientReport.ReportId, IgnoreLocalChanges = true }.Execute();
            // The server check runs before the ancestor check, so a report missing on the server
            // returns a status even if its image is also missing.
            if (actualServerReport == null)
            {
                return new ReportMergeResult
                {
                    Status = MergeProcessStatus.ServerMissingCouldNotProceed,
                };
            }
            // The server copy exists but the ancestor image is missing, so the merge cannot run
            // and an exception is thrown instead of a status being returned.
            if (serverReport == null)
            {
                throw new ArgumentNullException("base report image cannot be null, report_id:" + actualServerReport.ReportId);
            }
            // Problematic properties are ignored during the merge
            var result = _mergeHelper.PerformThreeWayMerge(currentClientReport, actualServerReport, serverReport, new[]
            {
                "Observations",
                "InspectionStatus",
                "OverdueStatus",
                "IgnoreReportExistingWithinThreeDaysCheck",
                "ServerReportId",
                "IsOnlyAReminderOfAModifiedObservation",
                "OpenObservationCounter",
                "DeficiencyCounter",
                "ObservationCounter",
                // Only For Description, ID is Fk and shall be updated
                "ReportTypeName",
                "TemplateName",
                "StatusName",
                "OilMajorName",
                "ShipManagerAtInspectionName",
                "ShipType",
                "PscOrganisationName",
                "PscAuthorityName",
            });

            // The returned value is the merge helper's result with Success status; the caller
            // decides from IsUpdatedNeeded whether to save.
            return new ReportMergeResult
            {
                MergeResults = result,
                Status = MergeProcessStatus.Success
            };
        }

        public ObservationMergeResult CheckForServerChanges(ObservationStorage currentClientObservation)
        {
            // A new observation skips the merge and is returned as it stands.
            if (currentClientObservation.NewlyCreatedObservation)
            {
                return new ObservationMergeResult { MergeResults = new MergeReturnValue<ObservationStorage>(currentClientObservation, true), Status = MergeProcessStatus.Success };
            }

            ObservationStorage actualServerObservation = new FindObservationByObservationIdQuery { ObservationId = currentClientObservation.ObservationId }.Execute();
            // The image lookup needs the report id as well as the observation id, while the
            // current server query needs only the observation id.
            ObservationStorage serverObservation = new FindLastServerObservationImageQuery(_directoryHelper) { ObservationId = currentClientObservation.ObservationId, ReportId = currentClientObservation.ReportId }.Execute();

            // The missing-server status is returned before the ancestor check, as for reports.
            if (actualServerObservation == null)
            {
                return new ObservationMergeResult
                           {
                               Status = MergeProcessStatus.ServerMissingCouldNotProceed,
                           };
            }
            if (serverObservation == null)
            {
                // The exception message includes the observation id so that the failing item can
                // be identified.
                throw new ArgumentNullException("base observation image cannot be null, observation_id:" + currentClientObservation.ObservationId);
            }
            // The observation merge excludes its own list of properties, which is separate from
            // the report list.
            var result = _mergeHelper.PerformThreeWayMerge(currentClientObservation, actualServerObservation, serverObservation, new[]
            {
                "Changedate",
                "CreatedByQuickFiller",
                "NewlyCreatedObservation",
                "QuestionId",
                "QuestionText",
                "SeverityName",
                "RootCauseName",
                "ResponsibilityName",
                "ClosedOutByName",
                "ResponsibleName",
                "GeneralReferenceName",
                "CausesIDs",
                "DirectCausesText"
            });

            return new ObservationMergeResult { MergeResults = result, Status = MergeProcessStatus.Success };
        }
    }
}
