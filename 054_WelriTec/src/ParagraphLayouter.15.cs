/*
 * Applies a picture's display effects to its image in a fixed order and returns the result.
 * ApplyPictureEffects first normalizes metafiles and shrinks very large images, then runs optional
 * steps in this order: a CMYK copy through CopyHighQuality, cropping, chroma-key transparency, a
 * fixed alpha, brightness and contrast, and one colour mode such as ConvertToBlackAndWhite. Most
 * steps draw the current image into a new bitmap and replace the local Image reference, so each
 * step sees the output of the steps before it. When IsSuspended() is true, the result also goes
 * through ResampleForPrint, which caps resolution and pixel size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

    internal partial class ParagraphLayouter : RendererBase, IDisposable
    {
        /// <summary>
        /// The width and height arguments are used only by ResampleForPrint at the end. If any step
        /// throws OutOfMemoryException, the method returns a plain Bitmap copy of the image built
        /// so far and skips every later step.
        /// </summary>
        private System.Drawing.Image ApplyPictureEffects(DocPicture picture, float width, float height)
        {
            // Compared against Image.PixelFormat below to choose the CMYK-to-RGB copy.
            const PixelFormat format32bppCmyk = (PixelFormat)8207;
            Bitmap bitmap;
            RectangleF cropRect;

            Image Image = picture.Image;
            string text = Image.PixelFormat.ToString().ToLowerInvariant();
            // d keeps the resolution from before NormalizeResolution, so the else-branch below can
            // detect a resolution change as a ratio.
            float d = Image.HorizontalResolution;
            if (Image is Metafile)
                Image = NormalizeResolution(Image);
            float num = 1f;
            // Downscaling is skipped when the lowercased pixel-format name contains the string
            // returned by BookmarkStart.b. The else-branch is reached only when no downscale
            // happened.
            if (Image != null && (Image.Width > 5000 || Image.Height > 5000) && !text.Contains(BookmarkStart.b("", 14)))
            {
                // Keeps the aspect ratio with the longer side at 5000 pixels. For example, a
                // 10000x4000 image gives num = min(0.5, 1.25) = 0.5, so the result is 5000x2000.
                num = Math.Min(5000f / Image.Width, 5000f / Image.Height);
                Image = ResizeImage(Image, Image.Width * num, Image.Height * num);
            }
            else if (d != Image.HorizontalResolution)
            {
                // A resolution change from 96 to 192 gives num = 2.0. The crop rectangle below is
                // scaled by this factor.
                num = (float)Math.Round((double)(Image.HorizontalResolution / d), 1);
            }

            // Converts CMYK to RGB
            if (Image is Bitmap && Image.PixelFormat == format32bppCmyk)
            {
                // CopyHighQuality disposes the bitmap it receives, which may be picture.Image
                // itself if no earlier step replaced it.
                try
                {
                    Image = CopyHighQuality((Bitmap)Image);
                }
                catch (OutOfMemoryException)
                {
                    return new Bitmap(Image);
                }
            }

            // Cropping works only on bitmaps. Metafiles pass through uncropped.
            if (picture.IsCrop && picture.IsPositivelyCrop && Image is Bitmap)
            {
                bitmap = Image as Bitmap;
                cropRect = picture.CropRectangle;
                if (num > 0f && num != 1f)
                {
                    // Rescales the crop rectangle into the pixel space of the resized or
                    // renormalized image and truncates each value to a whole pixel.
                    cropRect = new RectangleF((float)(int)(cropRect.X * num), (float)(int)(cropRect.Y * num), (float)(int)(cropRect.Width * num), (float)(int)(cropRect.Height * num));
                }
                // Clamps the crop width and height to the bitmap's size. For example, with a
                // bitmap 800 wide, X = 300 and Width = 600, the width becomes 500.
                if (cropRect.Width > bitmap.Width)
                    cropRect.Width = (float)bitmap.Width;
                if (cropRect.X + cropRect.Width > bitmap.Width)
                    cropRect.Width = bitmap.Width - cropRect.X;
                if (cropRect.Height > bitmap.Height)
                    cropRect.Height = (float)bitmap.Height;

                try
                {
                    // The clone keeps the source pixel format.
                    Image = bitmap.Clone(cropRect, Image.PixelFormat);

                    // An 8bpp indexed result is redrawn into a 24bpp RGB bitmap with the same
                    // resolution, so later steps work on a full-colour image.
                    if (Image is Bitmap && Image.PixelFormat == PixelFormat.Format8bppIndexed)
                    {
                        // Create a new full-color Bitmap from this one
                        Bitmap bitmap6 = new Bitmap(Image.Width, Image.Height, PixelFormat.Format24bppRgb);
                        bitmap6.SetResolution(Image.HorizontalResolution, Image.VerticalResolution);

                        var bmpGraph = Graphics.FromImage(bitmap6);
                        try
                        {
                            bmpGraph.DrawImageUnscaled(Image, 0, 0);
                        }
                        finally
                        {
                            if (bmpGraph != null)
                                ((IDisposable)bmpGraph).Dispose();
                        }
                        Image = bitmap6;
                    }
                }
                catch (OutOfMemoryException)
                {
                    return new Bitmap(Image);
                }
            }

            Color chromaKey = picture.ChromaKey;
            // An empty ChromaKey means no colour is made transparent.
            if (!chromaKey.IsEmpty)
            {
                // Tolerance applied to each channel around the key colour, clamped to 0..255. For
                // example, the key (10, 200, 250) gives a low bound of (0, 176, 226) and a high
                // bound of (34, 224, 255).
                int num2 = 24;
                ImageAttributes imageAttributes = new ImageAttributes();
                try
                {
                    Color color = Color.FromArgb(0, (picture.ChromaKey.R - num2 >= 0) ? (picture.ChromaKey.R - num2) : 0,
                                                    (picture.ChromaKey.G - num2 >= 0) ? (picture.ChromaKey.G - num2) : 0,
                                                    (picture.ChromaKey.B - num2 >= 0) ? (picture.ChromaKey.B - num2) : 0);
                    Color color2 = Color.FromArgb(0, (picture.ChromaKey.R + num2 <= 255) ? (picture.ChromaKey.R + num2) : 255,
                                                    (picture.ChromaKey.G + num2 <= 255) ? (picture.ChromaKey.G + num2) : 255,
                                                    (picture.ChromaKey.B + num2 <= 255) ? (picture.ChromaKey.B + num2) : 255);
                    // Pixels whose channels all fall between color and color2 become transparent
                    // when the image is drawn with these attributes.
                    imageAttributes.SetColorKey(color, color2);

                    Bitmap bitmap3 = new Bitmap(Image.Width, Image.Height);
                    Graphics graphics = Graphics.FromImage(bitmap3);
                    try
                    {
                        // Draws the image into a same-size default-format bitmap, so the
                        // transparency is stored in the new bitmap's pixels.
                        graphics.DrawImage(Image, new Rectangle(0, 0, bitmap3.Width, bitmap3.Height), 0, 0, bitmap3.Width, bitmap3.Height, GraphicsUnit.Pixel, imageAttributes);
                    }
                    finally
                    {
                        if (graphics != null)
                            ((IDisposable)graphics).Dispose();
                    }
                    imageAttributes.Dispose();
                    Image = bitmap3;
                }
                catch (OutOfMemoryException)
                {
                    return new Bitmap(Image);
                }
            }

            // AlphaModFix is read as a percentage. Only values in [0, 100) change the image, so
            // 100 or any negative value leaves it untouched.
            if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
            {
                try
                {
                    float num3 = picture.AlphaModFix / 100f;
                    ImageAttributes imageAttributes2 = new ImageAttributes();
                    imageAttributes2.ClearColorMatrix();
                    ColorMatrix colorMatrix = new ColorMatrix();
                    // Matrix33 multiplies each pixel's alpha. For example, AlphaModFix = 40 leaves
                    // each pixel at 0.4 of its original alpha.
                    colorMatrix.Matrix33 = num3;
                    imageAttributes2.SetColorMatrix(colorMatrix);

                    Bitmap bitmap4 = new Bitmap(Image.Width, Image.Height);
                    var gra = Graphics.FromImage(bitmap4);
                    try
                    {
                        gra.DrawImage(Image, new Rectangle(0, 0, bitmap4.Width, bitmap4.Height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, imageAttributes2);
                    }
                    finally
                    {
                        if (gra != null)
                            gra.Dispose();
                    }

                    imageAttributes2.Dispose();
                    Image = bitmap4;
                }
                catch (OutOfMemoryException)
                {
                    return new Bitmap(Image);
                }
            }

            if (picture.Contrast != 0f || picture.Brightness != 0f)
            {
                try
                {
                    // Brightness and Contrast are read as percentages. For example, Brightness =
                    // 20 gives b = 0.2, which is added to each of R, G and B through the
                    // translation row.
                    float b = picture.Brightness / 100f;
                    float num4;
                    float[][] nng;
                    if (picture.Contrast != 0f)
                    {
                        // For example, Contrast = 50 gives num4 = 1.5, which scales R, G and B.
                        // Contrast = -50 gives 0.5.
                        num4 = 1f + picture.Contrast / 100f;
                    }
                    else
                    {
                        num4 = 1f;
                    }

                    float num5 = num4;
                    float[][] xm = new float[5][];
                    xm[0] = new float[] { 1,    0,  0,              0,  0 };
                    xm[1] = new float[] { 0,    1,  0,              0,  0 };
                    xm[2] = new float[] { 0,    0,  1,              0,  0 };
                    xm[3] = new float[] { 0,    0,  0,              1,  0 };
                    // The last row of a ColorMatrix is a translation, so b is added to each colour
                    // channel after scaling.
                    xm[4] = new float[] { b,    b,  b,              0,  1 };
                    var array3 = xm;
                    var array5 = new float[][] { new float[] { num5, 0, 0, 0, 0 }, new float[] { 0, num5, 0, 0, 0 }, new float[] { 0, 0, num5, 0, 0 }, new float[] { 0, 0, 0, 1, 0 }, new float[] { 0, 0, 0, 0, 1 } };
                    if (picture.Brightness != 0f && picture.Contrast != 0f)
                    {
                        // When both effects are set, the matrix scales by num5 and then adds b, so
                        // RGB 100/255 with num5 = 1.5 and b = 0.2 gives about 0.788.
                        nng = new float[][] { new float[] {num5,0,0,0,0}, new float[] {0,num5,0,0,0}, new float[] {0,0,num5,0,0},new float[] {0,0,0,1,0},new float[] {b,b,b,0,1} };
                    }
                    else
                    {
                        // When only one effect is set, the matrix is the brightness-only matrix or
                        // the contrast-only matrix.
                        nng = ((picture.Brightness != 0f) ? array3 : array5);
                    }

                    var array2 = nng;
                    ImageAttributes imageAttributes3 = new ImageAttributes();
                    imageAttributes3.ClearColorMatrix();
                    imageAttributes3.SetColorMatrix(new ColorMatrix(array2));

                    Bitmap bitmap5 = new Bitmap(Image.Width, Image.Height);
                    Graphics graphics2 = Graphics.FromImage(bitmap5);
                    try
                    {
                        // Clears to white first, so transparent areas of the source end up on a
                        // white background.
                        graphics2.Clear(Color.White);
                        graphics2.DrawImage(Image, new Rectangle(0, 0, bitmap5.Width, bitmap5.Height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, imageAttributes3);
                    }
                    finally
                    {
                        if (graphics2 != null)
                            ((IDisposable)graphics2).Dispose();
                    }
                    imageAttributes3.Dispose();
                    Image = bitmap5;
                }
                catch (OutOfMemoryException)
                {
                    return new Bitmap(Image);
                }
            }

            try
            {
                // Only the three listed colour modes change the image. Any other PictureColor
                // value leaves it as it is.
                switch (picture.Color)
                {
                    case PictureColor.BlackAndWhite:
                        Image = ConvertToBlackAndWhite(Image);
                        break;
                    case PictureColor.Grayscale:
                        Image = ToGrayscale(Image);
                        break;
                    case PictureColor.Washout:
                        Image = ToTranslucent(Image);
                        break;
                }
            }
            catch (OutOfMemoryException)
            {
                return new Bitmap(Image);
            }

            // The width and height passed in are used only on this path.
            if (IsSuspended())
            {
                return ResampleForPrint(Image, width, height);
            }

            return Image;
        }

        /// <summary>
        /// Copies the bitmap into a 24bpp RGB bitmap with the same resolution and high-quality
        /// drawing settings, then disposes the source. Callers must use only the returned bitmap
        /// afterwards.
        /// </summary>
        private Bitmap CopyHighQuality(Bitmap source)
        {
            Bitmap bitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
            bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            Graphics graphics = Graphics.FromImage(bitmap);
            try
            {
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                Rectangle rect0 = new Rectangle(0, 0, source.Width, source.Height);
                graphics.DrawImage(source, rect0);
            }
            finally
            {
                if (graphics != null)
                    ((IDisposable)graphics).Dispose();
            }
            source.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Reduces a bitmap to at most 300 DPI, then caps its pixel size at 6.25 times the
        /// requested width and height. Each replaced image is disposed, so the caller must not
        /// reuse the argument once a new bitmap is returned.
        /// </summary>
        internal Image ResampleForPrint(Image image, float width, float height)
        {
            if (image is Bitmap && (image.HorizontalResolution > 300f || image.VerticalResolution > 300f))
            {
                // Keeps the physical size while lowering the DPI. For example, a 2400-pixel-wide
                // image at 600 DPI becomes round(2400 × 0.5) = 1200 pixels at 300 DPI.
                int num3 = (int)Math.Round((double)((float)image.Width * (300f / image.HorizontalResolution)));
                int num4 = (int)Math.Round((double)((float)image.Height * (300f / image.VerticalResolution)));
                Bitmap bitmap2 = new Bitmap(num3, num4);
                bitmap2.SetResolution(300f, 300f);
                Graphics g2 = Graphics.FromImage(bitmap2);
                try
                {
                    g2.DrawImage(image, new RectangleF(0f, 0f, (float)num3, (float)num4));
                }
                finally
                {
                    if (g2 != null)
                        g2.Dispose();
                }
                image.Dispose();
                image = bitmap2;
            }

            // Checked separately from the DPI step, so both reductions can apply. For example,
            // width = 100 allows at most 625 pixels across. A wider image is redrawn at
            // round(width × 6.25) by round(height × 6.25), which can change its aspect ratio.
            if (width * 6.25 < image.Width || height * 6.25 < image.Height)
            {
                int num = (int)Math.Round(width * 6.25);
                int num2 = (int)Math.Round(height * 6.25);
                Bitmap bitmap = new Bitmap(num, num2);
                // The new bitmap keeps the DPI that the first step may already have lowered to
                // 300.
                bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                Graphics g = Graphics.FromImage(bitmap);
                try
                {
                    g.DrawImage(image, new RectangleF(0f, 0f, (float)num, (float)num2));
                }
                finally
                {
                    if (g != null)
                        ((IDisposable)g).Dispose();
                }
                image.Dispose();
                image = null;
                return bitmap;
            }
            return image;
        }

        /// <summary>
        /// Maps each pixel to its luma and then thresholds it, so every pixel becomes pure black or
        /// pure white on a white background.
        /// </summary>
        private Image ConvertToBlackAndWhite(Image image)
        {
            Bitmap bitmap = new Bitmap(image.Width, image.Height);
            var grap = Graphics.FromImage(bitmap);
            try
            {
                grap.Clear(System.Drawing.Color.White);
                grap.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                // The rows hold the weights for the R, G and B inputs, and each output channel
                // gets the same weighted sum, giving a gray value of 0.299R + 0.587G + 0.114B.
                float[][] array2 = new float[][]
                {
                new float[]
                {
                    0.299f,
                    0.299f,
                    0.299f,
                    0f,
                    0f
                },
                new float[]
                {
                    0.587f,
                    0.587f,
                    0.587f,
                    0f,
                    0f
                },
                new float[]
                {
                    0.114f,
                    0.114f,
                    0.114f,
                    0f,
                    0f
                },
                new float[]
                {
                    0f,
                    0f,
                    0f,
                    1f,
                    0f
                },
                new float[]
                {
                    0f,
                    0f,
                    0f,
                    0f,
                    1f
                }
                };

                var newColorMatrix = new ColorMatrix(array2);
                var imageAttributes = new ImageAttributes();
                imageAttributes.ClearColorMatrix();
                imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                // After the matrix, channels above 0.5 go to full intensity and channels below go
                // to zero. For example, the pixel (200, 100, 50) has a luma of about 124.2/255, or
                // 0.487, so it becomes black.
                imageAttributes.SetThreshold(0.5f, ColorAdjustType.Bitmap);
                Rectangle rect0 = new Rectangle(0, 0, image.Width, image.Height);
                grap.DrawImage(image, rect0, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);

                grap.Dispose();
                imageAttributes.Dispose();
            }
            finally
            {
                if (grap != null)
                    ((IDisposable)grap).Dispose();
            }

            return bitmap;
        }
    }
