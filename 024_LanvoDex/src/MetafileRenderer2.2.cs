/*
 * Base for renderers that walk a metafile record by record through a
 * Graphics.EnumerateMetafileProc delegate. It holds a FontResolver3 context, the Metafile, a
 * scale, a page unit, and free tag and state objects. A subclass builds the delegate in
 * CreateCallback, and Callback creates it on first use and then reuses it. ReadValue decodes
 * numbers from raw record bytes by their width.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal abstract class MetafileRenderer2
{
    protected internal static void CheckResult(bool result)
    {
        if (!result)
            CharTypeNative.GetLastError();
    }
    #region Fields (12) 

    protected const Byte ScaleModeFlag = 2;

    protected const Byte DrawModeFlag = 4;

    /// <summary>
    /// Filled once by the static constructor from marshalled type sizes: 4 for Int32, 2 for Int16
    /// and 4 for float.
    /// </summary>
    protected static readonly int IntSize;

    protected static readonly int ShortSize;

    protected static readonly int FloatSize;

    /// <summary>
    /// Cached delegate. Release clears it, and the next Callback call then builds a new one.
    /// </summary>
    private Graphics.EnumerateMetafileProc callback;
    private FontResolver3 context;
    private object tag;
    private object state;
    private Metafile metafileImage;
    private float scale;
    private GraphicsUnit pageUnit;
    #endregion Fields 

    #region Constructors (3) 

    static MetafileRenderer2()
    {
        IntSize = Marshal.SizeOf(typeof(Int32));
        ShortSize = Marshal.SizeOf(typeof(Int16));
        FloatSize = Marshal.SizeOf(typeof(float));
    }

    public MetafileRenderer2()
    {
    }

    /// <summary>
    /// The context must not be null here. The parameterless constructor leaves it null until
    /// SetContext is called.
    /// </summary>
    public MetafileRenderer2(FontResolver3 Parameter)
    {
        if (Parameter == null)
            throw new ArgumentNullException("Parameter");
        context = Parameter;
    }

    #endregion Constructors 

    #region Methods (4) 

    /// <summary>
    /// Drops only the callback and the context. The tag, state, metafile, scale and page unit are
    /// kept. Subclasses can override this to free more.
    /// </summary>
    public virtual void Release()
    {
        callback = null;
        context = null;
    }

    public Graphics.EnumerateMetafileProc Callback()
    {
        if (callback == null)
            callback = this.CreateCallback();
        return callback;
    }

    public FontResolver3 Context()
    {
        return context;
    }

    public void SetContext(FontResolver3 value)
    {
        if (value == null)
            throw new ArgumentNullException("Value");
        if (context != value)
            context = value;
    }

    public abstract MetafileType Format();

    public object Tag()
    {
        return tag;
    }

    public void SetTag(object value)
    {
        if (tag != value)
            tag = value;
    }

    public object State()
    {
        return state;
    }

    public void SetState(object value)
    {
        state = value;
    }

    public Metafile MetafileImage()
    {
        return metafileImage;
    }

    public void SetMetafileImage(Metafile value)
    {
        if (value == null)
            throw new ArgumentNullException("Value");
        if (metafileImage != value)
            metafileImage = value;
    }

    public float Scale()
    {
        return scale;
    }

    public void SetScale(float value)
    {
        scale = value;
    }

    public GraphicsUnit PageUnit()
    {
        return pageUnit;
    }

    public void SetPageUnit(GraphicsUnit value)
    {
        pageUnit = value;
    }

    #endregion Methods 

    #region Protected Methods (2) 

    protected abstract Graphics.EnumerateMetafileProc CreateCallback();

    /// <summary>
    /// Picks the decoding by byte width rather than by type. FloatSize is tested first, so a size
    /// of 4 is read as a float even though IntSize is also 4. A size of 2 reads an Int16 and widens
    /// it to float, so bytes FF FF give -1. Any other size yields 0. BitConverter throws if the
    /// offset leaves too few bytes.
    /// </summary>
    protected float ReadValue(Byte[] buffer, int offset, int size)
    {
        float _returnValue = 0.0f;

        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (size == FloatSize)
            _returnValue = BitConverter.ToSingle(buffer, offset);
        else if (size == ShortSize)
            _returnValue = BitConverter.ToInt16(buffer, offset);
        else
            _returnValue = 0.0f;

        return _returnValue;
    }

    #endregion Protected Methods 
}
