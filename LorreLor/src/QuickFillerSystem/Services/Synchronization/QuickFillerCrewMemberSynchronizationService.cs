/*
 * Replaces the crew ids on a report with ids that are valid on the server. Five roles are handled
 * in a fixed order: company representative, master, first officer, second officer and chief
 * engineer. For each id, a zero stays zero, an id found by query is kept, and otherwise the name
 * is looked up; if that fails, a new crew member is sent to the server. The first role whose
 * server save fails stops the method, which then returns false.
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
    public partial class QuickFillerCrewMemberSynchronizationService : ICrewMemberSynchronizationService
    {
        private readonly IServerOperationService _server;

        public QuickFillerCrewMemberSynchronizationService(IServerOperationService server)
        {
            _server = server;
        }

        public bool SynchronizeCrewMemberForThisReport(ReportStorage reportStorage)
        {
            // The same flag is reset and reused for every role.
            bool errorHappened;

            // Company Representative
            int companyRepresentativeId = ReplaceWithServerCrewId(reportStorage.CompanyRepresentativeId, reportStorage.CompanyRepresentativeName, _server, out errorHappened);
            // Abort on error; roles already processed keep their new ids.
            if (errorHappened)
                return false;
            // The new id is written only after the error check, so on failure the report keeps the
            // original id for that role.
            reportStorage.CompanyRepresentativeId = companyRepresentativeId;

            // Master
            int masterId = ReplaceWithServerCrewId(reportStorage.MasterId, reportStorage.MasterName, _server, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.MasterId = masterId;

            // First Officer
            int firstMateId = ReplaceWithServerCrewId(reportStorage.FirstOfficerId, reportStorage.FirstOfficerName, _server, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.FirstOfficerId = firstMateId;

            // Second Officer
            int secondMateId = ReplaceWithServerCrewId(reportStorage.SecondOfficerId, reportStorage.SecondOfficerName, _server, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.SecondOfficerId = secondMateId;

            // Chief Engineer
            int cheId = ReplaceWithServerCrewId(reportStorage.ChiefEngineerId, reportStorage.ChiefEngineerName, _server, out errorHappened);
            if (errorHappened)
                return false;
            reportStorage.ChiefEngineerId = cheId;

            return true;
        }

        /// <summary>
        /// Resolution order, e.g. crewId 57 with no match for that id, and name "Smith, John"
        /// matching a person with id 12: the method returns 12 and the server is not called.
        /// </summary>
        private int ReplaceWithServerCrewId(int crewId, string crewName, IServerOperationService service, out bool errorHappened)
        {
            errorHappened = false;
            // Zero means the role is empty; it is returned as is without any query.
            if (crewId == 0)
                return 0;

            if (IsThisCrewMemberExisting(crewId))
                return crewId;

            var newCrewId = GetCrewIdByCrewName(crewName);
            if (newCrewId != 0)
                return newCrewId;

            CrewMemberStorage newCrew = CreateNewCrewMemberStorage(crewName);
            // A name that cannot be split yields 0 with no error, which clears that role on the
            // report.
            if (newCrew == null)
                return 0;

            var operationResult = service.SaveCrewMemberToServer(newCrew);
            // A result of -1 is the only failure signal. The original id is returned along with
            // the error flag.
            if (operationResult == -1)
            {
                errorHappened = true;
                return crewId;
            }

            // Any other result from the server is used as the crew member's new id.
            return operationResult;
        }

        private CrewMemberStorage CreateNewCrewMemberStorage(string crewName)
        {
            var nameHandler = new NameString(crewName);
            if (!nameHandler.ExtractionSuccessful)
                return null;

            return new CrewMemberStorage {FirstName = nameHandler.FirstName, LastName = nameHandler.LastName};
        }

        private int GetCrewIdByCrewName(string crewName)
        {
            var nameHandler = new NameString(crewName);
            if (!nameHandler.ExtractionSuccessful)
                return 0;

            var crewQuery = new FindAllCrewQuery
            {
                CrewFirstName = nameHandler.FirstName,
                CrewLastName = nameHandler.LastName
            };
            Collection<Person> result = crewQuery.Execute();
            if (result.Count > 0)
            {
                // When several people share the name, the first match is used.
                return result[0].PersonId;
            }
            return 0;
        }

        private bool IsThisCrewMemberExisting(int crewId)
        {
            var crewQuery = new FindAllCrewQuery {CrewId = crewId};
            Collection<Person> result = crewQuery.Execute();
            if (result.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
