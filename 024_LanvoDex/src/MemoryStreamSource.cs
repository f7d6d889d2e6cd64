/*
 * Each OpenStream call returns a new MemoryStream over the same byte array, and the copy override
 * returns a new wrapper sharing that array.
 */
using System.IO;

internal class MemoryStreamSource : spr6237
{
    private byte[] data;

    private MemoryStreamSource()
    {
    }

    public MemoryStreamSource(byte[] bytes)
    {
        data = bytes;
    }

    public override Stream OpenStream()
    {
        return new MemoryStream(data);
    }

    public override object __n4e07408562bedb8b60ce05c1()
    {
        return new MemoryStreamSource(data);
    }
}
