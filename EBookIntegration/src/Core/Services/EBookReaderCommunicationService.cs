/*
 * Opens a reference in the external reader by starting the reader's executable with the argument
 * string built for that reference.
 */
using EBookIntegration.Core.Repositories;
using EBookIntegration.Infrastructure.Services;

namespace EBookIntegration.Core.Services
{
    public class EBookReaderCommunicationService : IEBookReaderCommunicationService
    {
        private readonly IEBookReaderDetectionService _detectionService;
        private readonly IProcessService _executionService;
        private readonly IEBookParameterBuilderService _parameterBuilderService;
        private readonly string _pathToEBookReaderExecutable;

        public EBookReaderCommunicationService(IEBookReaderDetectionService detectionService, IProcessService executionService, IEBookParameterBuilderService parameterBuilderService)
        {
            _detectionService = detectionService;
            _executionService = executionService;
            _parameterBuilderService = parameterBuilderService;
            // The path is read once here, so this instance never sees a later registry change. If
            // the path is missing or empty at this point, that value is kept for every later
            // launch.
            _pathToEBookReaderExecutable = detectionService.RetrievePathOfExecutable();
        }

        public void OpenReferenceInReader(EBookReference reference)
        {
            // Arguments are built on each call, so the parameter builder throws for a null
            // reference before any process starts.
            _executionService.Start(_pathToEBookReaderExecutable, _parameterBuilderService.CreateParameterStringForThisEBookReference(reference));
        }
    }
}
