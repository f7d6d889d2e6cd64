/*
 * A single ushort field, Word1, two bytes with no padding.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct34
    {
        public ushort Word1;
    }
}
