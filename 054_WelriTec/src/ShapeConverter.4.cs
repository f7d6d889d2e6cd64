/*
 * Builds a ShapeObject for the current field read by a DocumentWriter and fills in its numeric
 * shape attributes. ApplyShapeFormatting is the entry point: it reads attributes from the writer's
 * tokenizer, looks up a FieldElement by the writer's text value, measures or lays out the shape,
 * then applies style, image crop and margins. A shape whose element is not found yet is stored in
 * the writer's OverrideTable with its text value. ApplyDeferredShapeFormats later repeats the
 * lookup for those entries and applies format, style and margins, so it has to run after the
 * ApplyShapeFormatting calls that fill the table.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Reporting;
using System.Collections;
using System.Collections.Generic;

internal class ShapeConverter
{
    private ShapeConverter()
    {
    }

    internal static void ApplyShapeFormatting(DocumentWriter writer, DocumentObject owner, CharacterFormat charFormat)
    {
        ShapeAttributes attributes;
        FieldElement element;
        double ddblScaleX;
        // The same key serves both for the element lookup and as the text parsed into the fallback
        // 4132 value.
        string bookmarkKey = BookmarkStart.b("", 18);
        ShapeObject shapeObject = new ShapeObject(writer.TargetDocument());
        // The shape starts with 508 false and 459 removed; ApplyShapeStyle later sets 508 again
        // from stroke and borders unless attribute 4 is set directly.
        shapeObject.ShapePr.SetAttr(508, false);
        shapeObject.ShapePr.Remove(459);
        if (StringHelper.HasText(writer.CurrentName()))
        {
            shapeObject.HRef = writer.CurrentName();
        }
        if (StringHelper.HasText(writer.PendingText()))
        {
            shapeObject.Target = writer.PendingText();
        }
        writer.SetFieldName(null);
        // Attributes read from the field code are held apart here and copied onto ShapePr only
        // after layout.
        attributes = ShapeConverter.ReadFieldAttributes(writer);
        element = (FieldElement)writer.Factory().FindElement(writer.TextValue(), bookmarkKey, writer.IsSkipping(), true);
        // With no element, the shape is queued with its text value so ApplyDeferredShapeFormats
        // can retry the lookup; the rest of this method still runs with a null element.
        if (element == null)
        {
            writer.OverrideTable.Add(shapeObject, writer.TextValue());
        }
        ShapeConverter.CopyShapeFormat(writer, shapeObject.ShapePr);
        if (null != charFormat)
        {
            charFormat.CopyAttrsTo(shapeObject.CharacterFormat);
        }

        // NaN means nothing was measured; the two checks below exclude each other and each fills
        // 4132 only when it is not already set directly, and a measured value also sets 190 to
        // true.
        ddblScaleX = ShapeConverter.LayoutShape(writer, owner, shapeObject, attributes);
        if (double.IsNaN(ddblScaleX) && null == shapeObject.ShapePr.GetDirectAttr(4132))
        {
            shapeObject.ShapePr.SetAttr(4132, UnitConverter3.ParseValue(bookmarkKey));
        }
        if (!double.IsNaN(ddblScaleX) && null == shapeObject.ShapePr.GetDirectAttr(4132))
        {
            shapeObject.ShapePr.SetAttr(4132, ddblScaleX);
            shapeObject.ShapePr.SetAttr(190, true);
        }

        // Field-code attributes are copied after the element format and the 4132 defaults, so they
        // are applied last.
        attributes.CopyAttrsTo(shapeObject.ShapePr);
        ApplyShapeStyle(shapeObject, element);
        if (element != null)
        {
            ApplyShapeMargins(shapeObject, element);
        }
        // Auto-fit is turned on only when no earlier step set 4131 directly.
        if (null == shapeObject.ShapePr.GetDirectAttr(4131))
        {
            shapeObject.TextBox.SetAutoFit(FlagValue.True);
        }
    }

    /// <summary>
    /// Looks up an element under its own key and copies its format into the given attributes; it
    /// returns without change when either the element or its format is missing.
    /// </summary>
    internal static void CopyShapeFormat(DocumentWriter writer, ShapeAttributes attributes)
    {
        FieldElement element;
        string bookmarkKey = BookmarkStart.b("", 15);
        element = (FieldElement)writer.Factory().FindElement(writer.TextValue(), bookmarkKey, writer.IsSkipping(), true);
        if (element == null) return;
        if (element.Format() == null) return;
        element.Format().CopyAttrsTo(attributes);
    }

    internal static void ApplyShapeStyle(ShapeObject shape, FieldElement element)
    {
        // A directly set attribute 4 skips everything below, image scaling and cropping included.
        if (null != shape.ShapePr.GetDirectAttr(4))
        {
            return;
        }
        // A stroked shape is shifted right and down by the stroke weight, and a width or height
        // below twice the weight collapses to zero; weight 2 with width 3 gives 0, while width 10
        // stays 10.
        if (shape.Stroked)
        {
            shape.Left = shape.Left + shape.StrokeWeight;
            shape.Top = shape.Top + shape.StrokeWeight;
            shape.Width = shape.Width < shape.StrokeWeight * 2 ? 0 : shape.Width;
            shape.Height = shape.Height < shape.StrokeWeight * 2 ? 0 : shape.Height;
        }
        else if (element != null)
        {
            // 508 becomes true when at least one of the four borders exists with a style other
            // than None; missing borders, all-None borders or no element give false.
            if (null != element.Borders())
            {
                if (null != element.Borders().TopBorder() && BorderStyle.None != element.Borders().TopBorder().Style()
                    || null != element.Borders().LeftBorder() && BorderStyle.None != element.Borders().LeftBorder().Style()
                    || null != element.Borders().BottomBorder() && BorderStyle.None != element.Borders().BottomBorder().Style()
                    || null != element.Borders().RightBorder() && !(element.Borders().RightBorder().Style() == BorderStyle.None))
                {
                    shape.ShapePr.SetAttr(508, true);
                }
                else
                {
                    shape.ShapePr.SetAttr(508, false);
                }
            }
            else
            {
                shape.ShapePr.SetAttr(508, false);
            }
        }
        else
        {
            shape.ShapePr.SetAttr(508, false);
        }

        // A zero width or height sets 190 to true unless it was set directly.
        if ((shape.Height == 0 || shape.Width == 0) && null == shape.ShapePr.GetDirectAttr(190))
        {
            shape.ShapePr.SetAttr(190, true);
        }

        DocPicture imgData = shape.ImageData;
        if (null != imgData)
        {
            // Scales are percentages of the image's own size: a 50-wide shape over a 200-wide
            // image gives 25.
            imgData.WidthScale = (float)shape.Width / imgData.Width * 100f;
            imgData.HeightScale = (float)shape.Height / imgData.Height * 100f;
        }
        ApplyImageCrop(shape, element);
    }

    private static void ApplyImageCrop(ShapeObject shape, FieldElement element)
    {
        ImageSize imgSize;
        // Cropping runs only for a shape of non-zero size with image bytes and an element whose
        // crops are not all zero.
        if (shape.Height != 0 && shape.Width != 0 && null != element
            && (element.CropRight() != 0 || element.CropTop() != 0 || element.CropBottom() != 0 || element.CropLeft() != 0)
            && shape.HasImageBytes)
        {
            imgSize = new ImageSize((int)shape.ImageData.Size.Width, (int)shape.ImageData.Size.Height);
            // An invalid image size leaves the crop attributes untouched.
            if (imgSize.IsValid)
            {
                // Right and left crops are divided by the pixel width, top and bottom by the pixel
                // height, and each result is stored as fixed point.
                shape.ShapePr.SetAttr(259, UnitConverter2.ToFixedPoint(element.CropRight() / imgSize.WidthPixels));
                shape.ShapePr.SetAttr(256, UnitConverter2.ToFixedPoint(element.CropTop() / imgSize.HeightPixels));
                shape.ShapePr.SetAttr(258, UnitConverter2.ToFixedPoint(element.CropLeft() / imgSize.WidthPixels));
                shape.ShapePr.SetAttr(257, UnitConverter2.ToFixedPoint(element.CropBottom() / imgSize.HeightPixels));
            }
        }
    }

    /// <summary>
    /// Collects attributes from every remaining token of the current field code.
    /// </summary>
    private static ShapeAttributes ReadFieldAttributes(DocumentWriter writer)
    {
        StreamContentReader reader;
        ShapeAttributes prl;
        reader = writer.CurrentTokenizer();
        prl = new ShapeAttributes();

        #region field_code_process

        while (reader.ReadNext())
        {
            // Each token is offered to the four handlers in this order and the first that accepts
            // it wins; a token none accepts is read and dropped, so the loop always advances.
            if (DocumentWriter.ApplyDimensionAttributes(writer, prl)) continue;
            if (DocumentWriter.ApplyShapePositioning(writer, prl)) continue;
            if (DocumentWriter.ReadShapeSizeAttribute(reader, prl)) continue;
            if (writer.TryReadAttributes(reader, prl)) continue;
            reader.ReadToken();
        }

        #endregion

        return prl;
    }

    internal static double LayoutShape(DocumentWriter writer, DocumentObject owner, ShapeObject shape, ShapeAttributes attributes)
    {
        // Shapes inside a non-group shape or a table cell are not laid out here, so the caller
        // falls back to the parsed default for 4132.
        if (owner is ShapeObject && !(owner is ShapeGroup))
        {
            return double.NaN;
        }
        else if (owner is TableCell)
        {
            return double.NaN;
        }

        double wttr = double.NaN;
        StreamContentReader reader = writer.CurrentTokenizer();
        string sFieldType = null;

        #region field_code_process

        while (reader.SkipTo(BookmarkStart.b("", 7)))
        {
            // Frame attributes are tried before the token is read as a field type; a consumed
            // attribute moves on to the next match.
            if (writer.ApplyFrameAttribute(attributes))
            {
                continue;
            }

            // With no token, the rest of the group is skipped.
            if ((sFieldType = writer.CurrentTokenizer().ReadToken()) == null)
            {
                reader.SkipGroup();
                continue;
            }

            if (BookmarkStart.b("", 7) == sFieldType)
            {
                // Embedded content skips the group; otherwise the column-count flag is set only
                // around the measurement, and the last value measured is the one returned.
                if (writer.IsEmbedded())
                {
                    reader.SkipGroup();
                }
                else
                {
                    writer.ColumnCount(true);
                    shape.SetShapeType(ShapeType.TextBox);
                    wttr = TextBoxMeasurer.Measure(writer, owner, shape);
                    writer.ColumnCount(false);
                }
            }
            else if (BookmarkStart.b("", 7) == sFieldType)
            {
                // An OLE object keeps its type; any other shape becomes an image before its image
                // is linked.
                if (shape.ShapeType != ShapeType.OleObject)
                {
                    shape.SetShapeType(ShapeType.Image);
                }
                ShapeImageLinker.LinkShapeImage(writer, owner, shape);
            }
            else if (BookmarkStart.b("", 7) == sFieldType)
            {
                // This branch only constructs the importer and leaves the shape unchanged.
                new OleObjectImporter(writer);
            }
            else if (BookmarkStart.b("", 7) == sFieldType)
            {
                shape.SetShapeType(ShapeType.OleObject);
                ShapeImageLinker.LinkShapeImage(writer, owner, shape);
            }
            else
            {
                // Unmatched field types are skipped as a whole group.
                reader.SkipGroup();
            }
        }

        #endregion

        return wttr;
    }

    internal static void ApplyShapeMargins(ShapeObject shape, FieldElement element)
    {
        // Each margin is multiplied by 12700 and rounded to an integer, so 0.5 becomes 6350; keys
        // 129 to 132 take left, top, right and bottom.
        shape.SetShapeAttr(129, MathUtil.RoundToInt(element.Margins().Left() * 12700));
        shape.SetShapeAttr(130, MathUtil.RoundToInt(element.Margins().Top() * 12700));
        shape.SetShapeAttr(131, MathUtil.RoundToInt(element.Margins().Right() * 12700));
        shape.SetShapeAttr(132, MathUtil.RoundToInt(element.Margins().Bottom() * 12700));
    }

    /// <summary>
    /// Stroke weight and color come from the left border only; element must not be null because
    /// Borders() is called on it unchecked.
    /// </summary>
    internal static void ApplyStrokeStyle(ShapeObject shape, FieldElement element)
    {
        if (null != element.Borders())
        {
            if (null != element.Borders().LeftBorder())
            {
                // Dividing by 2.54 and multiplying by 72 treats the width as centimetres and gives
                // points, so 2.54 becomes 72.
                shape.StrokeWeight = (element.Borders().LeftBorder().Width() / 2.54) * 72;
                shape.StrokeColor = element.Borders().LeftBorder().Color();
            }
        }
    }

    /// <summary>
    /// Finishes the shapes queued by ApplyShapeFormatting, repeating the lookup with the stored
    /// text value and a different key.
    /// </summary>
    internal static void ApplyDeferredShapeFormats(DocumentWriter writer)
    {
        Hashtable shapes = writer.OverrideTable;
        FieldElement bkms;
        ShapeObject shape;

        #region image process modify

        string bkmkKey = BookmarkStart.b("", 4);
        foreach (DictionaryEntry d in shapes)
        {
            // Entries whose key is not a ShapeObject are skipped.
            if (!(d.Key is ShapeObject)) continue;
            shape = (d.Key) as ShapeObject;
            bkms = (FieldElement)writer.Factory().FindElement(d.Value.ToString(), bkmkKey, writer.IsSkipping(), true);
            if (bkms != null && bkms.Format() != null)
            {
                bkms.Format().CopyAttrsTo(shape.ShapePr);
            }
            // Style is applied even when the lookup fails again; then an unstroked shape ends with
            // 508 false and its margins are left alone.
            ShapeConverter.ApplyShapeStyle(shape, bkms);
            if (bkms != null)
            {
                ShapeConverter.ApplyShapeMargins(shape, bkms);
            }
        }

        #endregion
    }
}
