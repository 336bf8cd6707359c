/*
 * Defines a local store for reports, observations, crew members, inspectors and documents. Each
 * kind can be saved, read, listed as unsynchronized where offered, and deleted.
 * ChangeReportIdInDocument and ChangeObservationIdInDocument take a local id together with a
 * server id, and rewrite document references from one to the other. The IsThis...LocallyCreated
 * checks tell locally created items apart from the rest.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;

namespace LorreLor.DisconnectedSystem.VirtualStorage
{
    public interface IVirtualStorageService
    {
        void DeleteAllSynchronizedLocalCrewmembers();
        void DeleteAllSynchronizedLocalInspectors();
        void DeleteObservation(int reportId, int observationId);
        void DeleteAllLocallyStoredData();
        ObservationStorage GetObservationById(int observationId, int reportId);
        /// <summary>
        /// reportFromServer defaults to null, so a report can be saved without a server copy; the
        /// result is an int array.
        /// </summary>
        int[] SaveReport(ReportStorage report, ReportStorage reportFromServer = null);
        Collection<ReportStorage> GetAllUnsynchronizedReports(bool doNotCalculate=false);
        Collection<CrewMemberStorage> GetAllLocallyStoredCrewMembers();
        Collection<InspectorStorage> GetAllLocallyStoredInspectors();
        ReportStorage GetReportById(int reportId);
        int SaveCrewMember(CrewMemberStorage crewMemberToSave);
        int SaveInspector(InspectorStorage inspectorToSave);
        /// <summary>
        /// Takes both the observation to save and the observation it modifies, and returns an int
        /// array like SaveReport.
        /// </summary>
        int[] SaveObservation(ObservationStorage observationToSave, ObservationStorage observationToBeModified);
        void DeleteReport(ReportStorage reportStorage);
        void DeleteReport(int reportId);
        void DeleteObservation(ReportStorage report, ObservationStorage currentObservation);
        bool IsThisReportLocallyCreated(ReportStorage report);
        bool IsThisObservationLocallyCreated(ObservationStorage observation);
        IEnumerable<ObservationStorage> GetObservationsForThisReport(int reportId);

        void SaveDocument(DocumentManagementObject documentObjectToSave, DocumentManagementObject documentObjectFromServer);
        IEnumerable<DocumentManagementObject> GetAllUnsynchronizedDocuments();
        void ChangeReportIdInDocument(int localReportId, int serverReportId);
        void ChangeObservationIdInDocument(int localObservationId, int serverResponseServerId);

        void DeleteDocument(int internalid);
        DocumentManagementObject GetDocumentById(int documentId);

        bool IsThisDocumentLocallyCreated(DocumentManagementObject document);
        bool IsThisDocumentNewlyCreated(DocumentManagementObject document);
    }
}
