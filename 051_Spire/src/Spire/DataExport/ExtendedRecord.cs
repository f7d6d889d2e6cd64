/*
 * Record subtype whose constructor only hands parent, id, size and data to the base.
 */
namespace Spire.DataExport
{
    internal class ExtendedRecord : sprg1
    {
        public ExtendedRecord(spraz parent, ushort id, ushort size, byte[] data) : base(parent, id, size, data)
        {
        }
    }
}
