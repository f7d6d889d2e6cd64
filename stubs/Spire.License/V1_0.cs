// Stand-in for the maker's licence component (namespace V1_0, key BLOB types); it always answers unlicensed.
// Written from the callers in 060_RSA: the CryptoAPI key BLOB kinds and algorithm id, the error it throws,
// and the hidden-string helper, which hands its text back unchanged (no decoding).
using System;

namespace Spire.License.V1_0
{
    public enum KeyBlobType : byte
    {
        PublicKeyBlob = 0x06,
        PrivateKeyBlob = 0x07,
    }

    public enum AlgorithmIdentifier : uint
    {
        CALG_RSA_KEYX = 0x0000A400,
    }

    public class EEncryptionError : Exception
    {
        public EEncryptionError(string message) : base(message)
        {
        }
    }

    public static class Product
    {
        public static string b(string text, int key)
        {
            return text;
        }
    }
}
