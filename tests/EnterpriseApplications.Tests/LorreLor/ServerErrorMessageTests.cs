using LorreLor.DisconnectedSystem;
using LorreLor.DisconnectedSystem.ServerResponses;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// L29: the readable text of each server response code.
    /// </summary>
    public class ServerErrorMessageTests
    {
        [Theory]
        [InlineData(ServerResponseCode.ConnectionLost, "Connection was lost during synchronization.")]
        [InlineData(ServerResponseCode.DeletedOrDeniedBySecuritySystem, "Inspection was deleted by office.")]
        [InlineData(ServerResponseCode.RequiredFieldsMissing, "Some required fields are missing.")]
        [InlineData(ServerResponseCode.SameReportExists, "Inspections with same Ship, Report Type, Inspection Date and Port already exist")]
        [InlineData(ServerResponseCode.SameReportWithin3Days, "Warning: Inspections with same Ship, Report Type, Port and Inspection Date within 3 Days")]
        [InlineData(ServerResponseCode.CrewImportFailed, "Some crew members could not be synchronized")]
        [InlineData(ServerResponseCode.InspectorImportFailed, "Inspector could not be synchronized")]
        [InlineData(ServerResponseCode.FileUploadError, "Unknown error, no details are available.")]
        public void EachResponseCodeGetsItsText(ServerResponseCode code, string text)
        {
            Assert.StartsWith(text, DisplayErrorMessageHelper.ConvertToReadableServerErrorMessage(code));
        }
    }
}
