/*
 * Declares turning one e-book reference into the reader's argument string.
 */
using EBookIntegration.Core.Repositories;

namespace EBookIntegration.Core.Services
{
    public interface IEBookParameterBuilderService
    {
        string CreateParameterStringForThisEBookReference(EBookReference reference);
    }
}
