/*
 * Writes brush and image fill elements through a FormattedWriter, using an XpsWriterBase context
 * to store image data as parts. WriteBrush is the single entry point: it picks a writer by the
 * brush's runtime type or BrushType. Solid and linear gradient brushes become inline elements.
 * Path gradients are converted and sent back through WriteBrush. Hatch and texture brushes are
 * turned into image bytes and go through WriteImage, which registers the bytes with the context
 * and writes a tile that refers to the part by name.
 */
using System;


using LanvoDex.General.Paper.Drawing;


using System.Drawing.Drawing2D;
using System.Drawing;

internal class BrushRenderer
{
    private BrushRenderer() { }

    /// <summary>
    /// The LinearGradientBrush2 test runs before the switch, so that type is handled by its own
    /// overload whatever its BrushType reports; any BrushType not listed throws
    /// NotSupportedException.
    /// </summary>
    static internal void WriteBrush(FormattedWriter writer, XpsWriterBase context, PsBrush brush)
    {
        if (brush is LinearGradientBrush2)
        {
            WriteLinearGradientBrush(writer, brush as LinearGradientBrush2);
            return;
        }

        switch (brush.BrushType)
        {
            case PsBrushType.Solid:
                WriteSolidBrush(writer, brush as SolidPaintBrush);
                break;
            case PsBrushType.LinearGradient:
                WriteLinearGradientBrush(writer, brush as PsLinearGradientBrush);
                break;
            case PsBrushType.PathGradient:
                // The converted brush goes back through WriteBrush, so whatever
                // ConvertPathGradient returns is dispatched by the same rules.
                WriteBrush(writer, context, BrushConverter.ConvertPathGradient(brush as PathGradientBrush2));
                break;
            case PsBrushType.Hatch:
                WriteHatchBrush(writer, context, brush as HatchBrush2);
                break;
            case PsBrushType.Texture:
                WriteTextureBrush(writer, context, brush as PsTextureBrush);
                break;
            default:
                throw new NotSupportedException(SR.NotImplemented);
        }
    }

    static internal void WriteImage(
        FormattedWriter writer,
        XpsWriterBase context,
        byte[] imageData,
        RectangleInsets insets,
        RectangleF viewport,
        WrapMode wrapMode,
        TransformMatrix transform)
    {
        // The context returns a CachedPart whose Name is the reference written next and whose
        // Owner supplies the image size used for the viewbox.
        CachedPart part = context.LoadPart(imageData, insets);

        writer.StartElement("");
        writer.WriteAttribute("", part.Name);

        TileMetrics metrics = part.Owner;
        // The viewbox is the part's scaled size converted by ToPdfUnit, while the tile fallback
        // below uses the unconverted scaled size.
        RectangleF viewbox = new RectangleF(0f, 0f, (float)PdfValueConverter.ToPdfUnit(metrics.ScaledWidth), (float)PdfValueConverter.ToPdfUnit(metrics.ScaledHeight));
        writer.WriteEntry("", viewbox);

        // Non-empty insets grow the viewport before the tile size is chosen.
        if (!RectangleInsets.IsNullOrEmpty(insets))
            viewport = insets.ExpandRectangle(viewport);

        // A zero or negative viewport width or height falls back to the image's scaled size. For
        // example, the RectangleF.Empty passed for hatch brushes gives a tile of (0, 0,
        // ScaledWidth, ScaledHeight).
        RectangleF tileRect = new RectangleF(
            viewport.X,
            viewport.Y,
            viewport.Width > 0f ? viewport.Width : (float)metrics.ScaledWidth,
            viewport.Height > 0f ? viewport.Height : (float)metrics.ScaledHeight);
        writer.WriteEntry("", tileRect);
        writer.WriteAttribute("", "");
        writer.WriteAttribute("", "");

        if (transform != null)
            writer.WriteEntry("", transform);

        writer.WriteAttribute("", PdfValueConverter.WrapModeToPdf(wrapMode));
        writer.EndElement();
    }

    static private void WriteSolidBrush(FormattedWriter writer, SolidPaintBrush brush)
    {
        writer.StartElement("");
        writer.WriteEntry("", brush.Pattern);
        writer.EndElement();
    }

    static private void WriteLinearGradientBrush(FormattedWriter writer, PsLinearGradientBrush brush)
    {
        writer.StartElement("");
        writer.WriteAttribute("", "");

        PointF startPoint = brush.StartPoint2;
        PointF endPoint = brush.EndPoint2;
        // If either point is (0,0), the line runs along the top edge of Bounds2. For example,
        // bounds (10, 20, 100, 50) give start (10, 20) and end (110, 20).
        if (startPoint.IsEmpty || endPoint.IsEmpty)
        {
            RectangleF bounds = brush.Bounds2;
            writer.WriteEntry("", bounds.X, bounds.Y);
            writer.WriteEntry("", bounds.Right, bounds.Top);
        }
        else
        {
            writer.WriteEntry("", brush.StartPoint2.X, brush.StartPoint2.Y);
            writer.WriteEntry("", brush.EndPoint2.X, brush.EndPoint2.Y);
        }

        writer.WriteAttribute("", "");

        if (brush.Transform != null)
            writer.WriteEntry("", brush.Transform);

        writer.StartElement("");
        // Each stop pen supplies its StrokeColor as the colour and its StrokeWidth as the offset.
        // Without stops, two stops are built from EndColor2 at offset 0 and StartColor2 at offset
        // 1.
        if (brush.Stops != null)
        {
            PsPen[] stops = brush.Stops;
            for (int i = 0; i < stops.Length; i++)
            {
                PsPen stop = stops[i];
                WriteGradientStop(writer, stop.StrokeColor, stop.StrokeWidth);
            }
        }
        else
        {
            WriteGradientStop(writer, brush.EndColor2, 0f);
            WriteGradientStop(writer, brush.StartColor2, 1f);
        }

        writer.EndElement();
        writer.EndElement();
    }

    static private void WriteLinearGradientBrush(FormattedWriter writer, LinearGradientBrush2 brush)
    {
        writer.StartElement("");
        writer.WriteAttribute("", "");
        writer.WriteEntry("", brush.StartPoint.X, brush.StartPoint.Y);
        writer.WriteEntry("", brush.EndPoint.X, brush.EndPoint.Y);
        writer.WriteAttribute("", "");

        writer.StartElement("");
        // Only two stops are written here, at offsets 0 and 1, built from the brush's start and
        // end colours.
        WriteGradientStop(writer, ArgbColor.FromColor(brush.StartColor), 0f);
        WriteGradientStop(writer, ArgbColor.FromColor(brush.EndColor), 1f);
        writer.EndElement();

        writer.EndElement();
    }

    static private void WriteGradientStop(FormattedWriter writer, ArgbColor color, float offset)
    {
        writer.StartElement("");
        writer.WriteEntry("", color);
        writer.WriteEntry("", offset);
        writer.EndElement();
    }

    static private void WriteHatchBrush(FormattedWriter writer, XpsWriterBase context, HatchBrush2 brush)
    {
        // Hatch bytes come from BlockImageCache keyed by the brush, and are tiled with no insets,
        // no transform and an empty viewport, so the tile equals the image size.
        byte[] picBlob = BlockImageCache.GetCachedBytes(brush);
        WriteImage(writer, context, picBlob, null, RectangleF.Empty, WrapMode.Tile, null);
    }

    static private void WriteTextureBrush(FormattedWriter writer, XpsWriterBase context, PsTextureBrush brush)
    {
        // The bitmap wrapper is disposed only after WriteImage has used the encoded bytes.
        using (BitmapWrapper bitmap = new BitmapWrapper(brush))
        {
            byte[] picBlob = context.PartWriter.EncodeImage(bitmap);

            // The tile size is read back from the encoded bytes, so the viewport matches the
            // image's pixel width and height.
            TileMetrics imageInfo = ImageFileHelper.ReadImageInfoFromBytes(picBlob);
            RectangleF textureRect = new RectangleF(0f, 0f, (float)imageInfo.Width, (float)imageInfo.Height);

            WriteImage(writer, context, picBlob, null, textureRect, brush.WrapMode, brush.Transform.Clone());
        }
    }
}
