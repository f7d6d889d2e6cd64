/*
 * Byte-packed: three ushorts, then two bytes at offsets 6 and 7, eight bytes in all.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ValueStruct20
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public byte Byte1;
        public byte Byte2;
    }
}
