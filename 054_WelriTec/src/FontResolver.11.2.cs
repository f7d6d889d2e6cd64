internal partial class FontResolver : DocumentLayouter, System.IDisposable
{
    /// <summary>
    /// Builds the field's display string in fieldText, then either draws it in one piece or draws
    /// each text item with its own character format. The per-item path runs only when there are at
    /// least two items, the first two have different CharacterFormat objects, and the items joined
    /// with TextBefore and TextAfter equal fieldText; otherwise DrawTextRange draws the whole
    /// string.
    /// </summary>
    internal void RenderMergeField(WelriTec.Fields.MergeField mergeField, LayoutItem item)
    {
        string fieldText = string.Empty;
        // When this branch applies, the converted Text is used as it is and is not passed through
        // anw.
        if (mergeField.IsToTextOfMergeFieldEvent && mergeField.ConvertedToText && !string.IsNullOrEmpty(mergeField.Text))
        {
            fieldText = string.Concat(mergeField.TextBefore, mergeField.Text, mergeField.TextAfter);
        }
        else
        {
            string value;
            // When Value is empty or the item's owner is a FieldResult, the field's Text is shown
            // in place of Value.
            if (mergeField.Value == string.Empty || item.Owner() is FieldResult)
                value = mergeField.Text;
            else
                value = mergeField.Value;
            fieldText = string.Concat(mergeField.TextBefore, value, mergeField.TextAfter);
            fieldText = mergeField.anw(fieldText);
        }

        WelriTec.Formatting.CharacterFormat characterFormat = mergeField.CharacterFormat;
        WelriTec.Formatting.ParagraphFormat paragraphFormat = mergeField.OwnerParagraph.Format;
        // CurrentRange is shared state that the drawing and measuring calls below work against, so
        // it is set before any of them run.
        CurrentRange = mergeField;
        System.Drawing.RectangleF bounds = item.Box();
        string text = null;
        // Joins the text items with TextBefore on the first and TextAfter on the last, so the
        // result can be compared with fieldText; for example, items "Jo" and "hn" with TextBefore
        // "<" and TextAfter ">" give "<John>".
        int count = mergeField.TextItems.Count;
        for (int index = 0; index < count; index++)
        {
            if (index == 0)
                text += mergeField.TextBefore;
            text += (mergeField.TextItems[index] as WelriTec.Fields.TextRange).Text;
            if (index == count - 1)
                text += mergeField.TextAfter;
        }

        // The first comparison is by reference, so two items whose formats are equal but are
        // separate objects still take the per-item path.
        if (mergeField.TextItems.Count <= 1
            || object.ReferenceEquals((mergeField.TextItems[0] as WelriTec.Fields.TextRange).CharacterFormat, (mergeField.TextItems[1] as WelriTec.Fields.TextRange).CharacterFormat)
            || text != fieldText)
        {
            DrawTextRange(mergeField, item, ref fieldText);
            return;
        }

        int itemCount = mergeField.TextItems.Count;
        for (int index = 0; index < itemCount; index++)
        {
            // Stops once the remaining bounds have no width or height left, so items that no
            // longer fit are not drawn.
            if (bounds.Width <= 0f || bounds.Height <= 0f)
                return;
            // CurrentRange is moved to each item in turn so that measuring and drawing use that
            // item's format.
            CurrentRange = mergeField.TextItems[index] as WelriTec.Fields.TextRange;
            if (mergeField.Value == string.Empty || item.Owner() is FieldResult)
                text = CurrentRange.Text;
            else
                text = mergeField.Value;
            characterFormat = CurrentRange.CharacterFormat;
            if (index == 0)
                text = string.Concat(mergeField.TextBefore, text);
            if (index == itemCount - 1)
                text += mergeField.TextAfter;
            System.Drawing.SizeF size;
            // The width is measured the same way the text will be laid out, so the next item
            // starts where this one ends.
            if (eic())
                size = MeasureText(text, ResolveFormat(CurrentRange.CharacterFormat), emw(CurrentRange.CharacterFormat));
            else
                size = MeasureTextWithFont(text, CurrentRange.CharacterFormat.Font, emw(CurrentRange.CharacterFormat));
            DrawState drawState = new DrawState();
            drawState.esm = default(RenderMode2);
            // bounds is the space still left on the line, while item.Box().Width passes the full
            // width of the item.
            DrawText(text, characterFormat, paragraphFormat, bounds, item.Box().Width, drawState);
            // Moves the start of the next item along by the measured width; with a box 100 wide
            // and a first item measuring 30, the second item starts 30 to the right with 70 left.
            bounds.X += size.Width;
            bounds.Width -= size.Width;
        }
    }

    internal void RenderPicture(WelriTec.Fields.DocPicture picture, LayoutItem item, bool flag)
    {
        // A null picture, or one wrapped in front of or behind the text, is not drawn here.
        if (picture != null
            && picture.TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.InFrontOfText
            && picture.TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Behind)
        {
            emn(picture, item, flag);
        }
    }

    internal System.Drawing.SizeF MeasureShape(WelriTec.Fields.ShapeObject shape)
    {
        // Returns the shape's Width and Height as they are, cast to float, with no scaling.
        return new System.Drawing.SizeF((float)shape.Width, (float)shape.Height);
    }

    internal void RenderShape(WelriTec.Fields.ShapeObject shape, LayoutItem item)
    {
        // Uses the same wrapping rule as RenderPicture: a null shape, or one wrapped in front of
        // or behind the text, is skipped.
        if (shape != null
            && shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
            && shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind)
        {
            emw(shape, item);
        }
    }

    /// <summary>
    /// Produces the bitmap for a shape in stages: a metafile is redrawn, CMYK is converted to RGB,
    /// the image is cropped, 8bpp indexed is converted to 24bpp, a chroma key is applied, and
    /// brightness and contrast are adjusted. Each stage replaces image with a new one, and an
    /// OutOfMemoryException in any stage except the last makes the method return null.
    /// </summary>
    private System.Drawing.Image GetShapeImage(WelriTec.Fields.ShapeObject shape)
    {
        const System.Drawing.Imaging.PixelFormat cmykFormat = (System.Drawing.Imaging.PixelFormat)8207;
        // When zpn reports true for the ImageData's ajk() value, the method returns null and no
        // image is produced.
        if (ImageHelper.zpn(shape.ImageData.ajk()))
            return null;

        System.Drawing.Image image = shape.ImageData.Image;
        // The pixel format name and resolution are taken before a metafile is redrawn, so they
        // describe the source image.
        string pixelFormatName = image.PixelFormat.ToString().ToLowerInvariant();
        float horizontalResolution = image.HorizontalResolution;
        if (image is System.Drawing.Imaging.Metafile)
            image = RedrawAtNativeDpi(image);

        float scale = 1f;
        if (image != null && (image.Width > 5000 || image.Height > 5000) && !pixelFormatName.Contains(""))
        {
            scale = System.Math.Min(5000f / image.Width, 5000f / image.Height);
            image = ResizeImage(image, image.Width * scale, image.Height * scale);
        }
        else if (horizontalResolution != image.HorizontalResolution)
        {
            scale = (float)System.Math.Round((double)(image.HorizontalResolution / horizontalResolution), 1);
        }

        // A bitmap whose pixel format equals cmykFormat is cloned to 24bpp RGB before any cropping
        // or colour work.
        if (image != null && image is System.Drawing.Bitmap && image.PixelFormat == cmykFormat)
        {
            System.Drawing.Bitmap cmykBitmap = image as System.Drawing.Bitmap;
            System.Drawing.RectangleF area = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, image.Size);
            try
            {
                image = cmykBitmap.Clone(area, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            }
            catch (System.OutOfMemoryException)
            {
                return null;
            }
        }

        if (!ImageHelper.zpn(shape.ImageData.ajk()) && image is System.Drawing.Bitmap)
        {
            System.Drawing.Bitmap source = image as System.Drawing.Bitmap;
            System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
            // The crop starts as the full bounds in pixels, and zpk then maps it from the
            // ImageData's ajk() value.
            System.Drawing.RectangleF crop = image.GetBounds(ref unit);
            crop = shape.ImageData.ajk().zpk(crop);
            // When a scale is in effect, the crop is scaled to match and truncated to whole
            // pixels; for example, a scale of 2 turns (10, 20, 100, 50) into (20, 40, 200, 100).
            if (scale > 0f && scale != 1f)
                crop = new System.Drawing.RectangleF((int)(crop.X * scale), (int)(crop.Y * scale), (int)(crop.Width * scale), (int)(crop.Height * scale));
            try
            {
                image = source.Clone(crop, image.PixelFormat);
                // An 8bpp indexed result is redrawn onto a new 24bpp RGB bitmap with the same
                // resolution.
                if (image != null && image is System.Drawing.Bitmap && image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                {
                    try
                    {
                        System.Drawing.Bitmap converted = new System.Drawing.Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        converted.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(converted))
                            graphics.DrawImageUnscaled(image, 0, 0);
                        image = converted;
                    }
                    catch (System.OutOfMemoryException)
                    {
                        return null;
                    }
                }
            }
            catch (System.OutOfMemoryException)
            {
                return null;
            }
        }

        System.Drawing.Color chromaKey = shape.ImageData.ChromaKey;
        // An empty ChromaKey means no colour is made transparent.
        if (!chromaKey.IsEmpty)
        {
            try
            {
                System.Drawing.Bitmap keyed = new System.Drawing.Bitmap(image.Width, image.Height);
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(keyed))
                {
                    // Pixels within 24 of the key on each channel become transparent, and the
                    // bounds are clamped to 0 to 255; a key of (10, 128, 250) gives a range of (0,
                    // 104, 226) to (34, 152, 255).
                    int tolerance = 24;
                    System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
                    System.Drawing.Color lowColor = System.Drawing.Color.FromArgb(0,
                        chromaKey.R - tolerance >= 0 ? chromaKey.R - tolerance : 0,
                        chromaKey.G - tolerance >= 0 ? chromaKey.G - tolerance : 0,
                        chromaKey.B - tolerance >= 0 ? chromaKey.B - tolerance : 0);
                    System.Drawing.Color highColor = System.Drawing.Color.FromArgb(0,
                        chromaKey.R + tolerance <= 255 ? chromaKey.R + tolerance : 255,
                        chromaKey.G + tolerance <= 255 ? chromaKey.G + tolerance : 255,
                        chromaKey.B + tolerance <= 255 ? chromaKey.B + tolerance : 255);
                    imageAttributes.SetColorKey(lowColor, highColor);
                    graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, keyed.Width, keyed.Height), 0, 0, keyed.Width, keyed.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
                    imageAttributes.Dispose();
                }
                image = keyed;
            }
            catch (System.OutOfMemoryException)
            {
                return null;
            }
        }

        // When both brightness and contrast are zero, no colour matrix is applied and the image is
        // returned unchanged.
        if (shape.ImageData.Brightness == 0f && shape.ImageData.Contrast == 0f)
            return image;

        try
        {
            // Brightness is a percentage turned into an offset added to red, green and blue, so 50
            // adds 0.5. Contrast turns into a multiplier, so 20 gives 1.2 and 0 gives 1.
            float brightness = (float)shape.ImageData.Brightness / 100f;
            float contrast;
            if ((float)shape.ImageData.Contrast == 0f)
                contrast = 1f;
            else
                contrast = 1f + (float)shape.ImageData.Contrast / 100f;

            float[][] brightnessMatrix = new float[][]
            {
                new float[] { 1f, 0f, 0f, 0f, 0f },
                new float[] { 0f, 1f, 0f, 0f, 0f },
                new float[] { 0f, 0f, 1f, 0f, 0f },
                new float[] { 0f, 0f, 0f, 1f, 0f },
                new float[] { brightness, brightness, brightness, 0f, 1f }
            };
            float[][] contrastMatrix = new float[][]
            {
                new float[] { contrast, 0f, 0f, 0f, 0f },
                new float[] { 0f, contrast, 0f, 0f, 0f },
                new float[] { 0f, 0f, contrast, 0f, 0f },
                new float[] { 0f, 0f, 0f, 1f, 0f },
                new float[] { 0f, 0f, 0f, 0f, 1f }
            };
            // Each of red, green and blue is first multiplied by contrast and then has brightness
            // added.
            float[][] combinedMatrix = new float[][]
            {
                new float[] { contrast, 0f, 0f, 0f, 0f },
                new float[] { 0f, contrast, 0f, 0f, 0f },
                new float[] { 0f, 0f, contrast, 0f, 0f },
                new float[] { 0f, 0f, 0f, 1f, 0f },
                new float[] { brightness, brightness, brightness, 0f, 1f }
            };

            float[][] matrix;
            if (shape.ImageData.Brightness != 0f && shape.ImageData.Contrast != 0f)
                matrix = combinedMatrix;
            else if (shape.ImageData.Brightness != 0f)
                matrix = brightnessMatrix;
            else
                matrix = contrastMatrix;

            System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
            imageAttributes.ClearColorMatrix();
            imageAttributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(matrix));
            System.Drawing.Bitmap adjusted = new System.Drawing.Bitmap(image.Width, image.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(adjusted))
            {
                // The target is filled with white first, so transparent areas of the source, such
                // as chroma-keyed pixels, come out white after the adjustment.
                graphics.Clear(System.Drawing.Color.White);
                graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, adjusted.Width, adjusted.Height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
            }
            imageAttributes.Dispose();
            image = adjusted;
        }
        catch (System.OutOfMemoryException)
        {
            // On running out of memory here, a copy of the image without the brightness and
            // contrast change is returned instead of null.
            return new System.Drawing.Bitmap(image);
        }
        return image;
    }
}
