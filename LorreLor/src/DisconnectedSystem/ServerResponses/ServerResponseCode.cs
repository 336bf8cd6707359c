namespace LorreLor.DisconnectedSystem.ServerResponses
{
    /// <summary>
    /// Result codes returned by server write and transfer operations during synchronization.
    /// </summary>
    public enum ServerResponseCode
    {
        /// <summary>
        /// Operation on the server succeed
        /// </summary>
        Success,
        /// <summary>
        /// The required entity is either deleted on the server or access rights were revoked
        /// </summary>
        DeletedOrDeniedBySecuritySystem,
        /// <summary>
        /// Required fields missing, or the users is missing required access rights to perform this request
        /// </summary>
        RequiredFieldsMissing,
        /// <summary>
        /// Inspection with same INSPECTION_DATE and same PORT_NO already exists in the system
        /// </summary>
        SameReportExists,
        /// <summary>
        /// Inspection with same INSPECTION_DATE within ranch of three days and same PORT_NO already exists in the system
        /// </summary>
        SameReportWithin3Days,
        /// <summary>
        /// Some not expected error was occured, for example ref integrety violations
        /// </summary>
        OtherError,
        /// <summary>
        /// Import of crewmember into DWH_CREW_LIST failed
        /// </summary>
        CrewImportFailed,
        /// <summary>
        /// Import of crewmember into DWH_PEOPLE failed
        /// </summary>
        InspectorImportFailed,
        /// <summary>
        /// Data could not be CommittedToServer because the connection to the server is lost
        /// </summary>
        ConnectionLost,
        /// <summary>
        /// It is not possible to upload the model report because the next mother report Id could not be determined
        /// </summary>
        RelatedReportNotExisting,
        /// <summary>
        /// The file to be downloaded from the server could not be found on the server or the access is not granted
        /// </summary>
        FileMissing,
        /// <summary>
        /// The file could not be uploaded 
        /// </summary>
        FileUploadError
    }
}
