using System;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

/// <summary>
/// Represents image.
/// </summary>
internal abstract partial class ImageLayerBase : IBitmapSource
{
    private bool m_isMask;
    /// <summary>
    /// Height
    /// </summary>
    protected int height;
    /// <summary>
    /// Width
    /// </summary>
    protected int width;

    /// <summary>
    /// Keep the instance of GDI+ "Image"
    /// </summary>
    private Bitmap m_image;

    /// <summary>
    /// The colorspace of the original image
    /// </summary>
    private IColorSpace m_colorSpace;

    /// <summary>
    /// Gets the image.
    /// </summary>
    public abstract object GetTag();

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ImageLayerBase()
    {
    }

    /// <summary>
    /// Image construcor.
    /// </summary>
    /// <exception cref="ArgumentNullException"><c>ArgumentNullException</c>.</exception>
    /// <param name="image">The GDI+ image.</param>
    /// <param name="colorSpace">The colorspace of image.</param>
    /// <param name="width">The width of Image</param>
    /// <param name="height">The Height of image.</param>
    public ImageLayerBase(Bitmap image, IColorSpace colorSpace, int width, int height)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }

        m_image = image;
        m_colorSpace = colorSpace;
        this.height = height;
        this.width = width;
    }

    /// <summary>
    /// Image construcor.
    /// </summary>
    /// <exception cref="ArgumentNullException"><c>ArgumentNullException</c>.</exception>
    /// <param name="image">The GDI+ image.</param>
    /// <param name="colorSpace">The colorspace of image.</param>
    /// <param name="isMask">image mask.</param>
    public ImageLayerBase(Bitmap image, IColorSpace colorSpace, bool isMask)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }

        m_image = image;
        m_colorSpace = colorSpace;
        height = image.Height;
        width = image.Width;
        m_isMask = isMask;
    }

    /// <summary>
    /// Image construcor.
    /// </summary>
    /// <param name="width">The width of Image</param>
    /// <param name="height">The Height of image.</param>
    public ImageLayerBase(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    /// <summary>
    /// Gets the stored height of the image.
    /// </summary>
    public int Width
    {
        get { return height; }
    }

    /// <summary>
    /// Gets the stored width of the image.
    /// </summary>
    public int Height
    {
        get { return width; }
    }

    /// <summary>
    /// Gets a value indicating whether image is mask.
    /// </summary>
    public bool IsGrayscale
    {
        get { return m_isMask; }
    }

    /// <summary>
    /// Gets the internal GDI+ representation.
    /// </summary>
    public Bitmap Bitmap
    {
        get { return m_image; }
    }

    /// <summary>
    /// Gets the colorspace.
    /// </summary>
    public IColorSpace ColorSpace
    {
        get { return m_colorSpace; }
    }

    /// <summary>
    /// GDI+ image object.
    /// </summary>
    protected Bitmap GetBitmap()
    {
        return m_image;
    }

    #region IDisposable Members

    /// <summary>
    /// Frees resource of GDI+ image.
    /// </summary>
    public void Dispose()
    {
        if (m_image != null)
        {
            m_image.Dispose();
            m_image = null;
        }
    }

    #endregion
}
