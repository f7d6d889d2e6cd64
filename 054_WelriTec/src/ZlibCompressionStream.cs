/*
 * Wraps a ZlibStreamCore, created with ZlibStreamFlavor.ZLIB, behind the Stream API, forwarding
 * reads, writes, flushes and tuning calls to it. The shorter constructors chain to the
 * four-argument one with CompressionLevel.Normal and leaveOpen false. Read, Write, Flush, the two
 * setters and CanRead/CanWrite throw ObjectDisposedException once the object is disposed, while
 * the getters and FinishCompression read the core without that check. Seeking and length are
 * unsupported, and the static helpers pass this type to ZlibStreamCore.
 */
using WelriTec;
using System;
using System.IO;

internal class ZlibCompressionStream : Stream, IDisposable
{
    internal ZlibStreamCore zlibStream;

    /// <summary>
    /// Set by Dispose(bool) and checked by the forwarding members. Once it is true, Dispose returns
    /// immediately, so the core is closed at most once.
    /// </summary>
    private bool disposed;

    public ZlibCompressionStream(Stream stream, Spire.Compression.Zip.CompressionMode mode)
        : this(stream, mode, Spire.Compression.CompressionLevel.Normal, false)
    {
    }

    public ZlibCompressionStream(Stream stream, Spire.Compression.Zip.CompressionMode mode, Spire.Compression.CompressionLevel level)
        : this(stream, mode, level, false)
    {
    }

    public ZlibCompressionStream(Stream stream, Spire.Compression.Zip.CompressionMode mode, bool leaveOpen)
        : this(stream, mode, Spire.Compression.CompressionLevel.Normal, leaveOpen)
    {
    }

    public ZlibCompressionStream(Stream stream, Spire.Compression.Zip.CompressionMode mode, Spire.Compression.CompressionLevel level, bool leaveOpen)
    {
        zlibStream = new ZlibStreamCore(stream, mode, level, Spire.Compression.Zip.ZlibStreamFlavor.ZLIB, leaveOpen);
    }

    public virtual Spire.Compression.Zip.FlushType GetFlushMode()
    {
        return zlibStream.eyr;
    }

    public virtual void SetFlushMode(Spire.Compression.Zip.FlushType flushType)
    {
        if (disposed)
        {
            throw new ObjectDisposedException(BookmarkStart.b("", 2));
        }
        zlibStream.eyr = flushType;
    }

    public int GetBufferSize()
    {
        return zlibStream.eyx;
    }

    public void SetBufferSize(int size)
    {
        if (disposed)
        {
            throw new ObjectDisposedException(BookmarkStart.b("", 8));
        }
        // The buffer size can change only while zlibStream.eyw is still null. Sizes under 128 are
        // also rejected, so 64 throws and 128 is stored.
        if (zlibStream.eyw != null)
        {
            throw new DocFormatException(BookmarkStart.b("", 8));
        }
        if (size < 128)
        {
            throw new DocFormatException(string.Format(BookmarkStart.b("", 8), size));
        }
        zlibStream.eyx = size;
    }

    public virtual long GetTotalIn()
    {
        return zlibStream.eyp.ktp;
    }

    public virtual long GetTotalOut()
    {
        return zlibStream.eyp.ktt;
    }

    public override bool CanRead
    {
        get
        {
            if (disposed)
            {
                throw new ObjectDisposedException(BookmarkStart.b("", 10));
            }
            return zlibStream.eyz.CanRead;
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
            if (disposed)
            {
                throw new ObjectDisposedException(BookmarkStart.b("", 17));
            }
            return zlibStream.eyz.CanWrite;
        }
    }

    public override long Length
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    public override long Position
    {
        get
        {
            // Reports the same counter as GetTotalOut in writer mode and as GetTotalIn in reader
            // mode, and 0 in any other mode.
            if (zlibStream.eyq == ZlibStreamCore.StreamMode.Writer)
            {
                return zlibStream.eyp.ktt;
            }
            if (zlibStream.eyq == ZlibStreamCore.StreamMode.Reader)
            {
                return zlibStream.eyp.ktp;
            }
            return 0L;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    public override void Close()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Declared new rather than override, so Stream's own Dispose path reaches it only through the
    /// Close override. Passing disposing as false marks the object disposed without closing the
    /// core.
    /// </summary>
    protected new virtual void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        if (disposing && zlibStream != null)
        {
            zlibStream.Close();
        }
        disposed = true;
    }

    public override void Flush()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(BookmarkStart.b("", 18));
        }
        zlibStream.Flush();
    }

    public void FinishCompression()
    {
        // Forwards to the core's ᜃ without the disposed check that Flush has.
        zlibStream.ᜃ();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (disposed)
        {
            throw new ObjectDisposedException(BookmarkStart.b("", 8));
        }
        return zlibStream.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotImplementedException();
    }

    public override void SetLength(long value)
    {
        throw new NotImplementedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (disposed)
        {
            throw new ObjectDisposedException(BookmarkStart.b("", 2));
        }
        zlibStream.Write(buffer, offset, count);
    }

    /// <summary>
    /// The explicit reimplementation makes a using block on this type run Dispose(true) directly.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public static byte[] DecodeToBytes(string value)
    {
        // DecodeToBytes and Decompress both call ZlibStreamCore.ᜀ, one with a string and one with
        // a byte array, so overload resolution picks different methods.
        return ZlibStreamCore.ᜀ(value, typeof(ZlibCompressionStream));
    }

    public static byte[] Compress(byte[] data)
    {
        return ZlibStreamCore.ᜁ(data, typeof(ZlibCompressionStream));
    }

    public static string DecompressToString(byte[] data)
    {
        return ZlibStreamCore.ᜂ(data, typeof(ZlibCompressionStream));
    }

    public static byte[] Decompress(byte[] data)
    {
        return ZlibStreamCore.ᜀ(data, typeof(ZlibCompressionStream));
    }
}
