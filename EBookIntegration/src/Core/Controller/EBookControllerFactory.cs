/*
 * Builds the e-book controller once and caches it in a static field. Every later Create call
 * returns that same instance and ignores the cache it is given. The registry path points the
 * detection service at the reader's settings under the current user.
 */
using Dralerix3d.Library.Interfaces;
using EBookIntegration.Core.Factories;
using EBookIntegration.Core.Repositories;
using EBookIntegration.Core.Services;
using EBookIntegration.Infrastructure.Services;
using Microsoft.Win32;

namespace EBookIntegration.Core.Controller
{
    public class EBookControllerFactory
    {
        private const string RegistryKeyForEBookReaderSettings = "Software\\VB and VBA Program Settings\\SMSeBookReaderSettings\\Prefs";

        private static EBookController _controller;

        public IEBookController Create(ISpeedCache cache)
        {
            return _controller ?? (_controller = new EBookController(new EBookReaderCommunicationServiceFactory().Create(), new EBookReferenceRepository(cache), new EBookReaderDetectionService(new RegistryService(Registry.CurrentUser, RegistryKeyForEBookReaderSettings), new FileService(), new ProcessService())));
        }
    }
}
