/*
 * Reads string values from one subkey under a base key. A missing subkey returns an empty string,
 * and a missing value returns null.
 */
using System;
using Microsoft.Win32;

namespace EBookIntegration.Infrastructure.Services
{
    public class RegistryService : IRegistryService
    {
        private readonly RegistryKey _baseRegistryKey;
        private readonly string _subKey;

        public RegistryService(RegistryKey baseRegistryKey, string subKey)
        {
            _baseRegistryKey = baseRegistryKey;
            _subKey = subKey;
        }

        public string Read(string keyName)
        {
            using (var rootKey = _baseRegistryKey)
            {
                using (var key = rootKey.OpenSubKey(_subKey))
                {
                    if (key == null)
                        return "";
                    try
                    {
                        // The value name is upper-cased before the lookup. A non-string value
                        // makes the cast throw, which the catch turns into an empty string.
                        return (string)key.GetValue(keyName.ToUpper());
                    }
                    catch (Exception)
                    {
                        return "";
                    }
                }
            }
        }
    }
}
