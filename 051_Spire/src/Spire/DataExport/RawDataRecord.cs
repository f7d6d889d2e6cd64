/*
 * Record subtype that adds nothing beyond forwarding its four constructor arguments to the base.
 */
namespace Spire.DataExport
{
    internal class RawDataRecord : sprg1
    {
        public RawDataRecord(spraz parent, ushort id, ushort size, byte[] data) : base(parent, id, size, data)
        {
        }
    }
}
