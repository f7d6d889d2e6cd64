/*
 * Four consecutive uints, UInt1 to UInt4, sixteen bytes in total.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct41
    {
        public uint UInt1;
        public uint UInt2;
        public uint UInt3;
        public uint UInt4;
    }
}
