using System;
using Microsoft.Win32;

namespace CyneNo
{
    /// <summary>
    /// One shared place to keep string values in the registry, under a root key the caller opens.
    /// </summary>
    public class SettingsManagerRegistry
    {
        private static SettingsManagerRegistry instance;

        private RegistryKey rootKey;

        private SettingsManagerRegistry() { }

        public static SettingsManagerRegistry getInstance()
        {
            if (instance == null)
                instance = new SettingsManagerRegistry();
            return instance;
        }

        /// <summary>
        /// The key must be opened writable for save and removeValue.
        /// </summary>
        public void setRootKey(RegistryKey key)
        {
            rootKey = key;
        }

        public void save(String name, String value)
        {
            rootKey.SetValue(name, value);
        }

        /// <summary>
        /// A value that is not there is not an error.
        /// </summary>
        public void removeValue(String name)
        {
            rootKey.DeleteValue(name, false);
        }
    }
}
