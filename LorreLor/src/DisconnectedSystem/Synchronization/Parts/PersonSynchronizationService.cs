/*
 * Combines crew member and inspector id mapping behind one service, delegating each mapping call
 * unchanged to the injected crew and inspector services. It also removes local crew member and
 * inspector records once no unsynchronized report remains.
 */
using System.Linq;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.DisconnectedSystem.VirtualStorage;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    /// <summary>
    /// Implements the two narrower interfaces as well, so one instance can be supplied wherever
    /// either mapping service is expected.
    /// </summary>
    public class PersonSynchronizationService : IPersonSynchronizationService, ICrewMemberSynchronizationService,
        IInspectorSynchronizationService
    {
        private readonly ICrewMemberSynchronizationService _crewService;
        private readonly IInspectorSynchronizationService _inspectorService;
        private readonly IVirtualStorageService _storage;

        public PersonSynchronizationService(ICrewMemberSynchronizationService crewService,
            IInspectorSynchronizationService inspectorService,
            IVirtualStorageService storage)
        {
            _crewService = crewService;
            _inspectorService = inspectorService;
            _storage = storage;
        }

        public bool SynchronizeCrewMemberForThisReport(ReportStorage reportStorage)
        {
            return _crewService.SynchronizeCrewMemberForThisReport(reportStorage);
        }

        public bool SynchronizeCrewMemberForThisDocument(DocumentManagementObject document)
        {
            return _crewService.SynchronizeCrewMemberForThisDocument(document);
        }


        public bool SynchronizeInspectorForThisReport(ReportStorage reportStorage)
        {
            return _inspectorService.SynchronizeInspectorForThisReport(reportStorage);
        }

        /// <summary>
        /// Deletes only when no unsynchronized report remains. The local records hold the
        /// local-to-server id mappings that pending reports still need.
        /// </summary>
        public void DeleteLocalCrewMemberAndInspectorFilesIfAllReportsAreSynchronized()
        {
            if (_storage.GetAllUnsynchronizedReports(true).Any())
                return;
            // Only records marked as synchronized are deleted, as the storage method names state;
            // crew members go first, then inspectors.
            _storage.DeleteAllSynchronizedLocalCrewmembers();
            _storage.DeleteAllSynchronizedLocalInspectors();
        }
    }
}
