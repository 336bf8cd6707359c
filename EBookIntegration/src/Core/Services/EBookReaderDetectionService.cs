/*
 * Answers questions about the external reader. The registry value PathEXE gives the executable
 * path. The reader counts as installed only when that path is non-empty and names an existing
 * file. Whether it is running is checked by process name.
 */
using EBookIntegration.Infrastructure.Services;

namespace EBookIntegration.Core.Services
{
    public class EBookReaderDetectionService : IEBookReaderDetectionService
    {
        /// <summary>
        /// RegistryService upper-cases this name before reading the value.
        /// </summary>
        private const string KeyName = "PathEXE";
        private readonly IFileService _fileService;
        private readonly IProcessService _processService;
        private readonly IRegistryService _registryService;
        private const string EbookReader = "ebook reader";

        public EBookReaderDetectionService(IRegistryService registryService, IFileService fileService, IProcessService processService)
        {
            _registryService = registryService;
            _fileService = fileService;
            _processService = processService;
        }

        public bool IsReaderInstalled()
        {
            var pathToEBook = _registryService.Read(KeyName);

            if (!string.IsNullOrEmpty(pathToEBook) && _fileService.IsFileExisting(pathToEBook))
                return true;

            return false;
        }

        public string RetrievePathOfExecutable()
        {
            return _registryService.Read(KeyName);
        }

        public bool IsReaderRunning()
        {
            // Process.GetProcessesByName matches the name without its file extension.
            return _processService.IsProcessRunning(EbookReader);
        }
    }
}
