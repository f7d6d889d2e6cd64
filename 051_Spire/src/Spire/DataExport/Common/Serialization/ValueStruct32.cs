/*
 * A ushort followed by an embedded Ref8 at offset 2, two-byte packed.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct ValueStruct32
    {
        public ushort Word1;
        public Ref8 Ref;
    }
}
