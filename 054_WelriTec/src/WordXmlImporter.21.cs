internal partial class WordXmlImporter : System.IDisposable
{
    /// <summary>
    /// Looks up the key in attributeEntries and turns the entry's value into a string. It then
    /// strips text from that string in one of two ways. If the value contains the literal returned
    /// by b for index 0, every occurrence is removed with an ordinary string replace. Otherwise
    /// every match of a case-insensitive regex, built from the b lookup for index 0, is removed.
    /// The regex is compiled on each call, before any check.
    /// </summary>
    internal string GetTemplateValue(string key)
    {
        System.Collections.DictionaryEntry entry;
        string value;
        System.Text.RegularExpressions.Regex regex;
        entry = attributeEntries[key];
        value = entry.Value.ToString();
        regex = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("", 0), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (value == null)
        {
            return null;
        }

        if (value.Contains(WelriTec.BookmarkStart.b("", 0)))
        {
            return value.Replace(WelriTec.BookmarkStart.b("", 0), string.Empty);
        }

        return regex.Replace(value, string.Empty);
    }

    /// <summary>
    /// Acts as a whitelist of OLE object types. It returns true for exactly sixteen enum values:
    /// the Word, Excel, PowerPoint and Visio types, including the 97-2003, macro and binary
    /// variants. Every other value, including any added to the enum later, returns false.
    /// </summary>
    internal bool IsSupportedOleType(WelriTec.Documents.OleObjectType type)
    {
        if (type == WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet || type == WelriTec.Documents.OleObjectType.Word_97_2003_Document || type == WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation || type == WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide || type == WelriTec.Documents.OleObjectType.PowerPointPresentation || type == WelriTec.Documents.OleObjectType.ExcelWorksheet || type == WelriTec.Documents.OleObjectType.ExcelChart || type == WelriTec.Documents.OleObjectType.ExcelMacroWorksheet || type == WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet || type == WelriTec.Documents.OleObjectType.VisioDrawing || type == WelriTec.Documents.OleObjectType.VisioDrawing_2013 || type == WelriTec.Documents.OleObjectType.WordDocument || type == WelriTec.Documents.OleObjectType.WordMacroDocument || type == WelriTec.Documents.OleObjectType.PowerPointSlide || type == WelriTec.Documents.OleObjectType.PowerPointMacroPresentation || type == WelriTec.Documents.OleObjectType.PowerPointMacroSlide)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans the entire stream node by node and matches on local name only, so a namespace prefix
    /// plays no part. The position is reset to 0 before the scan and again on both exits, so the
    /// caller can read the stream again from the start.
    /// </summary>
    private bool HasElement(System.IO.Stream stream, string localName)
    {
        System.Xml.XmlReader reader;
        stream.Position = 0;
        reader = XmlReaderFactory.cmi(stream);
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
    /// Passes a null character format, so a picture built here gets no character formatting
    /// applied.
    /// </summary>
    private WelriTec.Fields.ParagraphBase CreateWatermarkParagraph(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items, System.IO.MemoryStream stream, ShapeContainer3 container)
    {
        return CreateParagraphFromXml(reader, items, stream, container, null);
    }

    /// <summary>
    /// The reader must be on the element named by b index 13, or an XmlException is thrown. That
    /// node is copied into its own stream and turned into a shape, and the shape's type decides the
    /// result. OLE shapes return their OleFormat. Text boxes return their inner text box. Named
    /// header shapes become the header's watermark and yield null. Non-image shapes, or shapes
    /// without an image, return the shape itself. Anything else returns the image as a DocPicture.
    /// </summary>
    private WelriTec.Fields.ParagraphBase CreateParagraphFromXml(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items, System.IO.MemoryStream stream, ShapeContainer3 container, WelriTec.Formatting.CharacterFormat format)
    {
        WelriTec.Fields.Shape.ShapeBase shape;
        WelriTec.Fields.ShapeObject shapeObj;
        WelriTec.Fields.TextBox inerTextbox;
        WelriTec.HeaderFooter hfInWorksheet;
        WelriTec.Fields.DocPicture docpicture;
        System.IO.MemoryStream ms;
        WelriTec.Fields.DocOleObject oleObj;
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 13))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 13));
        }

        ms = CopyNodeToStream(reader);
        ms.Position = 0;
        shape = LoadShape(ms);
        if (shape == null)
        {
            return null;
        }

        shapeObj = shape as WelriTec.Fields.ShapeObject;
        // Attribute 189 is set to true when there is no container, and otherwise to the negation
        // of container.yly().
        shape.SetShapeAttr(189, container == null || !container.yly());
        if (container != null)
        {
            // The container's fill settings are always copied. Alternative text and attribute 4103
            // are overwritten only when the container supplies a non-empty string.
            shapeObj.Fill.Stretch = container.ylw();
            shapeObj.Fill.Tiled = container.ylt();
            shapeObj.Fill.Tile = container.ylv();
            if (!string.IsNullOrEmpty(container.ylu()))
            {
                shapeObj.AlternativeText = container.ylu();
            }

            if (!string.IsNullOrEmpty(container.ylx()))
            {
                shapeObj.SetShapeAttr(4103, container.ylx());
            }
        }

        // The OLE check comes first, so an OLE shape never reaches the watermark or picture
        // branches.
        if (shape.ShapeType == WelriTec.Documents.ShapeType.OleObject)
        {
            oleObj = shapeObj.OleFormat;
            return oleObj;
        }

        if (shapeObj != null && shape.ShapeType == WelriTec.Documents.ShapeType.TextBox && shapeObj.HasInternalTextbox)
        {
            inerTextbox = shapeObj.InternerTextbox;
            // This reads the caller's stream from position 0, not the copied node. When that
            // stream is null, the text box is returned without these extra properties.
            if (stream != null)
            {
                stream.Position = 0;
                reader = XmlReaderFactory.cmi(stream);
                ReadTextBoxProperties(reader, inerTextbox);
            }

            return inerTextbox;
        }

        // The watermark branches below apply only when aol returns a header/footer of an odd, even
        // or first-page header type.
        hfInWorksheet = items.aol();
        if (hfInWorksheet != null
            && (hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderOdd || hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage || hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderEven)
            && shape.ShapePr.jci(192)
            && shape.Name.StartsWith(WelriTec.BookmarkStart.b("", 13)))
        {
            // WriteWatermark is raised only while the document itself has no watermark. The
            // header's Watermark is replaced in either case. Returning null keeps the shape out of
            // the paragraph items.
            if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
            {
                hfInWorksheet.WriteWatermark = true;
            }

            hfInWorksheet.Watermark = shapeObj.tt();
            return null;
        }

        // Only Image, NonPrimitive and CustomShape shapes go on to picture handling.
        if (shape.ShapeType != WelriTec.Documents.ShapeType.Image && shape.ShapeType != WelriTec.Documents.ShapeType.NonPrimitive && shape.ShapeType != WelriTec.Documents.ShapeType.CustomShape)
        {
            return shape;
        }

        if (!shapeObj.HasImage)
        {
            return shape;
        }

        // Unlike the earlier watermark check, this one does not test shape attribute 192, and it
        // builds the watermark with tu instead of tt.
        if (hfInWorksheet != null
            && shape.Name.StartsWith(WelriTec.BookmarkStart.b("", 13))
            && (hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderEven || hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderOdd || hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage))
        {
            if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
            {
                hfInWorksheet.WriteWatermark = true;
            }

            hfInWorksheet.Watermark = shapeObj.tu();
            return null;
        }

        // The picture is marked as a shape. A character format is applied only when the caller
        // passed one.
        docpicture = shapeObj.ImageData;
        docpicture.IsShape = true;
        if (format != null)
        {
            docpicture.ApplyCharacterFormat(format);
        }

        return docpicture;
    }

    /// <summary>
    /// Rewinds the stream and has ShapeAttributeMapper.abim build the shape through a
    /// DocumentImportHandler that wraps the stream, the document and this importer. Callers handle
    /// a null result.
    /// </summary>
    private WelriTec.Fields.Shape.ShapeBase LoadShape(System.IO.MemoryStream stream)
    {
        stream.Position = 0;
        WelriTec.Fields.Shape.ShapeBase shape = ShapeAttributeMapper.abim(new DocumentImportHandler(stream, document, this));
        return shape;
    }

    /// <summary>
    /// Rewinds the stream and, if the reader is not already on the element named by b index 5,
    /// calls IsMatchingElement to look for it. Reaching end of stream returns null without loading
    /// anything. Otherwise the stream is read twice: once for the shape, and once more, after a
    /// rewind, for the shape tree. The shape is then handed to the container, and the container is
    /// returned as the paragraph.
    /// </summary>
    private WelriTec.Fields.ParagraphBase ReadParagraphFromStream(System.IO.MemoryStream stream)
    {
        System.Xml.XmlReader reader;
        stream.Position = 0;
        reader = XmlReaderFactory.cmi(stream);
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 5))
        {
            IsMatchingElement(reader, WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
        }

        if (reader.EOF)
        {
            return null;
        }

        WelriTec.Fields.Shape.ShapeBase shape;
        ShapeContainer3 container;
        WelriTec.Fields.ParagraphBase paragraph;
        shape = LoadShape(stream);
        // LoadShape leaves the stream consumed, so this rewind is what lets ReadShapeTree start
        // from the beginning.
        stream.Position = 0;
        container = ReadShapeTree(stream, true);
        container.ylr(shape);
        paragraph = container;
        return paragraph;
    }

    /// <summary>
    /// Reads one attribute value and picks a text or picture watermark by its prefix; if the first
    /// prefix matches, the second is never tested. A watermark is attached only when aol returns a
    /// header/footer that has none yet, so the first watermark read wins. It is assigned only for
    /// the three header types, never for footers.
    /// </summary>
    private void ApplyWatermark(System.IO.MemoryStream stream, WelriTec.Collections.ParagraphItemCollection items)
    {
        WelriTec.HeaderFooter hfInWorksheet;
        WelriTec.WatermarkBase watermark = null;
        string str;
        str = ReadAttributeFromStream(stream, WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), null);
        if (str.StartsWith(WelriTec.BookmarkStart.b("", 2)))
        {
            watermark = CreateTextWatermark(stream);
        }
        else if (str.StartsWith(WelriTec.BookmarkStart.b("", 2)))
        {
            watermark = CreatePictureWatermark(stream);
        }

        if (watermark == null)
        {
            return;
        }

        hfInWorksheet = items.aol();
        if (hfInWorksheet == null || hfInWorksheet.HasWatermark)
        {
            return;
        }

        if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
        {
            hfInWorksheet.WriteWatermark = true;
        }

        if (hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderEven || hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderOdd || hfInWorksheet.Type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage)
        {
            hfInWorksheet.Watermark = watermark;
        }

        return;
    }

    /// <summary>
    /// The picture is loaded from a relationship id read through a name mapped in attributeNames.
    /// IsWashout is cleared only when both follow-up attributes are absent, and a single one
    /// present is enough to leave it untouched. The stream is rewound before scaling is read,
    /// because the attribute reads have moved its position.
    /// </summary>
    private WelriTec.WatermarkBase CreatePictureWatermark(System.IO.MemoryStream stream)
    {
        WelriTec.PictureWatermark wmp;
        string blipId;
        WelriTec.Fields.DocPicture picture;
        string shapeId, ignoreFlag;
        System.Xml.XmlReader xmlReader;
        wmp = new WelriTec.PictureWatermark(document);
        blipId = ReadAttributeFromStream(stream, WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), attributeNames[WelriTec.BookmarkStart.b("", 14)]);
        picture = new WelriTec.Fields.DocPicture(document);
        LoadPicture(picture, blipId, true, false);
        wmp.WordPicture = picture;
        shapeId = ReadAttributeFromStream(stream, WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), null);
        ignoreFlag = ReadAttributeFromStream(stream, WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14), null);
        if (shapeId == null && ignoreFlag == null)
        {
            wmp.IsWashout = false;
        }

        stream.Position = 0;
        xmlReader = XmlReaderFactory.cmi(stream);
        ReadPictureScaling(xmlReader, wmp);
        return wmp;
    }

    /// <summary>
    /// Walks child elements until the closing tag with the same local name, or end of stream. On
    /// the matching element, its attribute is split on ';'. Entries with the width or height prefix
    /// are parsed into sizes. Any other entry is split on ':', and its first two parts go to
    /// ApplyPictureOption, so a value containing ':' is cut at that point.
    /// </summary>
    private void ReadPictureScaling(System.Xml.XmlReader reader, WelriTec.PictureWatermark watermark)
    {
        string vmlAttrValue;
        float width, height;
        string[] attrs;
        string attr;
        string[] pair;
        int attrIdx, attrCount;
        string nodeName;
        // An empty element has no children to scan.
        if (reader.IsEmptyElement)
        {
            return;
        }

        nodeName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != nodeName && !reader.EOF)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            if (reader.LocalName == WelriTec.BookmarkStart.b("", 11))
            {
                vmlAttrValue = reader.GetAttribute(WelriTec.BookmarkStart.b("", 11));
                if (vmlAttrValue == null)
                {
                    // A missing attribute ends the whole scan, not just this element.
                    return;
                }

                // float.MaxValue marks a size as not found, so scaling is computed only when both
                // width and height were parsed.
                width = height = float.MaxValue;
                attrs = vmlAttrValue.Split(new char[] { ';' });
                attr = null;
                for (attrIdx = 0, attrCount = attrs.Length; attrIdx < attrCount; attrIdx++)
                {
                    attr = attrs[attrIdx];
                    if (attr.StartsWith(WelriTec.BookmarkStart.b("", 11)))
                    {
                        // Replace removes the prefix wherever it occurs in the entry, not only at
                        // its start.
                        attr = attr.Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
                        width = ParseDimension(attr);
                    }
                    else if (attr.StartsWith(WelriTec.BookmarkStart.b("", 11)))
                    {
                        attr = attr.Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
                        height = ParseDimension(attr);
                    }
                    else
                    {
                        pair = attr.Split(new char[] { ':' });
                        if (pair.Length > 1)
                        {
                            ApplyPictureOption(watermark.WordPicture, pair[0], pair[1]);
                        }
                    }
                }

                // Width is compared first. For example, a picture 200 wide with a parsed width of
                // 300 gives a scaling of 300 / 200 * 100 = 150. Height is used only when the
                // widths agree. When both match, automatic scaling is turned off.
                if (width != float.MaxValue && height != float.MaxValue)
                {
                    if (watermark.WordPicture.Width != width)
                    {
                        float scaling = width / watermark.WordPicture.Width * 100;
                        watermark.Scaling = scaling;
                    }
                    else if (watermark.WordPicture.Height != height)
                    {
                        float scaling = height / watermark.WordPicture.Height * 100;
                        watermark.Scaling = scaling;
                    }
                    else
                    {
                        watermark.ScalingAuto = false;
                    }
                }
            }

            reader.Read();
        }

        return;
    }

    /// <summary>
    /// The watermark is marked non-semitransparent only when the attribute is absent. ReadWatermark
    /// then reads the remaining settings through a reader opened on the stream at its current
    /// position.
    /// </summary>
    private WelriTec.WatermarkBase CreateTextWatermark(System.IO.Stream stream)
    {
        WelriTec.TextWatermark twm;
        string text;
        System.Xml.XmlReader xmlReader;
        twm = new WelriTec.TextWatermark(document);
        text = ReadAttributeFromStream(stream, WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6), null);
        if (text == null)
        {
            twm.Semitransparent = false;
        }

        xmlReader = XmlReaderFactory.cmi(stream);
        ReadWatermark(xmlReader, twm);
        return twm;
    }
}
