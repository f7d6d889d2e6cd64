/*
 * Turns image input into an ImageData2 value placed at the origin, and GetPayload returns that
 * value as the object payload. The value can come ready made, from a stream loaded as a Bitmap, or
 * from a Bitmap re-encoded as PNG or JPEG. In the Bitmap case, the bitmap and colour space are
 * also passed on to the ImageBase constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal class BitmapImage : ImageBase, IImageSource{
  private ImageData2 imageData;
  
  public BitmapImage(ImageData2 imageData) {
    int key = 8;
    // A null ImageData2 is rejected at once, so this constructor always leaves imageData set to a
    // non-null value.
    if (imageData == null) {
      throw new ArgumentNullException(PdfNamedAction.b("", key));
    }
    this.imageData = imageData;
  }

  public BitmapImage(Stream stream) {
    int key = 5;
    if (stream == null) {
      throw new ArgumentNullException(PdfNamedAction.b("", key));
    }
    Bitmap bitmap = BitmapImage.LoadBitmap(stream);
    bitmap.Save (stream, ImageFormat.Bmp);
      byte[] imgData= new byte[stream.Length];
      stream.Read (imgData, 0, imgData.Length);
    ImageData2 codec=new ImageData2(new PointF (0, 0), new SizeF(bitmap.Width, bitmap.Height),
          imgData);
    imageData=codec;
  }

  /// <summary>
  /// Chains with a null colour space and forceLossless false, so the choice of encoding depends
  /// only on the bitmap's alpha flag.
  /// </summary>
  public BitmapImage(Bitmap bp)
    : this (bp, (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)null,
           false) {
  }

  /// <summary>
  /// Initializes a new instance of the class with a specified Bitmap object.
  /// </summary>
  public BitmapImage(Bitmap bp,
                LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace CsIndexProc,
                bool forceLossless):base(bp,
                                 CsIndexProc,
                                 forceLossless) {
    byte[] bReadImageBytes;

    // PNG is chosen when lossless output is forced or the bitmap flags report alpha, because JPEG
    // keeps no alpha channel. Every other bitmap is stored as JPEG.
    if (forceLossless || (bp.Flags & (int)ImageFlags.HasAlpha) > 0) {
      using (MemoryStream pngStream=new MemoryStream ()) {
      bp.Save (pngStream, ImageFormat.Png);
      bReadImageBytes = pngStream.ToArray ();
      }
    } else {
      using (MemoryStream jpegStream=new MemoryStream ()) {
      bp.Save (jpegStream, ImageFormat.Jpeg);
      bReadImageBytes = jpegStream.ToArray ();
      }
    }

    ImageData2 width=new ImageData2(new PointF (0, 0), new SizeF(__nb7a56873cd771f2c446d369b (),
                        __nc2356069e9d1e79ca9243781 ()), bReadImageBytes) ;
    imageData= width;

  }

  public static Bitmap LoadBitmap(Stream stream){
    return new Bitmap (stream);
  }

  /// <summary>
  /// 数据对象
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public override object GetPayload () {
    return imageData;
  }
}
