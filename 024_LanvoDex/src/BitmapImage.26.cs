/*
 * Wraps a picture as ImageData, which holds encoded bytes and a size placed at origin (0,0), and
 * Content hands that ImageData out. A constructor either takes ready ImageData, decodes a stream
 * and re-encodes it as BMP, or encodes a Bitmap as PNG when it has alpha and as JPEG otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapImage : ImageBase, IImage
{
  public BitmapImage(ImageData A_0)
  {
    int length = 18;
    if (A_0 == null)
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, length));
    this.imageObject = A_0;
  }

  public BitmapImage(Stream A_0)
  {
    int length = 5;
    if (A_0 == null)
      throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b(_vyxekkgkOc_xjugn._FTOXmPFyeh, length));
    Bitmap bmp = BitmapImage.LoadBitmap(A_0);
    byte[] buffer;
    using (MemoryStream memoryStream = new MemoryStream())
    {
      // Re-encoding as BMP stores the bytes in one format whatever the stream held. The size comes
      // from the decoded pixel width and height.
      bmp.Save((Stream) memoryStream, ImageFormat.Bmp);
      buffer = memoryStream.ToArray();
    }
    ImageData imageData = new ImageData(new PointF(0.0f, 0.0f), new SizeF((float) bmp.Width, (float) bmp.Height), buffer);
    this.imageObject = imageData;
  }

  public BitmapImage(Bitmap bmp)
    : this(bmp, (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace) null, false)
  {
  }

  public BitmapImage(
    Bitmap bmp,
    LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace deviceColorSpace,
    bool isMask)
    : base(bmp, deviceColorSpace, isMask)
  {
    byte[] numArray;
    // Bit 2 of Bitmap.Flags is System.Drawing's ImageFlags.HasAlpha. Images with transparency go
    // to PNG, which keeps alpha, and others go to JPEG, which is lossy and has no alpha channel.
    if ((bmp.Flags & 2) <= 0)
    {
      using (MemoryStream memoryStream = new MemoryStream())
      {
        bmp.Save((Stream) memoryStream, ImageFormat.Jpeg);
        // MemoryStream.ToArray still returns the written bytes after Close, so closing first loses
        // nothing.
        memoryStream.Close();
        numArray = memoryStream.ToArray();
      }
    }
    else
    {
      using (MemoryStream memoryStream = new MemoryStream())
      {
        bmp.Save((Stream) memoryStream, ImageFormat.Png);
        memoryStream.Close();
        numArray = memoryStream.ToArray();
      }
    }
    this.imageObject = new ImageData(new PointF(0.0f, 0.0f), new SizeF((float) this.__n76a50887d8f1c2e930175542(), (float) this.__n9f14025af0065b30e47e23eb()), numArray);
  }

  public static Bitmap LoadBitmap(Stream A_0)
  {
    return new Bitmap(A_0);
  }

  public override object Content()
  {
    return this.imageObject;
  }
}
