/*
 * Four consecutive ushorts, eight bytes with no padding between fields.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct05
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public ushort Word4;
    }
}
