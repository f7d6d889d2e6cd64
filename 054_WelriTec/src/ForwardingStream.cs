/*
 * Wraps another ByteStream, takes its name, and passes every read, write, seek, length and flag
 * query straight through to it.
 */
using System;
using System.IO;

internal class ForwardingStream : ByteStream
{
    /// <summary>
    /// Set to null by Dispose, and every forwarded member dereferences it.
    /// </summary>
    private ByteStream innerStream;

    public override bool CanRead
    {
        get
        {
            return innerStream.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return innerStream.CanSeek;
        }
    } 

    public override bool CanWrite
    {
        get
        {
            return innerStream.CanWrite;
        }
    } 

    public override long Length
    {
        get
        {
            return innerStream.Length;
        }
    } 

    public override long Position
    {
        get
        {
            return innerStream.Position;
        }
        set
        {
            innerStream.Position = value;
        }
    }

    public ForwardingStream(ByteStream stream) : base(stream.Name)
    {
        innerStream = stream;
    }

    public override void Flush()
    {
        innerStream.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return innerStream.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return innerStream.Seek(offset, origin);
    }
    public override void SetLength(long value)
    {
        innerStream.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        innerStream.Write(buffer, offset, count);
    }
    protected override void Dispose(bool disposing)
    {
        // A null inner stream means the wrapper has already been disposed, so repeated Dispose
        // calls do nothing. The wrapped stream is never disposed here; the wrapper only drops its
        // reference to it.
        if (innerStream == null)
            return;
        base.Dispose(disposing);
        innerStream =null;
        GC.SuppressFinalize(this);
    }
}
