/*
 * Finds the container (a header/footer or a body's owner) that holds a picture or OLE object, and
 * writes picture, shape and stroke properties through the class's shared writer.
 * GetPictureContainer and ExportPicture walk owner links up from a paragraph, step over a table to
 * the text body that holds it, and return an enclosing HeaderFooter ahead of anything else.
 * ExportPictureProperties makes nested writer calls, hands bordered non-inline pictures to
 * ExportShapeProperties, and ends with any embedded OLE object under an id taken from
 * NextSectionId. ExportShape runs a separate WordMlWriter over one object and carries _maxObjectId
 * through PropertyFormatter around that visit.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Maps the picture to a paragraph, then climbs that paragraph's owner chain. If any ancestor
    /// is a HeaderFooter, that ancestor is returned. Otherwise the result is the owner of the text
    /// body holding the paragraph. For example, a picture in a paragraph inside a table cell of the
    /// main body gives cell.OwnerRow.OwnerTable.OwnerTextBody.Owner.
    /// </summary>
    private IDocumentObject GetPictureContainer(DocPicture picture)
    {
        DocumentObject owner = picture.Owner;
        // DetachedOwner is used only when Owner is null, so an attached picture never looks at it.
        if (owner == null && picture.DetachedOwner != null)
            owner = picture.DetachedOwner;

        Paragraph paragraph = null;
        // This test reads picture.Owner, not the fallback owner chosen above, so a DetachedOwner
        // that is an OLE object is not redirected to its paragraph.
        if (picture.Owner is DocOleObject)
            owner = ((DocOleObject)picture.Owner).OwnerParagraph;

        // The owner must resolve to one of these three kinds; otherwise paragraph stays null when
        // its Owner is read below.
        if (owner is SDTInlineContent)
        {
            // The paragraph comes from the content's own owner, which may be nested content or an
            // inline tag; if both tests fail, paragraph stays null.
            if (owner.Owner is SDTInlineContent)
                paragraph = ((SDTInlineContent)owner.Owner).OwnerParagraph;
            if (owner.Owner is StructureDocumentTagInline)
                paragraph = ((StructureDocumentTagInline)owner.Owner).OwnerParagraph;
        }
        else if (owner is Paragraph)
            paragraph = (Paragraph)owner;
        else if (owner is ShapeGroup)
            paragraph = ((ParagraphBase)owner).OwnerParagraph;

        DocumentObject container = paragraph.Owner;
        // Stops at the first HeaderFooter or at the top of the chain, so the header/footer test
        // below covers every nesting depth, tables and text boxes included.
        while (container != null && !(container is HeaderFooter))
            container = container.Owner;

        if (container is HeaderFooter)
            return container;

        // Only the paragraph's direct owner is checked for a cell. A paragraph that sits directly
        // in a cell is lifted to the text body holding the table, so the cell itself is never
        // returned.
        TableCell cell = paragraph.Owner as TableCell;
        IDocumentObject body;
        if (cell != null)
            body = cell.OwnerRow.OwnerTable.OwnerTextBody;
        else
            body = paragraph.Owner;
        return body.Owner;
    }

    /// <summary>
    /// Works like GetPictureContainer for an OLE object's paragraph, but finds a header/footer in
    /// only two ways: the text body itself is one, or the body's owner is a TextBox whose anchor
    /// paragraph sits directly in one. In all other cases the body's owner is returned.
    /// </summary>
    private IDocumentObject ExportPicture(DocOleObject obj)
    {
        Paragraph par = obj.OwnerParagraph;
        TableCell cell = par.Owner as TableCell;
        IDocumentObject body;

        if (cell != null)
            body = cell.OwnerRow.OwnerTable.OwnerTextBody;
        else
            body = obj.OwnerParagraph.Owner;

        DocumentObject doc = body.Owner;
        HeaderFooter headerFooter;
        // The TextBox's OwnerParagraph must not be null before its text body is read; a text box
        // with no anchor paragraph falls back to testing the body itself.
        if (doc is TextBox && ((TextBox)doc).OwnerParagraph != null)
            headerFooter = ((TextBox)doc).OwnerParagraph.OwnerTextBody as HeaderFooter;
        else
            headerFooter = body as HeaderFooter;

        // A header/footer found by either route is returned before the body's owner, so for a body
        // that is a header, the header is returned rather than its owner.
        if (headerFooter != null)
            return headerFooter;
        return doc;
    }

    /// <summary>
    /// Writes the object's character formatting, then visits the object with a second WordMlWriter.
    /// The aexu call at the top pairs with the aexs call at the end.
    /// </summary>
    private void ExportShape(ParagraphBase obj)
    {
        const int stringKey = 5;
        writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
        WriteCharacterProperties(obj.CharacterFormat);

        Stream ms = new MemoryStream();
        // The writer gets its own MemoryStream, and its inner writer is then pointed at this
        // class's writer before the visit.
        WordMlWriter shapeWriter = new WordMlWriter(document, ms, this);
        ((IWriterContext)shapeWriter).ᜀ(true);

        shapeWriter.GetWriter().SetWriter(writer);

        // _maxObjectId is handed to PropertyFormatter before Accept and read back after it.
        // Whatever value the visit leaves there is where the next exported shape starts, so this
        // order must stay around the Accept call.
        PropertyFormatter.WriteShapeCounter(_maxObjectId);

        obj.Accept(shapeWriter);

        _maxObjectId = PropertyFormatter.ReadShapeCounter();

        // Called on the nested writer after the visit and before the closing aexs on this class's
        // writer.
        shapeWriter.GetWriter().Writer.aexw();

        writer.aexs();
    }

    /// <summary>
    /// Recurses only through groups: a non-group returns at once. After each child's subtree,
    /// contentWriter.Writer receives one aexs and then one aexw. For example, a group of two leaf
    /// shapes produces two such pairs, and a group holding one sub-group of three leaves produces
    /// three pairs and then one more.
    /// </summary>
    private void ExportGroupChildren(ShapeObject obj, ContentWriter contentWriter, EmbeddedObjectExporter visitor)
    {
        new EmbeddedObjectExporter(null, document, writer, this);
        if (!obj.IsGroup)
            return;

        foreach (DocumentObject child in obj.ChildObjects)
        {
            ExportGroupChildren(child as ShapeObject, contentWriter, visitor);
            contentWriter.Writer.aexs();
            contentWriter.Writer.aexw();
        }
    }

    /// <summary>
    /// Opens several levels of writer calls. Each parameterless aexs pairs with the latest open
    /// aexu, so the nesting is: the outer aexu, an optional two-level block, the aexu at the oleId
    /// step, and the aexu before the image source. The last three are closed in reverse order at
    /// the end.
    /// </summary>
    private void ExportPictureProperties(DocPicture picture)
    {
        const int stringKey = 14;
        // The source is resolved before any output, so a null result only skips its attribute
        // further down.
        string imageSource = ResolveImageSource(picture, false, null);
        writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);

        // When the aspect ratio is not locked, a self-contained two-level block is written. Its
        // two aexs calls close both levels before the next aexu.
        if (!picture.LockAspectRatio)
        {
            writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
            writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
            writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
            writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
            writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
            writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
            writer.aexs();
            writer.aexs();
        }

        writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);
        // NextSectionId runs even when there is no OLE object, so every exported picture uses up
        // one id. The same oleId is written here and passed to WriteOleObject at the end, which
        // keeps the two references matched.
        string oleId = BookmarkStart.b("", stringKey) + NextSectionId().ToString();

        if (picture.EmbedOleObject != null)
            writer.aext(BookmarkStart.b("", stringKey), oleId);

        writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        string layout = GetPictureLayout(picture);
        writer.aext(BookmarkStart.b("", stringKey), layout);

        // The wrap polygon is written only when it has points; JoinPairs turns the array into one
        // attribute value.
        if (picture.WrapPolygon != null && picture.WrapPolygon.Length > 0)
        {
            string data = JoinPairs(picture.WrapPolygon);
            writer.aext(BookmarkStart.b("", stringKey), data);
        }

        if (!picture.LayoutInCell)
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));

        if (!picture.AllowOverlap)
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));

        writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);

        if (imageSource != null)
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], imageSource);

        if (picture.Title != null)
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], picture.Title);

        // The raw stored attribute is written, but the test compares the Contrast property with
        // fixed-point 1.0, so a default contrast writes nothing.
        int contrast = (int)picture.ShapePr.GetAttr(264);
        if (picture.Contrast != UnitConverter.DoubleToFixed(1d))
            writer.aext(BookmarkStart.b("", stringKey), contrast.ToString() + BookmarkStart.b("", stringKey));

        // Brightness is handled the same way as contrast: it is written only when the Brightness
        // property is non-zero.
        int brightness = (int)picture.ShapePr.GetAttr(265);
        if (picture.Brightness != 0f)
            writer.aext(BookmarkStart.b("", stringKey), brightness.ToString() + BookmarkStart.b("", stringKey));

        if (picture.Color != PictureColor.Automatic || picture.GrayScale)
            writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));

        // A BlackAndWhite picture meets both this test and the one above, so it gets both
        // attributes.
        if (picture.Color == PictureColor.BlackAndWhite || picture.BiLevel)
            writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));

        if (picture.CropFromBottom != 0f)
        {
            // Crop fractions are scaled by 65536 before writing; for example, 0.25 becomes 16384
            // and 0.5 becomes 32768. A zero crop is skipped.
            float cropBottom = picture.CropFromBottom * 65536f;
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], cropBottom.ToString() + BookmarkStart.b("", stringKey));
        }

        if (picture.CropFromTop != 0f)
        {
            float cropTop = picture.CropFromTop * 65536f;
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], cropTop.ToString() + BookmarkStart.b("", stringKey));
        }

        if (picture.CropFromLeft != 0f)
        {
            float cropLeft = picture.CropFromLeft * 65536f;
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], cropLeft.ToString() + BookmarkStart.b("", stringKey));
        }

        if (picture.CropFromRight != 0f)
        {
            float cropRight = picture.CropFromRight * 65536f;
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)], cropRight.ToString() + BookmarkStart.b("", stringKey));
        }

        Color chromaKey = picture.ChromaKey;
        // Color.IsEmpty is true for an unset default Color, so a chroma key is written only when
        // one has been assigned.
        if (!chromaKey.IsEmpty)
        {
            writer.aexr(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)],
                BookmarkStart.b("", stringKey) + ColorToHex(picture.ChromaKey));
        }

        writer.aexs();

        // Borders are written only when HasBorder is set. Inline pictures use WriteBorders; every
        // other wrapping style goes through ExportShapeProperties.
        if (picture.HasBorder)
        {
            if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
                WriteBorders(picture.Borders);
            else
                ExportShapeProperties(picture);
        }

        WriteTextWrapping(picture.TextWrappingStyle, picture.TextWrappingType);
        writer.aexs();

        // The OLE object is written last, after the levels above are closed, and it raises
        // hasCustomParts for later package writing.
        if (picture.EmbedOleObject != null)
        {
            hasCustomParts = true;
            WriteOleObject(picture.EmbedOleObject, oleId);
        }

        writer.aexs();
    }

    /// <summary>
    /// Writes one attribute for each line property present in ShapePr. A key that is missing writes
    /// nothing, so a shape with no such keys gets only the aexu/aexs pair. Each stored value is
    /// unboxed to the enum its key is read as, so the stored type must match that cast.
    /// </summary>
    private void ExportShapeProperties(DocPicture shape)
    {
        const int stringKey = 12;
        object value;
        writer.aexu(BookmarkStart.b("", stringKey), namespaceMap[BookmarkStart.b("", stringKey)]);

        if (shape.ShapePr.HasKey(470))
        {
            value = shape.__nd4735e3a265e16eee03f5971(470);
            writer.aext(BookmarkStart.b("", stringKey), ToAttributeValue((StrokeJoinStyle)value));
        }

        if (shape.ShapePr.HasKey(462))
        {
            value = shape.__nd4735e3a265e16eee03f5971(462);
            writer.aext(BookmarkStart.b("", stringKey), FormatLineDashing((LineDashing)value));
        }

        if (shape.ShapePr.HasKey(461))
        {
            value = shape.__nd4735e3a265e16eee03f5971(461);
            writer.aext(BookmarkStart.b("", stringKey), FormatShapeLineStyle((ShapeLineStyle)value));
        }

        if (shape.ShapePr.HasKey(471))
        {
            value = shape.__nd4735e3a265e16eee03f5971(471);
            writer.aext(BookmarkStart.b("", stringKey), FormatStrokeEndCap((StrokeEndCap)value));
        }

        if (shape.ShapePr.HasKey(464))
        {
            value = shape.__nd4735e3a265e16eee03f5971(464);
            // The keys 464/466/467 and 465/468/469 are passed through the same three converters,
            // in the same order.
            writer.aext(BookmarkStart.b("", stringKey), ToAttributeValue((WelriTec.Fields.Shape.ArrowType)value));
        }

        if (shape.ShapePr.HasKey(466))
        {
            value = shape.__nd4735e3a265e16eee03f5971(466);
            writer.aext(BookmarkStart.b("", stringKey), ToAttributeValue((StrokeArrowWidth)value));
        }

        if (shape.ShapePr.HasKey(467))
        {
            value = shape.__nd4735e3a265e16eee03f5971(467);
            writer.aext(BookmarkStart.b("", stringKey), ToAttributeValue((StrokeArrowLength)value));
        }

        if (shape.ShapePr.HasKey(465))
        {
            value = shape.__nd4735e3a265e16eee03f5971(465);
            writer.aext(BookmarkStart.b("", stringKey), ToAttributeValue((WelriTec.Fields.Shape.ArrowType)value));
        }

        if (shape.ShapePr.HasKey(468))
        {
            value = shape.__nd4735e3a265e16eee03f5971(468);
            writer.aext(BookmarkStart.b("", stringKey), ToAttributeValue((StrokeArrowWidth)value));
        }

        if (shape.ShapePr.HasKey(469))
        {
            value = shape.__nd4735e3a265e16eee03f5971(469);
            writer.aext(BookmarkStart.b("", stringKey), ToAttributeValue((StrokeArrowLength)value));
        }

        if (shape.ShapePr.HasKey(449))
        {
            value = shape.__nd4735e3a265e16eee03f5971(449);
            // This value uses plain ToString with a suffix, while the color below gets a prefix on
            // its hex form.
            writer.aext(BookmarkStart.b("", stringKey), value.ToString() + BookmarkStart.b("", stringKey));
        }

        if (shape.ShapePr.HasKey(450))
        {
            value = shape.__nd4735e3a265e16eee03f5971(450);
            writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey) + ColorToHex((Color)value));
        }

        if (shape.ShapePr.HasKey(452))
        {
            value = shape.__nd4735e3a265e16eee03f5971(452);
            writer.aext(BookmarkStart.b("", stringKey), ToAttributeValue((WelriTec.Fields.Shape.LineFillType)value));
        }

        writer.aexs();
    }
}
