/*
 * Helpers of the XML reader that turn shape, paragraph and watermark markup into document objects
 * and look up stored values by name. Shape markup is copied into a memory stream and built into a
 * shape by ReadShape. The result is then sorted into an OLE object, a text box, a header
 * watermark, a picture or a plain shape. Watermarks found in headers are stored on the header or
 * handed to the document's ᜀ method. Most readers here rewind their stream to position zero, so
 * one stream can be scanned several times by later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Collections;

internal partial class WordXmlParser : IDisposable
{
    #region Methods
    /// <summary>
    /// Looks up the stored value for the given name and opens the matching package part.
    /// </summary>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    internal sprᩜ ResolveValue(string propertyName)
    {
        // The prefix held in MarkupPrefix decides where the value is looked up: the matching
        // branches read entries loaded by LoadPartEntries, and any other prefix falls back to the
        // shared entryCache.
        bool valueInParts = MarkupPrefix.StartsWith(ColumnCollection.b("", 7))
            || MarkupPrefix.StartsWith(ColumnCollection.b("", 7));
        string values = null;

        if (valueInParts)
        {
            Dictionary<string, DictionaryEntry> styles = LoadPartEntries(MarkupPrefix);
            // The dictionary indexer throws KeyNotFoundException when propertyName is absent, so
            // the name must already exist in the loaded entries.
            DictionaryEntry pairs = styles[propertyName];
            values = (string)pairs.Value;
        }
        else if (MarkupPrefix.StartsWith(ColumnCollection.b("", 7)))
        {
            Dictionary<string, DictionaryEntry> styles = LoadPartEntries(ColumnCollection.b("", 7));
            DictionaryEntry pairs = styles[propertyName];
            values = (string)pairs.Value;
        }
        else if (MarkupPrefix.StartsWith(ColumnCollection.b("", 7)))
        {
            Dictionary<string, DictionaryEntry> styles = LoadPartEntries(ColumnCollection.b("", 7));
            DictionaryEntry pairs = styles[propertyName];
            values = (string)pairs.Value;
        }
        else if (MarkupPrefix.StartsWith(ColumnCollection.b("", 7)))
        {
            Dictionary<string, DictionaryEntry> dic = LoadPartEntries(ColumnCollection.b("", 7));
            DictionaryEntry pairs = dic[propertyName];
            values = (string)pairs.Value;
        }
        else
        {
            DictionaryEntry pairs = entryCache[propertyName];
            values = pairs.Value.ToString();
        }

        // A null value names no part, so no stream is opened and null is returned.
        if (null == values)
        {
            return null;
        }
        // A fixed marker is stripped from the stored value before it is used as the part name
        // passed to GetPackageStream.
        values = values.Replace(ColumnCollection.b("", 7), string.Empty);
        return GetPackageStream(ColumnCollection.b("", 7), values);
    }

    /// <summary>
    /// Get Value according to property name
    /// </summary>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    internal string RemoveMarkup(string propertyName)
    {
        DictionaryEntry pairs = entryCache[propertyName];
        string values = pairs.Value.ToString();
        // The regex is built from the same call as the literal below and ignores case.
        Regex reg = new Regex(ColumnCollection.b("", 3), RegexOptions.IgnoreCase);

        if (null == values)
        {
            return null;
        }
        // An exact-case occurrence is removed with a plain string Replace; otherwise the
        // case-insensitive regex removes every match in any casing.
        if (values.Contains(ColumnCollection.b("", 3)))
        {
            return values.Replace(ColumnCollection.b("", 3), string.Empty);
        }
        else
        {
            return reg.Replace(values, string.Empty);
        }
    }

    /// <summary>
    /// Returns true only for the sixteen listed Office and Visio embedding types; every other
    /// OleObjectType value yields false.
    /// </summary>
    internal bool IsSupportedOleType(OleObjectType oleItem)
    {
        switch (oleItem)
        {
            case OleObjectType.PowerPoint_97_2003_Slide:       
            case OleObjectType.Word_97_2003_Document:
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelChart:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.WordDocument:
            case OleObjectType.WordMacroDocument:
            case OleObjectType.VisioDrawing:
            case OleObjectType.VisioDrawing_2013:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Scans every node, not only the root, for the first one whose local name matches; the stream
    /// is rewound to zero on both exits so the caller can read it again from the start.
    /// </summary>
    private bool HasRootElement(Stream stream, string localName)
    {
        //Parse the Xml to determine the element
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.ᜀ(stream);
        while (reader.Read())
        {
            if (reader.LocalName == localName)
            {
                stream.Position = 0;
                return true;
            }
        }
        stream.Position = 0;
        return false;
    }

    /// <summary>
    /// Same as the overload below, but no character format is applied to a resulting picture.
    /// </summary>
    private ParagraphBase ReadShapeParagraph(XmlReader reader, ParagraphItemCollection paraItems, MemoryStream textBox, sprᵯ shape)
    {
        return ReadShapeParagraphWithFormat(reader, paraItems, textBox, shape, null);
    }

    private ParagraphBase ReadShapeParagraphWithFormat(XmlReader reader, ParagraphItemCollection paraItems, MemoryStream textBox, sprᵯ shape, CharacterFormat charFormat)
    {
        // The reader must already sit on the expected element; any other position throws
        // XmlException.
        if (reader.LocalName != ColumnCollection.b("", 13))
        {
            throw new XmlException(ColumnCollection.b("", 13));
        }
        // The element is copied into its own stream so ReadShape can parse it apart from the outer
        // reader.
        MemoryStream ms = CopyNodeToStream(reader);
        ms.Position = 0;
        ShapeBase shapeBase = ReadShape(ms);
        // When a source shape is given, its three values are copied onto the fill's Stretch, Tiled
        // and Tile settings.
        if (shape != null)
        {
            ((ShapeObject)shapeBase).Fill.Stretch = shape.Layout();
            ((ShapeObject)shapeBase).Fill.Tiled = shape.IsFloating();
            ((ShapeObject)shapeBase).Fill.Tile = shape.Format();
        }

        //Parse Ole Object
        if (shapeBase.ShapeType == ShapeType.OleObject)
        {
            // OLE shapes return their OleFormat object as the result, and none of the later checks
            // run.
            DocOleObject ole = ((ShapeObject)shapeBase).OleFormat;
            return ole;
        }

        TextBox text = null;
        // Only a text box shape that owns an internal text box takes this path; the optional
        // textBox stream supplies wrap properties, and the text box replaces the shape as the
        // result.
        if ((shapeBase is ShapeObject)
            && (shapeBase.ShapeType == ShapeType.TextBox)
            && ((ShapeObject)shapeBase).HasInternalTextbox)
        {
            text = ((ShapeObject)shapeBase).InternerTextbox;
            if (textBox != null)
            {
                textBox.Position = 0;
                reader = XmlReaderFactory.ᜀ(textBox);
                ReadWrapProperties(reader, text);
            }
            return text;
        }

        // The enclosing header or footer decides whether a shape is a watermark; footers never
        // qualify because only the three header types are tested.
        HeaderFooter headerFooter = paraItems.bdu();
        bool inHeader = (headerFooter != null)
            && ((headerFooter.Type == HeaderFooterType.HeaderOdd)
            || (headerFooter.Type == HeaderFooterType.HeaderFirstPage)
            || (headerFooter.Type == HeaderFooterType.HeaderEven));

        // A header shape with property 192 set and a name starting with the marker becomes a
        // watermark and yields null, so nothing is added to the paragraph.
        if (inHeader && shapeBase.ShapePr.kjd(192) && shapeBase.Name.StartsWith(ColumnCollection.b("", 13)))
        {
            // WriteWatermark is set only while the document still has no watermark.
            if (document.Watermark.Type == WatermarkType.NoWatermark)
            {
                headerFooter.WriteWatermark = true;
            }
            // Even and first-page headers keep their own watermark; the odd header passes it to
            // the document's ᜀ method instead.
            if (headerFooter.Type != HeaderFooterType.HeaderOdd)
            {
                headerFooter.Watermark = ((ShapeObject)shapeBase).aue();
            }
            else
            {
                document.ᜀ(((ShapeObject)shapeBase).aue());
            }
            return null;
        }

        //Parse Image 
        if (shapeBase.ShapeType == ShapeType.Image || ((ShapeObject)shapeBase).HasImage)
        {
            // Image shapes in a header with the same name prefix follow the same watermark path,
            // built with auf instead of aue, and also yield null.
            if ((headerFooter != null)
                && shapeBase.Name.StartsWith(ColumnCollection.b("", 13))
                && ((headerFooter.Type == HeaderFooterType.HeaderEven)
                || (headerFooter.Type == HeaderFooterType.HeaderOdd)
                || (headerFooter.Type == HeaderFooterType.HeaderFirstPage)))
            {
                if (document.Watermark.Type == WatermarkType.NoWatermark)
                {
                    headerFooter.WriteWatermark = true;
                }
                if (headerFooter.Type != HeaderFooterType.HeaderOdd)
                {
                    headerFooter.Watermark = ((ShapeObject)shapeBase).auf();
                }
                else
                {
                    document.ᜀ(((ShapeObject)shapeBase).auf());
                }
                return null;
            }

            // Any other image is returned as a DocPicture flagged as a shape, with charFormat
            // applied when given.
            DocPicture image = ((ShapeObject)shapeBase).ImageData;
            image.IsShape = true;
            if (null != charFormat)
            {
                image.ApplyCharacterFormat(charFormat);
            }
            return image;
        }
        // Shapes matching none of the cases above are returned unchanged.
        return shapeBase;
    }

    private ShapeBase ReadShape(MemoryStream shapeStream)
    {
        // Rewound because callers may already have read the stream; ImageStreamLoader gives
        // ShapeFactory2 the stream together with the document and this parser.
        shapeStream.Position = 0;
        IShapeSource parser = new ImageStreamLoader(shapeStream, document, this);
        ShapeBase shape = ShapeFactory2.ᜁ(parser);
        return shape;
    }

    private ParagraphBase ReadParagraph(MemoryStream ms)
    {
        ms.Position = 0;
        XmlReader reader = XmlReaderFactory.ᜀ(ms);
        // ReadToElement runs only when the reader is not already on the element; reaching the end
        // means it was never found and null is returned.
        if (reader.LocalName != ColumnCollection.b("", 1))
        {
            ReadToElement(reader, ColumnCollection.b("", 1), ColumnCollection.b("", 1));
        }
        if (reader.EOF)
        {
            return null;
        }
        // The same stream is read twice: once for the shape, then after rewinding by
        // ParseDocument, and the shape is attached to the result through ᜀ.
        ShapeBase shape = ReadShape(ms);
        ms.Position = 0;
        sprᵯ parser = ParseDocument(ms, true);
        parser.ᜀ(shape);
        return parser;
    }

    /// <summary>
    /// Reads a watermark from the shape stream and applies it to the enclosing header.
    /// </summary>
    /// <param name="ms"></param>
    /// <param name="paraItems"></param>
    private void ApplyWatermark(MemoryStream ms, ParagraphItemCollection paraItems)
    {
        WatermarkBase watermark = null;
        // The prefix of this attribute value picks a text or picture watermark; any other value
        // leaves watermark null and nothing changes.
        string hfs = FindAttributeValue(ms, ColumnCollection.b("", 19), ColumnCollection.b("", 19), null);
        if (hfs.StartsWith(ColumnCollection.b("", 19)))
        {
            watermark = ReadTextWatermark(ms);
        }
        else if (hfs.StartsWith(ColumnCollection.b("", 19)))
        {
            watermark = ReadPictureWatermark(ms);
        }
        if (null == watermark)
        {
            return;
        }

        HeaderFooter headerFooter = paraItems.bdu();
        // A header that already has a watermark keeps it, and content outside headers and footers
        // is ignored.
        if (headerFooter == null || headerFooter.HasWatermark)
        {
            return;
        }
        if (document.Watermark.Type == WatermarkType.NoWatermark)
        {
            headerFooter.WriteWatermark = true;
        }
        if ((headerFooter.Type == HeaderFooterType.HeaderEven)
            || (headerFooter.Type == HeaderFooterType.HeaderOdd)
            || (headerFooter.Type == HeaderFooterType.HeaderFirstPage))
        {
            // For the odd header the document takes the watermark only if it has none yet;
            // otherwise, and for the even and first-page headers, the header holds it.
            if ((headerFooter.Type == HeaderFooterType.HeaderOdd)
                && (document.Watermark.Type == WatermarkType.NoWatermark))
            {
                document.ᜀ(watermark);
                return;
            }
            headerFooter.Watermark = watermark;
        }
    }

    private WatermarkBase ReadPictureWatermark(MemoryStream ms)
    {
        PictureWatermark wmb = new PictureWatermark(document);
        // The image reference comes from an attribute, falling back to the entry in
        // attributeDefaults, and is resolved into a new DocPicture.
        string blipstr = FindAttributeValue(ms, ColumnCollection.b("", 4), ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
        DocPicture image = new DocPicture(document);
        ResolveImage(image, blipstr, true, false);
        wmb.WordPicture = image;
        string x = FindAttributeValue(ms, ColumnCollection.b("", 4), ColumnCollection.b("", 4), null);
        string y = FindAttributeValue(ms, ColumnCollection.b("", 4), ColumnCollection.b("", 4), null);
        // IsWashout is cleared only when both attributes are missing; if either one exists, the
        // PictureWatermark default stays.
        if (null == x && null == y)
        {
            wmb.IsWashout = false;
        }
        // Rewinds so the reader overload can read the remaining watermark settings from the start
        // of the stream.
        ms.Position = 0;
        XmlReader rd = XmlReaderFactory.ᜀ(ms);
        ReadPictureWatermark(rd, wmb);
        return wmb;
    }
    #endregion
}
