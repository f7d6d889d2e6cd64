/// <summary>
/// Wraps another stream so that bytes read or written pass through a ZlibCodec set to the DEFLATE
/// flavor, which holds all working state, including the underlying stream, the mode and the byte
/// counters. The four constructors all end in one, defaulting the level to Default and leaveOpen to
/// false. Read, Write, Flush, CanRead, CanWrite and the property setters check the disposed flag
/// before forwarding to the codec. Close and explicit Dispose both go through DisposeCore, which
/// closes the codec once and marks the instance disposed. Seeking and length are not supported.
/// </summary>
internal class DeflateStream : System.IO.Stream, System.IDisposable
{
    /// <summary>
    /// Created once in the constructor and shared by every member; it is only closed through
    /// DisposeCore.
    /// </summary>
    internal ZlibCodec codec;
    /// <summary>
    /// Set only in DisposeCore; once true, the guarded members throw ObjectDisposedException.
    /// </summary>
    private bool disposed;

    public DeflateStream(System.IO.Stream stream, LanvoDex.General.Paper.Base.Zip.CompressionMode mode) : this(stream, mode, LanvoDex.General.Paper.Base.Zip.CompressionLevel.Default, false) { }
    public DeflateStream(System.IO.Stream stream, LanvoDex.General.Paper.Base.Zip.CompressionMode mode, LanvoDex.General.Paper.Base.Zip.CompressionLevel level) : this(stream, mode, level, false) { }
    public DeflateStream(System.IO.Stream stream, LanvoDex.General.Paper.Base.Zip.CompressionMode mode, bool leaveOpen) : this(stream, mode, LanvoDex.General.Paper.Base.Zip.CompressionLevel.Default, leaveOpen) { }

    /// <summary>
    /// The flavor is always DEFLATE here; leaveOpen is passed to the codec unchanged.
    /// </summary>
    public DeflateStream(System.IO.Stream stream, LanvoDex.General.Paper.Base.Zip.CompressionMode mode, LanvoDex.General.Paper.Base.Zip.CompressionLevel level, bool leaveOpen)
    {
        this.codec = new ZlibCodec(stream, mode, level, LanvoDex.General.Paper.Base.Zip.ZlibStreamFlavor.DEFLATE, leaveOpen);
    }

    public virtual LanvoDex.General.Paper.Base.Zip.FlushType FlushMode
    {
        // The getter has no disposed check, so it still answers after Close.
        get { return this.codec.afqk; }
        set
        {
            if (this.disposed)
                throw new System.ObjectDisposedException("DeflateStream");
            this.codec.afqk = value;
        }
    }

    public int BufferSize
    {
        get { return this.codec.afqq; }
        set
        {
            if (this.disposed)
                throw new System.ObjectDisposedException("DeflateStream");
            // The value is refused once codec.afqp is non-null, and values under 128 are rejected:
            // 64 throws and 128 is accepted.
            if (this.codec.afqp != null)
                throw new ProcessingException("The dictionary is already set");
            if (value < 128) throw new ProcessingException(string.Format("Invalid value for ZLibStreamQuality. ({0})", value));
            this.codec.afqq = value;
        }
    }

    public LanvoDex.General.Paper.Base.Zip.CompressionStrategy Strategy
    {
        get { return this.codec.afqt; }
        set
        {
            if (this.disposed)
                throw new System.ObjectDisposedException("DeflateStream");
            this.codec.afqt = value;
        }
    }

    /// <summary>
    /// Both counters are read straight from codec.afqi and do not check for disposal.
    /// </summary>
    public virtual long TotalBytesIn { get { return this.codec.afqi.akix; } }
    public virtual long TotalBytesOut { get { return this.codec.afqi.akjb; } }

    public override bool CanRead
    {
        get
        {
            if (this.disposed)
                throw new System.ObjectDisposedException("DeflateStream");
            return this.codec.afqs.CanRead;
        }
    }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite
    {
        get
        {
            if (this.disposed)
                throw new System.ObjectDisposedException("DeflateStream");
            return this.codec.afqs.CanWrite;
        }
    }
    public override long Length { get { throw new System.NotSupportedException(); } }

    public override long Position
    {
        get
        {
            // In Writer mode Position is the output count, and in Reader mode it is the input
            // count; any other mode gives 0.
            if (this.codec.afqj == ZlibCodec.StreamMode.Writer) return this.codec.afqi.akjb;
            if (this.codec.afqj == ZlibCodec.StreamMode.Reader) return this.codec.afqi.akix;
            return 0;
        }
        set { throw new System.NotSupportedException(); }
    }

    /// <summary>
    /// A second call is harmless because DisposeCore does nothing once the instance is marked
    /// disposed.
    /// </summary>
    public override void Close() { this.DisposeCore(true); System.GC.SuppressFinalize(this); }

    protected virtual void DisposeCore(bool disposing)
    {
        if (!this.disposed)
        {
            // The codec is closed only when disposing is true; with false, only the flag is set.
            if (disposing && this.codec != null)
            {
                this.codec.Close();
            }

            this.disposed = true;
        }
    }

    public override void Flush()
    {
        if (this.disposed)
            throw new System.ObjectDisposedException("DeflateStream");
        this.codec.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.disposed)
            throw new System.ObjectDisposedException("DeflateStream");
        return this.codec.Read(buffer, offset, count);
    }
    public override long Seek(long offset, System.IO.SeekOrigin origin) { throw new System.NotSupportedException(); }

    public override void SetLength(long value) { throw new System.NotSupportedException(); }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (this.disposed)
            throw new System.ObjectDisposedException("DeflateStream");
        this.codec.Write(buffer, offset, count);
    }

    void System.IDisposable.Dispose() { this.DisposeCore(true); System.GC.SuppressFinalize(this); }

    /// <summary>
    /// These static helpers work on whole buffers without creating a stream and pass this type to
    /// the ZlibCodec statics.
    /// </summary>
    public static byte[] CompressString(string text) { return ZlibCodec.__n5feceb66ffc86f38d952786c(text, typeof(DeflateStream)); }
    public static byte[] CompressBytes(byte[] data) { return ZlibCodec.__n6b86b273ff34fce19d6b804e(data, typeof(DeflateStream)); }
    public static string DecompressToString(byte[] data) { return ZlibCodec.afrf(data, typeof(DeflateStream)); }
    public static byte[] DecompressBytes(byte[] data) { return ZlibCodec.__n5feceb66ffc86f38d952786c(data, typeof(DeflateStream)); }

}
