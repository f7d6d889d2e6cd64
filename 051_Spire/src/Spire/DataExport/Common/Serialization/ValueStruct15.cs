/*
 * One ushort field, Word1, making a two-byte struct.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct15
    {
        public ushort Word1;
    }
}
