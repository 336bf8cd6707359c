/*
 * Gives the synchronization engine an IVirtualStorageService whose base answers are empty or
 * default. Its virtual members return empty collections or zero-filled arrays, or do nothing. The
 * non-virtual overloads and lookups route through those virtual members, so a subclass that
 * overrides GetAllUnsynchronizedReports or GetObservationsForThisReport also changes what the
 * lookups by id return. The crew, inspector and document members are not virtual and answer the
 * same way in every subclass.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.VirtualStorage;

namespace LorreLor.QuickFillerSystem.Services.Storage
{
    /// <summary>
    /// The synchronization engine's local store as the QuickFiller sees it: one report held in
    /// memory, no locally stored people and no documents. Writes and deletes change nothing.
    /// </summary>
    public abstract class QuickFillerVirtualStorageServiceInterface : IVirtualStorageService
    {
        public virtual Collection<ReportStorage> GetAllUnsynchronizedReports()
        {
            return new Collection<ReportStorage>();
        }

        /// <summary>
        /// The flag is ignored and the call goes to the parameterless overload, so an override of
        /// that overload serves both.
        /// </summary>
        public Collection<ReportStorage> GetAllUnsynchronizedReports(bool doNotCalculate = false)
        {
            return GetAllUnsynchronizedReports();
        }

        public virtual IEnumerable<ObservationStorage> GetObservationsForThisReport(int reportId)
        {
            return Enumerable.Empty<ObservationStorage>();
        }

        /// <summary>
        /// Searches whatever GetAllUnsynchronizedReports yields; with the base's empty collection
        /// this is null for every id, so callers must expect null.
        /// </summary>
        public ReportStorage GetReportById(int reportId)
        {
            return GetAllUnsynchronizedReports().FirstOrDefault(report => report.ReportId == reportId);
        }

        public ObservationStorage GetObservationById(int observationId, int reportId)
        {
            // Looks only among the observations of the given report, so a matching id under
            // another report is not found; the result is null when nothing matches.
            return GetObservationsForThisReport(reportId).FirstOrDefault(observation => observation.ObservationId == observationId);
        }

        /// <summary>
        /// Returns a two-element array with both values 0; neither parameter is read.
        /// </summary>
        public virtual int[] SaveReport(ReportStorage report, ReportStorage reportFromServer = null)
        {
            return new int[2];
        }

        public virtual int[] SaveObservation(ObservationStorage observationToSave, ObservationStorage observationToBeModified)
        {
            return new int[2];
        }

        public virtual void DeleteAllSynchronizedLocalCrewmembers()
        {
        }

        public virtual void DeleteAllSynchronizedLocalInspectors()
        {
        }

        public virtual void DeleteObservation(int reportId, int observationId)
        {
        }

        public void DeleteObservation(ReportStorage report, ObservationStorage currentObservation)
        {
            // Delegates to the virtual id-based overload; a null report or observation throws a
            // NullReferenceException here.
            DeleteObservation(report.ReportId, currentObservation.ObservationId);
        }

        public virtual void DeleteReport(int reportId)
        {
        }

        public void DeleteReport(ReportStorage reportStorage)
        {
            DeleteReport(reportStorage.ReportId);
        }

        public virtual void DeleteAllLocallyStoredData()
        {
        }

        public Collection<CrewMemberStorage> GetAllLocallyStoredCrewMembers()
        {
            return new Collection<CrewMemberStorage>();
        }

        public Collection<InspectorStorage> GetAllLocallyStoredInspectors()
        {
            return new Collection<InspectorStorage>();
        }

        /// <summary>
        /// Hands back the id it was given, so the caller's id stays as it was and nothing is
        /// stored.
        /// </summary>
        public int SaveCrewMember(CrewMemberStorage crewMemberToSave)
        {
            return crewMemberToSave.CrewMemberId;
        }

        public int SaveInspector(InspectorStorage inspectorToSave)
        {
            return inspectorToSave.InspectorId;
        }

        /// <summary>
        /// Reads the flag that QuickFillerStorageService sets to true on the report it creates.
        /// </summary>
        public bool IsThisReportLocallyCreated(ReportStorage report)
        {
            return report.NewlyCreatedInspection;
        }

        /// <summary>
        /// StoreObservation sets this flag when it gives an observation with id 0 a new id.
        /// </summary>
        public bool IsThisObservationLocallyCreated(ObservationStorage observation)
        {
            return observation.NewlyCreatedObservation;
        }

        public void SaveDocument(DocumentManagementObject documentObjectToSave, DocumentManagementObject documentObjectFromServer = null)
        {
        }

        public IEnumerable<DocumentManagementObject> GetAllUnsynchronizedDocuments()
        {
            return Enumerable.Empty<DocumentManagementObject>();
        }

        public void ChangeReportIdInDocument(int localReportId, int serverReportId)
        {
        }

        public void ChangeObservationIdInDocument(int localObservationId, int serverResponseServerId)
        {
        }

        public void DeleteDocument(int internalid)
        {
        }

        public DocumentManagementObject GetDocumentById(int documentId)
        {
            // The result is null for every id, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Both document checks answer false for every document.
        /// </summary>
        public bool IsThisDocumentLocallyCreated(DocumentManagementObject document)
        {
            return false;
        }

        public bool IsThisDocumentNewlyCreated(DocumentManagementObject document)
        {
            return false;
        }
    }
}
