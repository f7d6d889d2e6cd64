/*
 * Presents a ZlibCodec as a forward-only System.IO.Stream that compresses or decompresses data in
 * the ZLIB flavor. Every constructor overload leads to the four-argument one, with the level
 * defaulting to Normal and the bool to false. Reads, writes, flushes, byte counters and the flush
 * mode all go through the one core object. After Close or Dispose, a disposed flag makes the
 * guarded members throw ObjectDisposedException. The static helpers pass whole strings or arrays,
 * together with this type, to ZlibCodec static methods.
 */
using System;

internal class StoredCompressionStream : System.IO.Stream, System.IDisposable
{
    /// <summary>
    /// Every member uses this one codec; it is created in the constructor and closed by
    /// ReleaseResources.
    /// </summary>
    internal ZlibCodec core;
    /// <summary>
    /// ReleaseResources sets this and nothing clears it, so disposal cannot be undone.
    /// </summary>
    private bool disposed;

    public StoredCompressionStream(System.IO.Stream A_0, Spire.Compression.Zip.CompressionMode A_1)
        : this(A_0, A_1, Spire.Compression.CompressionLevel.Normal, false)
    {
    }

    public StoredCompressionStream(System.IO.Stream A_0, Spire.Compression.Zip.CompressionMode A_1, Spire.Compression.CompressionLevel A_2)
        : this(A_0, A_1, A_2, false)
    {
    }

    public StoredCompressionStream(System.IO.Stream A_0, Spire.Compression.Zip.CompressionMode A_1, bool A_2)
        : this(A_0, A_1, Spire.Compression.CompressionLevel.Normal, A_2)
    {
    }

    public StoredCompressionStream(System.IO.Stream A_0, Spire.Compression.Zip.CompressionMode A_1, Spire.Compression.CompressionLevel A_2, bool A_3)
    {
        // Mode, level and the bool are passed through unchanged; only the ZLIB flavor is fixed by
        // this class.
        core = new ZlibCodec(A_0, A_1, A_2, Spire.Compression.Zip.ZlibStreamFlavor.ZLIB, A_3);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual Spire.Compression.Zip.FlushType FlushMode()
    {
        return core.exy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void FlushMode(Spire.Compression.Zip.FlushType A_0)
    {
        // Once the stream is disposed, changing the flush mode throws, although reading it still
        // works.
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("", 14));
        }
        core.exy = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int BufferSize()
    {
        return core.eye;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BufferSize(int A_0)
    {
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("", 11));
        }
        // The buffer size can change only while core.eyd is still null; any later attempt throws
        // ZlibException.
        if (core.eyd != null)
        {
            throw new ZlibException(WelriTec.BookmarkStart.b("", 11));
        }
        // The minimum is 128, so 64 throws and 128 is accepted.
        if (A_0 < 128)
        {
            throw new ZlibException(string.Format(WelriTec.BookmarkStart.b("", 11), A_0));
        }
        core.eye = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual long TotalInput()
    {
        // This counter and TotalOutput come from core.exw, and Position reports one of them.
        return core.exw.ksy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual long TotalOutput()
    {
        return core.exw.ktc;
    }

    public override bool CanRead
    {
        get
        {
            if (disposed)
            {
                throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("", 12));
            }
            return core.eyg.CanRead;
        }
    }

    public override bool CanSeek
    {
        // The stream is forward-only: CanSeek is false, and Seek, SetLength, Length and the
        // Position setter all throw NotImplementedException, so callers must not ask for Length.
        get { return false; }
    }

    public override bool CanWrite
    {
        get
        {
            if (disposed)
            {
                throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("", 12));
            }
            return core.eyg.CanWrite;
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
            // Position is a byte counter, not a seekable offset: the total output count in Writer
            // mode, the total input count in Reader mode, and 0 in any other mode.
            if (core.exx == ZlibCodec.StreamMode.Writer)
            {
                return core.exw.ktc;
            }
            if (core.exx == ZlibCodec.StreamMode.Reader)
            {
                return core.exw.ksy;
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
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the first call does anything; later calls find disposed set and return. The core is
    /// closed only when A_0 is true, but the flag is set either way.
    /// </summary>
    protected virtual void ReleaseResources(bool A_0)
    {
        if (!disposed)
        {
            if (A_0)
            {
                if (core != null)
                {
                    core.Close();
                }
            }
            disposed = true;
        }
    }

    public override void Flush()
    {
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("", 12));
        }
        // The disposed check runs first, so flushing after Close throws instead of reaching a
        // closed core.
        core.Flush();
    }

    public void FlushOutput()
    {
        core.ᜃ();
    }

    public override int Read(byte[] A_0, int A_1, int A_2)
    {
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("", 5));
        }
        return core.Read(A_0, A_1, A_2);
    }

    public override long Seek(long A_0, System.IO.SeekOrigin A_1)
    {
        throw new NotImplementedException();
    }

    public override void SetLength(long A_0)
    {
        throw new NotImplementedException();
    }

    public override void Write(byte[] A_0, int A_1, int A_2)
    {
        if (disposed)
        {
            throw new System.ObjectDisposedException(WelriTec.BookmarkStart.b("", 10));
        }
        core.Write(A_0, A_1, A_2);
    }

    /// <summary>
    /// Disposing through the interface takes the same ReleaseResources(true) path as Close.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        ReleaseResources(true);
        System.GC.SuppressFinalize(this);
    }

    public static byte[] CompressText(string A_0)
    {
        // Each static helper takes the whole input at once and needs no stream instance.
        return ZlibCodec.ᜀ(A_0, typeof(StoredCompressionStream));
    }

    public static byte[] CompressBytes(byte[] A_0)
    {
        return ZlibCodec.ᜁ(A_0, typeof(StoredCompressionStream));
    }

    public static string DecompressText(byte[] A_0)
    {
        return ZlibCodec.ᜂ(A_0, typeof(StoredCompressionStream));
    }

    public static byte[] DecompressBytes(byte[] A_0)
    {
        return ZlibCodec.ᜀ(A_0, typeof(StoredCompressionStream));
    }
}
