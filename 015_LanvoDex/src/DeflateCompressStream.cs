using System;
using System.IO;
using LanvoDex.General.Paper.Base.Zip;

/// <summary>
/// A stream that compresses or decompresses data in the raw deflate format.
/// </summary>
internal class DeflateCompressStream : System.IO.Stream, IDisposable
{

    internal ZlibStreamCore innerStream;
    private bool disposed;


    /// <summary>
    /// Create a DeflateCompressStream using the specified CompressionMode.
    /// </summary>
    /// 
    /// <remarks>
    /// When mode is CompressionMode.Compress, the stream will use the
    /// default compression level.  The "captive" stream will be closed when
    /// this stream is closed.
    /// </remarks>
    /// 
    /// <param name="stream">The stream which will be read or written.</param>
    /// <param name="mode">Indicates whether to compress or decompress.</param>
    public DeflateCompressStream(System.IO.Stream stream, CompressionMode mode)
            : this(stream, mode, CompressionLevel.Default, false)
    {
    }

    /// <summary>
    /// Create a DeflateCompressStream using the specified CompressionMode.
    /// </summary>
    /// <param name="stream">The stream which will be read or written. This is called the
    /// "captive" stream in other places in this documentation.</param>
    /// <param name="mode">Indicates whether to compress or decompress.</param>
    /// <param name="leaveOpen">true if the application would like the stream to
    /// remain open after inflation/deflation.</param>
    public DeflateCompressStream(System.IO.Stream stream, CompressionMode mode, bool leaveOpen)
            : this(stream, mode, CompressionLevel.Default, leaveOpen)
    {
    }

    /// <summary>
    ///   Create a DeflateCompressStream using the specified CompressionMode and the specified CompressionLevel.
    /// </summary>
    ///
    /// <remarks>
    ///
    /// <para>
    ///   When mode is <c>CompressionMode.Decompress</c>, the level parameter is ignored.
    ///   The "captive" stream will be closed when this stream is closed.
    /// </para>
    ///
    /// </remarks>
    ///
    /// <param name="stream">The stream to be read or written while deflating or inflating.</param>
    /// <param name="mode">Indicates whether to compress or decompress.</param>
    /// <param name="level">A tuning knob to trade speed for effectiveness.</param>
    public DeflateCompressStream(System.IO.Stream stream, CompressionMode mode, CompressionLevel level)
            : this(stream, mode, level, false)
    {
    }

    /// <summary>
    ///   Create a DeflateCompressStream using the specified CompressionMode, and explicitly specify
    ///   whether the stream should be left open after Deflation or Inflation.
    /// </summary>
    ///
    /// <param name="stream">The stream which will be read or written.</param>
    /// <param name="mode">Indicates whether to compress or decompress.</param>
    /// <param name="level">A tuning knob to trade speed for effectiveness.</param>
    /// <param name="leaveOpen">
    ///   true if the application would like the base stream to remain open after inflation/deflation.
    /// </param>
    public DeflateCompressStream(System.IO.Stream stream, CompressionMode mode, CompressionLevel level, bool leaveOpen)
    {
        innerStream = new ZlibStreamCore(stream, mode, level, ZlibStreamFlavor.DEFLATE, leaveOpen);
    }


    #region Zlib properties

    /// <summary>
    /// Gets the flush behavior on the stream.
    /// </summary>
    public virtual FlushType GetFlushMode()
    {
        return this.innerStream.afta;
    }

    /// <summary>
    /// Sets the flush behavior on the stream.
    /// </summary>
    public virtual void SetFlushMode(FlushType value)
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("",12));
        }
        this.innerStream.afta = value;
    }

    /// <summary>
    ///   The size of the working buffer for the compression codec.
    /// </summary>
    public int GetBufferSize()
    {
        return this.innerStream.aftg;
    }

    /// <summary>
    ///   Sets the size of the working buffer for the compression codec.
    /// </summary>
    ///
    /// <remarks>
    /// <para>
    ///   The minimum size is 128 bytes.
    /// </para>
    ///
    /// <para>
    ///   Set this before the first call to <c>Read()</c> or <c>Write()</c> on the
    ///   stream.  If you try to set it afterwards, it will throw.
    /// </para>
    /// </remarks>
    public void SetBufferSize(int value)
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("",16));
        }

        if (innerStream.aftf != null)
            throw new CssException(LanvoDex.Actions.PdfNamedAction.b("",16));
        if (value < 128)
            throw new CssException(String.Format(LanvoDex.Actions.PdfNamedAction.b("",16), value));
        this.innerStream.aftg = value;
    }

    /// <summary> Passthrough to the compression strategy for the underlying stream.  </summary>
    public CompressionStrategy GetStrategy()
    {
        return innerStream.aftj;
    }

    /// <summary> Sets the compression strategy for the underlying stream.  </summary>
    public void SetStrategy(CompressionStrategy value)
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("",13));
        }
        this.innerStream.aftj = value;
    }
    #endregion


    #region System.IO.Stream methods
    /// <summary>
    /// Total number of bytes read in.
    /// </summary>
    public virtual long GetTotalBytesIn()
    {
        return this.innerStream.afsy.akmg;
    }

    /// <summary>
    /// Total number of bytes written out.
    /// </summary>
    public virtual long GetTotalBytesOut()
    {
        return this.innerStream.afsy.akmk;
    }



    /// <summary>
    /// Indicates whether the stream can be read.
    /// </summary>
    ///
    /// <remarks>
    /// The return value depends on whether the captive stream supports reading.
    /// </remarks>
    public override bool CanRead
    {
        get
        {
            if (disposed) throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("",4));
            return this.innerStream.afti.CanRead;
        }
    }

    /// <summary>
    /// Indicates whether the stream supports Seek operations.
    /// </summary>
    /// <remarks>
    /// Always returns false.
    /// </remarks>
    public override bool CanSeek
    {
        get { return false; }
    }

    /// <summary>
    /// Indicates whether the stream can be written.
    /// </summary>
    /// <remarks>
    /// The return value depends on whether the captive stream supports writing.
    /// </remarks>
    public override bool CanWrite
    {
        get
        {
            if (disposed) throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("",12));
            return this.innerStream.afti.CanWrite;
        }
    }

    /// <summary>
    /// Reading this property always throws a NotSupportedException.
    /// </summary>
    public override long Length
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// The position of the stream pointer.
    /// </summary>
    ///
    /// <remarks>
    ///   Setting this property always throws a NotSupportedException. Reading will return the
    ///   total bytes written out, if used in writing, or the total bytes read
    ///   in, if used in reading.
    /// </remarks>
    public override long Position
    {
        get
        {
            if (this.innerStream.afsz == ZlibStreamCore.StreamMode.Writer)
                return this.innerStream.afsy.akmk;
            if (this.innerStream.afsz == ZlibStreamCore.StreamMode.Reader)
                return this.innerStream.afsy.akmg;
            return 0;
        }

        set { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Close the stream.
    /// </summary>
    public override void Close()
    {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose the stream.
    /// </summary>
    /// <param name="disposing">
    /// indicates whether the Dispose method was invoked by user code.
    /// </param>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (this.disposed)
            return;
        if (disposing && this.innerStream != null)
        {
            this.innerStream.Close();
        }
        this.disposed = true;
    }



    /// <summary>
    /// Flush the stream.
    /// </summary>
    public override void Flush()
    {
        if (this.disposed) throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("",19));
        this.innerStream.Flush();
    }

    /// <summary>
    /// Read data from the stream.
    /// </summary>
    ///
    /// <remarks>
    /// <para>
    ///   The stream can be used for <c>Read()</c> or
    ///   <c>Write()</c>, but not both.
    /// </para>
    /// </remarks>
    /// <param name="buffer">The buffer to hold the data read from the stream.</param>
    /// <param name="offset">The offset within the buffer to be used for the first byte read from the stream.</param>
    /// <param name="count">The maximum number of bytes to read from the stream.</param>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.disposed) throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("",11));
        return this.innerStream.Read(buffer, offset, count);
    }


    /// <summary>
    /// Calling this method always throws a NotSupportedException.
    /// </summary>
    /// <param name="offset">this is irrelevant, since it will always throw!</param>
    /// <param name="origin">this is irrelevant, since it will always throw!</param>
    /// <returns>irrelevant!</returns>
    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Calling this method always throws a NotSupportedException.
    /// </summary>
    /// <param name="value">this is irrelevant, since it will always throw!</param>
    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Write data to the stream.
    /// </summary>
    ///
    /// <remarks>
    /// <para>
    ///   The stream can be used for <c>Read()</c> or
    ///   <c>Write()</c>, but not both.
    /// </para>
    /// </remarks>
    /// <param name="buffer">The buffer holding data to write to the stream.</param>
    /// <param name="offset">the offset within that data array to find the first byte to write.</param>
    /// <param name="count">the number of bytes to write.</param>
    public override void Write(byte[] buffer, int offset, int count)
    {
        if (this.disposed) throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("",14));
        this.innerStream.Write(buffer, offset, count);
    }
    #endregion

    void System.IDisposable.Dispose()
    {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    #region zlib specific statics

    /// <summary>
    /// Utility function to compress a string.
    /// </summary>
    /// <param name="s">The string to be compressed.</param>
    /// <returns>The data after compression.</returns>
    public static Byte[] CompressString(String s)
    {
        return ZlibStreamCore.__n5feceb66ffc86f38d952786c(s, typeof(DeflateCompressStream));
    }

    /// <summary>
    /// Utility function to decompress a byte array.
    /// </summary>
    /// <param name="buffer">The compressed data.</param>
    /// <returns>The data after decompression.</returns>
    public static Byte[] DecompressBytes(Byte[] buffer)
    {
        return ZlibStreamCore.__n6b86b273ff34fce19d6b804e(buffer, typeof(DeflateCompressStream));
    }

    /// <summary>
    /// Utility function to decompress a byte array into a string.
    /// </summary>
    /// <param name="buffer">The compressed data.</param>
    /// <returns>The string after decompression.</returns>
    public static String DecompressToString(Byte[] buffer)
    {
        return ZlibStreamCore.aftv(buffer, typeof(DeflateCompressStream));
    }

    /// <summary>
    /// Utility function to compress a byte array.
    /// </summary>
    ///
    /// <remarks>
    /// This method is for use when the uncompressed data already exists as a byte array.
    /// </remarks>
    /// <param name="buffer">The data to be compressed.</param>
    /// <returns>The data after compression.</returns>
    public static Byte[] CompressBytes(Byte[] buffer)
    {
        return ZlibStreamCore.__n5feceb66ffc86f38d952786c(buffer, typeof(DeflateCompressStream));
    }
    #endregion

}
