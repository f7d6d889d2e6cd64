/*
 * Wraps another stream and passes reads and writes through to it while feeding every transferred
 * byte to a Crc32Table; the value crc.wqa() returns is what Read compares against the optional
 * length limit and what Position reports. Writes are never limited. Seeking and setting length or
 * position throw, so the wrapper is forward only, and Close closes the inner stream unless
 * leaveOpen is set.
 */
using System.IO;

/// <summary> A stream that counts and checksums the bytes read or written through it, optionally limiting how many bytes may be read.</summary>
internal class SourceStream : Stream, System.IDisposable
{
    /// <summary>
    /// Sentinel for no limit, set to -99 in the static constructor; the public length constructors
    /// reject negative lengths, so a caller cannot get an instance by passing it through them.
    /// </summary>
    private static readonly long UnsetLengthLimit;
    private readonly Crc32Table crc;
    private readonly Stream innerStream;
    private bool leaveStreamOpen;
    /// <summary>
    /// Constructors without a leaveOpen argument leave the inner stream open on Close.
    /// </summary>
    public SourceStream(Stream stream) : this(true, UnsetLengthLimit, stream)
    {
    }
    public SourceStream(Stream stream, bool leaveOpen) : this(leaveOpen, UnsetLengthLimit, stream)
    {
    }
    public SourceStream(Stream stream, long length) : this(true, length, stream)
    {
        int stringId = 0;
        // This check runs after the chained private constructor has already stored the length.
        if (length < 0L)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
        }
    }
    public SourceStream(Stream stream, long length, bool leaveOpen) : this(leaveOpen, length, stream)
    {
        int stringId = 19;
        if (length < 0L)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringId));
        }
    }
    /// <summary>
    /// Every constructor chains to the private one, which always overwrites this initializer.
    /// </summary>
    private readonly long lengthLimit = -99L;


    /// <summary> Initialises a new instance of the <see cref="T:SourceStream"/> class.
    /// 	</summary>
    /// <param name="leaveOpen"> </param>
    /// <param name="length"> </param>
    /// <param name="stream"> </param>
    private SourceStream(bool leaveOpen, long length, Stream stream)
    {
        innerStream = stream;
        crc = new Crc32Table();
        lengthLimit = length;
        leaveStreamOpen = leaveOpen;
    }

    public long GetPosition()
    {
        return crc.wqa();
    }

    public int GetOffset()
    {
        return crc.wqb();
    }

    public bool GetLeaveOpen()
    {
        return leaveStreamOpen;
    }

    public void SetLeaveOpen(bool leaveOpen)
    {
        leaveStreamOpen = leaveOpen;
    }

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
            // With a limit set, Length reports the limit even if the inner stream is shorter.
            if (lengthLimit == UnsetLengthLimit)
            {
                return innerStream.Length;
            }
            return lengthLimit;
        }
    }

    public override long Position
    {
        get
        {
            return crc.wqa();
        }
        set
        {
            throw new System.NotSupportedException();
        }
    }

    void System.IDisposable.Dispose()
    {
        Close();
    }

    /// <param name="buffer"> </param>
    /// <param name="offset"> </param>
    /// <param name="count"> </param>
    /// <returns> </returns>
    public override int Read(byte[] buffer, int offset, int count)
    {
        int bytesToRead = count;
        if (lengthLimit != UnsetLengthLimit)
        {
            // Once the limit is reached, every further Read returns 0, which callers see as end of
            // stream.
            if (crc.wqa() >= lengthLimit)
            {
                return 0;
            }
            long remaining = lengthLimit - crc.wqa();
            // Clamps the request to what is left; with a limit of 100, 90 bytes already taken and
            // count 64, only 10 are requested. The cast cannot overflow because remaining is below
            // an int count here.
            if (remaining < count)
            {
                bytesToRead = (int)remaining;
            }
        }
        int bytesRead = innerStream.Read(buffer, offset, bytesToRead);
        if (bytesRead > 0)
        {
            // Only the bytes actually returned reach crc, so a short read adds just those bytes.
            crc.wqa(buffer, offset, bytesRead);
        }
        return bytesRead;
    }

    /// <param name="buffer"> </param>
    /// <param name="offset"> </param>
    /// <param name="count"> </param>
    public override void Write(byte[] buffer, int offset, int count)
    {
        // Bytes reach crc before the inner write, so they are included even if that write then
        // throws.
        if (count > 0)
        {
            crc.wqa(buffer, offset, count);
        }
        innerStream.Write(buffer, offset, count);
    }

    public override void Flush()
    {
        innerStream.Flush();
    }

    /// <param name="offset"> </param>
    /// <param name="origin"> </param>
    /// <returns> </returns>
    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        throw new System.NotSupportedException();
    }

    /// <param name="value"> </param>
    public override void SetLength(long value)
    {
        throw new System.NotSupportedException();
    }

    public override void Close()
    {
        base.Close();
        if (!leaveStreamOpen)
        {
            innerStream.Close();
        }
    }

    static SourceStream()
    {
        UnsetLengthLimit = -99L;
    }
}
