using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Graphics;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

#region BitmapImage

/// <summary>
/// Represent pdf image.
/// </summary>
internal partial class BitmapImage : PdfXObject, IPdfImage
{
    #region Constructor

    /// <summary>
    /// Initializes instance of <see cref="BitmapImage"/> class.
    /// </summary>
    /// <param name="image">Image data.</param>
    public BitmapImage(PdfImageData image)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }
        imageData = image;
    }

    /// <summary>
    /// Initializes instance of <see cref="BitmapImage"/> class.
    /// using <paramref name="stream"/>.
    /// </summary>
    /// <param name="stream">Image stream.</param>
    public BitmapImage(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        Bitmap image = LoadBitmap(stream);
        image.Save(stream, ImageFormat.Bmp);
        byte[] fsBytes = new byte[stream.Length];
        stream.Read(fsBytes, 0, fsBytes.Length);
        PdfImageData rlePixelData = new PdfImageData(
            new PointF(0, 0), new SizeF(image.Width, image.Height), fsBytes);
        imageData = rlePixelData;
    }

    /// <summary>
    /// Initializes instance of <see cref="BitmapImage"/> class.
    /// using <paramref name="image"/>.
    /// </summary>
    /// <param name="image">Image object.</param>
    public BitmapImage(Bitmap image) : this(image, null, false)
    { }

    /// <summary>
    /// Initializes instance of <see cref="BitmapImage"/> class.
    /// using <paramref name="image"/>.
    /// </summary>
    /// <param name="image">Image object.</param>
    /// <param name="colorSpace">Color space.</param>
    /// <param name="IsAddDefaultImageBorder">If true, add default black border for the image.</param>
    public BitmapImage(
        Bitmap image, IColorSpace colorSpace, bool IsAddDefaultImageBorder)
        : base(image, colorSpace,IsAddDefaultImageBorder)
    {
        byte[] imgBytes;
        if (IsAddDefaultImageBorder)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                imgBytes = stream.ToArray();
            }
        }
        else
        {
            if ((image.Flags & (int)ImageFlags.HasAlpha) > 0)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, ImageFormat.Png);
                    imgBytes = stream.ToArray();
                }

            }
            else
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Jpeg);
                    imgBytes = ms.ToArray();
                }

            }
        }
        

        PdfImageData rlePixelData = new PdfImageData(
            new PointF(0, 0), new SizeF(Width, Height), imgBytes);
        imageData = rlePixelData;
    }


    #endregion

    #region Helper

    /// <summary>
    /// Creates an image.
    /// </summary>
    /// <param name="stream">Image src stream.</param>
    /// <returns>New image object.</returns>
    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets pixel data of image.
    /// </summary>
    public override object ImageValue
    {
        get
        {
            return imageData;
        }
    }
    #endregion
}

#endregion
