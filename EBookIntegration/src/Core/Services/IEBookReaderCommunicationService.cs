/*
 * Declares opening one e-book reference in the external reader.
 */
using EBookIntegration.Core.Repositories;

namespace EBookIntegration.Core.Services
{
    public interface IEBookReaderCommunicationService
    {
        void OpenReferenceInReader(EBookReference reference);
    }
}
