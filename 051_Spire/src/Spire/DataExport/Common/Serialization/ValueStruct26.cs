/*
 * One ushort, Word1, so the struct is two bytes.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct26
    {
        public ushort Word1;
    }
}
