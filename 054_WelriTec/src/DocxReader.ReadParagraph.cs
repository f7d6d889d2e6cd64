/*
 * Builds paragraph items (OLE objects, text boxes, pictures, plain shapes and header watermarks)
 * from buffered XML during document import, and looks up stored string values by property name.
 * ReadParagraph copies the current element into its own MemoryStream and parses it through
 * ParseShape. It then checks the shape kind and the owning header or footer to decide what to
 * return; when it stores a watermark on the header instead, it returns null. ReadShapeParagraph,
 * ApplyWatermark and CreatePictureWatermark each make several passes over one shared MemoryStream,
 * so they rewind it to position 0 before each new reader or parse. Shared state includes the
 * document, the entries table and namespaceUris.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using System.Text.RegularExpressions;
using System.Collections;

internal partial class DocxReader : IDisposable
{
    internal AltChunkPart ReadEntry(string propertyName)
    {
        // Every BookmarkStart.b call in this method receives this same index.
        const int index = 5;
        string value = null;
        bool isOwnPart = ValuePrefix.StartsWith(WelriTec.BookmarkStart.b("", index))
            || ValuePrefix.StartsWith(WelriTec.BookmarkStart.b("", index));
        // The table the value comes from depends on ValuePrefix: a matching prefix loads a table
        // through LoadEntries, and any other prefix falls back to the reader's own entries table.
        if (isOwnPart)
        {
            DictionaryEntry de = LoadEntries(ValuePrefix)[propertyName];
            value = (string)de.Value;
        }
        else if (ValuePrefix.StartsWith(WelriTec.BookmarkStart.b("", index)))
        {
            DictionaryEntry de = LoadEntries(WelriTec.BookmarkStart.b("", index))[propertyName];
            value = (string)de.Value;
        }
        else if (ValuePrefix.StartsWith(WelriTec.BookmarkStart.b("", index)))
        {
            DictionaryEntry de = LoadEntries(WelriTec.BookmarkStart.b("", index))[propertyName];
            value = (string)de.Value;
        }
        else if (ValuePrefix.StartsWith(WelriTec.BookmarkStart.b("", index)))
        {
            DictionaryEntry de = LoadEntries(WelriTec.BookmarkStart.b("", index))[propertyName];
            value = (string)de.Value;
        }
        else
        {
            DictionaryEntry de = this.entries[propertyName];
            value = de.Value.ToString();
        }

        if (value == null)
        {
            return null;
        }

        // Passing null as the replacement removes every occurrence of the substring before the
        // cleaned value is resolved through FindPart.
        value = value.Replace(WelriTec.BookmarkStart.b("", index), null);
        return FindPart(WelriTec.BookmarkStart.b("", index), value);
    }

    internal string ReadTextValue(string propertyName)
    {
        const int index = 17;
        string value = null;
        // Only the reader's own entries table is consulted here, whatever ValuePrefix holds.
        DictionaryEntry de = this.entries[propertyName];
        value = de.Value.ToString();

        Regex regex = new Regex(WelriTec.BookmarkStart.b("", index), RegexOptions.IgnoreCase);
        if (value == null)
        {
            return null;
        }

        // If the exact text is present, an ordinal replace strips it. Otherwise the
        // case-insensitive regex removes matches in any letter case, so the result has the pattern
        // stripped either way.
        if (value.Contains(WelriTec.BookmarkStart.b("", index)))
        {
            return value.Replace(WelriTec.BookmarkStart.b("", index), string.Empty);
        }
        else
        {
            return regex.Replace(value, string.Empty);
        }
    }

    internal bool IsEmbeddedOleType(OleObjectType type)
    {
        bool flag = false;
        // Exactly sixteen types count as embedded: five Excel, six PowerPoint, two Visio and three
        // Word variants. Every other value, including undefined enum values, falls to false.
        switch (type)
        {
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelChart:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPoint_97_2003_Slide:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.VisioDrawing:
            case OleObjectType.Word_97_2003_Document:
            case OleObjectType.WordDocument:
            case OleObjectType.WordMacroDocument:
            case OleObjectType.VisioDrawing_2013:
                flag = true;
                break;
            default:
                flag = false;
                break;
        }
        return flag;
    }

    private bool ContainsXmlElement(Stream oleObjectStream, string rootName)
    {
        XmlReader reader = null;
        // Scanning starts from the stream's beginning whatever its current position. Both exits
        // reset it to 0 so the caller can read the stream again.
        oleObjectStream.Position = 0;
        reader = XmlReaderFactory.CreateReader(oleObjectStream);
        while (reader.Read())
        {
            // Only the local name is compared, so an element with that name in any namespace
            // counts as a match.
            if (reader.LocalName == rootName)
            {
                oleObjectStream.Position = 0;
                return true;
            }
        }
        oleObjectStream.Position = 0;
        return false;
    }

    private ParagraphBase ReadParagraph(XmlReader reader, ParagraphItemCollection paragraphItems, MemoryStream stream, PictureParagraph shapeInfo)
    {
        // Passing a null character format means a returned picture keeps the formatting it was
        // parsed with.
        return this.ReadParagraph(reader, paragraphItems, stream, shapeInfo, null);
    }

    private ParagraphBase ReadParagraph(XmlReader reader, ParagraphItemCollection paragraphItems, MemoryStream stream, PictureParagraph shapeInfo, CharacterFormat charFormat)
    {
        const int index = 2;
        ShapeBase shape = null;
        ShapeObject shapeObject = null;
        DocOleObject oleObject = null;
        TextBox textBox = null;
        HeaderFooter headerfooter = null;
        DocPicture picture = null;

        // The reader must already sit on the expected element; anything else raises an
        // XmlException, not a null result.
        if (reader.LocalName != WelriTec.BookmarkStart.b("", index))
        {
            throw new XmlException(WelriTec.BookmarkStart.b("", index));
        }

        // Copying the element into its own stream lets ParseShape rewind and read it without
        // moving the caller's reader.
        MemoryStream shapeStream = CopyNodeToStream(reader);
        shapeStream.Position = 0;
        shape = ParseShape(shapeStream);
        if (shape == null)
        {
            return null;
        }

        // Attribute 189 is true unless shape info is supplied and marked hidden. With shapeInfo
        // null it is true, and with IsHidden set it is false.
        shape.SetShapeAttr(189, shapeInfo == null || !shapeInfo.IsHidden);

        // Fill, alternative text and description are copied from the paragraph's shape info. The
        // shape is treated as a ShapeObject here, and empty title or description strings leave the
        // parsed values unchanged.
        if (shapeInfo != null)
        {
            shapeObject = shape as ShapeObject;
            shapeObject.Fill.Stretch = shapeInfo.ShapeOptions;
            shapeObject.Fill.Tiled = shapeInfo.IsBehindText;
            shapeObject.Fill.Tile = shapeInfo.LayoutFormat;
            if (!string.IsNullOrEmpty(shapeInfo.Title))
            {
                shapeObject.AlternativeText = shapeInfo.Title;
            }
            if (!string.IsNullOrEmpty(shapeInfo.Description))
            {
                shapeObject.SetShapeAttr(4103, shapeInfo.Description);
            }
        }

        // OLE shapes return before the text box and picture checks, so their OLE format object is
        // the paragraph item.
        if (shape.ShapeType == ShapeType.OleObject)
        {
            oleObject = (shape as ShapeObject).OleFormat;
            return oleObject;
        }

        if (shape is ShapeObject
            && shape.ShapeType == ShapeType.TextBox
            && (shape as ShapeObject).HasInternalTextbox)
        {
            textBox = (shape as ShapeObject).InternerTextbox;
            // The separate stream carries the text box formatting and is read from its start.
            // Reassigning the local reader does not move the caller's reader.
            if (stream != null)
            {
                stream.Position = 0;
                reader = XmlReaderFactory.CreateReader(stream);
                ReadTextBoxFormat(reader, textBox);
            }
            return textBox;
        }

        headerfooter = paragraphItems.GetOwnerHeaderFooter();
        // A shape counts as a text watermark only in one of the three header types, with attribute
        // 192 set and the name prefix matching. It is then stored on the header, and null tells
        // the caller to add nothing to the paragraph.
        if (headerfooter != null
            && (headerfooter.Type == HeaderFooterType.HeaderOdd
                || headerfooter.Type == HeaderFooterType.HeaderFirstPage
                || headerfooter.Type == HeaderFooterType.HeaderEven)
            && shape.ShapePr.HasValue(192)
            && shape.Name.StartsWith(WelriTec.BookmarkStart.b("", index)))
        {
            // The write flag is raised only while the document itself still has no watermark.
            if (document.Watermark.Type == WatermarkType.NoWatermark)
            {
                headerfooter.WriteWatermark = true;
            }
            headerfooter.Watermark = (shape as ShapeObject).CreateTextWatermark();
            return null;
        }

        // Shapes other than images, non-primitives and custom shapes, and any shape without image
        // data, are returned as plain shapes.
        if (shape.ShapeType != ShapeType.Image
            && shape.ShapeType != ShapeType.NonPrimitive
            && shape.ShapeType != ShapeType.CustomShape)
        {
            return shape;
        }

        if (!(shape as ShapeObject).HasImage)
        {
            return shape;
        }

        // Unlike the text case, a picture watermark needs no attribute 192, only the name prefix
        // and a header type.
        if (headerfooter != null
            && shape.Name.StartsWith(WelriTec.BookmarkStart.b("", index))
            && (headerfooter.Type == HeaderFooterType.HeaderEven
                || headerfooter.Type == HeaderFooterType.HeaderOdd
                || headerfooter.Type == HeaderFooterType.HeaderFirstPage))
        {
            if (document.Watermark.Type == WatermarkType.NoWatermark)
            {
                headerfooter.WriteWatermark = true;
            }
            headerfooter.Watermark = (shape as ShapeObject).CreatePictureWatermark();
            return null;
        }

        // Remaining image shapes become their picture, flagged as shape-based, with any supplied
        // character format applied on top.
        picture = (shape as ShapeObject).ImageData;
        picture.IsShape = true;
        if (charFormat != null)
            picture.ApplyCharacterFormat(charFormat);
        return picture;
    }

    private ShapeBase ParseShape(MemoryStream stream)
    {
        // Rewinding here lets callers pass a stream that has already been read.
        stream.Position = 0;
        return ShapeImporter.ReadShapeReference(new DocumentPartImporter(stream, document, this));
    }

    private ParagraphBase ReadShapeParagraph(MemoryStream stream)
    {
        const int index = 4;
        XmlReader reader = null;
        stream.Position = 0;
        reader = XmlReaderFactory.CreateReader(stream);
        if (reader.LocalName != WelriTec.BookmarkStart.b("", index))
        {
            // When the stream does not start on the target element, FindElement moves forward to
            // it; reaching EOF means it was not found, and null is returned.
            FindElement(reader, WelriTec.BookmarkStart.b("", index), WelriTec.BookmarkStart.b("", index));
        }

        if (reader.EOF)
        {
            return null;
        }

        ShapeBase shape = ParseShape(stream);
        // ParseShape leaves the stream consumed, so it is rewound before ParseDocument reads the
        // same XML a second time for the paragraph data.
        stream.Position = 0;
        PictureParagraph item = ParseDocument(stream, true);
        item.Shape = shape;
        return item;
    }

    private void ApplyWatermark(MemoryStream stream, ParagraphItemCollection paragraphItems)
    {
        const int index = 11;
        HeaderFooter header = null;
        WatermarkBase watermark = null;
        string picId = FindAttributeValue(stream, WelriTec.BookmarkStart.b("", index), WelriTec.BookmarkStart.b("", index), null);
        // The attribute's prefix picks the watermark kind: one prefix gives a text watermark,
        // another a picture watermark, and anything else leaves watermark null, so the method
        // returns.
        if (picId.StartsWith(WelriTec.BookmarkStart.b("", index)))
        {
            watermark = this.ReadTextWatermark(stream);
        }
        else if (picId.StartsWith(WelriTec.BookmarkStart.b("", index)))
        {
            watermark = this.CreatePictureWatermark(stream);
        }

        if (watermark == null)
        {
            return;
        }

        header = paragraphItems.GetOwnerHeaderFooter();
        // An element with no owning header or footer, or a header that already has a watermark, is
        // left unchanged, so the first watermark found is kept.
        if (header == null || header.HasWatermark)
        {
            return;
        }

        if (document.Watermark.Type == WatermarkType.NoWatermark)
        {
            header.WriteWatermark = true;
        }

        // Only the three header types take the watermark.
        if (header.Type == HeaderFooterType.HeaderEven
            || header.Type == HeaderFooterType.HeaderOdd
            || header.Type == HeaderFooterType.HeaderFirstPage)
        {
            header.Watermark = watermark;
        }
    }

    private WatermarkBase CreatePictureWatermark(MemoryStream stream)
    {
        const int index = 12;
        string relationshipId = null;
        string pictureTitle = null;
        PictureWatermark watermark = null;
        DocPicture picture = null;

        watermark = new PictureWatermark(document);
        // The picture is loaded by an id attribute looked up in a namespace taken from
        // namespaceUris.
        string picId = FindAttributeValue(stream, WelriTec.BookmarkStart.b("", index), WelriTec.BookmarkStart.b("", index), namespaceUris[WelriTec.BookmarkStart.b("", index)]);
        picture = new DocPicture(document);
        LoadPicture(picture, picId, true, false);
        watermark.WordPicture = picture;

        relationshipId = FindAttributeValue(stream, WelriTec.BookmarkStart.b("", index), WelriTec.BookmarkStart.b("", index), null);
        pictureTitle = FindAttributeValue(stream, WelriTec.BookmarkStart.b("", index), WelriTec.BookmarkStart.b("", index), null);

        // Washout is switched off only when both attributes are absent; if either is present, the
        // watermark's own setting is kept.
        if (relationshipId == null && pictureTitle == null)
        {
            watermark.IsWashout = false;
        }

        // The earlier attribute lookups may have moved the stream, so it is rewound before
        // ReadPictureWatermark reads the whole element for the remaining settings.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.CreateReader(stream);
        ReadPictureWatermark(reader, watermark);
        return watermark;
    }
}
