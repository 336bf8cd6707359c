/*
 * Wraps a RegistryKey so that creating, writing, reading or closing never throws. Any failure is
 * recorded by setting CreationSuccessful to false, after which SetValue does nothing and GetValue
 * returns string.Empty. Keys are opened or created with CreateSubKey, and CreateKey builds child
 * wrappers from the wrapped key. When a parent failed its Key is null, so each child also reports
 * failure.
 */
using System;
using Microsoft.Win32;

namespace LorreLor.Helpers
{
    public class RegistryKeyWithStatus : IDisposable
    {
        private RegistryKey Key { get; set; }
        public bool CreationSuccessful { get; set; }

        /// <summary>
        /// Yields a wrapper with a null Key and CreationSuccessful false, which the private
        /// CreateKey returns for every failure case.
        /// </summary>
        private RegistryKeyWithStatus()
        {
			// nothing to do here
        }

        /// <summary>
        /// Builds a temporary wrapper and copies its key only on success. On failure this instance
        /// keeps a null Key and false status.
        /// </summary>
        public RegistryKeyWithStatus(RegistryKey baseKey, string subKey)
        {
            var newKey = CreateKey(baseKey, subKey);

            if (newKey.CreationSuccessful)
            {
                CreationSuccessful = newKey.CreationSuccessful;
                Key = newKey.Key;
            }
        }

        /// <summary>
        /// Setting Key to null after closing makes a later Dispose, for example at the end of a
        /// using block, skip a second Close.
        /// </summary>
        public void Close()
        {
            try
            {
                if (Key != null)
                {
                    Key.Close();
                    Key = null;
                }
            }
            catch (Exception)
            {
                CreationSuccessful = false;
            }
        }

        public void SetValue(string keyName, string value)
        {
            if (!CreationSuccessful)
            {
                return;
            }

            try
            {
                if (Key != null)
                {
                    Key.SetValue(keyName, value);
                }
            }
            catch (Exception)
            {
                CreationSuccessful = false;
            }
        }

        public void SetValue(string keyName, string value, RegistryValueKind registryValueKind)
        {
            if (!CreationSuccessful)
            {
                return;
            }

            try
            {
                if (Key != null)
                {
                    Key.SetValue(keyName, value, registryValueKind);
                }
            }
            catch (Exception)
            {
                CreationSuccessful = false;
            }
        }

        /// <summary>
        /// Children of a failed wrapper get a null base key and so fail too, without throwing.
        /// </summary>
        public RegistryKeyWithStatus CreateKey(string subKey)
        {
            return new RegistryKeyWithStatus(Key, subKey);
        }

        /// <summary>
        /// Null base key, blank subKey name and exceptions from CreateSubKey all produce a failed
        /// wrapper instead of throwing.
        /// </summary>
        private RegistryKeyWithStatus CreateKey(RegistryKey baseKey, string subKey)
        {
            if (baseKey == null)
            {
                return new RegistryKeyWithStatus();
            }

            if (string.IsNullOrWhiteSpace(subKey))
            {
                return new RegistryKeyWithStatus();
            }

            RegistryKey newKey;
            try
            {
                newKey = baseKey.CreateSubKey(subKey);
            }
            catch (Exception)
            {
                return new RegistryKeyWithStatus();
            }

            return new RegistryKeyWithStatus {Key = newKey, CreationSuccessful = true};
        }

        /// <summary>
        /// Unlike Close, this leaves Key set after closing it.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (Key != null)
                {
                    Key.Close();
                }
            }
            catch (Exception)
            {
                CreationSuccessful = false;
            }
        }

        /// <summary>
        /// A missing value or a non-string value, such as a DWORD, both read as string.Empty
        /// because of the "as string" conversion.
        /// </summary>
        public string GetValue(string key)
        {

            if (!CreationSuccessful)
            {
                return string.Empty;
            }

            var value = string.Empty;

            try
            {
                value = Key.GetValue(key, string.Empty) as string ?? string.Empty;
            }
            catch (Exception)
            {
                CreationSuccessful = false;
            }

            return value;
        }

    }
}
