/*
 * Five doubles at offsets 0 to 32 and a trailing ushort at offset 40; two-byte packing gives 42
 * bytes.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ValueStruct25
    {
        public double Double1;
        public double Double2;
        public double Double3;
        public double Double4;
        public double Double5;
        public ushort Word1;
    }
}
