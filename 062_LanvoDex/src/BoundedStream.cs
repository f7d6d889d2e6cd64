using System;
using System.IO;

/// <summary>
/// Wraps an existing stream, passes the transferred data to a checksum calculator
/// and optionally limits the readable length.
/// </summary>
internal class BoundedStream : Stream, IDisposable
{
    /// <summary>
    /// Value marking that no length is set
    /// </summary>
    private static readonly long NoLength = -99;

    /// <summary>
    /// Checksum calculator
    /// </summary>
    private readonly ChecksumCalculator Wrapper;

    /// <summary>
    /// Base stream
    /// </summary>
    private readonly Stream BaseStream;

    /// <summary>
    /// Logical length of the stream
    /// </summary>
    private readonly long LengthValue = -99;

    /// <summary>
    /// When set to true, the wrapped stream is never closed
    /// </summary>
    private bool KeepOpen;

    /// <summary>
    /// Creates a new stream
    /// </summary>
    /// <param name="aStream">Base stream</param>
    public BoundedStream(Stream aStream) : this(true, NoLength, aStream)
    {
    }

    /// <summary>
    /// Creates a new stream
    /// </summary>
    /// <param name="aStream">Base stream</param>
    /// <param name="aOwner">When true, the base stream is kept open when this stream is closed, when false, the base stream is closed too.</param>
    public BoundedStream(Stream aStream, bool aOwner) : this(aOwner, NoLength, aStream)
    {
    }

    /// <summary>
    /// Creates a new stream for handling length
    /// </summary>
    /// <param name="aStream">Base stream</param>
    /// <param name="aLength">Length</param>
    public BoundedStream(Stream aStream, long aLength)
        : this(true, aLength, aStream)
    {
        if (aLength < 0)
        {
            throw new ArgumentException("length");
        }
    }

    /// <summary>
    /// Creates a new stream for handling length
    /// </summary>
    /// <param name="aStream">A stream to wrap</param>
    /// <param name="aLength">Length</param>
    /// <param name="aOwner">When true, the base stream is kept open when this stream is closed.</param>
    public BoundedStream(Stream aStream, long aLength, bool aOwner)
        : this(aOwner, aLength, aStream)
    {
        if (aLength < 0)
        {
            throw new ArgumentException("length");
        }
    }

    private BoundedStream(bool aOwner, long aLength, Stream aStream)
    {
        BaseStream = aStream;
        Wrapper = new ChecksumCalculator();
        LengthValue = aLength;
        KeepOpen = aOwner;
    }

    /// <summary>
    /// Returns the position in the stream
    /// </summary>
    public long GetOffset()
    {
        return Wrapper.ᜀ();
    }

    /// <summary>
    /// Returns the count kept by the checksum calculator
    /// </summary>
    public int GetBufferedCount()
    {
        return Wrapper.ᜁ();
    }

    /// <summary>
    /// Returns true if the wrapped stream is kept open when this stream is closed.
    /// </summary>
    public bool GetCloseBaseStream()
    {
        return KeepOpen;
    }

    /// <summary>
    /// Sets whether the wrapped stream is kept open when this stream is closed.
    /// </summary>
    public void SetCloseBaseStream(bool aValue)
    {
        KeepOpen = aValue;
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports reading.
    /// </summary>
    public override bool CanRead
    {
        get { return BaseStream.CanRead; }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports seeking.
    /// </summary>
    public override bool CanSeek
    {
        get { return BaseStream.CanSeek; }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports writing.
    /// </summary>
    public override bool CanWrite
    {
        get { return BaseStream.CanWrite; }
    }

    /// <summary>
    /// Length of the stream
    /// </summary>
    public override long Length
    {
        get
        {
            if (LengthValue != NoLength)
            {
                return LengthValue;
            }
            return BaseStream.Length;
        }
    }


    /// <summary>
    /// Position in the stream
    /// </summary>
    public override long Position
    {
        get { return Wrapper.ᜀ(); }
        set { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Dispose the stream
    /// </summary>
    void IDisposable.Dispose()
    {
        Close();
    }

    /// <summary>
    /// Read function
    /// </summary>
    public override int Read(byte[] aBuffer, int aOffset, int aCount)
    {
        int l = aCount;
        // if target has to hold logical length, apply it
        if (LengthValue != NoLength)
        {
            // no reading ahead
            if (Wrapper.ᜀ() >= LengthValue)
            {
                // EOF
                return 0;
            }
            
            // set readable length to value remaining before declared end
            long toRead = LengthValue - Wrapper.ᜀ();
            if (toRead < l)
            {
                l = (int)toRead;
            }
        }

        // try to read
        int result = BaseStream.Read(aBuffer, aOffset, l);
        
        // if read was okay (didn't return EOF), move target
        if (result > 0)
        {
            Wrapper.ᜀ(aBuffer, aOffset, result);
        }

        // forward result to caller
        return result;
    }

    /// <summary>
    /// Write function
    /// </summary>
    public override void Write(byte[] aBuffer, int aOffset, int aCount)
    {
        if (aCount > 0)
        {
            Wrapper.ᜀ(aBuffer, aOffset, aCount);
        }

        // write to target
        BaseStream.Write(aBuffer, aOffset, aCount);
    }

    /// <summary>
    /// Flush the stream data
    /// </summary>
    public override void Flush()
    {
        BaseStream.Flush();
    }

    /// <summary>
    /// Set the stream pointer to the specified location
    /// </summary>
    public override long Seek(long aOffset, SeekOrigin aFlush)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Set the length for the data
    /// </summary>
    public override void SetLength(long aLength)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Close the stream
    /// </summary>
    public override void Close()
    {
        base.Close();

        if (!KeepOpen)
        {
            BaseStream.Close();
        }
    }
}
