/*
 * Serves a byte array as streams; each CloneTo opens a new MemoryStream over mjk, and Clone shares
 * that same array.
 */
using System.IO;

internal class ByteArraySource : StreamSourceBase
{
    private ByteArraySource() : base()
    {
    }

    public ByteArraySource(byte[] bytes)
    {
        this.mjk = bytes;
    }

    public override Stream CloneTo()
    {
        return new MemoryStream(mjk);
    }

    public override object Clone()
    {
        return new ByteArraySource(mjk);
    }
}
