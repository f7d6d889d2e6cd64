/*
 * Three consecutive ushorts, Word1 to Word3, six bytes total.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct39
    {
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
    }
}
