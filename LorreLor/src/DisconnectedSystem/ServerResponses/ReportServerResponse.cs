/*
 * Pairs a server-side id with the response code the server returned.
 */
namespace LorreLor.DisconnectedSystem.ServerResponses
{
    public class ReportServerResponse
    {
        public int ServerId { get; set; }

        public ServerResponseCode ServerReturnCode { get; set; }
    }
}
