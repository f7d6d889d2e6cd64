/*
 * An embedded Ref8 at offset 0, followed by two ushorts, two-byte packed.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ValueStruct14
    {
        public Ref8 Ref;
        public ushort Word1;
        public ushort Word2;
    }
}
