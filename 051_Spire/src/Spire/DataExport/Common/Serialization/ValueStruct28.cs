/*
 * Two ushorts, a uint at offset 4, then six ushorts from offset 8; two-byte packing makes it 20
 * bytes.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ValueStruct28
    {
        public ushort Word1;
        public ushort Word2;
        public uint UInt1;
        public ushort Word3;
        public ushort Word4;
        public ushort Word5;
        public ushort Word6;
        public ushort Word7;
        public ushort Word8;
    }
}
