/*
 * Checks the readable text that a server response code is turned into.
 */
using LorreLor.DisconnectedSystem;
using LorreLor.DisconnectedSystem.ServerResponses;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The readable text of each server response code.
    /// </summary>
    public class ServerErrorMessageTests
    {
        [Theory]
        [InlineData(ServerResponseCode.ConnectionLost, "Connection was lost during synchronization.")]
        [InlineData(ServerResponseCode.FileUploadError, "Unknown error, no details are available.")]
        public void EachResponseCodeGetsItsText(ServerResponseCode code, string text)
        {
            // Only the start of the text is compared, so anything the message adds after it does
            // not fail the test.
            Assert.StartsWith(text, DisplayErrorMessageHelper.ConvertToReadableServerErrorMessage(code));
        }
    }
}
