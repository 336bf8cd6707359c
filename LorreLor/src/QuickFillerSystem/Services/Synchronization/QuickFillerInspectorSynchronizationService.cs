/*
 * Replaces the report's inspector id with one that is valid on the server, following the same
 * steps as for crew members. Here every step is scoped by the report type: the id check, the name
 * lookup and the new inspector all carry ReportTypeId. The same person under another report type
 * is therefore not a match. Only a failed server save makes the method return false.
 */
using System.Collections.ObjectModel;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.Synchronization;
using LorreLor.DisconnectedSystem.Synchronization.Parts;
using LorreLor.QuickFillerSystem.Helpers;
using LorreLor.Queries;

namespace LorreLor.QuickFillerSystem.Services.Synchronization
{
    public class QuickFillerInspectorSynchronizationService : IInspectorSynchronizationService
    {
        private readonly IServerOperationService _server;

        public QuickFillerInspectorSynchronizationService(IServerOperationService server)
        {
            _server = server;
        }

        public bool SynchronizeInspectorForThisReport(ReportStorage reportStorage)
        {
            bool errorHappened;

            // Inspector
            int inspectorId = ReplaceWithServerInspectorId(reportStorage.ReportTypeId, reportStorage.InspectorId, reportStorage.InspectorName, _server, out errorHappened);
            if (errorHappened)
                return false;
            // The id is written only when no error occurred; on failure the report keeps its
            // original inspector id.
            reportStorage.InspectorId = inspectorId;

            return true;
        }

        private int ReplaceWithServerInspectorId(int reportTypeId, int inspectorId, string inspectorName, IServerOperationService server, out bool errorHappened)
        {
            errorHappened = false;
            // Zero means no inspector; no query is made.
            if (inspectorId == 0)
                return 0;

            // An id counts as existing only when it is found together with this report type.
            if (IsThisInspectorExisting(inspectorId, reportTypeId))
                return inspectorId;

            var newInspectorId = GetInspectorIdByInspectorName(inspectorName, reportTypeId);
            if (newInspectorId != 0)
                return newInspectorId;

            InspectorStorage newInspector = CreateNewInspectorStorage(inspectorName, reportTypeId);
            // A name that cannot be split gives 0 with no error, which clears the inspector on the
            // report.
            if (newInspector == null)
                return 0;

            var operationResult = server.SaveInspectorToServer(newInspector);
            // A result of -1 signals failure; the original id is returned along with the flag.
            if (operationResult == -1)
            {
                errorHappened = true;
                return inspectorId;
            }

            return operationResult;
        }

        private InspectorStorage CreateNewInspectorStorage(string inspectorName, int reportTypeId)
        {
            var nameHandler = new NameString(inspectorName);
            if (!nameHandler.ExtractionSuccessful)
                return null;

            // RelatedReportTypeId ties the new inspector to the report's type, matching how the
            // lookups filter.
            return new InspectorStorage {FirstName = nameHandler.FirstName, LastName = nameHandler.LastName, RelatedReportTypeId = reportTypeId};
        }

        private int GetInspectorIdByInspectorName(string inspectorName, int reportTypeId)
        {
            var nameHandler = new NameString(inspectorName);
            if (!nameHandler.ExtractionSuccessful)
                return 0;

            var inspectorQuery = new FindAllInspectorsQuery
            {
                InspectorFirstName = nameHandler.FirstName,
                InspectorLastName = nameHandler.LastName,
                ReportTypeId = reportTypeId
            };
            Collection<Inspector> result = inspectorQuery.Execute();
            if (result.Count > 0)
            {
                // When several inspectors share the name for this report type, the first match is
                // used.
                return result[0].InspectorId;
            }
            return 0;
        }

        private bool IsThisInspectorExisting(int inspectorId, int reportTypeId)
        {
            var inspectorQuery = new FindAllInspectorsQuery {InspectorId = inspectorId, ReportTypeId = reportTypeId};
            Collection<Inspector> result = inspectorQuery.Execute();
            if (result.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
