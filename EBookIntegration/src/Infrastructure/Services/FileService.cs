/*
 * Checks whether a file exists and turns any exception from that check into false, so callers get
 * a plain yes or no.
 */
using System;
using System.IO;

namespace EBookIntegration.Infrastructure.Services
{
    public class FileService : IFileService
    {
        public bool IsFileExisting(string filename)
        {
            try
            {
                return File.Exists(filename);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
