/// <summary>
/// Holds a bitmap together with its color space, pixel size and a mask flag, and exposes them
/// through read-only properties. The two constructors that take a bitmap reject a null one. The
/// size-only constructor leaves the bitmap and color space null. Dispose releases the bitmap and
/// clears the reference, so Bitmap and GetBitmap return null afterwards.
/// </summary>
internal abstract class BitmapLayerBase : IBitmapLayer {
    private bool isMask;
    protected int height;
    protected int width;
    private System.Drawing.Bitmap bitmap;
    private LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace;
    public abstract object GetValue();
    public BitmapLayerBase() {
    }
    /// <summary>
    /// Width and height are stored as given rather than read from the bitmap, so they can differ
    /// from its pixel size; isMask stays false.
    /// </summary>
    public BitmapLayerBase(System.Drawing.Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, int width, int height) {
        int key = 19;
        if (bitmap == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        this.bitmap = bitmap;
        this.colorSpace = colorSpace;
        this.height = height;
        this.width = width;
    }
    public BitmapLayerBase(System.Drawing.Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool isMask) {
        int key = 7;
        if (bitmap == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        this.bitmap = bitmap;
        this.colorSpace = colorSpace;
        // The size comes from the bitmap itself; for example, a 640x480 bitmap gives Width 640 and
        // Height 480.
        height = bitmap.Height;
        width = bitmap.Width;
        this.isMask = isMask;
    }
    public BitmapLayerBase(int width, int height) {
        this.width = width;
        this.height = height;
    }
    public int Height {
        get {
            return height;
        }
    }
    public int Width {
        get {
            return width;
        }
    }
    public bool IsMask {
        get {
            return isMask;
        }
    }
    public System.Drawing.Bitmap Bitmap {
        get {
            return bitmap;
        }
    }
    public LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace {
        get {
            return colorSpace;
        }
    }
    protected System.Drawing.Bitmap GetBitmap() {
        return bitmap;
    }
    public void Dispose() {
        // The null check makes repeated Dispose calls harmless and covers the size-only
        // constructor, where no bitmap was ever set.
        if (bitmap != null) {
            bitmap.Dispose();
            bitmap = null;
        }
    }
}
