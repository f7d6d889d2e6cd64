/*
 * Rescales an image given as bytes or as a stream into a new PNG. It tries 300 dpi first and
 * halves the resolution until PaperFormatLoader.IsOversizedImage no longer flags the pixel size.
 * The byte overload wraps the data in a memory stream and delegates to the stream overload. That
 * overload draws the source onto the bitmap with bicubic interpolation and returns the encoded
 * bytes through FontNameHelper.abqi.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class ImageResizer
{
    /// <summary>
    /// Only static members are used, so the private constructor keeps the class from being
    /// instantiated.
    /// </summary>
    private ImageResizer()
    {
    }

    public static byte[] ResizeBytes(byte[] data, SizeF targetSize)
    {
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            result = ImageResizer.ResizeStream(memoryStream, targetSize);
        }
        return result;
    }

    public static byte[] ResizeStream(Stream stream, SizeF targetSize)
    {
        using (Image image = Image.FromStream(stream))
        {
            int resolution = 300;
            int width;
            int height;
            while (true)
            {
                // With resolution 300 and a target height of 100, scaleY is 3, so a 400-pixel-high
                // image becomes 1200 pixels high; if that is oversized, the next pass uses 150 and
                // gives 600.
                float scaleY = resolution / targetSize.Height;
                float scaleX = resolution / targetSize.Width;
                width = (int)(image.Size.Width * scaleX);
                height = (int)(image.Size.Height * scaleY);
                if (!PaperFormatLoader.IsOversizedImage(width, height))
                {
                    break;
                }
                resolution /= 2;
            }
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                bitmap.SetResolution(resolution, resolution);
                using (Graphics graphics = ImageResizer.CreateGraphics(bitmap))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The image is stretched to the new bitmap size.
                    graphics.DrawImage(image, 0, 0, width, height);
                }

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, ImageFormat.Png);
                    return FontNameHelper.abqi(memoryStream);
                }
            }
        }
    }

    public static Graphics CreateGraphics(Image image)
    {
        Graphics result = Graphics.FromImage(image);
        return result;
    }
}
