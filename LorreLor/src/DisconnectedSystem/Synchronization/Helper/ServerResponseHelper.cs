/*
 * Turns a ServerResponseCode into a sentence for the user. As an extension method it lets callers
 * write code.ConvertToReadableServerErrorMessage(). Codes are matched across two switch
 * statements, and any code neither one handles gets a generic unknown-error text.
 */
using LorreLor.DisconnectedSystem.ServerResponses;

namespace LorreLor.DisconnectedSystem.Synchronization.Helper {
    public static class ServerResponseHelper {
        public static string ConvertToReadableServerErrorMessage(this ServerResponseCode serverErrorNumber) {
            switch(serverErrorNumber)
            {
                case ServerResponseCode.ConnectionLost:
                    return "Connection was lost during synchronization. Just try again when connection is more stable."; 
                case ServerResponseCode.DeletedOrDeniedBySecuritySystem: return "Report was deleted by office.";
                case ServerResponseCode.RequiredFieldsMissing: return "Some required fields are missing. Inspection Date, Inspection Port, Inspection Status and in case of SIRE, Company must not be empty";
                case ServerResponseCode.SameReportExists: return "Report with same Ship, Report Type, Inspection Date and Port already exist on server. Please talk to your colleagues why this happened and which report should be deleted.";
                // This code is worded as a warning rather than an error, even though it is
                // returned through the same method.
                case ServerResponseCode.SameReportWithin3Days: return "Warning: Report with same Ship, Report Type, Port and Inspection Date within 3 Days exist";
                default:
                    break;
            }

            // Reached only when the first switch found no match; every case in both switches
            // returns directly.
            switch (serverErrorNumber) {
                case ServerResponseCode.CrewImportFailed: return "Some crew members could not be synchronized, because of connection lost. Just try again when connection is more stable.";
                case ServerResponseCode.InspectorImportFailed: return "Inspector could not be synchronized, because of connection lost. Just try again when connection is more stable.";

                case ServerResponseCode.RelatedReportNotExisting :return "Observation or Report was deleted by office.";
            }

            // Fallback for every code not listed above, so the method never returns null.
            return "Unknown error, no details are available.";
        }
        
    }
}
