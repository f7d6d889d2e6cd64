/*
 * Two ushorts, Word1 and Word2, in four contiguous bytes.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct37
    {
        public ushort Word1;
        public ushort Word2;
    }
}
