/*
 * Holds a single ushort, Word1; two bytes total.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct23
    {
        public ushort Word1;
    }
}
