/*
 * Converts an image, given as bytes or a stream, into a PNG byte array sized from the requested
 * dimensions at a chosen resolution. The byte overload wraps the data in a MemoryStream and hands
 * it to the stream overload. That overload starts at 300 and halves the resolution until
 * ImageFormatHelper.IsOversized accepts the pixel size, then redraws the image bicubically onto a
 * new bitmap.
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

    public static byte[] ResizeImage(byte[] data, SizeF size)
    {
        byte[] bytes;
        using (MemoryStream stream = new MemoryStream(data))
        {
            bytes = ResizeImage(stream, size);
        }
        return bytes;
    }

    public static byte[] ResizeImage(Stream stream, SizeF size)
    {
        using (Image image = Image.FromStream(stream))
        {
            int resolution = 300;
            while (true)
            {
                // Each dimension is scaled by resolution divided by the requested size: at 300
                // with a width of 100, scaleX is 3, so a 200-pixel-wide image becomes 600 pixels;
                // after one halving it becomes 300.
                float scaleY = resolution / size.Height;
                float scaleX = resolution / size.Width;
                int width = (int)(image.Size.Width * scaleX);
                int height = (int)(image.Size.Height * scaleY);
                if (ImageFormatHelper.IsOversized(width, height))
                {
                    resolution /= 2;
                    continue;
                }
                using (Bitmap bitmap = new Bitmap(width, height))
                {
                    // The chosen resolution is stored as the bitmap's DPI, so the PNG carries it
                    // with the pixels.
                    bitmap.SetResolution(resolution, resolution);
                    using (Graphics graphics = CreateGraphics(bitmap))
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(image, 0, 0, width, height);
                    }
                    using (MemoryStream result = new MemoryStream())
                    {
                        bitmap.Save(result, ImageFormat.Png);
                        return DataUtilities.ReadAllBytes(result);
                    }
                }
            }
        }
    }

    public static Graphics CreateGraphics(Image image)
    {
        return Graphics.FromImage(image);
    }
}
