/*
 * Wraps an in-memory byte array as a byte source whose streams each start fresh over that array.
 */
using System.IO;

internal partial class ByteArrayStreamSource : IByteSource
{
    private ByteArrayStreamSource()
    {
    }

    public ByteArrayStreamSource(byte[] data)
    {
        this.bytes = data;
    }

    public override Stream OpenStream()
    {
        return new MemoryStream(this.bytes);
    }

    public override object Clone()
    {
        // The clone shares this array rather than copying it.
        return new ByteArrayStreamSource(this.bytes);
    }
}
