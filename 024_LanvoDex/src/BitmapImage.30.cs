using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class BitmapImage : ImageBase, IImageSource
{
    private ImageData image;

    #region Constructors
    public BitmapImage(ImageData image)
    {
        if (image == null)
        {
            throw new ArgumentNullException("images");
        }
        this.image = image;
    }

    /// <summary>
    /// Initializes a new instance of the BitmapImage class.
    /// </summary>
    /// <param name="stream">A stream of the byte [] image.</param>
    public BitmapImage(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("images");
        }
        Bitmap iamge = LoadBitmap(stream);
        byte[] iamgedata;
        using (MemoryStream bmpStream = new MemoryStream())
        {
            iamge.Save(bmpStream, ImageFormat.Bmp);
            iamgedata = bmpStream.ToArray();
        }
        ImageData pdfImage = new ImageData(new PointF(0, 0), new SizeF(iamge.Width, iamge.Height), iamgedata);
        this.image = pdfImage;
    }

    public BitmapImage(Bitmap image)
        : this(image, null, false)
    { }

    /// <summary>
    /// Initializes a new instance of the BitmapImage class.
    /// </summary>
    /// <param name="image">A System.Drawing.Image to use.</param>
    /// <param name="colorspace">A color space to use.</param>
    /// <param name="useMaskImage">A value indicating whether to use a mask image.</param>
    public BitmapImage(Bitmap image, IColorSpace colorspace, Boolean useMaskImage)
        : base(image, colorspace, useMaskImage)
    {
        byte[] imageData = null;
        if ((image.Flags & 0x2) <= 0)
        {
            using (MemoryStream imageStream = new MemoryStream())
            {
                image.Save(imageStream, ImageFormat.Jpeg);
                imageStream.Close();
                imageData = imageStream.ToArray();
            }

        }
        else
        {
            using (MemoryStream pngStream = new MemoryStream())
            {
                image.Save(pngStream, ImageFormat.Png);
                pngStream.Close();
                imageData = pngStream.ToArray();
            }
        }

        ImageData PdfImage = new ImageData(new PointF(0, 0), new SizeF(this.Width, this.Height), imageData);
        this.image = PdfImage;
    }
    #endregion

    /// <summary>
    /// Converted image to the bitmap
    /// </summary>
    /// <param name="stream">In the stream</param>
    /// <returns>Return Bitmap</returns>
    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    /// <summary>
    /// Gets the image data. This is used to write PDF images.
    /// </summary>
    public override object Content
    {
        get
        {
            return this.image;
        }
    }
}
