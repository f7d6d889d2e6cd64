/*
 * A long and an int; four-byte packing sizes it at 12 bytes.
 */
using System.Runtime.InteropServices;

namespace Spire.DataExport.Common.Serialization
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct ValueStruct21
    {
        public long Long1;
        public int Int1;
    }
}
