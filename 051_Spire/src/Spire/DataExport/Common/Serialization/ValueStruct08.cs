/*
 * Two ushorts, then four uints starting at offset 4; two-byte packing makes it 20 bytes.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ValueStruct08
    {
        public ushort Word1;
        public ushort Word2;
        public uint UInt1;
        public uint UInt2;
        public uint UInt3;
        public uint UInt4;
    }
}
