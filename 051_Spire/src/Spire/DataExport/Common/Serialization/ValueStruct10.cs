/*
 * Two-byte packing places Int1 at offset 6 and Int2 at offset 14, each directly after the
 * preceding words, for 18 bytes in total.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ValueStruct10
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public int Int1;
        public ushort Word4;
        public ushort Word5;
        public int Int2;
    }
}
