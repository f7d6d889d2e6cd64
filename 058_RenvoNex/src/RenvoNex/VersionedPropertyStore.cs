/*
 * Base store that reports a fixed format tag, exposes a subclass-built buffer as its state, and
 * packs a long into four bytes.
 */
using System.IO;

namespace RenvoNex
{
    internal abstract class VersionedPropertyStore : CodePageStore
    {
        protected abstract MemoryStream CreateBuffer();

        public string FormatVersion()
        {
            return "__properties_version1.0";
        }

        public object GetState()
        {
            return CreateBuffer();
        }

        internal static byte[] EncodeLong(long A_0)
        {
            // Only the low 32 bits are kept, least significant byte first; for example, 0x01020304
            // gives bytes 04 03 02 01.
            byte[] array = new byte[4];
            array[0] = (byte)(A_0 & 255L);
            A_0 >>= 8;
            array[1] = (byte)(A_0 & 255L);
            A_0 >>= 8;
            array[2] = (byte)(A_0 & 255L);
            A_0 >>= 8;
            array[3] = (byte)(A_0 & 255L);
            return array;
        }
    }
}
