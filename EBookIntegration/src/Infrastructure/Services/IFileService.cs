/*
 * Declares the file-existence check that the detection service depends on.
 */
namespace EBookIntegration.Infrastructure.Services
{
    public interface IFileService
    {
        bool IsFileExisting(string filename);
    }
}
