/*
 * Synchronizes one document-management object and reports the outcome as a ServerResponseCode,
 * such as ConnectionLost or FileUploadError.
 */
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.ServerResponses;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public interface IDocumentSynchronizationService
    {
        ServerResponseCode SynchronizeDocument(DocumentManagementObject currentDocument);
    }
}
