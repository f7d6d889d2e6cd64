/*
 * Exposes a read-only, seekable window over a SharedSource from startOffset to endOffset, or to
 * the source's reported end when endOffset is long.MaxValue. Each instance calls aag on its source
 * when built and aah once on Close, so every slice, clones included, needs its own Close. Reads
 * turn the slice position into an absolute source offset and call the source until the request is
 * met or a read returns 0.
 */
using System;
using System.IO;

internal class StreamSlice : SegmentStream, ICloneable
{
    private SharedSource source;
    private bool disposed;
    private long endOffset;
    private long position;

    private long startOffset;

    /// <summary>
    /// The second offset becomes the end and the first the start; a null parent leaves source null
    /// and skips aag.
    /// </summary>
    public StreamSlice(SharedSource parentStream, long headerOffset, long dataOffset)
    {
        if (parentStream != null)
        {
            parentStream.aag();
            this.source = parentStream;
        }

        this.startOffset = headerOffset;
        this.endOffset = dataOffset;
    }

    private StreamSlice(SharedSource parentStream, long headerOffset, long dataOffset,
        long position)
        : this(parentStream, headerOffset, dataOffset)
    {
        this.position = position;
    }

    public object Clone()
    {
        this.CheckDisposed();
        // Building through the public constructor calls aag again, so the clone owns its own
        // reference; it copies the current position but moves independently afterwards.
        return new StreamSlice(this.source, this.startOffset, this.endOffset, this.position);
    }

    public override void Close()
    {
        if (this.source != null)
        {
            // Nulling source below makes a second Close skip aah, pairing the release with the
            // single aag from construction.
            this.source.aah();
            this.source = null;
        }

        this.disposed = true;
        base.Close();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    public override void Flush()
    {
        throw new NotSupportedException();
    }

    public override int Read(byte[] buf, int off, int cnt)
    {
        this.CheckDisposed();
        // Clamps the request to what is left: with start 100, end 150 and position 40, a count of
        // 20 becomes 10. Past the end the result goes negative, and the next check returns 0.
        if (this.endOffset != long.MaxValue &&
            cnt > this.endOffset - this.startOffset - this.position)
        {
            cnt = (int)(this.endOffset - this.startOffset - this.position);
        }

        if (cnt == 0 || (this.endOffset != long.MaxValue &&
            this.position >= (this.endOffset - this.startOffset)))
        {
            return 0;
        }

        // Read, adjusting the count and offset as needed, until the request is filled or no more data comes.
        int total = 0;
        int nCount;
        do
        {
            // Reads at startOffset + position, so a slice starting at 100 with position 10 asks
            // the source for data at 110.
            nCount = this.source.__n5feceb66ffc86f38d952786c(this.startOffset
                + this.position, buf, off, cnt);
            cnt -= nCount;
            off += nCount;
            this.position += nCount;
            total += nCount;
        }
        while (cnt != 0 && nCount != 0);

        return total;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        this.CheckDisposed();
        switch (origin)
        {
            case SeekOrigin.Begin:
                break;
            case SeekOrigin.Current:
                offset += this.position;
                break;
            case SeekOrigin.End:
                offset = offset + this.Length;
                break;
            default:
                throw new ArgumentException(
                    "Invalid enumeration value",
                    "origin");
        }
        // Only negative targets are rejected; a position past the end is kept, and reads there
        // return 0.
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException("offset");
        }
        this.position = offset;

        return this.position;
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    private void CheckDisposed()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(
                this.GetType().FullName);
        }
    }

    public override void Write(byte[] buf, int off, int cnt)
    {
        throw new NotSupportedException();
    }

    public override bool CanRead
    {
        get
        {
            return !this.disposed;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return !this.disposed;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return false;
        }
    }

    internal override long EndOffset()
    {
        this.CheckDisposed();
        return endOffset;
    }

    public override long Length
    {
        get
        {
            this.CheckDisposed();
            if (this.endOffset == long.MaxValue)
            {
                // With the source returning 1000 and start 100, Length is 900.
                return this.source.__n5feceb66ffc86f38d952786c() - this.startOffset;
            }

            return this.endOffset - this.startOffset;
        }
    }

    public override long Position
    {
        get
        {
            this.CheckDisposed();
            return this.position;
        }
        set
        {
            this.CheckDisposed();
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            this.position = value;
        }
    }

    internal override long __n5feceb66ffc86f38d952786c()
    {
        this.CheckDisposed();
        return startOffset;
    }

    internal override IDataSource Source()
    {
        this.CheckDisposed();
        return source;
    }
}
