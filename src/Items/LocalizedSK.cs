/*
 * Key of one localized text entry, built from an owner key, a language code and a property index.
 */
using System;
using System.Text;

namespace Sellerix.Storage.Items
{
    public class LocalizedSK : StorageKey
    {
        public LocalizedSK(long key) : base(key) { }
        protected LocalizedSK(params byte[] bytes) : base(bytes) { }

        public LocalizedSK(StorageKey key, params byte[] bytes) : base(key, bytes) { }

        public static LocalizedSK Create(StorageKey storageKey, string languageCode, byte propertyIndex)
        {
            if(string.IsNullOrEmpty(languageCode)) throw new ArgumentNullException(nameof(languageCode));

            var bytes = Encoding.UTF8.GetBytes(languageCode);
            
            // The suffix is the code's UTF-8 bytes plus one index byte; owner bytes 07, code "en"
            // and index 3 give 07 65 6E 03, and the whole must fit the base key's 8-byte limit or
            // its constructor throws.
            var suffix = new byte[bytes.Length + 1];

            for (var i = 0; i < bytes.Length; i++)
            {
                suffix[i] = bytes[i];
            }

            suffix[bytes.Length] = propertyIndex;

            return new LocalizedSK(storageKey, suffix);
        }
    }
}
