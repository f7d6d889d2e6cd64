/*
 * Serves content from an in-memory byte array: each OpenStream call wraps the same array in a new
 * MemoryStream, and __n4e07408562bedb8b60ce05c1 returns a new source sharing that array.
 */
using System.IO;

internal class ByteStreamSource : SizedContentSource
{
    private byte[] data;

    private ByteStreamSource()
    {
    }

    public ByteStreamSource(byte[] data)
    {
        this.data = data;
    }

    public override System.IO.Stream OpenStream()
    {
        return new System.IO.MemoryStream(data);
    }

    public override object __n4e07408562bedb8b60ce05c1()
    {
        return new ByteStreamSource(data);
    }
}
