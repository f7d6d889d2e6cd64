/*
 * Prepares a document picture's image for layout by passing it through a fixed chain of GDI+
 * steps, most of which redraw the current image into a new bitmap. ProcessPicture drives the
 * chain. Metafiles are first sent through RedrawAtNativeDpi, and oversized images are shrunk.
 * Images whose format matches Format32bppCmyk are converted by CopyHighQuality. Crop, chroma key,
 * opacity, brightness/contrast and recolouring then follow in that order, with an optional final
 * scale. From the format conversion on, each stage catches OutOfMemoryException and returns a new
 * Bitmap of the current image instead of running the remaining stages.
 */
using System;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Pixel format value that ProcessPicture compares against a bitmap's format to decide whether
    /// to route it through CopyHighQuality.
    /// </summary>
    private const PixelFormat Format32bppCmyk = (PixelFormat)8207;

    /// <summary>
    /// When eic() returns true the image comes back unchanged; otherwise a non-null image goes to
    /// emn with its own horizontal and vertical resolution, and null gives null.
    /// </summary>
    private Image RedrawAtNativeDpi(Image image)
    {
        if (eic())
        {
            return image;
        }
        else if (image != null)
        {
            return emn(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
        }
        return null;
    }

    private Image CropImage(Image image, RectangleF bounds)
    {
        // The int casts truncate toward zero, so bounds (10.7, 3.2, 50.9, 20.5) copy the 50x20
        // block whose top-left pixel is (10, 3).
        return ExtractRegion(image, (int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
    }

    private Image ExtractRegion(Image image, int x, int y, int width, int height)
    {
        // The source and target rectangles have the same size and GraphicsUnit.Pixel is used, so
        // the block at (x, y) is copied pixel for pixel to the new bitmap's origin with no
        // scaling.
        Bitmap region = new Bitmap(width, height);
        using (Graphics graphics = Graphics.FromImage(region))
        {
            Rectangle target = new Rectangle(new Point(0, 0), new Size(width, height));
            Rectangle source = new Rectangle(new Point(x, y), new Size(width, height));
            graphics.DrawImage(image, target, source, GraphicsUnit.Pixel);
        }
        return region;
    }

    private Image RenderRegion(Image image, RectangleF bounds)
    {
        // Empty bounds yield null rather than a zero-sized bitmap.
        if (bounds == RectangleF.Empty)
        {
            return null;
        }
        Bitmap region = new Bitmap((int)bounds.Width, (int)bounds.Height);
        Graphics graphics = Graphics.FromImage(region);

        // Unlike ExtractRegion, the whole image is stretched into a rectangle of the bounds size,
        // so only the size of bounds matters and its position is ignored.
        try { graphics.DrawImage(image, new RectangleF(new Point(0, 0), bounds.Size)); }
        finally { if (graphics != null) graphics.Dispose(); }

        return region;
    }

    private Image ProcessPicture(DocPicture picture, float width, float height)
    {
        Image image = picture.Image;
        // Both the format name and the resolution are read before the metafile redraw, so the
        // checks below refer to the image as it was loaded.
        string pixelFormatName = image.PixelFormat.ToString().ToLowerInvariant();
        float resolution = image.HorizontalResolution;
        if (image is Metafile)
        {
            image = RedrawAtNativeDpi(image);
        }
        float scale = 1;
        // An image wider or taller than 5000 pixels is shrunk with its aspect ratio kept, and the
        // side that is further over the limit sets the factor. This step is skipped when the
        // format name contains the string from BookmarkStart.b. Example: 10000x4000 gives min(0.5,
        // 1.25) = 0.5, so the result is 5000x2000.
        if (image != null && (image.Width > 5000 || image.Height > 5000) && !pixelFormatName.Contains(BookmarkStart.b("", 5)))
        {
            scale = (float)Math.Min((5000f / image.Width), (5000f / image.Height));
            image = ResizeImage(image, image.Width * scale, image.Height * scale);
        }
        else if (resolution != image.HorizontalResolution)
        {
            // If there was no resize but the resolution changed, scale becomes the new-to-old
            // resolution ratio rounded to one decimal (192 over 96 gives 2.0). The crop rectangle
            // below is then scaled by the same factor.
            scale = (float)Math.Round((double)(image.HorizontalResolution / resolution), 1);
        }

        if (image is Bitmap && image.PixelFormat == Format32bppCmyk)
        {
            // CopyHighQuality disposes the bitmap it is given, so only its returned copy stays
            // usable.
            try { image = CopyHighQuality(image as Bitmap); }
            catch (OutOfMemoryException) { return new Bitmap(image); }
        }

        // Cropping needs both flags and works only on a Bitmap; other image types skip this step.
        if (picture.IsCrop && picture.IsPositivelyCrop)
        {
            Bitmap source = image as Bitmap;
            if (source != null)
            {
                RectangleF crop = (RectangleF)picture.CropRectangle;
                // The crop is scaled by the resize factor and truncated to whole pixels, so it
                // still covers the same area. With scale 0.5, a crop at (101, 40) of size 300x200
                // becomes (50, 20) at 150x100.
                if (scale > 0 && scale != 1)
                {
                    crop = new RectangleF((int)(crop.X * scale), (int)(crop.Y * scale), (int)(crop.Width * scale), (int)(crop.Height * scale));
                }
                // Clamping runs in two steps per axis: the size is first capped to the bitmap's
                // size, then shortened so the far edge stays inside. In a 400-wide bitmap, X 300
                // with width 200 becomes width 100.
                if (crop.Width > source.Width)
                {
                    crop.Width = source.Width;
                }
                if (crop.X + crop.Width > source.Width)
                {
                    crop.Width = source.Width - crop.X;
                }
                if (crop.Height > source.Height)
                {
                    crop.Height = source.Height;
                }
                if (crop.Y + crop.Height > source.Height)
                {
                    crop.Height = source.Height - crop.Y;
                }

                try
                {
                    image = source.Clone(crop, image.PixelFormat);
                    // An 8-bit indexed crop result is redrawn unscaled into a 24-bit RGB bitmap
                    // that keeps the same resolution.
                    if (image is Bitmap && image.PixelFormat == PixelFormat.Format8bppIndexed)
                    {
                        try
                        {
                            Bitmap clone = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
                            clone.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                            using (Graphics g = Graphics.FromImage(clone))
                            {
                                g.DrawImageUnscaled(image, 0, 0);
                            }
                            image = clone;
                        }
                        catch (OutOfMemoryException)
                        {
                            return new Bitmap(image);
                        }
                    }
                }
                catch (OutOfMemoryException) { return new Bitmap(image); }
            }
        }

        Color chromaKey = picture.ChromaKey;
        if (!chromaKey.IsEmpty)
        {
            try
            {
                Bitmap keyed = new Bitmap(image.Width, image.Height);
                using (Graphics graphics = Graphics.FromImage(keyed))
                {
                    // Every colour within 24 of the key on each of R, G and B, clamped to 0..255,
                    // becomes transparent. Key (250, 10, 128) gives the range (226, 0, 104) to
                    // (255, 34, 152).
                    int tolerance = 24;
                    ImageAttributes keyAttributes = new ImageAttributes();
                    Color lowKey = Color.FromArgb(0, (chromaKey.R - tolerance >= 0 ? chromaKey.R - tolerance : 0), (chromaKey.G - tolerance >= 0 ? chromaKey.G - tolerance : 0), (chromaKey.B - tolerance >= 0 ? chromaKey.B - tolerance : 0));
                    Color highKey = Color.FromArgb(0, (chromaKey.R + tolerance <= 255 ? chromaKey.R + tolerance : 255), (chromaKey.G + tolerance <= 255 ? chromaKey.G + tolerance : 255), (chromaKey.B + tolerance <= 255 ? chromaKey.B + tolerance : 255));
                    keyAttributes.SetColorKey(lowKey, highKey);
                    graphics.DrawImage(image, new Rectangle(0, 0, keyed.Width, keyed.Height),
                    0, 0, keyed.Width, keyed.Height, GraphicsUnit.Pixel, keyAttributes);

                    graphics.Dispose();
                    keyAttributes.Dispose();
                }
                image = keyed;
            }
            catch (OutOfMemoryException) { return new Bitmap(image); }
        }

        // AlphaModFix from 0 through 99 is read as percent opacity; any value outside that range
        // skips this step.
        if (picture.AlphaModFix >= 0 && picture.AlphaModFix < 100)
        {
            try
            {
                float opacity = picture.AlphaModFix / 100f;
                ImageAttributes alphaAttributes = new ImageAttributes();
                alphaAttributes.ClearColorMatrix();
                ColorMatrix alphaMatrix = new ColorMatrix();
                // Matrix33 scales the alpha channel, so a value of 40 draws each pixel at 0.4 of
                // its alpha.
                alphaMatrix.Matrix33 = opacity;
                alphaAttributes.SetColorMatrix(alphaMatrix);
                Bitmap translucent = new Bitmap(image.Width, image.Height);
                using (Graphics graphics = Graphics.FromImage(translucent))
                {
                    graphics.DrawImage(image, new Rectangle(0, 0, translucent.Width, translucent.Height),
                      0, 0, image.Width, image.Height, GraphicsUnit.Pixel, alphaAttributes);
                    graphics.Dispose();
                }
                alphaAttributes.Dispose();
                image = translucent;
            }
            catch (OutOfMemoryException) { return new Bitmap(image); }
        }

        try
        {
            if (picture.Contrast != 0 || picture.Brightness != 0)
            {
                // Brightness is a percentage offset added to each colour channel in the
                // translation row, so 20 adds 0.2. Contrast multiplies the channels by 1 +
                // Contrast/100, so 50 gives 1.5 and -50 gives 0.5. Alpha is left unchanged.
                float brightness = (picture.Brightness / 100f);

                float contrast = (1 + picture.Contrast / 100f);

                float[][] brightnessOnly = new float[5][] {
                new float[]{ 1, 0, 0, 0, 0 },
                new float[]{ 0, 1, 0, 0, 0 },
                new float[]{ 0, 0, 1, 0, 0 },
                new float[]{ 0, 0, 0, 1, 0 },
                new float[]{ brightness, brightness, brightness, 0, 1 }};

                float[][] contrastOnly = new float[5][] {
                new float[]{ contrast, 0, 0, 0, 0 },
                new float[]{ 0, contrast, 0, 0, 0 },
                new float[]{ 0, 0, contrast, 0, 0 },
                new float[]{ 0, 0, 0, 1, 0 },
                new float[]{ 0, 0, 0, 0, 1 }};

                float[][] contrastAndBrightness = new float[5][] {
                new float[]{ contrast, 0, 0, 0, 0 },
                new float[]{ 0, contrast, 0, 0, 0 },
                new float[]{ 0, 0, contrast, 0, 0 },
                new float[]{ 0, 0, 0, 1, 0 },
                new float[]{ brightness, brightness, brightness, 0, 1 }};

                float[][] matrix;
                // The outer test guarantees that at least one value is nonzero. Zero brightness
                // picks contrast only, both nonzero picks the combined matrix, and otherwise
                // brightness only is used.
                if (picture.Brightness == 0)
                {
                    matrix = contrastOnly;
                }
                else if (picture.Contrast != 0)
                {
                    matrix = contrastAndBrightness;
                }
                else
                {
                    matrix = brightnessOnly;
                }

                ImageAttributes colorAttributes = new ImageAttributes();
                colorAttributes.ClearColorMatrix();
                colorAttributes.SetColorMatrix(new ColorMatrix(matrix));
                Bitmap adjusted = new Bitmap(image.Width, image.Height);
                using (Graphics graphics = Graphics.FromImage(adjusted))
                {
                    // The target is filled white first, so transparent areas come out white after
                    // the adjustment.
                    graphics.Clear(Color.White);
                    graphics.DrawImage(image, new Rectangle(0, 0, adjusted.Width, adjusted.Height),
                      0, 0, image.Width, image.Height, GraphicsUnit.Pixel, colorAttributes);
                    graphics.Dispose();
                }
                colorAttributes.Dispose();
                image = adjusted;
            }
        }
        catch (OutOfMemoryException) { return new Bitmap(image); }

        if (picture.Color != PictureColor.Automatic)
        {
            try
            {
                // Grayscale, BlackAndWhite and Washout each map to their own conversion; any other
                // value leaves the image as it is.
                switch (picture.Color)
                {
                    case PictureColor.Grayscale:
                        image = ToGrayscaleBasic(image);
                        break;
                    case PictureColor.BlackAndWhite:
                        image = ToGrayscale(image);
                        break;
                    case PictureColor.Washout:
                        image = ToTranslucent(image);
                        break;
                    default:
                        break;
                }
            }
            catch (OutOfMemoryException) { return new Bitmap(image); }
        }

        // Final scaling to width and height happens only when emx() returns true; otherwise the
        // image keeps its current pixel size.
        if (!emx())
        {
            return image;
        }
        return ScaleImage(image, width, height);
    }

    private Bitmap CopyHighQuality(Bitmap source)
    {
        // The target is a 24-bit RGB bitmap with the source's size and resolution. High-quality
        // compositing, smoothing and bicubic interpolation are set before the draw, and the source
        // is disposed once the copy exists.
        Bitmap clone = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
        clone.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        using (Graphics g = Graphics.FromImage(clone))
        {
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            Rectangle destRect = new Rectangle(0, 0, source.Width, source.Height);
            g.DrawImage(source, destRect);
        }
        source.Dispose();
        return clone;
    }
}
