/*
 * Wraps an image as an ImageElement that holds encoded image bytes, placed at the origin and sized
 * to the image. It can use a given element, decode a stream and re-encode it as BMP, or re-encode
 * a Bitmap as PNG. The Bitmap path also passes the bitmap, color space and mask flag to the base
 * class, which stores its size. Both GetTag forms return the same stored element.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

/// <summary>
/// Windows+ image.
/// </summary>
internal class BitmapLayer : ImageLayerBase, IBitmapLayer
{
    private readonly ImageElement m_drawingImage;
    /// <summary>
    /// Constructor.
    /// </summary>
    public BitmapLayer(ImageElement drawingImage)
    {
        // Checked here because the readonly element can only be set in a constructor, and GetTag
        // would otherwise return null.
        if (drawingImage == null)
        {
            throw new ArgumentNullException("drawingImage");
        }

        m_drawingImage = drawingImage;
    }
    /// <summary>
    /// Constructor.
    /// </summary>
    public BitmapLayer(Stream imgStream)
    {
        if (imgStream == null)
        {
            throw new ArgumentNullException("imgStream");
        }
        // The Bitmap constructor throws if the stream does not hold a decodable image, so no
        // element is built.
        Bitmap newImage = LoadBitmap(imgStream);

        byte[] imageBytes;
        using (MemoryStream bmpStream = new MemoryStream())
        {
            newImage.Save(bmpStream, System.Drawing.Imaging.ImageFormat.Bmp);
            imageBytes = bmpStream.ToArray();
        }
        ImageElement newDrawingImage = new ImageElement(new PointF(0, 0), 
            new SizeF(newImage.Width, newImage.Height), imageBytes);

        m_drawingImage = newDrawingImage;
    }
    /// <summary>
    /// Constructor.
    /// </summary>
    public BitmapLayer(Bitmap image): this(image, null, false)
    {
    }
    /// <summary>
    /// Constructor.
    /// </summary>
    public BitmapLayer(Bitmap image, IColorSpace colorspace, bool isMask) : base(image, colorspace, isMask)
    {
        byte[] imageBytes;
        using (MemoryStream ms =  new MemoryStream())
        {
            image.Save(ms,System.Drawing.Imaging.ImageFormat.Png);
            // MemoryStream.ToArray still returns the written bytes after Close, so closing first
            // does not lose the PNG data.
            ms.Close();
            imageBytes = ms.ToArray();
        }
        // The width and height fields were set by the base constructor from image.Width and
        // image.Height.
        ImageElement newdrawingImage = new ImageElement(new PointF(0, 0), new SizeF(width, height), imageBytes);            
        m_drawingImage = newdrawingImage;
    }

    public static Bitmap LoadBitmap(Stream imgStream)
    {
        return new Bitmap(imgStream);
    }

    #region IGdiPlusImage Members

    /// <summary>
    /// Gets the image.
    /// </summary>
    public override object GetTag()
    {
        return m_drawingImage;
    }

    #endregion

    #region IGdiPlusImage Members

    Object IBitmapLayer.GetTag()
    {
        // The explicit interface member delegates to the override so callers through either view
        // get the same element.
        return GetTag();
    }

    #endregion
}
