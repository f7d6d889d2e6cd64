/*
 * Places a spreadsheet element on a page canvas as a positioned picture or vector drawing, and
 * turns stored pictures into image streams with optional colour-key transparency, brightness,
 * contrast and grayscale applied. ExportElement converts the element's pixel bounds into points
 * using the shared Bounds state, the two scale factors in aypi and the DPI from aypp. It then
 * renders the element to a stream, wraps it in a ShapeGroup, optionally clips it and adds it to
 * Bounds. ExportImage dispatches on the element's source kind: charts are rendered at a
 * temporarily adjusted pixel size, while pictures and embedded objects go through RenderPage.
 * RenderPage caches one stream per picture index in aypr, so later requests for the same index
 * return the same, rewound stream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class CellRecordWriter4 : CanvasTarget
{
    #region Private Functoin

    /// <summary>
    /// be used to determine whether the group holds a chart or a bitmap child
    /// </summary>
    /// <param name="block"></param>
    /// <returns></returns>
    private bool IsRasterized(Block block)
    {
        // Only direct children are checked, and children that are not Block instances are skipped
        // by the cast below, so a chart or bitmap nested more than one level down does not count.
        for (int i = 0; i < block.Children.Count; i++)
        {
            Block child = block.Children[i] as Block;
            if (child != null && (child.Kind() == RecordKind.Chart || child.Kind() == RecordKind.Bitmap))
            {
                return true;
            }
        }

        // An empty child list also ends here, so a group with no children is not rasterized.
        return false;
    }

    /// <summary>
    /// Add an element to the page
    /// </summary>
    /// <param name="block"></param>
    /// <param name="clipped"></param>
    private void ExportElement(Block block, bool clipped)
    {
        // Positions are pixels times the horizontal (aypi[0]) or vertical (aypi[1]) scale,
        // converted to points with 72 over the DPI. For example, a left of 100 with a scale of 1.5
        // at 120 DPI gives 100 * 1.5 * 72 / 120 = 90 points.
        if (block.Kind() == RecordKind.Group)
        {
            Bounds.Left = (float)(block.Element().Bounds2().Left * aypi[0]) * 72f / aypp.GetDpiX();
            Bounds.Top = (float)(block.Element().Bounds2().Top * aypi[1]) * 72f / aypp.GetDpiY();
            // Scaled width and height are clamped to at least one pixel before conversion, so a
            // collapsed element still gets a size of 72 / DPI points.
            Bounds.Width = Math.Max((float)(block.Element().Bounds2().Width * aypi[0]), 1f) * 72f / aypp.GetDpiX();
            Bounds.Height = Math.Max((float)(block.Element().Bounds2().Height * aypi[1]), 1f) * 72f / aypp.GetDpiY();
        }
        else
        {
            // Non-group elements use a fixed 96 DPI, so the same left of 100 at scale 1.5 gives
            // 100 * 1.5 * 72 / 96 = 112.5 points.
            Bounds.Left = (float)(block.Element().Bounds2().Left * aypi[0]) * 72f / 96f;
            Bounds.Top = (float)(block.Element().Bounds2().Top * aypi[1]) * 72f / 96f;
            Bounds.Width = Math.Max((float)(block.Element().Bounds2().Width * aypi[0]), 1f) * 72f / 96f;
            Bounds.Height = Math.Max((float)(block.Element().Bounds2().Height * aypi[1]), 1f) * 72f / 96f;
        }

        ConverterSetting para = new ConverterSetting();
        para.ImageFormat = Markers.ImageFormat;
        // The twips size is saved here and written back at the end of the method, so rendering
        // leaves the element's stored size as it was.
        int widthTwips = block.Element().GetWidthTwips();
        int heightTwips = block.Element().GetHeightTwips();

        // If the computed area is zero, nothing is rendered or added, but the twips size is still
        // restored below.
        if (Bounds.Height * Bounds.Width != 0f)
        {
            MemoryStream memoryStream = new MemoryStream();
            // Embedded objects are always saved as EMF, whatever Markers.ImageFormat says. Picture
            // shapes, and groups with a chart or bitmap child, are saved as PNG. Everything else
            // uses the configured format.
            if (block.Kind() == RecordKind.OleObject)
            {
                para.ImageFormat = ImageFormat.Emf;
                block.Element().SaveAsImage(memoryStream, para);
            }
            else if ((block.Kind() == RecordKind.Shape && block.Element().Cell.GetPicture() != null)
                || (block.Kind() == RecordKind.Group && IsRasterized(block)))
            {
                block.Element().SaveAsImage(memoryStream, ImageFormat.Png);
            }
            else
            {
                block.Element().SaveAsImage(memoryStream, para);
            }

            // The stream is rewound so the picture builder reads the image from its first byte.
            memoryStream.Seek(0L, SeekOrigin.Begin);
            RectangleF elementBounds = block.Element().Bounds2();
            // This tests the element's raw bounds, not the clamped Bounds values, so an element
            // whose own width or height is zero is rendered but never placed.
            if (elementBounds.Height * block.Element().Bounds2().Width > 0f)
            {
                RectangleF area;
                if (block.Kind() == RecordKind.Group)
                {
                    // The placement rectangle uses the unclamped size with the same DPI rule as
                    // above: the real DPI for groups and 96 for everything else.
                    area = new RectangleF(Bounds.OriginX + Bounds.Left, Bounds.OriginY + Bounds.Top,
                        (float)(block.Element().Bounds2().Width * aypi[0] * 72d / aypp.GetDpiX()),
                        (float)(block.Element().Bounds2().Height * aypi[1] * 72d / aypp.GetDpiY()));
                }
                else
                {
                    area = new RectangleF(Bounds.OriginX + Bounds.Left, Bounds.OriginY + Bounds.Top,
                        (float)(block.Element().Bounds2().Width * aypi[0] * 72d / 96d),
                        (float)(block.Element().Bounds2().Height * aypi[1] * 72d / 96d));
                }

                //draw the element to page
                ShapeGroup context;
                // An AutoShape with fill kind 0 and effect kind 0 is drawn as vector content
                // through a render context rather than as the rendered picture.
                if (block.Element().Style2() == ShapeKind5.AutoShape
                    && block.Element().Appearance.GetFillKind() == 0
                    && block.Element().Appearance.GetEffectKind() == 0)
                {
                    context = new ShapeGroup();
                    ShapeGroup drawing = DrawingFactory.CreateRenderContext(block.Element());
                    ((PaintTarget)context).Add((ChartPageData)drawing);
                    // A fresh transform moves the drawing to the page origin and scales it by the
                    // two aypi factors; the drawing's own coordinates supply the offset within the
                    // page.
                    context.SetTransform(new TransformMatrix());
                    context.GetTransform().Translate(Bounds.OriginX, Bounds.OriginY);
                    context.GetTransform().Scale((float)aypi[0], (float)aypi[1]);
                }
                else
                {
                    // All other elements become a picture built from the rendered stream and
                    // placed in the area rectangle.
                    context = BuildRotatedPicture(block, memoryStream, area);
                }

                if (!clipped)
                {
                    // The clip is the placement rectangle grown by half a point on every side, so
                    // edge strokes are not cut off. It is only set when the caller did not pass
                    // clipped as true.
                    context.SetClip(new ClipRegion(area.X - 0.5f, area.Y - 0.5f, area.Width + 1f, area.Height + 1f));
                }
                // The finished group joins the page content held in Bounds.
                Bounds.Add((ChartPageData)context);
            }
            // The stream is left rewound to its start.
            memoryStream.Seek(0L, SeekOrigin.Begin);
        }

        // The twips size saved before rendering is written back.
        block.Element().SetWidthTwips(widthTwips);
        block.Element().SetHeightTwips(heightTwips);
    }

    /// <summary>
    /// change the picture at the given index to a stream, the result is cached
    /// </summary>
    /// <param name="block"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private MemoryStream RenderPage(Block block, int index)
    {
        MemoryStream stream = new MemoryStream();
        bool saveFlag = false;

        // A cached stream is returned rewound. Every caller gets the same instance for an index,
        // so callers share its position.
        MemoryStream cached = (MemoryStream)aypr[index];
        if (cached != null)
        {
            cached.Seek(0L, SeekOrigin.Begin);
            return cached;
        }

        // An index outside the picture store yields an empty, uncached stream.
        if (index < 0 || index >= aypp.GetPictureStore().GetPictures().Count)
        {
            stream.Seek(0L, SeekOrigin.Begin);
            return stream;
        }

        MetafilePicture picture = aypp.GetPictureStore().GetPictures()[index];
        ImageData imageData = ImageReader.Read(picture);
        // A picture with no data also yields an empty stream, which is not cached.
        if (imageData.Data() == null)
        {
            stream.Seek(0L, SeekOrigin.Begin);
            return stream;
        }

        stream.Write(imageData.Data(), 0, imageData.Data().Length);
        stream.Seek(0L, SeekOrigin.Begin);
        BitmapFormat format = BitmapFactory.DetectFormat(stream);
        // EMF or WMF data is cached and returned untouched when the output format is EMF, so
        // colour keys and adjustments are not applied to it.
        if ((format == BitmapFormat.Emf || format == BitmapFormat.Wmf) && Markers.ImageFormat == ImageFormat.Emf)
        {
            stream.Seek(0L, SeekOrigin.Begin);
            aypr[index] = stream;
            return stream;
        }

        // Other data is decoded so it can be adjusted; if nothing below changes it, the original
        // bytes are kept.
        Image img = Image.FromStream(stream);

        //make the key color transparent
        if (block != null && block.Element() != null && block.Element().Border != null && block.Element().Border.ColorKey != null)
        {
            CellsColor startColor = block.Element().Border.ColorKey.StartColor;
            CellsColor endColor = block.Element().Border.ColorKey.EndColor;
            // Keying happens only when both colours exist and at least one of them is set, but the
            // range is built from the start colour alone.
            if (startColor != null && endColor != null && (startColor.Color != Color.Empty || endColor.Color != Color.Empty))
            {
                // The key range is the start colour plus or minus 24 per channel, clamped to
                // 0..255. For example, (10, 200, 250) gives a low of (0, 176, 226) and a high of
                // (34, 224, 255).
                int tolerance = 24;
                ImageAttributes attributes = new ImageAttributes();
                Color lowColor = Color.FromArgb(0,
                    Math.Max(startColor.Color.R - tolerance, 0),
                    Math.Max(startColor.Color.G - tolerance, 0),
                    Math.Max(startColor.Color.B - tolerance, 0));
                Color highColor = Color.FromArgb(0,
                    Math.Min(startColor.Color.R + tolerance, 255),
                    Math.Min(startColor.Color.G + tolerance, 255),
                    Math.Min(startColor.Color.B + tolerance, 255));
                attributes.SetColorKey(lowColor, highColor);
                // The image is redrawn through the key into a new bitmap, then round-tripped
                // through PNG so the keyed pixels are stored with transparency.
                Image keyed = new Bitmap(img.Width, img.Height);
                Graphics graphics = Graphics.FromImage(keyed);
                graphics.DrawImage(img, new Rectangle(0, 0, keyed.Width, keyed.Height), 0, 0, keyed.Width, keyed.Height, GraphicsUnit.Pixel, attributes);
                graphics.Dispose();
                attributes.Dispose();
                MemoryStream keyedStream = new MemoryStream();
                keyed.Save(keyedStream, ImageFormat.Png);
                keyed.Dispose();
                keyedStream.Seek(0L, SeekOrigin.Begin);
                // ReplaceImage disposes the previous image. saveFlag marks that the original bytes
                // no longer match and the image must be re-encoded.
                img = ReplaceImage(img, Image.FromStream(keyedStream));
                saveFlag = true;
            }
        }

        //adjust the picture
        if (block != null && block.Element() != null && block.Element().Border != null)
        {
            // Brightness and contrast are each applied only when nonzero; each step feeds its
            // result into the next.
            if (block.Element().Border.Brightness != 0d)
            {
                img = ReplaceImage(img, ApplyBrightness(img, block.Element().Border.Brightness));
                saveFlag = true;
            }
            if (block.Element().Border.Contrast != 0d)
            {
                img = ReplaceImage(img, ApplyContrast(img, block.Element().Border.Contrast));
                saveFlag = true;
            }
            // Recolor works on the border settings and does not set saveFlag, so on its own it
            // does not cause the image to be re-encoded.
            if (block.Element().Border.IsRecolored)
            {
                block.Element().Border.Recolor();
            }
            if (block.Element().Border.IsGrayscale)
            {
                img = ReplaceImage(img, ToGrayscale(img));
                saveFlag = true;
            }
        }

        // With no changes, the decoded image is dropped and the original bytes are cached and
        // returned.
        if (saveFlag == false)
        {
            img.Dispose();
            stream.Seek(0L, SeekOrigin.Begin);
            aypr[index] = stream;
            return stream;
        }

        // A new stream receives the adjusted image; the old one holding the original bytes is no
        // longer used.
        stream = new MemoryStream();
        // Images under 8 pixels in either dimension go through SaveSmall. 32bpp RGB images are
        // saved with an extra argument of 90, and other pixel formats use the default Save.
        if (img.Width < 8 || img.Height < 8)
        {
            BitmapFactory.SaveSmall(img, stream);
        }
        else
        {
            switch (img.PixelFormat)
            {
                case PixelFormat.Format32bppRgb:
                    BitmapFactory.Save(img, stream, 90L);
                    break;
                default:
                    BitmapFactory.Save(img, stream);
                    break;
            }
        }
        img.Dispose();
        stream.Seek(0L, SeekOrigin.Begin);
        aypr[index] = stream;
        return stream;
    }

    /// <summary>
    /// this method will be used to change the brightness of the source image.
    /// </summary>
    /// <param name="img">the source</param>
    /// <param name="brightness"> the brightness value</param>
    /// <returns>a brightened image</returns>
    private Image ApplyBrightness(Image img, double brightness)
    {
        // The value is scaled down by 1000 and rounded to an integer, then 0.006 is added per
        // unit. For example, 50000 gives 50 and an offset of 0.3 on each colour channel in the
        // 0..1 range.
        int blurValue = Convert.ToInt32(brightness / 1000);
        float wig = 0.006f * blurValue;
        
        // The identity matrix with an offset row adds wig to red, green and blue and leaves alpha
        // alone, so negative values darken the image.
        float[][] ptsArray ={ 
                            new float[] {1, 0, 0, 0, 0},
                            new float[] {0, 1, 0, 0, 0},
                            new float[] {0, 0, 1, 0, 0},
                            new float[] {0, 0, 0, 1, 0},
                            new float[] {wig, wig, wig, 0, 1}
                        };
        ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(clrMatrix);
        //shift the colors of the image
        if ((img.PixelFormat & PixelFormat.Indexed) != 0)
        {
            // Graphics cannot draw onto an indexed-format image, so such images are first copied
            // into a new Bitmap.
            img = new Bitmap(img);
        }
        using (Graphics graphics = Graphics.FromImage(img))
        {
            Rectangle tRect = new Rectangle(0, 0, img.Width, img.Height);
            // The image is drawn onto itself, so the caller's image (or a copy of it when indexed)
            // is changed in place and then returned.
            graphics.DrawImage(img, tRect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
        }

        return img;
    }

    /// <summary>
    /// this method will be used to transform the source image to a contrast processed one.
    /// </summary>
    /// <param name="img">the source</param>
    /// <param name="contrast"> the degree of contrast</param>
    /// <returns>a contrast processed image</returns>
    /// the value of contrast will divided by 1000
    private Image ApplyContrast(Image img, double contrast)
    {
        // The value divided by 1000 becomes the multiplier for each colour channel.
        float bright = (float)contrast / 1000;
        float tempBright = bright;
        // The offset (1 - factor) / 2 keeps mid-gray fixed. For example, 1500 gives a factor of
        // 1.5 and an offset of -0.25, so 0.5 maps to 0.5 * 1.5 - 0.25 = 0.5.
        float cMarix = (1f - tempBright) / 2;
        
        float[][] ptsArray ={
                            new float[] {bright, 0, 0, 0, 0},
                            new float[] {0, bright, 0, 0, 0},
                            new float[] {0, 0, bright, 0, 0},
                            new float[] {0, 0, 0, 1, 0},
                            new float[] {cMarix, cMarix, cMarix, 0, 1}
                        };
        ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(clrMatrix);

        // As in ApplyBrightness, an indexed image is copied into a Bitmap before drawing.
        if ((img.PixelFormat & PixelFormat.Indexed) != 0)
        {
            img = new Bitmap(img);
        }
        using (Graphics graphics = Graphics.FromImage(img))
        {
            Rectangle tRect = new Rectangle(0, 0, img.Width, img.Height);
            graphics.DrawImage(img, tRect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
        }
        return img;
    }

    /// <summary>
    /// dispose the current image when a different one replaces it
    /// </summary>
    private static Image ReplaceImage(Image current, Image next)
    {
        // When a step returns the same instance it worked on in place, that image is not disposed,
        // because it is still in use.
        if (!ReferenceEquals(current, next))
        {
            current.Dispose();
        }
        return next;
    }

    /// <summary>
    /// this method will be used to transform the source image to a greayscale processed one.
    /// </summary>
    /// <param name="img">the source</param>
    /// <returns>a grayscale processed image</returns>
    private Image ToGrayscale(Image img)
    {
        // The work is done on a new Bitmap copy; the passed image is left for the caller to
        // dispose through ReplaceImage.
        Bitmap bit = new Bitmap(img);
        // Each input channel adds its weight equally to red, green and blue, so the output is the
        // weighted sum 0.299 R + 0.587 G + 0.114 B. Pure red becomes a gray of 0.299.
        float[][] ptsArray ={
                            new float[] {0.299f, 0.299f, 0.299f, 0, 0},
                            new float[] {0.587f, 0.587f,  0.587f, 0, 0},
                            new float[] {0.114f, 0.114f, 0.114f, 0, 0},
                            new float[] {0, 0, 0, 1, 0},
                            new float[] {0, 0, 0, 0, 1}
                        };
        ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(clrMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

        using (Graphics graphics = Graphics.FromImage(bit))
        {
            Rectangle tRect = new Rectangle(0, 0, bit.Width, bit.Height);
            graphics.DrawImage(bit, tRect, 0, 0, bit.Width, bit.Height, GraphicsUnit.Pixel, attributes);
        }

        return bit;
    }

    /// <summary>
    /// change a chart, picture or embedded object to a stream
    /// </summary>
    /// <param name="block"></param>
    /// <returns></returns>
    private MemoryStream ExportImage(Block block)
    {
        // Kinds other than chart, picture and embedded object return null.
        RecordKind kind = block.Element().Source();
        if (kind == RecordKind.Chart)
        {
            SheetContext sheet = ((StyledCell)(object)block.Element()).Style25();
            float scale = 0f;
            // The sheet zoom is used as the render scale only when it lies strictly between
            // aypi[1] and aypi[0]. Otherwise the mean of the two factors is used.
            float zoom = ayou.GetSheet().GetZoom() / 100f;
            if (zoom > aypi[1] && zoom < aypi[0])
            {
                scale = zoom;
            }
            else
            {
                scale = (float)(aypi[0] + aypi[1]) / 2f;
            }

            int width = sheet.StyledCell.GetWidthPixels();
            int height = sheet.StyledCell.GetHeightPixels();
            // The chart's pixel size is multiplied by the scale factor divided by the render
            // scale. For example, 400 pixels with aypi[0] = 1.5 and a scale of 1.2 become 500
            // pixels.
            sheet.StyledCell.SetWidthPixels((int)(sheet.StyledCell.GetWidthPixels() * (aypi[0] / scale)));
            sheet.StyledCell.SetHeightPixels((int)(sheet.StyledCell.GetHeightPixels() * (aypi[1] / scale)));
            MemoryStream stream = new MemoryStream();
            sheet.SaveToImage(stream, Markers.ImageFormat);
            stream.Seek(0L, SeekOrigin.Begin);
            // The original pixel size is restored after saving, so the chart itself is left
            // unchanged.
            sheet.StyledCell.SetWidthPixels(width);
            sheet.StyledCell.SetHeightPixels(height);
            return stream;
        }
        if (kind == RecordKind.Picture)
        {
            // The element's image index is reduced by one before it is used to look up the picture
            // store and the cache.
            int index = ((Picture2)(object)block.Element()).ImageIndex() - 1;
            return RenderPage(block, index);
        }
        if (kind == RecordKind.OleObject)
        {
            int index = ((BinaryImageSource)(object)block.Element()).ImageIndex() - 1;
            return RenderPage(block, index);
        }
        return null;
    }

    #endregion
}
