/*
 * Declares checks for the reader's installation, executable path and running process.
 */
namespace EBookIntegration.Core.Services
{
    public interface IEBookReaderDetectionService
    {
        bool IsReaderInstalled();
        string RetrievePathOfExecutable();
        bool IsReaderRunning();
    }
}
