/*
 * Holds four ushorts, then two ints, packed to two-byte alignment; Int1 sits at offset 8, and the
 * total is 16 bytes.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ValueStruct03
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public ushort Word4;
        public int Int1;
        public int Int2;
    }
}
