/*
 * Adapts a Stream to SharedStreamSource: GetBytes seeks to the requested position before each
 * read, Length forwards to the stream, and ReleaseStream closes the stream only when closestream
 * is true.
 */
using System.IO;

class StreamWrapper : SharedStreamSource
{
    private bool closestream;
    private Stream sourcestream;
    public StreamWrapper(Stream stream, bool closestream)
    {
        this.sourcestream = stream;
        this.closestream = closestream;
    }

    protected override void ReleaseStream()
    {
        if (this.closestream)
        {
            sourcestream.Close();
        }

        this.sourcestream = null;
        base.ReleaseStream();
    }

    internal override int GetBytes(long position, byte[] buffer, int offset, int count)
    {
        // Setting Position before every read lets callers read at any offset but requires a
        // seekable stream.
        this.sourcestream.Position = position;
        return this.sourcestream.Read(buffer, offset, count);
    }

    internal override long Length
    {
        get
        {
            return this.sourcestream.Length;
        }
    }
}
