/*
 * Turns captured WordprocessingML shape markup into document objects: OLE objects, text boxes,
 * pictures and header watermarks, plus helpers that resolve relationship ids to package parts. The
 * same MemoryStream is often parsed several times (attribute lookups, shape construction,
 * paragraph parsing), so each pass first rewinds it to position zero. ReadParagraphWithFormat is
 * the main path: it copies the current XML node into its own stream, builds a shape through
 * ReadShape and ShapeFactory, then picks what to return from the shape's type. Shapes found to be
 * watermarks are attached to the owning header instead, and null is returned so nothing is
 * inserted inline.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Chooses the relationship table that resolves the id by testing the ValuePrefix prefix, and
    /// falls back to the plain entries map otherwise. The resulting target has a fixed substring
    /// removed and is then resolved through FindPart. A null target yields null.
    /// </summary>
    internal PackagePart LookupEntry(string id)
    {
        bool usesOwnRelationships = ValuePrefix.StartsWith(BookmarkStart.b("", 4)) || ValuePrefix.StartsWith(BookmarkStart.b("", 4));
        string target = null;
        if (usesOwnRelationships)
        {
            // In this branch the relationships are loaded under ValuePrefix itself rather than
            // under a fixed name.
            target = (string)LoadRelationships(ValuePrefix)[id].Value;
        }
        else if (ValuePrefix.StartsWith(BookmarkStart.b("", 4)))
        {
            target = (string)LoadRelationships(BookmarkStart.b("", 4))[id].Value;
        }
        else if (ValuePrefix.StartsWith(BookmarkStart.b("", 4)))
        {
            target = (string)LoadRelationships(BookmarkStart.b("", 4))[id].Value;
        }
        else if (ValuePrefix.StartsWith(BookmarkStart.b("", 4)))
        {
            target = (string)LoadRelationships(BookmarkStart.b("", 4))[id].Value;
        }
        else
        {
            target = entries[id].Value.ToString();
        }
        if (target == null)
        {
            return null;
        }
        target = target.Replace(BookmarkStart.b("", 4), null);
        return FindPart(BookmarkStart.b("", 4), target);
    }

    /// <summary>
    /// Reads the entry as a string and strips a marker from it. A literal occurrence is removed by
    /// plain replacement; otherwise every case-insensitive regex match is removed.
    /// </summary>
    internal string LookupTrimmedValue(string key)
    {
        string value = entries[key].Value.ToString();
        Regex regex = new Regex(BookmarkStart.b("", 17), RegexOptions.IgnoreCase);
        if (value == null)
        {
            return null;
        }
        if (value.Contains(BookmarkStart.b("", 17)))
        {
            return value.Replace(BookmarkStart.b("", 17), string.Empty);
        }
        return regex.Replace(value, string.Empty);
    }

    /// <summary>
    /// Returns true for exactly the sixteen OLE types listed, covering the Excel, PowerPoint, Visio
    /// and Word kinds, and false for any other value.
    /// </summary>
    internal bool IsKnownOleType(OleObjectType type)
    {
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
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true at the first node anywhere in the stream whose local name matches, not only the
    /// root. The stream is rewound on both exits so callers can parse it again from the start.
    /// </summary>
    private bool HasRootElement(Stream stream, string localName)
    {
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(stream);
        while (reader.Read())
        {
            if (reader.LocalName == localName)
            {
                stream.Position = 0L;
                return true;
            }
        }
        stream.Position = 0L;
        return false;
    }

    /// <summary>
    /// Same as ReadParagraphWithFormat, with no character format to apply to a resulting picture.
    /// </summary>
    private ParagraphBase ReadParagraph(XmlReader reader, ParagraphItemCollection items, MemoryStream textBoxStream, PictureParagraph picture)
    {
        return ReadParagraphWithFormat(reader, items, textBoxStream, picture, null);
    }

    private ParagraphBase ReadParagraphWithFormat(XmlReader reader, ParagraphItemCollection items, MemoryStream textBoxStream, PictureParagraph picture, CharacterFormat format)
    {
        // The reader must already be positioned on the expected element; any other element throws
        // an XmlException.
        if (reader.LocalName != BookmarkStart.b("", 11))
        {
            throw new XmlException(BookmarkStart.b("", 11));
        }
        // Copying the node into a separate stream lets the shape factory parse it on its own
        // without moving the caller's reader.
        MemoryStream shapeStream = CaptureNode(reader);
        shapeStream.Position = 0L;
        ShapeBase shape = ReadShape(shapeStream);
        if (shape == null)
        {
            return null;
        }
        // The shape is visible unless a picture paragraph is supplied and reports itself hidden.
        // Without a picture it is always visible.
        bool isVisible = picture == null || !picture.IsHidden();
        shape.SetShapeAttr(189, (object)isVisible);
        if (picture != null)
        {
            // This branch assumes the shape is a ShapeObject. The picture's options, title and
            // description are copied onto the fill and the alternative-text attributes.
            ShapeObject shapeObject = shape as ShapeObject;
            shapeObject.Fill.Stretch = picture.ShapeOptions();
            shapeObject.Fill.Tiled = picture.IsBehindText();
            shapeObject.Fill.Tile = picture.LayoutFormat();
            if (!string.IsNullOrEmpty(picture.Title()))
            {
                shapeObject.AlternativeText = picture.Title();
            }
            if (!string.IsNullOrEmpty(picture.Description()))
            {
                shapeObject.SetShapeAttr(4103, picture.Description());
            }
        }
        if (shape.ShapeType == ShapeType.OleObject)
        {
            // OLE shapes are returned as their OleFormat object, not as the shape.
            DocOleObject oleObject = (shape as ShapeObject).OleFormat;
            return oleObject;
        }
        if (shape is ShapeObject && shape.ShapeType == ShapeType.TextBox && (shape as ShapeObject).HasInternalTextbox)
        {
            TextBox textBox = (shape as ShapeObject).InternerTextbox;
            // The text box content lives in a separate optional stream. Without it the text box is
            // returned unfilled.
            if (textBoxStream != null)
            {
                textBoxStream.Position = 0L;
                reader = XmlReaderFactory.Create(textBoxStream);
                ParseTextBoxElement(reader, textBox);
            }
            return textBox;
        }
        HeaderFooter headerFooter = items.GetOwnerHeaderFooter();
        // Only the odd, first-page and even headers count here, so footers never receive
        // watermarks on this path.
        bool isHeader = headerFooter != null
            && (headerFooter.Type == HeaderFooterType.HeaderOdd
                || headerFooter.Type == HeaderFooterType.HeaderFirstPage
                || headerFooter.Type == HeaderFooterType.HeaderEven);
        // A header shape that has attribute 192 and a matching name prefix becomes a text
        // watermark. Returning null keeps it out of the paragraph.
        if (isHeader && shape.ShapePr.HasKey(192) && shape.Name.StartsWith(BookmarkStart.b("", 11)))
        {
            // WriteWatermark is turned on only while the document itself has no watermark.
            if (document.Watermark.Type == WatermarkType.NoWatermark)
            {
                headerFooter.WriteWatermark = true;
            }
            headerFooter.Watermark = (shape as ShapeObject).CreateTextWatermark();
            return null;
        }
        // Shapes other than images, non-primitives and custom shapes are returned unchanged, as
        // are those below without image data.
        if (shape.ShapeType != ShapeType.Image && shape.ShapeType != ShapeType.NonPrimitive && shape.ShapeType != ShapeType.CustomShape)
        {
            return shape;
        }
        if (!(shape as ShapeObject).HasImage)
        {
            return shape;
        }
        // An image shape in a header with the matching name prefix becomes a picture watermark
        // instead of an inline picture.
        if (isHeader && shape.Name.StartsWith(BookmarkStart.b("", 11)))
        {
            if (document.Watermark.Type == WatermarkType.NoWatermark)
            {
                headerFooter.WriteWatermark = true;
            }
            headerFooter.Watermark = (shape as ShapeObject).CreatePictureWatermark();
            return null;
        }
        // The remaining image shapes come back as their DocPicture, flagged IsShape and given the
        // optional character format.
        DocPicture docPicture = (shape as ShapeObject).ImageData;
        docPicture.IsShape = true;
        if (format != null)
        {
            docPicture.ApplyCharacterFormat(format);
        }
        return docPicture;
    }

    /// <summary>
    /// Rewinds the stream and passes it, with the document and this reader, to ShapeFactory.
    /// </summary>
    private ShapeBase ReadShape(MemoryStream stream)
    {
        stream.Position = 0L;
        ShapeBase shape = ShapeFactory.Create(new ShapeContext(stream, document, this));
        return shape;
    }

    /// <summary>
    /// Returns null when the expected element is never reached. Otherwise the same stream is read
    /// twice, once to build the shape and once as a picture paragraph, and the shape is attached to
    /// that paragraph.
    /// </summary>
    private ParagraphBase ReadParagraphFromStream(MemoryStream stream)
    {
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader.LocalName != BookmarkStart.b("", 2))
        {
            SeekElement(reader, BookmarkStart.b("", 2), BookmarkStart.b("", 2));
        }
        if (reader.EOF)
        {
            return null;
        }
        ShapeBase shape = ReadShape(stream);
        stream.Position = 0L;
        PictureParagraph paragraph = ParseDocument(stream, true);
        paragraph.Shape(shape);
        return paragraph;
    }

    /// <summary>
    /// Reads a type attribute to choose between a text and a picture watermark. A watermark is
    /// attached only when the owning header or footer exists, has none yet and is a header type.
    /// </summary>
    private void ApplyWatermark(MemoryStream stream, ParagraphItemCollection items)
    {
        WatermarkBase watermark = null;
        string watermarkType = FindAttributeValue(stream, BookmarkStart.b("", 0), BookmarkStart.b("", 0), null);
        if (watermarkType.StartsWith(BookmarkStart.b("", 0)))
        {
            watermark = ReadWatermark(stream);
        }
        else if (watermarkType.StartsWith(BookmarkStart.b("", 0)))
        {
            watermark = ReadPictureWatermark(stream);
        }
        if (watermark == null)
        {
            return;
        }
        HeaderFooter headerFooter = items.GetOwnerHeaderFooter();
        if (headerFooter == null || headerFooter.HasWatermark)
        {
            return;
        }
        if (document.Watermark.Type == WatermarkType.NoWatermark)
        {
            headerFooter.WriteWatermark = true;
        }
        if (headerFooter.Type == HeaderFooterType.HeaderEven
            || headerFooter.Type == HeaderFooterType.HeaderOdd
            || headerFooter.Type == HeaderFooterType.HeaderFirstPage)
        {
            headerFooter.Watermark = watermark;
        }
    }

    /// <summary>
    /// Resolves the image id through the attributeNames mapping and loads that picture into a new
    /// DocPicture. IsWashout is cleared only when both looked-up attributes are absent; one present
    /// value leaves it as constructed.
    /// </summary>
    private WatermarkBase ReadPictureWatermark(MemoryStream stream)
    {
        PictureWatermark pictureWatermark = new PictureWatermark(document);
        string imageId = FindAttributeValue(stream, BookmarkStart.b("", 19), BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]);
        DocPicture docPicture = new DocPicture(document);
        LoadPicture(docPicture, imageId, true, false);
        pictureWatermark.WordPicture = docPicture;
        string gain = FindAttributeValue(stream, BookmarkStart.b("", 19), BookmarkStart.b("", 19), null);
        string blackLevel = FindAttributeValue(stream, BookmarkStart.b("", 19), BookmarkStart.b("", 19), null);
        if (gain == null && blackLevel == null)
        {
            pictureWatermark.IsWashout = false;
        }
        // The attribute lookups have moved the stream, so it is rewound before the overload reads
        // the remaining watermark properties.
        stream.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(stream);
        ReadPictureWatermark(reader, pictureWatermark);
        return pictureWatermark;
    }
}
