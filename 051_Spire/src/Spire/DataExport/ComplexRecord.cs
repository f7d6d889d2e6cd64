/*
 * Record subtype passing parent, id, size and data unchanged to its base.
 */
namespace Spire.DataExport
{
    internal class ComplexRecord : sprg1
    {
        public ComplexRecord(spraz parent, ushort id, ushort size, byte[] data) : base(parent, id, size, data)
        {
        }
    }
}
