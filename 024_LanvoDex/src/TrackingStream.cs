/*
 * Passes read, write, seek and length calls through to an inner stream while counting the bytes
 * written through it. RewindBy lowers that count, and it does the same on an inner TrackingStream
 * so that stacked wrappers stay in step. Seeking and Position changes leave the count untouched.
 */
using System;
using System.IO;


internal class TrackingStream : Stream
{
    private readonly Stream inner;
    private long bytesWritten;
    private long bytesRead;

    public TrackingStream(Stream inner)
    {
        this.inner = inner;
    }

    public long BytesWritten
    {
        get
        {
            return this.bytesWritten;
        }
    }

    public override bool CanRead
    {
        get
        {
            return this.inner.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return this.inner.CanSeek;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return this.inner.CanWrite;
        }
    }

    public override long Length
    {
        get
        {
            return this.inner.Length;
        }
    }

    public override long Position
    {
        get
        {
            return this.inner.Position;
        }
        set
        {
            // Setting Position is a seek from the start of the inner stream.
            this.inner.Seek(value, SeekOrigin.Begin);
        }
    }

    public void RewindBy(long count)
    {
        // The subtraction happens before the check. After writing 10 bytes, RewindBy(7) leaves 3,
        // and a further RewindBy(4) throws with the count already at -1.
        this.bytesWritten -= count;
        if (this.bytesWritten < 0L)
        {
            throw new InvalidOperationException();
        }
        TrackingStream innerTracking = this.inner as TrackingStream;
        if (innerTracking != null)
        {
            innerTracking.RewindBy(count);
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int num = this.inner.Read(buffer, offset, count);
        this.bytesRead += (long)num;
        return num;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.inner.Write(buffer, offset, count);
        // The count is added only after the inner write returns, so a write that throws is not
        // counted.
        this.bytesWritten += (long)count;
    }

    public override void Flush()
    {
        this.inner.Flush();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return this.inner.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        this.inner.SetLength(value);
    }
}
