/*
 * Three ushorts, then an int at offset 6; two-byte packing makes it 10 bytes.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ValueStruct40
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public int Int1;
    }
}
