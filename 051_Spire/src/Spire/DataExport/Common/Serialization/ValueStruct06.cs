/*
 * Byte-packed mix of words, a double, an int and single bytes with no padding. Double1 starts at
 * offset 6, Int1 at 16 and Byte1 at 22, and the struct spans 35 bytes.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ValueStruct06
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public double Double1;
        public ushort Word4;
        public int Int1;
        public ushort Word5;
        public byte Byte1;
        public ushort Word6;
        public ushort Word7;
        public byte Byte2;
        public byte Byte3;
        public byte Byte4;
        public byte Byte5;
        public byte Byte6;
        public byte Byte7;
        public ushort Word8;
    }
}
