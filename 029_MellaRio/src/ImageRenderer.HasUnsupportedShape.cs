/*
 * Turns sheet shapes into images or vector groups that are placed on the page canvas.
 * ExportShapeImage converts a shape's pixel bounds into point offsets and sizes on the shared
 * Margins object, exports the shape to a stream in a format chosen by shape kind, and adds a
 * clipped group back to Margins. GetOrRenderImage pulls picture bytes from the drawing store by
 * index, applies colour keying, brightness, contrast and grayscale, re-encodes the result and
 * memoises it in cellCache. RenderShapeStream sends pictures and OLE objects to GetOrRenderImage
 * and renders charts itself. Both export paths save the shape's pixel size first and write it back
 * afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class ImageRenderer : CanvasTarget
{
    /// <summary>
    /// Checks only the direct items of a group layout and returns true on the first child layout
    /// whose kind is Chart; an empty group gives false.
    /// </summary>
    bool HasUnsupportedShape(CellLayout layout)
    {
        for (int i = 0; i < layout.Items.Count; i++)
        {
            // Items that are not CellLayout are skipped, so the cast below cannot fail.
            if (!(layout.Items[i] is CellLayout))
                continue;
            if (((CellLayout)layout.Items[i]).Kind() == ShapeKind.Chart)
                return true;
        }
        return false;
    }

    /// <summary>
    /// When noClip is true the group is added without a clip region.
    /// </summary>
    void ExportShapeImage(CellLayout layout, bool noClip)
    {
        ConverterSetting setting;
        int width;
        int height;
        MemoryStream s1;
        RectangleF imgBound;
        ShapeGroup maf;
        // Pixels are converted to points as value * scale * 72 / divisor. Groups use the divisors
        // from pageMetrics, and other shapes use a fixed 96. For example, Left 96 with scale 1
        // gives 96 * 72 / 96 = 72 points. Width and height are clamped to at least 1 pixel first,
        // so a zero width still gives 0.75 points with the fixed divisor.
        if (layout.Kind() == ShapeKind.Group)
        {
            TableRenderer arg = Margins;
            RectangleF b1 = layout.Sheet().GetBounds();
            arg.OffsetX = (float)(b1.Left * pageScale[0]) * 72f / pageMetrics.rii();
            TableRenderer avg = Margins;
            RectangleF b2 = layout.Sheet().GetBounds();
            avg.OffsetY = (float)(b2.Top * pageScale[1]) * 72f / pageMetrics.rgm();
            TableRenderer col = Margins;
            RectangleF b3 = layout.Sheet().GetBounds();
            col.Width = System.Math.Max((float)(b3.Width * pageScale[0]), 1f) * 72f / pageMetrics.rii();
            TableRenderer ctr = Margins;
            RectangleF b4 = layout.Sheet().GetBounds();
            ctr.Height = System.Math.Max((float)(b4.Height * pageScale[1]), 1f) * 72f / pageMetrics.rgm();
        }
        else
        {
            TableRenderer arg = Margins;
            RectangleF b1 = layout.Sheet().GetBounds();
            arg.OffsetX = (float)(b1.Left * pageScale[0]) * 72f / 96f;
            TableRenderer avg = Margins;
            RectangleF b2 = layout.Sheet().GetBounds();
            avg.OffsetY = (float)(b2.Top * pageScale[1]) * 72f / 96f;
            TableRenderer col = Margins;
            RectangleF b3 = layout.Sheet().GetBounds();
            col.Width = System.Math.Max((float)(b3.Width * pageScale[0]), 1f) * 72f / 96f;
            TableRenderer ctr = Margins;
            RectangleF b4 = layout.Sheet().GetBounds();
            ctr.Height = System.Math.Max((float)(b4.Height * pageScale[1]), 1f) * 72f / 96f;
        }
        setting = new ConverterSetting();
        setting.ImageFormat = Canvas.ImageFormat;
        // The pixel size is saved here so it can be written back at the end, whichever branch runs
        // in between.
        width = layout.Sheet().GetWidthPixels();
        height = layout.Sheet().GetHeightPixels();
        // Nothing is exported or placed if either computed dimension is zero.
        if (Margins.Height * Margins.Width != 0f)
        {
            s1 = new MemoryStream();
            // Format choice: OLE objects always go out as EMF. AutoShapes with raw drawing data go
            // out as PNG. Other non-group shapes, and groups without a chart child, use the canvas
            // format. Groups that contain a chart use PNG.
            if (layout.Kind() == ShapeKind.OleObject)
            {
                setting.ImageFormat = ImageFormat.Emf;
                layout.Sheet().Export(s1, setting);
            }
            else if (layout.Kind() == ShapeKind.AutoShape && layout.Sheet().Drawing().GetRawData() != null)
            {
                layout.Sheet().Export(s1, ImageFormat.Png);
            }
            else if (layout.Kind() != ShapeKind.Group)
            {
                layout.Sheet().Export(s1, setting);
            }
            else if (!HasUnsupportedShape(layout))
            {
                layout.Sheet().Export(s1, setting);
            }
            else
            {
                layout.Sheet().Export(s1, ImageFormat.Png);
            }
            // The stream is rewound so that BuildRotatedPicture reads the exported image from its
            // start.
            s1.Seek(0L, SeekOrigin.Begin);
            RectangleF bounds = layout.Sheet().GetBounds();
            // A shape whose bounds have no positive area is exported but never placed.
            if (bounds.Height * bounds.Width > 0f)
            {
                if (layout.Kind() == ShapeKind.Group)
                {
                    // Same conversion as the margins above, but computed in double and without the
                    // 1-pixel clamp.
                    imgBound = new RectangleF(Margins.X + Margins.OffsetX, Margins.Y + Margins.OffsetY,
                        (float)(bounds.Width * pageScale[0] * 72d / pageMetrics.rii()),
                        (float)(bounds.Height * pageScale[1] * 72d / pageMetrics.rgm()));
                }
                else
                {
                    imgBound = new RectangleF(Margins.X + Margins.OffsetX, Margins.Y + Margins.OffsetY,
                        (float)(bounds.Width * pageScale[0] * 72d / 96d),
                        (float)(bounds.Height * pageScale[1] * 72d / 96d));
                }
                maf = null;
                // Only shapes with default options and zero TextWrap and HorizontalAlign are
                // rendered as a vector page group, translated to the margin origin and scaled by
                // pageScale. Every other shape is wrapped from the exported stream.
                if (layout.Sheet().Options() == CellErrorValue.Default &&
                    layout.Sheet().Borders().TextWrap() == 0 &&
                    layout.Sheet().Borders().HorizontalAlign() == 0)
                {
                    maf = new ShapeGroup();
                    ShapeGroup page = PageImageExporter2.RenderPageImage(layout.Sheet());
                    ((PaintTarget)maf).Add((ChartPageData)page);
                    maf.SetTransform(new TransformMatrix());
                    maf.GetTransform().Translate(Margins.X, Margins.Y);
                    maf.GetTransform().Scale((float)pageScale[0], (float)pageScale[1]);
                }
                else
                {
                    maf = BuildRotatedPicture(layout, s1, imgBound);
                }
                if (!noClip)
                {
                    // The clip is grown by half a point on every side, one point wider and taller
                    // overall, so content lying exactly on the bounds is kept.
                    maf.SetClip(new ClipRegion(imgBound.X - 0.5f, imgBound.Y - 0.5f, imgBound.Width + 1f, imgBound.Height + 1f));
                }
                Margins.AddElement(maf);
            }
            s1.Seek(0L, SeekOrigin.Begin);
        }
        // Restores the pixel size saved before export.
        layout.Sheet().SetWidthPixels(width);
        layout.Sheet().SetHeightPixels(height);
    }

    /// <summary>
    /// Returns a stream positioned at its start. On a cache hit the same stream instance is
    /// returned each time. An out-of-range index, or a picture with no bytes, yields an empty
    /// stream that is not cached.
    /// </summary>
    MemoryStream GetOrRenderImage(CellLayout layout, int index)
    {
        MemoryStream s = new MemoryStream();
        if (cellCache[index] != null)
        {
            s = (MemoryStream)cellCache[index];
            s.Seek(0L, SeekOrigin.Begin);
            return s;
        }
        if (index < 0 || index >= pageMetrics.SheetDrawingGroup().EnsureStore().Count)
        {
            s.Seek(0L, SeekOrigin.Begin);
            return s;
        }
        Picture2 pic = pageMetrics.SheetDrawingGroup().EnsureStore()[index];
        ImageData imageData = RecordList.CreateItemRecord(pic);
        byte[] data = imageData.GetImageBytes();
        if (data == null)
        {
            s.Seek(0L, SeekOrigin.Begin);
            return s;
        }
        s.Write(data, 0, data.Length);
        s.Seek(0L, SeekOrigin.Begin);
        ImageEncoding fmt = ImageHelper.DetectFormatFromStream(s);
        // EMF and WMF data are cached untouched only when the canvas itself draws EMF. Otherwise
        // they are decoded as an Image below like any raster picture.
        if ((fmt == ImageEncoding.Emf) || (fmt == ImageEncoding.Wmf))
        {
            if (Canvas.ImageFormat == ImageFormat.Emf)
            {
                s.Seek(0L, SeekOrigin.Begin);
                cellCache[index] = s;
                return s;
            }
        }
        // data stays non-null until some adjustment changes the image. While it is non-null, the
        // original bytes are cached unchanged below.
        Image image = Image.FromStream(s);
        if ((layout != null) && (layout.Sheet() != null) && (layout.Sheet().Handle() != null) &&
            (layout.Sheet().Handle().ColorSlots != null))
        {
            CellsColor cellsColor = layout.Sheet().Handle().ColorSlots.FirstColor;
            CellsColor borderColor = layout.Sheet().Handle().ColorSlots.SecondColor;
            if ((cellsColor != null) && (borderColor != null) &&
                ((cellsColor.Color != Color.Empty) || (borderColor.Color != Color.Empty)))
            {
                // Pixels within ±24 of FirstColor on each channel, clamped to 0..255, become
                // transparent. For example, key (10,200,250) gives a band from (0,176,226) to
                // (34,224,255). SecondColor only decides whether keying runs at all.
                int pictureScale = 24;
                ImageAttributes att = new ImageAttributes();
                Color keyColor = cellsColor.Color;
                int cr0 = keyColor.R - pictureScale >= 0 ? (keyColor.R - pictureScale) : 0;
                int cg0 = keyColor.G - pictureScale >= 0 ? (keyColor.G - pictureScale) : 0;
                int cb0 = keyColor.B - pictureScale >= 0 ? (keyColor.B - pictureScale) : 0;
                Color rmColor = Color.FromArgb(0, cr0, cg0, cb0);
                int cr1 = keyColor.R + pictureScale <= 255 ? (keyColor.R + pictureScale) : 255;
                int cg1 = keyColor.G + pictureScale <= 255 ? (keyColor.G + pictureScale) : 255;
                int cb1 = keyColor.B + pictureScale <= 255 ? (keyColor.B + pictureScale) : 255;
                Color pmColor = Color.FromArgb(0, cr1, cg1, cb1);
                att.SetColorKey(rmColor, pmColor);
                // The keyed image is drawn into a fresh bitmap, saved as PNG and reloaded, so
                // later steps work on the keyed pixels.
                Image target = new Bitmap(image.Width, image.Height);
                Graphics gtemp = Graphics.FromImage(target);
                gtemp.DrawImage(image, new Rectangle(0, 0, target.Width, target.Height), 0, 0, target.Width, target.Height,
                    GraphicsUnit.Pixel, att);
                MemoryStream mt = new MemoryStream();
                target.Save(mt, ImageFormat.Png);
                image = Image.FromStream(mt);
                data = null;
            }
        }
        if ((layout != null) && (layout.Sheet() != null) && (layout.Sheet().Handle() != null) &&
            (layout.Sheet().Handle().Offset() != 0d))
        {
            // Each adjustment clears data, which forces the final image to be re-encoded instead
            // of reusing the source bytes.
            image = ApplyBrightness(image, layout.Sheet().Handle().Offset());
            data = null;
        }
        if ((layout != null) && (layout.Sheet() != null) && (layout.Sheet().Handle() != null) &&
            (layout.Sheet().Handle().Indent() != 0d))
        {
            image = ApplyContrast(image, layout.Sheet().Handle().Indent());
            data = null;
        }
        if ((layout != null) && (layout.Sheet() != null) && (layout.Sheet().Handle() != null) &&
            (layout.Sheet().Handle().Hidden()))
        {
            // Hidden only triggers a call to Scale and does not change the image or data.
            layout.Sheet().Handle().Scale();
        }
        if ((layout != null) && (layout.Sheet() != null) && (layout.Sheet().Handle() != null) &&
            (layout.Sheet().Handle().Locked()))
        {
            image = ToGrayscale(image);
            data = null;
        }
        // No adjustment applied, so the original byte stream is cached and returned.
        if (data != null)
        {
            s.Seek(0L, SeekOrigin.Begin);
            cellCache[index] = s;
            return s;
        }
        MemoryStream ms = new MemoryStream();
        // Images narrower or shorter than 8 pixels are saved as BMP. Larger ones are encoded by
        // pixel format: JPEG at quality 90 for Format32bppRgb, and PNG for everything else.
        if ((image.Width < 8) || (image.Height < 8))
        {
            ImageHelper.SaveAsBmp(image, ms);
        }
        else
        {
            var fm = image.PixelFormat;
            switch (fm)
            {
                case PixelFormat.Max:
                case PixelFormat.Indexed:
                case PixelFormat.Gdi:
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format4bppIndexed:
                case PixelFormat.Format8bppIndexed:
                case PixelFormat.Format48bppRgb:
                    ImageHelper.SaveAsPng(image, ms);
                    break;
                case PixelFormat.Format32bppRgb:
                    ImageHelper.SaveJpeg(image, ms, 90);
                    break;
                default:
                    ImageHelper.SaveAsPng(image, ms);
                    break;
            }
        }
        ms.Seek(0L, SeekOrigin.Begin);
        cellCache[index] = ms;
        return ms;
    }

    /// <summary>
    /// Modifies the image in place and returns the same instance. The value is divided by 1000 and
    /// rounded with Convert.ToInt32, which rounds halves to even. Each step adds 0.006 to R, G and
    /// B on a 0..1 scale, so 50000 gives level 50 and offset 0.3, while 2500 gives level 2.
    /// </summary>
    Image ApplyBrightness(Image image, double brightness)
    {
        int level = System.Convert.ToInt32(brightness / 1000);
        float offset = 0.006f * level;
        float[][] matrixValues =
        {
            new float[5] {1, 0, 0, 0, 0},
            new float[5] {0, 1, 0, 0, 0},
            new float[5] {0, 0, 1, 0, 0},
            new float[5] {0, 0, 0, 1, 0},
            new float[5] {offset, offset, offset, 0, 1}
        };
        ColorMatrix matrix = new ColorMatrix(matrixValues);
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(matrix);
        Graphics graphics = Graphics.FromImage(image);
        try
        {
            Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
            graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        }
        finally
        {
            graphics.Dispose();
        }
        return image;
    }

    /// <summary>
    /// Each channel is scaled by contrast/1000, and the offset (1 - scale) / 2 keeps mid grey 0.5
    /// fixed. For example, 2000 gives scale 2 and offset -0.5, so 0.75 becomes 1.0 and 0.25 becomes
    /// 0. The image is redrawn onto itself and returned.
    /// </summary>
    Image ApplyContrast(Image image, double contrast)
    {
        float factor = ((float)contrast / 1000);
        float scale = factor;
        float offset = (1 - scale) / 2;
        float[][] matrixValues = new float[5][];
        matrixValues[0] = new float[] { scale, 0, 0, 0, 0 };
        matrixValues[1] = new float[] { 0, scale, 0, 0, 0 };
        matrixValues[2] = new float[] { 0, 0, scale, 0, 0 };
        matrixValues[3] = new float[] { 0f, 0f, 0f, 1, 0f };
        matrixValues[4] = new float[] { offset, offset, offset, 0f, 1f };
        ColorMatrix matrix = new ColorMatrix(matrixValues);
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(matrix);
        Graphics graphics = Graphics.FromImage(image);
        try
        {
            Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
            graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        }
        finally
        {
            graphics.Dispose();
        }
        return image;
    }

    /// <summary>
    /// Works on a copy and returns that new bitmap, not the input. Matrix rows are input channels,
    /// so every output channel gets 0.299R + 0.587G + 0.114B (the standard luma weights), and alpha
    /// passes through.
    /// </summary>
    Image ToGrayscale(Image image)
    {
        Bitmap bitmap = new Bitmap(image);
        float[][] matrixValues = new float[5][];
        matrixValues[0] = new float[5] { 0.299f, 0.299f, 0.299f, 0, 0 };
        matrixValues[1] = new float[5] { 0.587f, 0.587f, 0.587f, 0, 0 };
        matrixValues[2] = new float[5] { 0.114f, 0.114f, 0.114f, 0, 0 };
        matrixValues[3] = new float[5] { 0f, 0f, 0f, 1, 0 };
        matrixValues[4] = new float[5] { 0f, 0f, 0f, 0f, 1f };
        ColorMatrix matrix = new ColorMatrix(matrixValues);
        ImageAttributes attributes = new ImageAttributes();
        attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
        Graphics graphics = Graphics.FromImage(bitmap);
        try
        {
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            graphics.DrawImage(bitmap, rect, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
        }
        finally
        {
            graphics.Dispose();
        }
        return bitmap;
    }

    /// <summary>
    /// Picture part counts and OLE entry indexes are one-based, so one is subtracted to index the
    /// drawing store. Only charts are rendered here, and any other kind returns null.
    /// </summary>
    MemoryStream RenderShapeStream(CellLayout layout)
    {
        SheetContext pic = null;
        int index = 0;
        MemoryStream s = new MemoryStream();
        ShapeKind cell = layout.Sheet().Mode();
        switch (cell)
        {
            case ShapeKind.Chart:
                break;
            case ShapeKind.Picture:
                index = ((PictureShape)layout.Sheet()).PartCount() - 1;
                return GetOrRenderImage(layout, index);
            case ShapeKind.OleObject:
                index = ((EmbeddedObject)layout.Sheet()).GetEntryIndex() - 1;
                return GetOrRenderImage(layout, index);
            default:
                return null;
        }
        pic = ((StyledCell)layout.Sheet()).Style25();
        float imageRatio = 0f;
        // The workbook zoom is used only when it lies strictly between pageScale[1] and
        // pageScale[0]; otherwise the average of the two scales is used. For example, with scales
        // (1.5, 0.5) and zoom 100, the ratio is 1, so a 200×100 chart renders at 300×50.
        float zoom = Book.ActiveCell().Zoom() / 100f;
        if (zoom > pageScale[1] && zoom < pageScale[0])
            imageRatio = zoom;
        else
            imageRatio = (float)(pageScale[0] + pageScale[1]) / 2f;
        // The chart's pixel size is changed only for SaveToImage and is restored right after.
        int width = pic.StyledCell.GetWidthPixels(), height = pic.StyledCell.GetHeightPixels();
        pic.StyledCell.SetWidthPixels((int)(pic.StyledCell.GetWidthPixels() * (pageScale[0] / imageRatio)));
        pic.StyledCell.SetHeightPixels((int)(pic.StyledCell.GetHeightPixels() * (pageScale[1] / imageRatio)));
        s = new MemoryStream();
        pic.SaveToImage(s, Canvas.ImageFormat);
        s.Seek(0L, SeekOrigin.Begin);
        pic.StyledCell.SetWidthPixels(width);
        pic.StyledCell.SetHeightPixels(height);
        return s;
    }
}
