/*
 * Uploads one document management object to the server. For a newly created document, the source
 * file must exist and is uploaded first. The server's file name becomes the CloudId, and the local
 * cache entry is renamed to match. The document record itself is sent last, and failures before
 * that point return a specific response code.
 */
using System.IO;
using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Entities.DocumentManagement;
using LorreLor.DisconnectedSystem.ServerResponses;

namespace LorreLor.DisconnectedSystem.Synchronization.Parts
{
    public class DocumentSynchronizationService : IDocumentSynchronizationService
    {
        private readonly DisconnectedDirectoryHelper _directoryHelper;
        private readonly IServerOperationService _serverOperations;

        public DocumentSynchronizationService(IServerOperationService serverOperations, DisconnectedDirectoryHelper directoryHelper)
        {
            _serverOperations = serverOperations;
            _directoryHelper = directoryHelper;
        }

        public ServerResponseCode SynchronizeDocument(DocumentManagementObject currentDocument)
        {
            // Only new documents carry a file that still has to be uploaded; existing ones skip
            // straight to the record upload.
            if (currentDocument.NewlyCreatedDocument)
            {
                if (!File.Exists(currentDocument.SourceFile))
                {
                    return ServerResponseCode.FileMissing;
                }
                string serverFileName = _serverOperations.UploadFile(currentDocument);
                if (string.IsNullOrWhiteSpace(serverFileName))
                {
                    return ServerResponseCode.FileUploadError;
                }

                // CloudId must be set before the cache rename, which uses the new cloud name.
                currentDocument.CloudId = serverFileName;
                _serverOperations.ChangeDocumentNameInLocalCacheToNewCloudIdName(currentDocument);
            }

            // Internalid is overwritten only after the file upload and rename have succeeded,
            // immediately before the record is sent.
            if (currentDocument.NewlyCreatedDocument)
            {
                currentDocument.Internalid = -1;
            }

            // The result of the record upload is not inspected, so Success is returned whenever
            // the file steps passed.
            _serverOperations.UploadDocument(currentDocument);
            return ServerResponseCode.Success;
        }
    }
}
