/*
 * Maps each server response code that has a known meaning to a message shown to the user, and
 * falls back to a generic text for any other code.
 */
using LorreLor.DisconnectedSystem.ServerResponses;

namespace LorreLor.DisconnectedSystem
{
    public class DisplayErrorMessageHelper
    {
        /// <summary>
        /// SameReportWithin3Days yields a text starting with "Warning:", while the other known
        /// codes describe failures or deletions.
        /// </summary>
        public static string ConvertToReadableServerErrorMessage(ServerResponseCode serverErrorNumber)
        {
            switch (serverErrorNumber)
            {
                case ServerResponseCode.ConnectionLost:
                    return "Connection was lost during synchronization. Just try again when connection is more stable.";
                case ServerResponseCode.DeletedOrDeniedBySecuritySystem:
                    return "Inspection was deleted by office.";
                case ServerResponseCode.RequiredFieldsMissing:
                    return "Some required fields are missing. Inspection Date, Inspection Port, Inspection Status and in case of SIRE, Company must not be empty";
                case ServerResponseCode.SameReportExists:
                    return
                        "Inspections with same Ship, Report Type, Inspection Date and Port already exist on server. Please talk to your office why that happened and which inspection should be deleted.";
                case ServerResponseCode.SameReportWithin3Days:
                    return "Warning: Inspections with same Ship, Report Type, Port and Inspection Date within 3 Days exist";
                case ServerResponseCode.CrewImportFailed:
                    return "Some crew members could not be synchronized, because of connection lost. Just try again when connection is more stable.";
                case ServerResponseCode.InspectorImportFailed:
                    return "Inspector could not be synchronized, because of connection lost. Just try again when connection is more stable.";
                // Any code without its own case, including codes added to the enum later, gets
                // this generic message.
                default:
                    return "Unknown error, no details are available.";
            }
        }

    }
}
