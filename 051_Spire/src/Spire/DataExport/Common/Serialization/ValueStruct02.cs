/*
 * Holds two ushorts, First then Second, in four contiguous bytes.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal struct ValueStruct02
    {
        public ushort First;
        public ushort Second;
    }
}
