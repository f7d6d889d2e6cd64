/*
 * Applies a picture's display settings to its image before layout, through one pipeline in
 * ApplyPictureEffects. The steps run in a fixed order: metafile conversion, downscaling of very
 * large images, conversion of one pixel format to 24-bit RGB, cropping, chroma key, transparency,
 * brightness and contrast, then a colour mode. Each step draws into a new bitmap that replaces the
 * working image. An OutOfMemoryException in a step returns a copy of the image as it stood and
 * skips the remaining steps. ResampleToFit then caps the resolution and the pixel size relative to
 * the target width and height.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class FontResolver : PageLayouter, IDisposable
{
    /// <summary>
    /// Passed through BookmarkStart.b with 13; images whose lower-cased pixel format name contains
    /// the result skip the large-image downscale.
    /// </summary>
    private const string EncodedFormatName = "J+GddYOunWTedIy7W";
    /// <summary>
    /// Bitmaps whose pixel format equals this value are redrawn as 24-bit RGB by CopyToRgb24 before
    /// any other effect runs.
    /// </summary>
    private const PixelFormat Cmyk32PixelFormat = (PixelFormat)8207;

    /// <summary>
    /// The pixel format name and horizontal DPI are taken from the original image before any
    /// conversion, so later checks compare against the source values.
    /// </summary>
    private Image ApplyPictureEffects(DocPicture picture, float width, float height)
    {
        Image img = picture.Image;
        string pixelFormatName = img.PixelFormat.ToString().ToLowerInvariant();
        float dpiX = img.HorizontalResolution;

        if (img is Metafile)
        {
            img = ConvertMetafile(img);
        }

        // rate relates the working image's pixels to the original's and is later used to scale the
        // crop rectangle. Example: an 8000x4000 image gets min(5000/8000, 5000/4000) = 0.625 and
        // is resized to 5000x2500.
        float rate = 1f;
        if (img != null
            && (img.Width > 5000 || img.Height > 5000)
            && !pixelFormatName.Contains(BookmarkStart.b(EncodedFormatName, 13)))
        {
            rate = (float)Math.Min(5000f / img.Width, 5000f / img.Height);
            img = ResizeImage(img, img.Width * rate, img.Height * rate);
        }
        else if (dpiX != img.HorizontalResolution)
        {
            rate = (float)Math.Round((double)(img.HorizontalResolution / dpiX), 1);
        }

        if (img is Bitmap && img.PixelFormat == Cmyk32PixelFormat)
        {
            try
            {
                // CopyToRgb24 disposes the bitmap it is given, so only its result may be used
                // afterwards.
                img = CopyToRgb24((Bitmap)img);
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(img);
            }
        }

        if (picture.IsCrop && picture.IsPositivelyCrop && img is Bitmap)
        {
            Bitmap bitmap = img as Bitmap;
            RectangleF cropRect = (RectangleF)picture.CropRectangle;
            // The crop rectangle is in the original image's pixels, so it is scaled by rate and
            // truncated to whole pixels. Example: X = 100 at rate 0.625 becomes 62.
            if (rate > 0f && rate != 1f)
            {
                cropRect = new RectangleF((int)(cropRect.X * rate), (int)(cropRect.Y * rate), (int)(cropRect.Width * rate), (int)(cropRect.Height * rate));
            }
            // The width is clamped against both the bitmap width and the right edge, but the
            // height only against the full bitmap height.
            if (cropRect.Width > bitmap.Width)
            {
                cropRect.Width = bitmap.Width;
            }
            if (cropRect.X + cropRect.Width > bitmap.Width)
            {
                cropRect.Width = bitmap.Width - cropRect.X;
            }
            if (cropRect.Height > bitmap.Height)
            {
                cropRect.Height = bitmap.Height;
            }
            try
            {
                img = bitmap.Clone(cropRect, img.PixelFormat);
                // Graphics.FromImage cannot draw on indexed pixel formats, so an 8-bit indexed
                // crop is redrawn into a 24-bit RGB bitmap with the same resolution.
                if (img is Bitmap && img.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    Bitmap bitmap2 = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb);
                    bitmap2.SetResolution(img.HorizontalResolution, img.VerticalResolution);
                    using (Graphics graphics = Graphics.FromImage(bitmap2))
                    {
                        graphics.DrawImageUnscaled(img, 0, 0);
                    }
                    img = bitmap2;
                }
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(img);
            }
        }

        Color chromaKey = picture.ChromaKey;
        if (!chromaKey.IsEmpty)
        {
            try
            {
                Bitmap bitmap4 = new Bitmap(img.Width, img.Height);
                using (Graphics graphics = Graphics.FromImage(bitmap4))
                {
                    // Pixels within 24 of the key on every channel become transparent. Example:
                    // key (10, 200, 250) gives the range (0, 176, 226) to (34, 224, 255), with
                    // each bound clamped to 0..255.
                    int chromaCorrection = 24;
                    ImageAttributes imageAttributes = new ImageAttributes();
                    Color lowKey = Color.FromArgb(0,
                        (chromaKey.R - chromaCorrection >= 0) ? (chromaKey.R - chromaCorrection) : 0,
                        (chromaKey.G - chromaCorrection >= 0) ? (chromaKey.G - chromaCorrection) : 0,
                        (chromaKey.B - chromaCorrection >= 0) ? (chromaKey.B - chromaCorrection) : 0);
                    Color highKey = Color.FromArgb(0,
                        (chromaKey.R + chromaCorrection <= 255) ? (chromaKey.R + chromaCorrection) : 255,
                        (chromaKey.G + chromaCorrection <= 255) ? (chromaKey.G + chromaCorrection) : 255,
                        (chromaKey.B + chromaCorrection <= 255) ? (chromaKey.B + chromaCorrection) : 255);
                    imageAttributes.SetColorKey(lowKey, highKey);
                    graphics.DrawImage(img, new Rectangle(0, 0, bitmap4.Width, bitmap4.Height), 0, 0, bitmap4.Width, bitmap4.Height, GraphicsUnit.Pixel, imageAttributes);
                    imageAttributes.Dispose();
                }
                img = bitmap4;
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(img);
            }
        }

        if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
        {
            try
            {
                // Matrix33 scales the alpha channel while the rest of the matrix stays identity.
                // Example: AlphaModFix 40 leaves every pixel at 40% of its opacity. Values outside
                // 0 up to but excluding 100 skip this step.
                float operand2 = picture.AlphaModFix / 100f;
                var operand3 = new ImageAttributes();
                operand3.ClearColorMatrix();
                ColorMatrix operand5 = new ColorMatrix();
                operand5.Matrix33 = operand2;
                operand3.SetColorMatrix(operand5);
                Bitmap operand6 = new Bitmap(img.Width, img.Height);
                using (Graphics operand77 = Graphics.FromImage(operand6))
                {
                    operand77.DrawImage(img, new Rectangle(0, 0, operand6.Width, operand6.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, operand3);
                }
                operand3.Dispose();
                img = operand6;
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(img);
            }
        }

        if (picture.Brightness != 0f || picture.Contrast != 0f)
        {
            try
            {
                // Both settings are percentages. Brightness is added to each RGB channel on a 0..1
                // scale, so 20 adds 0.2. Contrast multiplies each RGB channel, so 50 gives 1.5 and
                // 0 gives 1.
                float brightness = picture.Brightness / 100f;
                float contrast = (picture.Contrast == 0f) ? 1f : 1f + picture.Contrast / 100f;
                float[][] array = new float[5][]
                {
                    new float[5] { 1f, 0f, 0f, 0f, 0f },
                    new float[5] { 0f, 1f, 0f, 0f, 0f },
                    new float[5] { 0f, 0f, 1f, 0f, 0f },
                    new float[5] { 0f, 0f, 0f, 1f, 0f },
                    new float[5] { brightness, brightness, brightness, 0f, 1f }
                };
                float[][] array2 = new float[5][]
                {
                    new float[5] { contrast, 0f, 0f, 0f, 0f },
                    new float[5] { 0f, contrast, 0f, 0f, 0f },
                    new float[5] { 0f, 0f, contrast, 0f, 0f },
                    new float[5] { 0f, 0f, 0f, 1f, 0f },
                    new float[5] { 0f, 0f, 0f, 0f, 1f }
                };
                float[][] array3 = new float[5][]
                {
                    new float[5] { contrast, 0f, 0f, 0f, 0f },
                    new float[5] { 0f, contrast, 0f, 0f, 0f },
                    new float[5] { 0f, 0f, contrast, 0f, 0f },
                    new float[5] { 0f, 0f, 0f, 1f, 0f },
                    new float[5] { brightness, brightness, brightness, 0f, 1f }
                };
                // The contrast-only matrix is used when brightness is zero, and the combined
                // matrix when both are nonzero. Otherwise only brightness is nonzero and the
                // brightness-only matrix is used.
                float[][] matrix;
                if (picture.Brightness == 0f)
                {
                    matrix = array2;
                }
                else if (picture.Contrast != 0f)
                {
                    matrix = array3;
                }
                else
                {
                    matrix = array;
                }
                ImageAttributes imageAttributes = new ImageAttributes();
                imageAttributes.ClearColorMatrix();
                imageAttributes.SetColorMatrix(new ColorMatrix(matrix));
                Bitmap bitmap3 = new Bitmap(img.Width, img.Height);
                using (Graphics graphics = Graphics.FromImage(bitmap3))
                {
                    // The white fill shows through any transparent pixels, so transparent areas
                    // come out white after this step.
                    graphics.Clear(Color.White);
                    graphics.DrawImage(img, new Rectangle(0, 0, bitmap3.Width, bitmap3.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
                }
                imageAttributes.Dispose();
                img = bitmap3;
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(img);
            }
        }

        if (picture.Color != PictureColor.Automatic)
        {
            try
            {
                // Colour modes other than these three leave the image unchanged.
                switch (picture.Color)
                {
                    case PictureColor.Grayscale:
                        img = ToGrayscale(img);
                        break;
                    case PictureColor.BlackAndWhite:
                        img = ToBlackAndWhite(img);
                        break;
                    case PictureColor.Washout:
                        img = ToTransparent(img);
                        break;
                }
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(img);
            }
        }

        // When ShouldResampleImages returns false, the image goes back at its effect-processed
        // size.
        if (!ShouldResampleImages())
        {
            return img;
        }
        return ResampleToFit(img, width, height);
    }

    /// <summary>
    /// Produces a 24-bit RGB copy at the source's size and resolution, drawn with high-quality
    /// settings. The source bitmap is disposed, so it belongs to this method once passed in.
    /// </summary>
    private Bitmap CopyToRgb24(Bitmap source)
    {
        Bitmap img = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
        img.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        using (Graphics g = Graphics.FromImage(img))
        {
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            Rectangle destRect = new Rectangle(0, 0, source.Width, source.Height);
            g.DrawImage(source, destRect);
        }
        source.Dispose();
        return img;
    }

    /// <summary>
    /// Caps a bitmap at 300 DPI, then limits the pixel size to 6.25 pixels per unit of width and
    /// height. Each replaced intermediate image is disposed, so the caller's image must not be used
    /// after this call.
    /// </summary>
    internal Image ResampleToFit(Image image, float width, float height)
    {
        Image result = image;
        // The image is rescaled so that its physical size stays the same at 300 DPI. Example:
        // 2400x1200 at 600 DPI becomes 1200x600 at 300 DPI.
        if (image is Bitmap && (image.HorizontalResolution > 300f || image.VerticalResolution > 300f))
        {
            int num = (int)Math.Round(image.Width * (300f / image.HorizontalResolution));
            int num2 = (int)Math.Round(image.Height * (300f / image.VerticalResolution));
            Bitmap bitmap = new Bitmap(num, num2);
            bitmap.SetResolution(300f, 300f);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(image, new RectangleF(0f, 0f, num, num2));
            }
            image.Dispose();
            result = bitmap;
        }
        // If either dimension exceeds its limit, both are reset from width and height, so the
        // aspect ratio follows the target box. Example: width 100 and height 40 give a 625x250
        // bitmap.
        if (width * 6.25 < result.Width || height * 6.25 < result.Height)
        {
            int num3 = (int)Math.Round(width * 6.25);
            int num4 = (int)Math.Round(height * 6.25);
            Bitmap resized = new Bitmap(num3, num4);
            resized.SetResolution(result.HorizontalResolution, result.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(resized))
            {
                graphics.DrawImage(result, new RectangleF(0f, 0f, num3, num4));
            }
            result.Dispose();
            return resized;
        }
        return result;
    }

    /// <summary>
    /// Converts each pixel to its luminance and thresholds the result, so every output pixel is
    /// black or white on a white background.
    /// </summary>
    private Image ToBlackAndWhite(Image A_0)
    {
        Bitmap bitmap = new Bitmap(A_0.Width, A_0.Height);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // The rows weight red, green and blue by 0.299, 0.587 and 0.114 into all three output
            // channels, so each pixel becomes an equal gray level.
            float[][] array = new float[5][]
            {
                new float[5]
                {
                    0.299f,
                    0.299f,
                    0.299f,
                    0f,
                    0f
                },
                new float[5]
                {
                    0.587f,
                    0.587f,
                    0.587f,
                    0f,
                    0f
                },
                new float[5]
                {
                    0.114f,
                    0.114f,
                    0.114f,
                    0f,
                    0f
                },
                new float[5]
                {
                    0f,
                    0f,
                    0f,
                    1f,
                    0f
                },
                new float[5]
                {
                    0f,
                    0f,
                    0f,
                    0f,
                    1f
                }
            };
            ColorMatrix newColorMatrix = new ColorMatrix(array);
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.ClearColorMatrix();
            imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            // Channels above 0.5 become full intensity and all others zero. Example: pure red has
            // a luminance of 0.299 and turns black.
            imageAttributes.SetThreshold(0.5f, ColorAdjustType.Bitmap);
            graphics.DrawImage(A_0, new Rectangle(0, 0, A_0.Width, A_0.Height), 0, 0, A_0.Width, A_0.Height, GraphicsUnit.Pixel, imageAttributes);
            graphics.Dispose();
            imageAttributes.Dispose();
        }
        return bitmap;
    }
}
