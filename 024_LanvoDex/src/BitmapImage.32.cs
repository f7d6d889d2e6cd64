using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// Represents an image element built from a bitmap.
/// </summary> 
internal partial class BitmapImage : ElementBase3, IImageElement
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BitmapImage"/> class.
    /// </summary>
    /// <param name="image">The image element</param> 
    /// <exception cref="ArgumentNullException"><paramref name="image"/> is null.</exception>
    public BitmapImage(ImageElement image)
    {
        int key = 18;
        if (image == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("㩓诵贗襙匛歝伟风빡媧錩벫獭그絯쯱", key));
        }
        obd = image;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BitmapImage"/> class.
    /// </summary>
    /// <param name="stream">The image stream</param> 
    /// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
    public BitmapImage(Stream stream)
    {
        int key = 8;
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("㩟询豎蒛辝樟牡生刣銥쥧착義꽫ွ꿭", key));
        }

        Bitmap img = LoadBitmap(stream);

        byte[] imageBytes;
        using (MemoryStream buffer = new MemoryStream())
        {
            img.Save(buffer, ImageFormat.Bmp);
            imageBytes = buffer.ToArray();
        }
        PointF location = new PointF(0, 0);
        SizeF size = new SizeF(img.Width, img.Height);

        ImageElement image = new ImageElement(location, size, imageBytes);
        obd = image;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BitmapImage"/> class.
    /// </summary>
    /// <param name="image">The bitmap</param> 
    public BitmapImage(Bitmap image)
        : this(image, null, false) { }


    public BitmapImage(Bitmap image, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool isMask) 
        : base(image, colorSpace, isMask)
    {
        byte[] data = null;
        using (MemoryStream ms = new MemoryStream())
        {
            image.Save(ms, ImageFormat.Png);
            ms.Close();
            data = ms.ToArray();
        }
        {
            ImageElement image2 = new ImageElement(new PointF(0, 0), new SizeF(__n7902699be42c8a8e46fbbb45(), __ne7f6c011776e8db7cd330b54()), data);
            obd = image2;
        }
    }

    /// <summary>
    /// Creates a bitmap from a stream.
    /// </summary>
    /// <param name="stream"> stream.</param>
    /// <returns> Bitmap</returns>
    public static Bitmap LoadBitmap(Stream stream)
    {
        return new Bitmap(stream);
    }

    /// <summary>
    /// Gets the image element. 
    /// </summary>
    public override object GetImageData
    {
        get
        {
            return obd;
        }
    }
}
