/*
 * Wires a communication service to its own detection service, which reads the reader's settings
 * key under the current user. It also supplies a process service for launching and the parameter
 * builder. Each Create call builds a new set.
 */
using EBookIntegration.Core.Services;
using EBookIntegration.Infrastructure.Services;
using Microsoft.Win32;

namespace EBookIntegration.Core.Factories
{
    public class EBookReaderCommunicationServiceFactory
    {
        private const string RegistryKeyForEBookReaderSettings = "Software\\VB and VBA Program Settings\\SMSeBookReaderSettings\\Prefs";

        public IEBookReaderCommunicationService Create()
        {
            return new EBookReaderCommunicationService(new EBookReaderDetectionService(new RegistryService(Registry.CurrentUser, RegistryKeyForEBookReaderSettings), new FileService(), new ProcessService()), new ProcessService(), new EBookParameterBuilderService());
        }
    }
}
