/*
 * Builds the bitmaps drawn for pictures. ApplyPictureEffects clones a picture's image and runs it
 * through a fixed chain of steps: metafile preparation, downscaling past 5000 pixels, redrawing
 * one pixel format as 24-bit RGB, cropping, colour keying, opacity, brightness and contrast,
 * colour mode and an optional final resize. Most steps draw the current image onto a new bitmap,
 * which then replaces it. Order matters because the crop rectangle is scaled by the factor found
 * in the downscaling step. If a step runs out of memory, a copy of the image at that stage is
 * returned and the later steps are skipped. CropImage and RenderToBounds are separate helpers that
 * copy through Graphics in the same way.
 */
using System;
using System.Drawing;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
    /// <summary>
    /// A pixel format cast from an integer. ApplyPictureEffects compares images against it and
    /// sends matching bitmaps through RedrawHighQuality.
    /// </summary>
    private const System.Drawing.Imaging.PixelFormat Format32bppCmyk = (System.Drawing.Imaging.PixelFormat)8207;

    /// <summary>
    /// The float bounds are truncated, not rounded, so X = 10.9 and Width = 20.6 become 10 and 20.
    /// </summary>
    private Image CropImage(Image image, RectangleF bounds)
    {
        return CropImageRegion(image, (int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
    }
    /// <summary>
    /// Copies the width × height block starting at (x, y) to the origin of a new bitmap, at one
    /// pixel per pixel. A block reaching past the source leaves those pixels transparent, because
    /// new Bitmap(width, height) is 32bpp ARGB.
    /// </summary>
    private Image CropImageRegion(Image image, int x, int y, int width, int height)
    {
        var num = new Bitmap(width, height);
        var graphics = Graphics.FromImage(num);
        try
        {
            var rectangle = new Rectangle(new Point(0, 0), new Size(width, height));
            var srcRect = new Rectangle(new Point(x, y), new Size(width, height));
            graphics.DrawImage(image, rectangle, srcRect, GraphicsUnit.Pixel);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        return num;
    }
    /// <summary>
    /// Stretches the whole image to the size of bounds and ignores its position. Returns null for
    /// empty bounds, or when a side truncates to zero or less, such as a width of 0.7.
    /// </summary>
    private Image RenderToBounds(Image image, RectangleF bounds)
    {
        if (bounds == RectangleF.Empty || (int)bounds.Width <= 0 || (int)bounds.Height <= 0)
        {
            return null;
        }
        var num = new Bitmap((int)bounds.Width, (int)bounds.Height);
        var graphics = Graphics.FromImage(num);
        try
        {
            graphics.DrawImage(image, new RectangleF(new PointF(0f, 0f), bounds.Size));
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        return num;
    }
    private Image ApplyPictureEffects(WelriTec.Fields.DocPicture picture, float width, float height)
    {
        // A copy: RenderPicture disposes the image made here once drawn, and the picture keeps its own for the next page.
        var image = (Image)picture.Image.Clone();
        // Only the format name is kept. Indexed formats skip the downscaling below.
        var text = image.PixelFormat.ToString().ToLowerInvariant();
        // Resolution before preparation. A change caused by PrepareImage later becomes the scale
        // factor for the crop rectangle.
        var horizontalResolution = image.HorizontalResolution;
        if (image is System.Drawing.Imaging.Metafile)
        {
            image = PrepareImage(image);
        }
        // Scale factor from the original image's pixels to the current ones. Only the crop step
        // uses it.
        float num = 1f;
        // Caps the longer side at 5000 pixels and keeps the aspect ratio. For example, 10000 ×
        // 4000 gives num = min(0.5, 1.25) = 0.5 and a result of 5000 × 2000.
        if (image != null && (image.Width > 5000 || image.Height > 5000) && !text.Contains("indexed"))
        {
            num = Math.Min(5000f / image.Width, 5000f / image.Height);
            image = ScaleImage(image, image.Width * num, image.Height * num);
        }
        else if (horizontalResolution != image.HorizontalResolution)
        {
            num = (float)Math.Round(image.HorizontalResolution / horizontalResolution, 1);
        }
        // RedrawHighQuality disposes the bitmap passed in. If it throws first, the catch copies
        // the untouched bitmap.
        if (image is Bitmap && image.PixelFormat == Format32bppCmyk)
        {
            var cmykBitmap = image as Bitmap;
            try
            {
                image = RedrawHighQuality(cmykBitmap);
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(image);
            }
        }
        // The crop runs only when both flags are set and the image is a raster bitmap at this
        // point.
        if (picture.IsCrop && picture.IsPositivelyCrop && image is Bitmap)
        {
            var source = image as Bitmap;
            RectangleF rectangle = picture.CropRectangle;
            // Moves the crop rectangle into the current pixel space. Each component is truncated
            // after scaling, so 33 × 0.5 gives 16.
            if (num > 0f && num != 1f)
            {
                rectangle = new RectangleF((int)(rectangle.X * num), (int)(rectangle.Y * num), (int)(rectangle.Width * num), (int)(rectangle.Height * num));
            }
            // The next four checks clamp the rectangle to the bitmap. With a width of 100, X = 30
            // and Width = 90, the width becomes 70. An oversize width is first cut to the full
            // width, then cut again by the offset.
            if (rectangle.Width > source.Width)
            {
                rectangle.Width = source.Width;
            }
            if (rectangle.X + rectangle.Width > source.Width)
            {
                rectangle.Width = source.Width - rectangle.X;
            }
            if (rectangle.Height > source.Height)
            {
                rectangle.Height = source.Height;
            }
            if (rectangle.Y + rectangle.Height > source.Height)
            {
                rectangle.Height = source.Height - rectangle.Y;
            }
            try
            {
                // Bitmap.Clone keeps the current pixel format, so an 8bpp indexed source stays
                // indexed and the block below converts it.
                image = source.Clone(rectangle, image.PixelFormat);
                if (image is Bitmap && image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                {
                    try
                    {
                        // The new 24bpp RGB bitmap keeps the source DPI, so the unscaled draw
                        // copies the pixels one to one.
                        var bitmap2 = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        bitmap2.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        var graphics2 = Graphics.FromImage(bitmap2);
                        try
                        {
                            graphics2.DrawImageUnscaled(image, 0, 0);
                            graphics2.Dispose();
                        }
                        finally
                        {
                            if (graphics2 != null)
                            {
                                graphics2.Dispose();
                            }
                        }
                        image = bitmap2;
                    }
                    catch (OutOfMemoryException)
                    {
                        return new Bitmap(image);
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(image);
            }
        }
        var chromaKey = picture.ChromaKey;
        if (!chromaKey.IsEmpty)
        {
            try
            {
                // Tolerance per channel around the key colour, clamped to 0–255. For a key of (10,
                // 200, 250), the range runs from (0, 176, 226) to (34, 224, 255).
                var num6 = 24;
                var imageAttributes2 = new System.Drawing.Imaging.ImageAttributes();
                var color = Color.FromArgb(0, (picture.ChromaKey.R - num6 >= 0) ? (picture.ChromaKey.R - num6) : 0, (picture.ChromaKey.G - num6 >= 0) ? (picture.ChromaKey.G - num6) : 0, (picture.ChromaKey.B - num6 >= 0) ? (picture.ChromaKey.B - num6) : 0);
                var color2 = Color.FromArgb(0, (picture.ChromaKey.R + num6 <= 255) ? (picture.ChromaKey.R + num6) : 255, (picture.ChromaKey.G + num6 <= 255) ? (picture.ChromaKey.G + num6) : 255, (picture.ChromaKey.B + num6 <= 255) ? (picture.ChromaKey.B + num6) : 255);
                imageAttributes2.SetColorKey(color, color2);
                // Pixels whose colour falls inside the key range are drawn transparent onto the
                // new 32bpp bitmap.
                var bitmap3 = new Bitmap(image.Width, image.Height);
                var graphics3 = Graphics.FromImage(bitmap3);
                try
                {
                    graphics3.DrawImage(image, new Rectangle(0, 0, bitmap3.Width, bitmap3.Height), 0, 0, bitmap3.Width, bitmap3.Height, GraphicsUnit.Pixel, imageAttributes2);
                }
                finally
                {
                    if (graphics3 != null)
                    {
                        graphics3.Dispose();
                    }
                }
                imageAttributes2.Dispose();
                image = bitmap3;
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(image);
            }
        }
        // AlphaModFix is a percentage of opacity. Negative values and 100 or more leave the image
        // as it is, and 40 scales every pixel's alpha by 0.4 through Matrix33.
        if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
        {
            try
            {
                float alpha = picture.AlphaModFix / 100f;
                var alphaAttributes = new System.Drawing.Imaging.ImageAttributes();
                alphaAttributes.ClearColorMatrix();
                var alphaMatrix = new System.Drawing.Imaging.ColorMatrix();
                alphaMatrix.Matrix33 = alpha;
                alphaAttributes.SetColorMatrix(alphaMatrix);
                var bitmap4 = new Bitmap(image.Width, image.Height);
                var graphics4 = Graphics.FromImage(bitmap4);
                try
                {
                    graphics4.DrawImage(image, new Rectangle(0, 0, bitmap4.Width, bitmap4.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, alphaAttributes);
                    graphics4.Dispose();
                }
                finally
                {
                    if (graphics4 != null)
                    {
                        graphics4.Dispose();
                    }
                }
                alphaAttributes.Dispose();
                image = bitmap4;
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(image);
            }
        }
        if (picture.Brightness != 0f || picture.Contrast != 0f)
        {
            try
            {
                // Contrast becomes a multiplier on R, G and B, so 50 gives 1.5 and -50 gives 0.5.
                float num2;
                if (picture.Contrast != 0f)
                {
                    num2 = 1f + picture.Contrast / 100f;
                }
                else
                {
                    num2 = 1f;
                }
                float num3;
                // Brightness becomes an offset added to each colour channel in the matrix's
                // translation row, so 20 adds 0.2, about 51 of 255.
                if (picture.Brightness != 0f)
                {
                    num3 = picture.Brightness / 100f;
                }
                else
                {
                    num3 = 0f;
                }
                var array = new float[][]
{
    new float[] { num2, 0f, 0f, 0f, 0f },
    new float[] { 0f, num2, 0f, 0f, 0f },
    new float[] { 0f, 0f, num2, 0f, 0f },
    new float[] { 0f, 0f, 0f, 1f, 0f },
    new float[] { num3, num3, num3, 0f, 1f }
};
                var array2 = new float[][]
{
    new float[] { num2, 0f, 0f, 0f, 0f },
    new float[] { 0f, num2, 0f, 0f, 0f },
    new float[] { 0f, 0f, num2, 0f, 0f },
    new float[] { 0f, 0f, 0f, 1f, 0f },
    new float[] { 0f, 0f, 0f, 0f, 1f }
};
                var array3 = new float[][]
{
    new float[] { 1f, 0f, 0f, 0f, 0f },
    new float[] { 0f, 1f, 0f, 0f, 0f },
    new float[] { 0f, 0f, 1f, 0f, 0f },
    new float[] { 0f, 0f, 0f, 1f, 0f },
    new float[] { num3, num3, num3, 0f, 1f }
};
                // Picks the matrix that holds only the terms that are set. When both are set, the
                // full matrix scales first and then offsets. The block runs only if at least one
                // of them is nonzero.
                float[][] matrix;
                if (picture.Brightness != 0f && picture.Contrast != 0f)
                {
                    matrix = array;
                }
                else if (picture.Brightness == 0f)
                {
                    matrix = array2;
                }
                else
                {
                    matrix = array3;
                }
                var imageAttributes = new System.Drawing.Imaging.ImageAttributes();
                imageAttributes.ClearColorMatrix();
                imageAttributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(matrix));
                var bitmap = new Bitmap(image.Width, image.Height);
                var graphics = Graphics.FromImage(bitmap);
                try
                {
                    // The white fill means transparent areas, including those from the chroma key
                    // or opacity steps, come out white or blended with white.
                    graphics.Clear(Color.White);
                    graphics.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
                    graphics.Dispose();
                }
                finally
                {
                    if (graphics != null)
                    {
                        graphics.Dispose();
                    }
                }
                imageAttributes.Dispose();
                image = bitmap;
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(image);
            }
        }
        try
        {
            // Colour modes other than these three leave the image unchanged.
            switch (picture.Color)
            {
                case WelriTec.Documents.PictureColor.Grayscale:
                    {
                        image = ToGrayscaleImage(image);
                        break;
                    }
                case WelriTec.Documents.PictureColor.BlackAndWhite:
                    {
                        image = ToBinarizedImage(image);
                        break;
                    }
                case WelriTec.Documents.PictureColor.Washout:
                    image = ApplyTransparency(image);
                    break;
            }
        }
        catch (OutOfMemoryException)
        {
            return new Bitmap(image);
        }
        // Only when emh() returns true is the result resized to width × height. Otherwise those
        // two parameters are unused.
        if (emh())
        {
            return ResizeImage(image, width, height);
        }
        return image;
    }
    /// <summary>
    /// Redraws source into a 24bpp RGB bitmap with the same DPI and high-quality settings, then
    /// disposes source. Callers must not use source after this returns.
    /// </summary>
    private Bitmap RedrawHighQuality(Bitmap source)
    {
        var bitmap = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        var graphics = Graphics.FromImage(bitmap);
        try
        {
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            var rectangle = new Rectangle(0, 0, source.Width, source.Height);
            graphics.DrawImage(source, rectangle);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        source.Dispose();
        return bitmap;
    }
}
