/*
 * Holds a bitmap together with its color space, size and alpha flag, and hands them out through
 * the IBitmapSource2 accessors. Subclasses supply GetInner and can reach the bitmap and the
 * protected size fields. Dispose releases the bitmap and clears the reference, so later ToBitmap
 * calls return null.
 */
using System;
using System.Drawing;

using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal abstract class BitmapLayer : IBitmapSource2
{
    private bool hasAlpha;
    protected int height;
    protected int width;
    private Bitmap bitmap;
    private IColorSpace colorSpace;

    public abstract object GetInner();

    public BitmapLayer()
    {

    }

    /// <summary>
    /// Width and height are taken as given rather than read from the bitmap, and hasAlpha stays
    /// false.
    /// </summary>
    public BitmapLayer(Bitmap bitmap, IColorSpace colorSpace, int width, int height)
    {
        if (bitmap == null)
            throw new ArgumentNullException("bitmap");

        this.bitmap = bitmap;
        this.colorSpace = colorSpace;
        this.height = height;
        this.width = width;
    }

    public BitmapLayer(Bitmap bitmap, IColorSpace colorSpace, bool hasAlpha)
    {
        if (bitmap == null)
            throw new ArgumentNullException("bitmap");

        this.bitmap = bitmap;
        this.colorSpace = colorSpace;
        this.height = bitmap.Height;
        this.width = bitmap.Width;
        this.hasAlpha = hasAlpha;
    }

    /// <summary>
    /// No bitmap or color space is set, so ToBitmap and ColorSpace return null for layers built
    /// this way.
    /// </summary>
    public BitmapLayer(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    #region Serialize Properties

    public int Width() { return height; }

    public int Height() { return width; }

    public bool HasAlpha() { return hasAlpha; }

    public Bitmap ToBitmap() { return bitmap; }

    public IColorSpace ColorSpace() { return colorSpace; }

    protected Bitmap GetBitmap()
    {
        return bitmap;
    }

    #endregion

    public void Dispose()
    {
        // The null check and reset make a second Dispose call do nothing.
        if (bitmap != null)
        {
            bitmap.Dispose();
            bitmap = null;
        }
    }
}
