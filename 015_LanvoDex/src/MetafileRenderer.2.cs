/*
 * Abstract base for metafile enumeration. A subclass supplies the metafile kind and builds the
 * enumeration delegate, which Callback creates lazily once and caches until Reset. The remaining
 * members hold per-render state: a data source, the metafile, a scale factor, a unit and two
 * opaque objects that callers set before use. ReadFloat lets subclasses decode numbers of two or
 * four bytes from record data.
 */
using System;
using System.Runtime.InteropServices;

internal abstract class MetafileRenderer
{
    protected const byte LowFlag = 2;

    protected const byte HighFlag = 4;

    /// <summary>
    /// Set once in the static constructor from marshalled sizes: 4 for int, 2 for short and 4 for
    /// float.
    /// </summary>
    protected static readonly int IntSize;

    protected static readonly int ShortSize;

    protected static readonly int FloatSize;

    private System.Drawing.Graphics.EnumerateMetafileProc callback;

    private DataSource source;

    private object tag;

    private object payload;

    private System.Drawing.Imaging.Metafile metafile;

    private float scaleFactor;

    private System.Drawing.GraphicsUnit unit;

    [System.Runtime.CompilerServices.SpecialName]
    public abstract System.Drawing.Imaging.MetafileType Kind();

    protected abstract System.Drawing.Graphics.EnumerateMetafileProc CreateCallback();

    static MetafileRenderer()
    {
        IntSize = Marshal.SizeOf(typeof(int));
        ShortSize = Marshal.SizeOf(typeof(short));
        FloatSize = Marshal.SizeOf(typeof(float));
    }

    /// <summary>
    /// Leaves the source null, so Source must be set before anything reads it.
    /// </summary>
    public MetafileRenderer()
    {
    }

    public MetafileRenderer(DataSource source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(3686).ToString());
        }
        this.source = source;
    }

    /// <summary>
    /// Clears only the cached delegate and the source. Tag, payload, metafile, scale factor and
    /// unit keep their values, and the next Callback call builds a fresh delegate.
    /// </summary>
    public virtual void Reset()
    {
        this.callback = null;
        this.source = null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Graphics.EnumerateMetafileProc Callback()
    {
        if (callback == null)
        {
            this.callback = CreateCallback();
        }
        return callback;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DataSource Source()
    {
        return source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Source(DataSource value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(15527).ToString());
        }
        if (source != value)
        {
            this.source = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Tag()
    {
        return tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(object value)
    {
        if (tag != value)
        {
            this.tag = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Payload()
    {
        return payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Payload(object value)
    {
        if (payload != value)
        {
            this.payload = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Imaging.Metafile Metafile()
    {
        return metafile;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Metafile(System.Drawing.Imaging.Metafile value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(9558).ToString());
        }
        if (this.metafile != value)
        {
            this.metafile = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float ScaleFactor()
    {
        return scaleFactor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ScaleFactor(float value)
    {
        this.scaleFactor = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.GraphicsUnit Unit()
    {
        return unit;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Unit(System.Drawing.GraphicsUnit value)
    {
        this.unit = value;
    }

    /// <summary>
    /// Queries the last native error only when the caller reports a failure.
    /// </summary>
    protected internal static void HandleError(bool succeeded)
    {
        if (!succeeded)
        {
            NativeMethods.GetLastError();
        }
    }

    /// <summary>
    /// Picks the decoding by byte width. A width of 2 reads a signed 16-bit integer and widens it,
    /// 4 reads a single-precision float, and any other width returns 0. For example, bytes 0x10
    /// 0x00 with size 2 give 16 on a little-endian machine. Because IntSize also equals 4, a
    /// four-byte integer passed here is still read as a float.
    /// </summary>
    protected float ReadFloat(byte[] data, int offset, int size)
    {
        if (data == null)
        {
            throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(4533).ToString());
        }
        if (size == ShortSize)
        {
            return System.BitConverter.ToInt16(data, offset);
        }
        if (size == FloatSize)
        {
            return System.BitConverter.ToSingle(data, offset);
        }
        return 0f;
    }
}
