/*
 * Declares starting a program with arguments and testing for a running process.
 */
namespace EBookIntegration.Infrastructure.Services
{
    public interface IProcessService
    {
        void Start(string filename, string arguments);
        bool IsProcessRunning(string process);
    }
}
