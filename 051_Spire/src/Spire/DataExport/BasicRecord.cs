/*
 * Record subtype that forwards parent, id, size and data to its base.
 */
namespace Spire.DataExport
{
    internal class BasicRecord : sprg1
    {
        public BasicRecord(spraz parent, ushort id, ushort size, byte[] data) : base(parent, id, size, data)
        {
        }
    }
}
