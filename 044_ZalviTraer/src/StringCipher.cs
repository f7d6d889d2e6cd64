// The decryption of the protected app.config values FormMain reads (LicenseKey, LicenseOwner) (missing from the part).
// The cipher itself is held by no folder: an empty value (as App.config ships it) stays empty; any other value cannot be
// read here and fails plainly. No key is made here; LicenseManager's check stays as written.
using System;

namespace ZalviTraer
{
    internal static class StringCipher
    {
        public static string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }
            throw new NotSupportedException("The settings cipher is not available.");
        }
    }
}
