using sys = global::System;
using LanvoDex;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class PdfImageDecoder {
  /// <summary>
  /// Helper method to obtain pixel width for Pixe format
  /// </summary>
  /// <param name="format">PixelFormat format</param>
  /// <returns>number of bytes per pixel occupied</returns>
  internal double BytesPerPixel(sys::Drawing.Imaging.PixelFormat format) {
    double bytesPerPixel;
    switch (format) {
      case sys::Drawing.Imaging.PixelFormat.Format16bppRgb565:
      case sys::Drawing.Imaging.PixelFormat.Format16bppRgb555:
        bytesPerPixel = 2;
        break;
      case sys::Drawing.Imaging.PixelFormat.Format24bppRgb:
        bytesPerPixel = 3;
        break;
      case sys::Drawing.Imaging.PixelFormat.Format32bppRgb:
      case sys::Drawing.Imaging.PixelFormat.Format32bppArgb:
      case sys::Drawing.Imaging.PixelFormat.Format32bppPArgb:
      case sys::Drawing.Imaging.PixelFormat.Canonical:
        bytesPerPixel = 4;
        break;
      case sys::Drawing.Imaging.PixelFormat.Format48bppRgb:
        bytesPerPixel = 6;
        break;
      case sys::Drawing.Imaging.PixelFormat.Format64bppArgb:
      case sys::Drawing.Imaging.PixelFormat.Format64bppPArgb:
        bytesPerPixel = 8;
        break;

      case sys::Drawing.Imaging.PixelFormat.Format1bppIndexed:
        bytesPerPixel = 0.125;
        break;
      case sys::Drawing.Imaging.PixelFormat.Format8bppIndexed:
        bytesPerPixel = 1;
        break;
      case sys::Drawing.Imaging.PixelFormat.Format16bppArgb1555:
      case sys::Drawing.Imaging.PixelFormat.Format16bppGrayScale:
        bytesPerPixel = 2;
        break;
      case sys::Drawing.Imaging.PixelFormat.Format4bppIndexed:
        bytesPerPixel = 0.5;
        break;
      default:
        bytesPerPixel = 4;
        break;
    }

    return bytesPerPixel;
  }

  /// <summary>
  /// Gets the scale factor that fits the image into a square whose side is derived from the given divisor
  /// </summary>
  /// <param name="image">source image</param>
  /// <param name="areaLimit">divisor applied to a budget of 50 MiB</param>
  /// <returns>scale factor that keeps both sides of the image within the square's side</returns>
  internal double ComputeScaleFactor(sys::Drawing.Image image, double areaLimit) {
    double imageLength = System.Math.Sqrt(50d * 1024 * 1024 / areaLimit);
    return sys::Math.Min(imageLength / image.Width, imageLength / image.Height);
  }

  private sys::IO.MemoryStream ReadStreamContent(PdfDictionary A_0) {
    sys::IO.MemoryStream memoryStream = new sys::IO.MemoryStream();
    A_0 = (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) as PdfReference).GetObject() as PdfDictionary;
    sys::IO.MemoryStream defaultAppearanceStream = (A_0 as ContentStream).DataStream();
    string nameValue = string.Empty;
    if (A_0.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19))) {
      nameValue = (A_0.GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) as PdfName).GetValue().ToString();
    }
    if (nameValue == LanvoDex.Actions.PdfNamedAction.DecodeString("", 19)) {
      defaultAppearanceStream.Position = 0L;
      FlateFilter resourceStream = new FlateFilter();
      memoryStream = resourceStream.Decompress((sys::IO.Stream) defaultAppearanceStream) as sys::IO.MemoryStream;
    }
    else if (nameValue == string.Empty) {
      memoryStream = defaultAppearanceStream;
    }
    return memoryStream;
  }
}
