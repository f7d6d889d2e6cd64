/*
 * One ushort field, Word1, two bytes in size.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct19
    {
        public ushort Word1;
    }
}
