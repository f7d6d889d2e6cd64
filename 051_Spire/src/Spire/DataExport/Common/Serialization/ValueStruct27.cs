/*
 * Seven consecutive ushorts, Word1 to Word7, occupying 14 bytes with no padding.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct27
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public ushort Word4;
        public ushort Word5;
        public ushort Word6;
        public ushort Word7;
    }
}
