/*
 * Element reader that turns raw image bytes into a bitmap element placed at the origin.
 */
using System;
using System.Drawing;

internal class ImageBoundsReader : ElementReader
{
  public ImageBoundsReader(byte[] data)
    : base(data)
  {
  }

  protected override ContentElement Create()
  {
    return new BitmapElement(new PointF(), this.GetImageSize(), this.Data());
  }

  private SizeF GetImageSize()
  {
    // The image is decoded only to read its width and height, then disposed.
    RasterImage image = new RasterImage(this.Data());
    try
    {
      return new SizeF((float) image.Width(), (float) image.Height());
    }
    finally
    {
      ((IDisposable) image)?.Dispose();
    }
  }
}
