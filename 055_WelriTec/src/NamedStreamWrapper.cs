/*
 * Presents another NamedStream under that stream's name and forwards every read, write, seek,
 * length, position and flush member to it unchanged.
 */
using System;
using System.IO;

internal class NamedStreamWrapper : NamedStream
{
    private NamedStream innerStream;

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

    /// <summary>
    /// Name() is called before the field is set, so a null stream throws a NullReferenceException
    /// from the base call.
    /// </summary>
    public NamedStreamWrapper(NamedStream stream) : base(stream.Name())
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

    public override long Seek(long offset, System.IO.SeekOrigin origin)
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

    /// <summary>
    /// Runs base disposal and drops the reference only on the first call, and later calls find the
    /// field null and do nothing; the wrapped stream is not disposed here, so it stays open for its
    /// owner.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (innerStream != null)
        {
            base.Dispose(disposing);
            innerStream = null;
            GC.SuppressFinalize(this);
        }
    }
}
