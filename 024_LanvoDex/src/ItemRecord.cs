/*
 * Wraps a single MetafileBounds value as a record.
 */
using LanvoDex.Native;

internal struct ItemRecord
{

    public MetafileBounds bounds;

}
