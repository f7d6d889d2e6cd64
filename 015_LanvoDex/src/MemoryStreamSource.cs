/*
 * Opens the held byte array as a new MemoryStream on each call. Clones share that same array
 * reference.
 */
using System.IO;

internal class MemoryStreamSource : StreamSource
{
    byte[] data;
    private MemoryStreamSource() { }

    public MemoryStreamSource(byte[] data)
    {
        this.data = data;
    }

    public override Stream OpenStream()
    {
        return new MemoryStream(this.data);
    }

    public override object Clone()
    {
        return new MemoryStreamSource(this.data);
    }
}
