/*
 * Keeps an item's payload as raw bytes, read with a length from ldu() and written back unchanged.
 */
using System.IO;

internal class FallbackItem : IBinaryItem
{
    private byte[] data;

    internal FallbackItem(int iName, int iInfo)
        : base(iName, iInfo) { }

    internal override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
    {
        data = reader.ReadBytes(ldu());
    }

    internal override void __n5feceb66ffc86f38d952786c(BinaryWriter w)
    {
        // Writes only the bytes, with no length prefix.
        w.Write(data);
    }
}
