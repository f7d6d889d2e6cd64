/*
 * Decodes image bytes or a stream into a PNG redrawn at a size worked out from a target size and a
 * resolution, and returns whatever Guard.abpl makes of the PNG stream. ResizeImage only wraps the
 * bytes in a stream for ResizeFromStream. That method starts at 300 dpi and halves it until
 * ImageFormatDetector.ExceedsMemoryLimit accepts the pixel size. It then draws with bicubic
 * interpolation onto a bitmap tagged with that resolution.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class ImageResizer
{
    private ImageResizer() { }

    public static byte[] ResizeImage(byte[] data,
        SizeF size)
    {
        using (var ms = new MemoryStream(data))
        {
            return ResizeFromStream(ms, size);
        }
    }

    public static byte[] ResizeFromStream(Stream stream, SizeF size)
    {
        // The decoded image outlives each retry of the loop and is disposed only by the finally
        // block, whatever path leaves the method.
        var image = Image.FromStream(stream);

        try
        {
            int dpi = 300;
            while (true)
            {
                // Pixel size is the image dimension times dpi over the target dimension; for
                // example a 100x200 image with size 10x20 at 300 dpi gives scales 30 and 15, so a
                // 3000x3000 bitmap.
                var scaleHeight = dpi / size.Height;
                var scaleWidth = dpi / size.Width;
                int width = (int)(image.Size.Width * scaleWidth);
                int height = (int)(image.Size.Height * scaleHeight);
                if (ImageFormatDetector.ExceedsMemoryLimit(width, height))
                {
                    // Halving the resolution quarters the pixel count, and the sizes are
                    // recomputed on the next pass.
                    dpi /= 2;
                    continue;
                }

                using (var bmp = new Bitmap(width, height))
                {
                    bmp.SetResolution(dpi, dpi);
                    using (var g = CreateGraphics(bmp))
                    {
                        g.InterpolationMode = 
                            System.Drawing.Drawing2D.InterpolationMode.
                            HighQualityBicubic;
                        g.DrawImage(image, 0, 0, width, height);
                    }

                    using (var ms = new MemoryStream())
                    {
                        bmp.Save(ms, ImageFormat.Png);
                        return Guard.abpl(ms);
                    }
                }
            }
        }
        finally
        {
            image.Dispose();
        }
    }

    public static Graphics CreateGraphics(Image image)
    {
        return Graphics.FromImage(image);
    }
}
