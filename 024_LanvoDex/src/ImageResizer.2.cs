/// <summary>
/// Decodes an image and redraws it as PNG bytes at pixel dimensions derived from a target size and
/// a resolution. ResizeImageBytes wraps the bytes in a MemoryStream and hands it to
/// ResizeImageToPng. That method picks the resolution and draws the decoded image onto a new bitmap
/// with high-quality bicubic interpolation. It then saves the bitmap as PNG to a memory stream and
/// returns GeneralUtils.ReadStreamToBytes of that stream. Each pixel dimension is the image's own
/// dimension times the resolution divided by the matching target dimension.
/// </summary>
internal class ImageResizer
{
    private ImageResizer()
    {
    }

    public static byte[] ResizeImageBytes(byte[] data, System.Drawing.SizeF size)
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
        {
            return ImageResizer.ResizeImageToPng(stream, size);
        }
    }

    public static byte[] ResizeImageToPng(System.IO.Stream stream, System.Drawing.SizeF size)
    {
        using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
        {
            int resolution = 300;
            int width;
            int height;
            // The resolution starts at 300 and is halved in integer steps until
            // ImageFormatHelper.IsLargeImage no longer rejects the size. For example, a
            // 600-pixel-wide image with size.Width 2 gives 600 * 150 = 90000 at 300, then 45000 at
            // 150.
            while (true)
            {
                float scaleY = resolution / size.Height;
                float scaleX = resolution / size.Width;
                width = (int)(image.Size.Width * scaleX);
                height = (int)(image.Size.Height * scaleY);
                if (!ImageFormatHelper.IsLargeImage(width, height))
                {
                    break;
                }
                resolution /= 2;
            }
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height))
            {
                bitmap.SetResolution((float)resolution, (float)resolution);
                using (System.Drawing.Graphics graphics = ImageResizer.CreateGraphics(bitmap))
                {
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(image, 0, 0, width, height);
                }
                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                {
                    bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    return GeneralUtils.ReadStreamToBytes(memoryStream);
                }
            }
        }
    }

    public static System.Drawing.Graphics CreateGraphics(System.Drawing.Image image)
    {
        System.Drawing.Graphics result = System.Drawing.Graphics.FromImage(image);
        return result;
    }
}
