/*
 * Re-renders an image as PNG bytes for a target size, starting at a resolution of 300 and halving
 * it until the resulting pixel size passes the decoder's size check.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class ImageResizer
{
  private ImageResizer()
  {
  }

  public static byte[] Resize(byte[] data, SizeF size)
  {
    using (MemoryStream memoryStream = new MemoryStream(data))
      return ImageResizer.Resize((Stream) memoryStream, size);
  }

  public static byte[] Resize(Stream stream, SizeF size)
  {
    using (Image image = Image.FromStream(stream))
    {
      int resolution = 300;
      int width;
      int height;
      // Pixel size is the source pixels times the resolution over the target size; for example, a
      // 600-wide image with width 2 at resolution 300 gives 150 times 600, or 90000 pixels.
      while (true)
      {
        float scaleY = resolution / size.Height;
        float scaleX = resolution / size.Width;
        width = (int) (image.Size.Width * scaleX);
        height = (int) (image.Size.Height * scaleY);
        if (!ImageDecoder.IsTooLarge(width, height))
          break;
        // Halving the resolution halves both pixel dimensions on the next pass.
        resolution /= 2;
      }
      using (Bitmap bitmap = new Bitmap(width, height))
      {
        // Stamps the chosen resolution as DPI, so the bitmap's physical size works out to the
        // requested size.
        bitmap.SetResolution((float) resolution, (float) resolution);
        using (Graphics graphics = ImageResizer.CreateGraphics((Image) bitmap))
        {
          graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
          // Drawn stretched to the computed width and height.
          graphics.DrawImage(image, 0, 0, width, height);
        }
        using (MemoryStream memoryStream = new MemoryStream())
        {
          bitmap.Save((Stream) memoryStream, ImageFormat.Png);
          // The PNG-encoded bitmap is read back from the memory stream as the returned byte array.
          return StreamHelper.ReadAll((Stream) memoryStream);
        }
      }
    }
  }

  public static Graphics CreateGraphics(Image image)
  {
    return Graphics.FromImage(image);
  }
}
