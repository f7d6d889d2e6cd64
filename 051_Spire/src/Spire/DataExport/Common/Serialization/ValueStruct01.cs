/*
 * Wraps one ushort; the struct occupies two bytes with no padding.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct01
    {
        public ushort Value;
    }
}
