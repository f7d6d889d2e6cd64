/*
 * Renders a laid-out shape: RenderWithWrapping drops missing shapes and those placed behind or in
 * front of text, then hands the rest to DrawShapeContent. That method either prepares child images
 * and records the shape's position with the layout context, or draws the shape on the shared
 * Graphics moved to the shape's bounds. Before child images are loaded, ApplyImageAdjustments
 * rebuilds them in a fixed order: rasterize metafiles, shrink large images, convert the CMYK
 * format to RGB, crop, apply the chroma key, then apply brightness and contrast. Once the shape is
 * handled, any hyperlink is recorded against its layout bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class FontResolver : PageLayouter, IDisposable
{
    /// <summary>
    /// Bitmaps whose pixel format equals this value are cloned to 24bpp RGB before cropping.
    /// </summary>
    private const PixelFormat CmykPixelFormat = (PixelFormat)8207;

    #region Draw
    internal void RenderWithWrapping(ShapeObject shape, LayoutItem info)
    {
        // Shapes behind or in front of text return here without drawing anything.
        if (shape == null
            || shape.TextWrappingStyle == TextWrappingStyle.Behind
            || shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            return;

        this.DrawShapeContent(shape, info);
    }

    /// <summary>
    /// Each stage replaces img with a new image. Null means the image has no crop margins or a
    /// stage ran out of memory, and the caller then keeps the image data unchanged.
    /// </summary>
    private Image ApplyImageAdjustments(ShapeObject obj)
    {
        Image img;
        string fmt;
        float hresolution;
        Bitmap original;
        RectangleF srcRect;

        // Only images with non-zero crop margins go through the adjustments.
        if (Margins2.IsNullOrZero(obj.ImageData.GetCropMargins()))
            return null;

        img = obj.ImageData.Image;
        fmt = img.PixelFormat.ToString().ToLowerInvariant();
        // The resolution is read before rasterizing, so that a change made by RasterizeMetafile
        // can be detected below.
        hresolution = img.HorizontalResolution;
        if (img is Metafile)
            img = RasterizeMetafile(img);

        // Adjust Dimensions
        float factor = 1f;
        // The shrink is skipped when the lowercased pixel-format name contains the decoded text.
        if (img != null && (img.Width > 5000 || img.Height > 5000)
            && !fmt.Contains(BookmarkStart.DecodeString("[ZP", 18)))
        {
            // The smaller ratio keeps the aspect ratio and puts the longer side at 5000; for
            // example, 10000x4000 gives min(0.5, 1.25) = 0.5 and a 5000x2000 image.
            factor = (float)Math.Min(5000f / (float)img.Width, 5000f / (float)img.Height);
            img = ResizeImage(img, img.Width * factor, img.Height * factor);
        }
        else if (hresolution != img.HorizontalResolution)
        {
            // The factor is the new resolution over the old one, rounded to one decimal; for
            // example, 96 before and 288 after rasterizing gives 3.0, which later scales the crop
            // rectangle.
            factor = (float)Math.Round((double)(img.HorizontalResolution / hresolution), 1);
        }

        if (img is Bitmap && img.PixelFormat == CmykPixelFormat)
        {
            original = img as Bitmap;
            srcRect = new RectangleF(PointF.Empty, img.Size);
            try
            {
                img = original.Clone(srcRect, PixelFormat.Format24bppRgb);
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }

        if (!Margins2.IsNullOrZero(obj.ImageData.GetCropMargins()) && img is Bitmap)
        {
            original = img as Bitmap;
            GraphicsUnit unit = GraphicsUnit.Pixel;
            srcRect = img.GetBounds(ref unit);
            // The crop margins inset the pixel bounds of the image.
            srcRect = obj.ImageData.GetCropMargins().Inset(srcRect);
            if (factor > 0f && factor != 1f)
            {
                // Each coordinate is scaled and truncated to a whole pixel; for example, X = 10.4
                // with factor 2 becomes 20.
                srcRect = new RectangleF((float)(int)(srcRect.X * factor),
                                            (float)(int)(srcRect.Y * factor),
                                            (float)(int)(srcRect.Width * factor),
                                            (float)(int)(srcRect.Height * factor));
            }

            try
            {
                img = original.Clone(srcRect, img.PixelFormat);

                // Indexed 8bpp images are redrawn on a 24bpp image
                if (img is Bitmap && img.PixelFormat == PixelFormat.Format8bppIndexed)
                {
                    // Graphics.FromImage throws on indexed pixel formats, so the later chroma-key
                    // and color-matrix stages need the 8bpp result copied onto a 24bpp bitmap.
                    Bitmap tempImg = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb);
                    tempImg.SetResolution(img.HorizontalResolution, img.VerticalResolution);

                    using (Graphics tempGraphics = Graphics.FromImage(tempImg))
                    {
                        tempGraphics.DrawImageUnscaled(img, 0, 0);
                    }

                    img = tempImg;
                }
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }

        var chromaKeys = obj.ImageData.ChromaKey;
        if (!chromaKeys.IsEmpty)
        {
            try
            {
                Bitmap newImage = new Bitmap(img.Width, img.Height);
                using (Graphics gr = Graphics.FromImage(newImage))
                {
                    var ck = obj.ImageData.ChromaKey;
                    var dif = 24; // Color difference
                    ImageAttributes imgAttribs = new ImageAttributes();
                    // The key range reaches 24 on each side of the key color, clamped to 0..255;
                    // for example, R = 10 gives a low of 0 and a high of 34. Pixels whose channels
                    // fall inside the range are drawn transparent.
                    var ckl = Color.FromArgb(0, ck.R - dif >= 0 ? ck.R - dif : 0, ck.G - dif >= 0 ? ck.G - dif : 0, ck.B - dif >= 0 ? ck.B - dif : 0);
                    var ch = Color.FromArgb(0, ck.R + dif <= 0xff ? ck.R + dif : 0xff, ck.G + dif <= 0xff ? ck.G + dif : 0xff, ck.B + dif <= 0xff ? ck.B + dif : 0xff);
                    imgAttribs.SetColorKey(ckl, ch);

                    // Convert oldImage to newImage
                    gr.DrawImage(img, new Rectangle(0, 0, newImage.Width, newImage.Height), 0, 0, newImage.Width, newImage.Height, GraphicsUnit.Pixel, imgAttribs);
                    gr.Dispose();
                    imgAttribs.Dispose();
                }
                img = newImage;
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
        }

        // With both values at zero, no color matrix is needed, and the cropped or keyed image is
        // returned as it is.
        if (obj.ImageData.Brightness == 0f && obj.ImageData.Contrast == 0f)
        {
            return img;
        }

        try
        {
            // Create matrix
            float[][] matrix;
            // Brightness is a percentage that becomes an offset added to R, G and B in the
            // translation row; for example, 20 gives +0.2. Contrast 50 gives a channel scale of
            // 1.5.
            float brightness = ((float)obj.ImageData.Brightness / 100f);
            float con;
            if ((float)obj.ImageData.Contrast == 0f)
                con = 1.0f;
            else
                con = 1.0f + ((float)obj.ImageData.Contrast / 100f);

            // Only the terms that are non-zero go into the matrix: both values, brightness alone,
            // or contrast alone.
            if (obj.ImageData.Brightness != 0f && obj.ImageData.Contrast != 0f)
            {
                matrix = new float[5][]
                    {
                        new float[5] {con, 0,   0,   0,   0},
                        new float[5] {0,   con, 0,   0,   0},
                        new float[5] {0,   0,   con, 0,   0},
                        new float[5] {0,   0,   0,   1,   0},
                        new float[5] {brightness, brightness, brightness, 0, 1}
                    };
            }
            else if (obj.ImageData.Brightness != 0f)
            {
                matrix = new float[5][]
                    {
                        new float[5] { 1, 0, 0, 0, 0 },
                        new float[5] { 0, 1, 0, 0, 0 },
                        new float[5] { 0, 0, 1, 0, 0 },
                        new float[5] { 0, 0, 0, 1, 0 },
                        new float[5] { brightness, brightness, brightness, 0, 1 }
                    };
            }
            else
            {
                matrix = new float[5][]
                    {
                        new float[5] {con, 0,   0,   0,   0},
                        new float[5] {0,   con, 0,   0,   0},
                        new float[5] {0,   0,   con, 0,   0},
                        new float[5] {0,   0,   0,   1,   0},
                        new float[5] {0,   0,   0,   0,   1}
                    };
            }

            // Create attributes for image drawing
            ImageAttributes imgAttribs = new ImageAttributes();
            imgAttribs.ClearColorMatrix();
            imgAttribs.SetColorMatrix(new ColorMatrix(matrix));

            // Convert image to new bitmap
            Bitmap newImage = new Bitmap(img.Width, img.Height);
            using (Graphics gr = Graphics.FromImage(newImage))
            {
                // Clearing to white means that transparent source pixels end up white in the
                // result.
                gr.Clear(Color.White);
                gr.DrawImage(img, new Rectangle(0, 0, newImage.Width, newImage.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAttribs);
                gr.Dispose();
            }
            imgAttribs.Dispose();

            img = newImage;
            return img;
        }
        catch (OutOfMemoryException)
        {
            // When memory runs out here, a copy of the image from before the color matrix is
            // returned, so the earlier crop and key are kept.
            return new Bitmap(img);
        }
    }

    internal void DrawShapeContent(ShapeObject shape, LayoutItem info)
    {
        // Zero-sized image shapes and groups are skipped. Other zero-sized shapes still continue.
        if (shape.Width == 0 || shape.Height == 0)
        {
            if (shape.HasImage || shape is ShapeGroup)
                return;
        }

        RectangleF rect = info.GetBounds();
        // For inline rotated shapes, the rotated bounds are used when they are not empty.
        if (shape.TextWrappingStyle == TextWrappingStyle.Inline && shape.Rotation != 0)
        {
            RectangleF rotatedRect = info.GetRotatedBounds();
            if (!rotatedRect.IsEmpty)
                rect = info.GetRotatedBounds();
        }

        // In this mode the shape is not drawn here: child images are adjusted in place, and the
        // shape's id is registered at its location for later output.
        if (UsePsCoversion())
        {
            foreach (ShapeObject child in shape.ChildObjects)
            {
                if (child.HasImage)
                {
                    Image image = ApplyImageAdjustments(child);
                    if (image != null)
                        child.ImageData.LoadImage(image);
                }
            }
            GetLayoutContext().RegisterShape(rect.Location, shape.GetShapeId());
        }
        else
        {
            // The transform is saved and restored around the translation, so that the shape draws
            // relative to its own origin and the shared Graphics is left unchanged for later
            // drawing.
            GraphicsState backup = GetGraphics().Save();
            GetGraphics().TranslateTransform(rect.X, rect.Y);
            shape.Draw(GetGraphics(), GetPens());
            GetGraphics().Restore(backup);
        }

        // An owning hyperlink field takes precedence over the shape's own address. Both use the
        // unrotated layout bounds.
        if (shape.OwnerHyperlinkField != null)
        {
            this.CollectHyperlink(new Hyperlink(shape.OwnerHyperlinkField), info.GetBounds());
        }
        else if (shape.HasHyperlink && !string.IsNullOrEmpty(shape.HyperlinkAddress))
        {
            this.AddBoundsEntry(shape.HyperlinkAddress, info.GetBounds());
        }
    }
    #endregion
}
