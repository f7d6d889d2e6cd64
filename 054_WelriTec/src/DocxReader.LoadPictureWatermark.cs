internal partial class DocxReader : System.IDisposable {
    /// <summary>
    /// Owning document, passed to the constructors of every TextWatermark and DocPicture created
    /// here.
    /// </summary>
    private WelriTec.Document document;
    /// <summary>
    /// Pending character formatting that only the next ReadPicture call uses, after which it is
    /// cleared.
    /// </summary>
    private WelriTec.Formatting.CharacterFormat characterFormat;

    /// <summary>
    /// Walks the children of the current element until it reaches a node with the same local name
    /// or EOF. For the matching child it splits a semicolon-separated style attribute, reads width
    /// and height through ParseLength, hands every other key:value pair to ApplyPictureProperty,
    /// and then derives the watermark scaling.
    /// </summary>
    private void LoadPictureWatermark(System.Xml.XmlReader reader, WelriTec.PictureWatermark watermark) {
        int key = 6;
        // A self-closing element has no children, so the reader is left where it is.
        if (reader.IsEmptyElement) {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != localName && !reader.EOF) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", key)) {
                string style = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
                if (style == null) {
                    // A missing style attribute ends the whole method, not only this child, so any
                    // later siblings are never visited.
                    return;
                }
                // float.MaxValue means "not found"; scaling is derived only when both the width
                // and the height entries were present.
                float width = float.MaxValue;
                float height = float.MaxValue;
                string[] entries = style.Split(new char[] { ';' });
                for (int i = 0; i < entries.Length; i++) {
                    string entry = entries[i];
                    if (entry.StartsWith(WelriTec.BookmarkStart.b("", key))) {
                        entry = entry.Replace(WelriTec.BookmarkStart.b("", key), string.Empty);
                        width = ParseLength(entry);
                    } else if (entry.StartsWith(WelriTec.BookmarkStart.b("", key))) {
                        entry = entry.Replace(WelriTec.BookmarkStart.b("", key), string.Empty);
                        height = ParseLength(entry);
                    } else {
                        // Entries without a colon are ignored, and for "a:b:c" only "a" and "b"
                        // are passed on.
                        string[] pair = entry.Split(new char[] { ':' });
                        if (pair.Length > 1) {
                            ApplyPictureProperty(watermark.WordPicture, pair[0], pair[1]);
                        }
                    }
                }
                // Width is checked first: a picture width of 200 and a style width of 100 give
                // Scaling = 100 / 200 * 100 = 50. Height is used only when the widths match, and
                // when both match ScalingAuto is turned off instead.
                if (width != float.MaxValue && height != float.MaxValue) {
                    if (watermark.WordPicture.Width != width) {
                        watermark.Scaling = width / watermark.WordPicture.Width * 100f;
                    } else if (watermark.WordPicture.Height != height) {
                        watermark.Scaling = height / watermark.WordPicture.Height * 100f;
                    } else {
                        watermark.ScalingAuto = false;
                    }
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Scans the whole stream once for a single attribute and turns Semitransparent off when it is
    /// absent, then parses the properties with a second reader.
    /// </summary>
    private WelriTec.WatermarkBase ReadTextWatermark(System.IO.Stream stream) {
        int key = 3;
        WelriTec.TextWatermark watermark = new WelriTec.TextWatermark(document);
        string value = FindAttributeValue(stream, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), null);
        if (value == null) {
            watermark.Semitransparent = false;
        }
        // This works from the start of the stream because FindAttributeValue always leaves
        // Position at 0.
        System.Xml.XmlReader reader = XmlReaderFactory.Create(stream);
        ParseTextWatermarkProperties(reader, watermark);
        return watermark;
    }

    /// <summary>
    /// Uses the same child walk as LoadPictureWatermark but without an EOF check. One child element
    /// supplies the text and font, and another supplies the colour and then the shape geometry.
    /// </summary>
    private void ParseTextWatermarkProperties(System.Xml.XmlReader reader, WelriTec.TextWatermark watermark) {
        int key = 13;
        if (reader.IsEmptyElement) {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != localName) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", key)) {
                if (reader.GetAttribute(WelriTec.BookmarkStart.b("", key)) != null) {
                    watermark.Text = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
                }
                if (reader.GetAttribute(WelriTec.BookmarkStart.b("", key)) != null) {
                    // The current shape size is captured so that ParseWatermarkFont can write it
                    // back after setting FontSize, keeping the size the shape had before font
                    // parsing.
                    int height = watermark.ShapeHeightInPixels;
                    int width = watermark.ShapeWidthInPixels;
                    ParseWatermarkFont(reader, watermark, height, width);
                }
            } else if (name == WelriTec.BookmarkStart.b("", key)) {
                string color = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
                if (color == null) {
                    // A missing colour attribute stops parsing of all remaining children.
                    return;
                }
                // One specific attribute value maps to Color.Empty; any other value goes through
                // ParseColor.
                if (color == WelriTec.BookmarkStart.b("", key)) {
                    watermark.Color = System.Drawing.Color.Empty;
                } else {
                    watermark.Color = ParseColor(color);
                }
                ParseWatermarkShape(reader, watermark);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Width and height entries become ParseLength(entry) * 20, truncated to int, so 36.5 becomes
    /// 730. Layout is set to Horizontal only when no entry carried the third prefix; otherwise
    /// Layout is left untouched.
    /// </summary>
    private void ParseWatermarkShape(System.Xml.XmlReader reader, WelriTec.TextWatermark watermark) {
        int key = 4;
        string style = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
        // An empty style leaves the watermark unchanged.
        if (style.Length == 0) {
            return;
        }
        string[] entries = style.Split(new char[] { ';' });
        bool horizontal = true;
        for (int i = 0; i < entries.Length; i++) {
            string entry = entries[i];
            if (entry.StartsWith(WelriTec.BookmarkStart.b("", key))) {
                entry = entry.Replace(WelriTec.BookmarkStart.b("", key), string.Empty);
                watermark.ShapeWidthInPixels = (int)(ParseLength(entry) * 20f);
            } else if (entry.StartsWith(WelriTec.BookmarkStart.b("", key))) {
                entry = entry.Replace(WelriTec.BookmarkStart.b("", key), string.Empty);
                watermark.ShapeHeightInPixels = (int)(ParseLength(entry) * 20f);
            } else if (entry.StartsWith(WelriTec.BookmarkStart.b("", key))) {
                horizontal = false;
            }
        }
        if (horizontal) {
            watermark.Layout = WelriTec.Documents.WatermarkLayout.Horizontal;
        }
    }

    private void ParseWatermarkFont(System.Xml.XmlReader reader, WelriTec.TextWatermark watermark, int height, int width) {
        int key = 14;
        string style = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
        if (style.Length == 0) {
            return;
        }
        string[] entries = style.Split(new char[] { ';' });
        // The first entry is always the font name, with two substrings stripped from it in turn.
        string fontName = entries[0];
        fontName = fontName.Replace(WelriTec.BookmarkStart.b("", key), string.Empty);
        watermark.FontName = fontName.Replace(WelriTec.BookmarkStart.b("", key), string.Empty);
        // A size is read only when there are exactly two entries; with three or more entries the
        // size is ignored.
        string fontSize = entries.Length == 2 ? entries[1] : string.Empty;
        if (fontSize != string.Empty) {
            if (fontSize == WelriTec.BookmarkStart.b("", key)) {
                // One specific size value maps to a fixed 144; anything else is stripped and
                // parsed as a length.
                watermark.FontSize = 144f;
            } else {
                fontSize = fontSize.Replace(WelriTec.BookmarkStart.b("", key), string.Empty);
                watermark.FontSize = ParseLength(fontSize);
            }
            // Restores the shape size the caller captured before FontSize was assigned.
            watermark.ShapeHeightInPixels = height;
            watermark.ShapeWidthInPixels = width;
        }
    }

    /// <summary>
    /// Reads forward over the whole stream and returns the first non-null value of the attribute on
    /// any node with the given local name. Position is reset to 0 on both exits so the caller can
    /// read the stream again from the start.
    /// </summary>
    private string FindAttributeValue(System.IO.Stream stream, string elementName, string attributeName, string namespaceUri) {
        stream.Position = 0L;
        System.Xml.XmlReader reader = XmlReaderFactory.Create(stream);
        while (reader.Read()) {
            if (reader.LocalName == elementName) {
                string value = reader.GetAttribute(attributeName, namespaceUri);
                if (value != null) {
                    stream.Position = 0L;
                    return value;
                }
            }
        }
        stream.Position = 0L;
        return null;
    }

    /// <summary>
    /// Creates a picture owned by the document and copies the pending character format into it
    /// before the shape content is read.
    /// </summary>
    private WelriTec.Fields.DocPicture ReadPicture(System.IO.MemoryStream stream) {
        System.Xml.XmlReader reader = XmlReaderFactory.Create(stream);
        WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(document);
        if (characterFormat != null) {
            picture.CharacterFormat.ImportContainer(characterFormat);
        }
        // Cleared even when it was already null, so a format is never carried over to a second
        // picture.
        characterFormat = null;
        ReadShapeObject(reader, picture);
        return picture;
    }

    /// <summary>
    /// Walks the children of the current element. For either of two element names it reads the
    /// picture properties, marks the object as a shape, and then reads the picture data, in that
    /// order.
    /// </summary>
    private void ReadShapeObject(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject obj) {
        int key = 8;
        if (reader.IsEmptyElement) {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != localName) {
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == WelriTec.BookmarkStart.b("", key) || name == WelriTec.BookmarkStart.b("", key)) {
                ReadPictureProperties(reader, obj);
                WelriTec.Fields.DocPicture picture = obj as WelriTec.Fields.DocPicture;
                // obj is used through a DocPicture cast here, so callers pass the DocPicture
                // created in ReadPicture.
                picture.IsShape = true;
                ReadPicture(reader, obj);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Advances to the first later node with the same local name and leaves the reader on it, so
    /// the caller's next Read moves past the skipped element.
    /// </summary>
    private void SkipElement(System.Xml.XmlReader reader) {
        if (reader.IsEmptyElement) {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != localName) {
            reader.Read();
        }
    }
}
