/*
 * Replaces a local report id with the server-assigned id after synchronization.
 */
namespace LorreLor.DisconnectedSystem
{
    public interface IUserHistoryController
    {
        void ChangeDisconnectedReportIdsToServerReportIdAfterSynchronization(int localReportId, int serverReportId);
    }
}
