/*
 * Byte-packed: four single bytes, a uint at offset 4, an embedded Ref8 at offset 8, then three
 * ushorts immediately after it.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ValueStruct12
    {
        public byte Byte1;
        public byte Byte2;
        public byte Byte3;
        public byte Byte4;
        public uint UInt1;
        public Ref8 Ref;
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
    }
}
