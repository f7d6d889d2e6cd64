/*
 * A single ushort field named Value, two bytes in total.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct04
    {
        public ushort Value;
    }
}
