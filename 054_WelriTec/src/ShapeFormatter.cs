/*
 * Builds a ShapeObject from the document context and fills in its attributes, layout, stroke
 * adjustments, image crop and margins. ApplyShapeFormatting drives the flow: it creates the shape,
 * copies the link and target text, reads a ShapeProperties set from the stream, looks up Bounds,
 * lays the shape out, then applies the properties, the stroke adjustment and the margins in that
 * order. When no Bounds are found, the shape is stored in context.wvw under context.wwj().
 * ApplyPendingShapeFormats later walks that collection and repeats the anchor copy and the stroke
 * adjustment for each stored shape.
 */
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class ShapeFormatter
{
    /// <summary>
    /// The class exposes only static members, so it is never instantiated.
    /// </summary>
    private ShapeFormatter()
    {
    }

    internal static void ApplyShapeFormatting(DocumentContext4 context, DocumentObject parent, CharacterFormat characterFormat)
    {
        ShapeObject shape = new ShapeObject(context.wwd());
        // Attribute 508 starts as false and 459 is cleared; on the unstroked path,
        // AdjustShapeForStroke later overwrites 508.
        shape.ShapePr.SetAttr(508, false);
        shape.ShapePr.Remove(459);

        if (SupportUtils.HasText(context.wxa()))
        {
            shape.HRef = context.wxa();
        }

        if (SupportUtils.HasText(context.wxb()))
        {
            shape.Target = context.wxb();
        }

        context.wwc((string)null);
        ShapeProperties properties = ReadShapeProperties(context);
        // A null result defers the shape to context.wvw, so ApplyPendingShapeFormats can finish it
        // once Bounds can be resolved.
        Bounds bounds = (Bounds)context.wwg().dgi(context.wwj(), BookmarkStart.b("", 9), context.wwm(), true);
        if (bounds == null)
        {
            context.wvw.Add(shape, context.wwj());
        }

        ApplyRunFormat(context, shape.ShapePr);

        if (characterFormat != null)
        {
            characterFormat.dbw(shape.CharacterFormat);
        }

        // The result is NaN unless a text-box layout ran. Both branches write 4132 only when it is
        // unset, and only a numeric result also sets 190 to true.
        double s = LayoutShapeObject(context, parent, shape, properties);
        if (double.IsNaN(s))
        {
            if (shape.ShapePr.dbs(4132) == null)
            {
                shape.ShapePr.SetAttr(4132, UnitConverter4.nts(BookmarkStart.b("", 9)));
            }
        }
        else if (shape.ShapePr.dbs(4132) == null)
        {
            shape.ShapePr.SetAttr(4132, s);
            shape.ShapePr.SetAttr(190, true);
        }

        // The streamed properties land on ShapePr before AdjustShapeForStroke, so its checks of
        // attribute 4 and Stroked see them.
        properties.dbw(shape.ShapePr);
        AdjustShapeForStroke(shape, bounds);

        if (bounds != null)
        {
            // ApplyShapeMargins dereferences bounds without a null check, so it runs only when
            // Bounds were found.
            ApplyShapeMargins(shape, bounds);
        }

        if (shape.ShapePr.dbs(4131) == null)
        {
            // The text box content is centred vertically only when attribute 4131 was not set.
            shape.TextBox.aeiz(ContentPosition.Middle);
        }
    }

    /// <summary>
    /// Nothing changes unless Bounds are found and they carry an anchor.
    /// </summary>
    internal static void ApplyRunFormat(DocumentContext4 context, ShapeProperties properties)
    {
        Bounds bounds = (Bounds)context.wwg().dgi(context.wwj(), BookmarkStart.b("", 19), context.wwm(), true);
        if (bounds != null && bounds.Anchor() != null)
        {
            bounds.Anchor().dbw(properties);
        }
    }

    /// <summary>
    /// When attribute 4 is present, the whole method is skipped, including the picture scaling and
    /// the crop. A stroked shape is moved by the stroke weight, and any side shorter than twice the
    /// weight becomes 0. For example, with weight 1.5 a width of 2.5 is under 3.0 and becomes 0,
    /// while a width of 4 stays 4.
    /// </summary>
    internal static void AdjustShapeForStroke(ShapeObject shape, Bounds bounds)
    {
        if (shape.ShapePr.dbs(4) != null)
        {
            return;
        }

        if (shape.Stroked)
        {
            shape.Left += shape.StrokeWeight;
            shape.Top += shape.StrokeWeight;
            shape.Width = ((shape.Width < shape.StrokeWeight * 2.0) ? 0.0 : shape.Width);
            shape.Height = ((shape.Height < shape.StrokeWeight * 2.0) ? 0.0 : shape.Height);
        }
        else
        {
            // For an unstroked shape, 508 becomes true at the first border entry, checked in the
            // order wtz, wub, wua, that has a non-zero krw. Failing that, the wty style is
            // compared with None. It becomes false when there are no Bounds or nru() is null.
            bool value;
            if (bounds == null || bounds.nru() == null)
            {
                value = false;
            }
            else if (bounds.nru().wtz() != null && bounds.nru().wtz().krw() != 0)
            {
                value = true;
            }
            else if (bounds.nru().wub() != null && bounds.nru().wub().krw() != 0)
            {
                value = true;
            }
            else if (bounds.nru().wua() != null && bounds.nru().wua().krw() != 0)
            {
                value = true;
            }
            else if (bounds.nru().wty() != null)
            {
                value = bounds.nru().wty().krw() != BorderStyle.None;
            }
            else
            {
                value = false;
            }

            shape.ShapePr.SetAttr(508, value);
        }

        // A zero width or height sets 190 to true unless 190 was already set.
        if ((shape.Height == 0.0 || shape.Width == 0.0) && shape.ShapePr.dbs(190) == null)
        {
            shape.ShapePr.SetAttr(190, true);
        }

        DocPicture picture = shape.ImageData;
        if (picture != null)
        {
            // The scales are percentages of the picture's own size: a shape 50 wide holding a
            // 100-wide picture gives a WidthScale of 50.
            picture.WidthScale = (float)shape.Width / picture.Width * 100f;
            picture.HeightScale = (float)shape.Height / picture.Height * 100f;
        }

        // The crop runs last, so it sees the final width and height.
        ApplyImageCrop(shape, bounds);
    }

    /// <summary>
    /// Each crop value is a bounds edge divided by the matching pixel dimension and then converted.
    /// For example, Left 10 on an image 200 pixels wide passes 0.05. The method returns early on a
    /// zero shape size, missing Bounds, all four edges zero, no image bytes or an invalid
    /// ImageSize.
    /// </summary>
    private static void ApplyImageCrop(ShapeObject shape, Bounds bounds)
    {
        if (shape.Height == 0.0 || shape.Width == 0.0 || bounds == null)
        {
            return;
        }

        if (bounds.Left() == 0.0 && bounds.Top() == 0.0 && bounds.Bottom() == 0.0 && bounds.Right() == 0.0)
        {
            return;
        }

        if (!shape.HasImageBytes)
        {
            return;
        }

        SizeF width = shape.ImageData.Size;
        SizeF height = shape.ImageData.Size;
        // The width and height are truncated to integers before the validity check.
        ImageSize imageSize = new ImageSize((int)width.Width, (int)height.Height);
        if (!imageSize.IsValid)
        {
            return;
        }

        shape.ShapePr.SetAttr(259, UnitConverter3.abny(bounds.Left() / imageSize.WidthPixels));
        shape.ShapePr.SetAttr(256, UnitConverter3.abny(bounds.Top() / imageSize.HeightPixels));
        shape.ShapePr.SetAttr(258, UnitConverter3.abny(bounds.Right() / imageSize.WidthPixels));
        shape.ShapePr.SetAttr(257, UnitConverter3.abny(bounds.Bottom() / imageSize.HeightPixels));
    }

    /// <summary>
    /// On each pass while reader.jhb() is true, three handlers are tried in order and the first
    /// that returns true ends the pass. Any other item goes to context.wwb. If the loop never runs,
    /// the set comes back empty.
    /// </summary>
    private static ShapeProperties ReadShapeProperties(DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        ShapeProperties properties = new ShapeProperties();
        while (reader.jhb())
        {
            if (DocumentContext4.wwa(context, properties))
            {
                continue;
            }

            if (DocumentContext4.wwc(context, properties))
            {
                continue;
            }

            if (DocumentContext4.wwa(reader, properties))
            {
                continue;
            }

            context.wwb(reader, properties);
        }

        return properties;
    }

    /// <summary>
    /// A parent that is a non-group ShapeObject, or a TableCell, returns NaN at once without
    /// reading the stream. Items that are null or unmatched are passed over with reader.jgy().
    /// </summary>
    internal static double LayoutShapeObject(DocumentContext4 context, DocumentObject parent, ShapeObject shape, ShapeProperties properties)
    {
        if (parent is ShapeObject && !(parent is ShapeGroup))
        {
            return double.NaN;
        }

        if (parent is TableCell)
        {
            return double.NaN;
        }

        double result = double.NaN;
        DocumentStreamReader reader = context.wwf();
        while (reader.jgy(BookmarkStart.b("", 1)))
        {
            if (context.wwa(properties))
            {
                continue;
            }

            string text = context.wwf().jgq();
            if (text == null)
            {
                reader.jgy();
            }
            else if (text == BookmarkStart.b("", 1))
            {
                // context.wxe(true) and wxe(false) bracket the layout, and a nested occurrence
                // seen while wwt() is true is skipped. The layout is the only source of a non-NaN
                // result, and a later text box replaces an earlier result.
                if (!context.wwt())
                {
                    context.wxe(true);
                    shape.SetShapeType(ShapeType.TextBox);
                    result = ShapeLayoutWriter.ApplyShapeLayout(context, parent, shape);
                    context.wxe(false);
                }
                else
                {
                    reader.jgy();
                }
            }
            else if (text == BookmarkStart.b("", 1))
            {
                // A shape already typed as OleObject keeps that type instead of becoming Image.
                if (shape.ShapeType != ShapeType.OleObject)
                {
                    shape.SetShapeType(ShapeType.Image);
                }

                _ = shape.ImageData;
                ShapeWriter2.WriteShape(context, parent, shape);
            }
            else if (text == BookmarkStart.b("", 1))
            {
                // The ShapeWatcher instance is not kept; only its construction with the context
                // takes effect.
                new ShapeWatcher(context);
            }
            else if (text == BookmarkStart.b("", 1))
            {
                shape.SetShapeType(ShapeType.OleObject);
                ShapeWriter2.WriteShape(context, parent, shape);
            }
            else
            {
                reader.jgy();
            }
        }

        return result;
    }

    /// <summary>
    /// Each nrv() value is multiplied by 12700 before MathUtil.ahcf, so 0.5 becomes 6350.
    /// </summary>
    internal static void ApplyShapeMargins(ShapeObject shape, Bounds bounds)
    {
        shape.SetShapeAttr(129, MathUtil.ahcf(bounds.nrv().jon() * 12700.0));
        shape.SetShapeAttr(130, MathUtil.ahcf(bounds.nrv().jol() * 12700.0));
        shape.SetShapeAttr(131, MathUtil.ahcf(bounds.nrv().joo() * 12700.0));
        shape.SetShapeAttr(132, MathUtil.ahcf(bounds.nrv().jom() * 12700.0));
    }

    /// <summary>
    /// The weight is krv divided by 2.54 and multiplied by 72, so 0.254 gives 7.2. Nothing changes
    /// when wub() is null.
    /// </summary>
    internal static void ApplyStrokeStyle(ShapeObject shape, Bounds bounds)
    {
        if (bounds.nru().wub() != null)
        {
            shape.StrokeWeight = (double)bounds.nru().wub().krv() / 2.54 * 72.0;
            shape.StrokeColor = bounds.nru().wub().krx();
        }
    }

    /// <summary>
    /// Entries whose key is not a ShapeObject are skipped, and the value's ToString() is used as
    /// the lookup key. The stroke adjustment runs even when no Bounds are found.
    /// </summary>
    internal static void ApplyPendingShapeFormats(DocumentContext4 context)
    {
        foreach (DictionaryEntry entry in context.wvw)
        {
            if (!(entry.Key is ShapeObject))
            {
                continue;
            }

            ShapeObject shape = entry.Key as ShapeObject;
            Bounds bounds = (Bounds)context.wwg().dgi(entry.Value.ToString(), BookmarkStart.b("", 0), context.wwm(), true);
            if (bounds != null && bounds.Anchor() != null)
            {
                bounds.Anchor().dbw(shape.ShapePr);
            }

            AdjustShapeForStroke(shape, bounds);
        }
    }
}
