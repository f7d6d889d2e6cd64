/// <summary>
/// Exposes a ZLIB-flavoured ZlibStreamCore as a forward-only System.IO.Stream, passing reads,
/// writes and flushes to the wrapped core and reporting position from its byte counters. A single
/// disposed flag, set by ReleaseResources from either Close or the explicit Dispose, makes the
/// checked members throw ObjectDisposedException afterwards. Seeking, length and setting position
/// are not supported. Static helpers compress or decompress whole strings and byte arrays in one
/// call.
/// </summary>
internal class ZipStoredStream : System.IO.Stream, System.IDisposable
{
    internal ZlibStreamCore innerStream;
    private bool disposed;

    public ZipStoredStream(System.IO.Stream stream, Spire.Compression.Zip.CompressionMode mode)
        : this(stream, mode, Spire.Compression.CompressionLevel.Normal, false)
    {
    }

    public ZipStoredStream(System.IO.Stream stream, Spire.Compression.Zip.CompressionMode mode, Spire.Compression.CompressionLevel level)
        : this(stream, mode, level, false)
    {
    }

    public ZipStoredStream(System.IO.Stream stream, Spire.Compression.Zip.CompressionMode mode, bool leaveOpen)
        : this(stream, mode, Spire.Compression.CompressionLevel.Normal, leaveOpen)
    {
    }

    public ZipStoredStream(System.IO.Stream stream, Spire.Compression.Zip.CompressionMode mode, Spire.Compression.CompressionLevel level, bool leaveOpen)
    {
        // Every overload ends here, with the shorter ones defaulting to Normal level and leaveOpen
        // false; leaveOpen is passed on to the core.
        innerStream = new ZlibStreamCore(stream, mode, level, Spire.Compression.Zip.ZlibStreamFlavor.ZLIB, leaveOpen);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual Spire.Compression.Zip.FlushType GetFlushMode()
    {
        return innerStream.eyd;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetFlushMode(Spire.Compression.Zip.FlushType flushType)
    {
        int key = 9;
        // Changing the flush mode is refused once disposed, while reading it is not checked.
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("墝", key));
        }

        innerStream.eyd = flushType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetTransferredCount()
    {
        return innerStream.eyj;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTransferredCount(int value)
    {
        int key = 18;
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("墨", key));
        }

        // The count can be set only while innerStream.eyi is null and only to 128 or more: 64
        // throws, 128 is stored.
        if (innerStream.eyi != null)
        {
            throw new InvalidStreamException(WelriTec.BookmarkStart.b("墨", key));
        }

        if (value < 128)
        {
            throw new InvalidStreamException(string.Format(WelriTec.BookmarkStart.b("墨", key), (object)value));
        }

        innerStream.eyj = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual long GetTotalInBytes()
    {
        return innerStream.eyb.kte;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual long GetTotalOutBytes()
    {
        return innerStream.eyb.kti;
    }

    public override bool CanRead
    {
        get
        {
            int key = 1;
            if (disposed)
            {
                throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("墺", key));
            }

            // Reports the capability of the stream handed to the core, after the disposed check.
            return innerStream.eyl.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            int key = 13;
            if (disposed)
            {
                throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("墼", key));
            }

            return innerStream.eyl.CanWrite;
        }
    }

    public override long Length
    {
        get
        {
            // The stream is forward-only, so length queries always throw, as do Seek and
            // SetLength.
            throw new System.NotSupportedException();
        }
    }

    public override long Position
    {
        get
        {
            // Position follows the counter for the current direction: output bytes when writing,
            // input bytes when reading, and 0 in any other mode.
            if (innerStream.eyc == ZlibStreamCore.StreamMode.Writer)
            {
                return innerStream.eyb.kti;
            }

            if (innerStream.eyc == ZlibStreamCore.StreamMode.Reader)
            {
                return innerStream.eyb.kte;
            }

            return 0L;
        }

        set
        {
            throw new System.NotSupportedException();
        }
    }

    public override void Close()
    {
        this.ReleaseResources(true);
        System.GC.SuppressFinalize((object)this);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        // The flag turns repeated Close or Dispose calls into no-ops, so the core is closed at
        // most once.
        if (!disposed)
        {
            if (disposing && innerStream != null)
            {
                innerStream.Close();
            }

            disposed = true;
        }
    }

    public override void Flush()
    {
        int key = 0;
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("墼", key));
        }

        innerStream.Flush();
    }

    public void FinishStream()
    {
        // Calls straight through to the core without a disposed check.
        innerStream.ᜃ();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int key = 10;
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("坞", key));
        }

        return innerStream.Read(buffer, offset, count);
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        throw new System.NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new System.NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        int key = 7;
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("坥", key));
        }

        innerStream.Write(buffer, offset, count);
    }

    /// <summary>
    /// Routes disposal through the same path as Close, so either call releases the core.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        this.ReleaseResources(true);
        System.GC.SuppressFinalize((object)this);
    }

    public static byte[] CompressString(string text)
    {
        // Passes this type to the core's static helper; the four helpers differ only in their
        // input and output types.
        return ZlibStreamCore.ᜀ(text, typeof(ZipStoredStream));
    }

    public static byte[] CompressBytes(byte[] data)
    {
        return ZlibStreamCore.ᜁ(data, typeof(ZipStoredStream));
    }

    public static string DecompressToString(byte[] data)
    {
        return ZlibStreamCore.ᜂ(data, typeof(ZipStoredStream));
    }

    public static byte[] DecompressBytes(byte[] data)
    {
        return ZlibStreamCore.ᜀ(data, typeof(ZipStoredStream));
    }
}
