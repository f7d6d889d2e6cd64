/*
 * Byte-packed: two bytes, a ushort at offset 2, five uints spanning offsets 4 to 23, then four
 * ushorts from offset 24, 32 bytes total.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ValueStruct30
    {
        public byte Byte1;
        public byte Byte2;
        public ushort Word1;
        public uint UInt1;
        public uint UInt2;
        public uint UInt3;
        public uint UInt4;
        public uint UInt5;
        public ushort Word2;
        public ushort Word3;
        public ushort Word4;
        public ushort Word5;
    }
}
