/*
 * Holds one record read from a BigEndianReader. Read fills sortKey, checksum, offset, length and
 * flags in that order and leaves version and data untouched.
 */
using System.Security.Policy;

internal class TableRecord
{
    internal uint sortKey;
    internal uint checksum;
    internal uint offset;
    internal uint length;
    internal uint flags;
    internal uint version;
    internal byte[] data;

    internal void Read(BigEndianReader reader)
    {
        sortKey = reader.absu();
        checksum = reader.absu();
        offset = reader.absu();
        length = reader.absu();
        flags = reader.absu();
    }
}
