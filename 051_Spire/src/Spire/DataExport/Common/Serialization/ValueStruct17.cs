/*
 * Byte-packed: a ushort, then two bytes at offsets 2 and 3, four bytes total.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ValueStruct17
    {
        public ushort Word1;
        public byte Byte1;
        public byte Byte2;
    }
}
