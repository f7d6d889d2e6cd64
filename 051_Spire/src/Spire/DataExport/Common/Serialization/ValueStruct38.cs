/*
 * Byte-packed mix of words and bytes with no padding: three ushorts, eight bytes at offsets 6 to
 * 13, Word4 at 14, four bytes at 16 to 19, and Word5 at 20, for 22 bytes in total.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ValueStruct38
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public byte Byte1;
        public byte Byte2;
        public byte Byte3;
        public byte Byte4;
        public byte Byte5;
        public byte Byte6;
        public byte Byte7;
        public byte Byte8;
        public ushort Word4;
        public byte Byte9;
        public byte Byte10;
        public byte Byte11;
        public byte Byte12;
        public ushort Word5;
    }
}
