/*
 * Wraps one ushort field, Word1; the struct is two bytes.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct33
    {
        public ushort Word1;
    }
}
