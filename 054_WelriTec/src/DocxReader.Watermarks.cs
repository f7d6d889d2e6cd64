/*
 * Reads watermark settings from DOCX shape XML into the document's picture and text watermark
 * objects, and turns pending shape markup into a picture. The element readers start on an element,
 * record its local name and advance node by node until they reach a node with that name again. The
 * width, height, font and colour entries they find are parsed with ParseLength and ParseColor.
 * GetAttributeFromStream pre-scans a stream and rewinds it, so a fresh reader can then parse the
 * same stream from the start. CreatePicture uses and clears the shared characterFormat field.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// An empty element has no children, so there is nothing to read. The loop also stops at EOF,
    /// so an unclosed element cannot loop forever.
    /// </summary>
    private void ReadPictureWatermark(XmlReader reader, PictureWatermark w)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string name = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != name && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            if (reader.LocalName == BookmarkStart.b("", 7))
            {
                string styleAttrValue = reader.GetAttribute(BookmarkStart.b("", 7));
                if (styleAttrValue == null)
                {
                    // A matching element with no attribute ends the whole read, not just this
                    // element, so later siblings are never examined.
                    return;
                }

                // float.MaxValue marks "not found", and scaling is applied only when both width
                // and height were parsed.
                float width = float.MaxValue;
                float height = float.MaxValue;
                string[] props = styleAttrValue.Split(';');
                int i = 0;
                for (int len = props.Length; i < len; i++)
                {
                    string val = props[i];
                    if (val.StartsWith(BookmarkStart.b("", 7)))
                    {
                        val = val.Replace(BookmarkStart.b("", 7), string.Empty);
                        width = ParseLength(val);
                        continue;
                    }

                    if (val.StartsWith(BookmarkStart.b("", 7)))
                    {
                        val = val.Replace(BookmarkStart.b("", 7), string.Empty);
                        height = ParseLength(val);
                        continue;
                    }

                    // Entries without a prefix are passed on as name and value split at ':'. Only
                    // the first two pieces are used, so a value that itself contains ':' is cut
                    // short.
                    string[] pair = val.Split(':');
                    if (pair.Length > 1)
                    {
                        ApplyPictureProperty(w.WordPicture, pair[0], pair[1]);
                    }
                }

                // Width takes priority over height. For example, a parsed width of 200 on a
                // picture 100 wide gives a Scaling of 200 / 100 * 100 = 200. Only when both sizes
                // match the picture is automatic scaling turned off.
                if (width != float.MaxValue && height != float.MaxValue)
                {
                    if (w.WordPicture.Width != width)
                    {
                        float scale = width / w.WordPicture.Width * 100.0f;
                        w.Scaling = scale;
                    }
                    else if (w.WordPicture.Height != height)
                    {
                        float scale = height / w.WordPicture.Height * 100.0f;
                        w.Scaling = scale;
                    }
                    else
                    {
                        w.ScalingAuto = false;
                    }
                }
            }

            reader.Read();
        }
    }

    private WatermarkBase LoadTextWatermark(Stream stream)
    {
        TextWatermark w = new TextWatermark(document);
        // The pre-scan rewinds the stream both when it finds the attribute and when it does not.
        // Without that, the reader below would start at the end. If the attribute is absent
        // anywhere in the stream, the watermark is made opaque.
        string s = GetAttributeFromStream(stream, BookmarkStart.b("", 10), BookmarkStart.b("", 10), null);
        if (s == null)
        {
            w.Semitransparent = false;
        }

        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
        ReadTextWatermark(reader, w);
        return w;
    }

    private void ReadTextWatermark(XmlReader reader, TextWatermark watermark)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string name = reader.LocalName;
        string value;
        reader.Read();
        // Unlike the picture reader, this loop has no EOF check. It relies on the closing tag of
        // the starting element being present.
        while (reader.LocalName != name)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;

                if (localName == BookmarkStart.b("", 2))
                {
                    if (reader.GetAttribute(BookmarkStart.b("", 2)) != null)
                    {
                        watermark.Text = reader.GetAttribute(BookmarkStart.b("", 2));
                    }

                    if (reader.GetAttribute(BookmarkStart.b("", 2)) != null)
                    {
                        // The current shape size is captured before the font is read, and
                        // ReadTextWatermarkFont writes it back afterwards.
                        int height = watermark.ShapeHeightInPixels;
                        int width = watermark.ShapeWidthInPixels;
                        ReadTextWatermarkFont(reader, watermark, height, width);
                    }
                }
                else if (localName == BookmarkStart.b("", 2))
                {
                    value = reader.GetAttribute(BookmarkStart.b("", 2));
                    if (value == null)
                    {
                        // A missing colour attribute ends the read of the whole watermark, so
                        // ReadTextWatermarkAttributes is not reached.
                        return;
                    }

                    if (value == BookmarkStart.b("", 2))
                    {
                        watermark.Color = Color.Empty;
                    }
                    else
                    {
                        watermark.Color = ParseColor(value);
                    }

                    ReadTextWatermarkAttributes(reader, watermark);
                }

                reader.Read();
            }
            else
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Parses a ';'-separated list on the element. Empty or missing lists leave the watermark
    /// unchanged.
    /// </summary>
    private void ReadTextWatermarkAttributes(XmlReader reader, TextWatermark watermark)
    {
        string itemsAttr = reader.GetAttribute(BookmarkStart.b("", 16));
        if (string.IsNullOrEmpty(itemsAttr))
        {
            return;
        }

        string[] values = itemsAttr.Split(';');
        string val = null;
        bool layout = true;
        for (int i = 0, len = values.Length; i < len; i++)
        {
            val = values[i];
            if (val.StartsWith(BookmarkStart.b("", 16)))
            {
                val = val.Replace(BookmarkStart.b("", 16), string.Empty);
                // The parsed length is multiplied by 20 and truncated to int. For example, 7.5
                // becomes 150 and 7.53 becomes 150.
                watermark.ShapeWidthInPixels = (int)(ParseLength(val) * 20);
                continue;
            }

            if (val.StartsWith(BookmarkStart.b("", 16)))
            {
                val = val.Replace(BookmarkStart.b("", 16), string.Empty);
                watermark.ShapeHeightInPixels = (int)(ParseLength(val) * 20);
                continue;
            }

            if (val.StartsWith(BookmarkStart.b("", 16)))
            {
                layout = false;
            }
        }

        // Horizontal is set only when no entry matched the third prefix. Otherwise Layout keeps
        // whatever value it already had.
        if (layout)
        {
            watermark.Layout = WatermarkLayout.Horizontal;
        }
    }

    /// <summary>
    /// The caller checks that the attribute is non-null, so only the empty case is handled here.
    /// The first ';' item, with two substrings removed, becomes the font name.
    /// </summary>
    private void ReadTextWatermarkFont(XmlReader reader, TextWatermark watermark, int height, int width)
    {
        string itemsAttr = reader.GetAttribute(BookmarkStart.b("", 4));
        if (itemsAttr.Length == 0)
        {
            return;
        }

        string[] values = itemsAttr.Split(';');
        string val = values[0];
        val = val.Replace(BookmarkStart.b("", 4), string.Empty);
        watermark.FontName = val.Replace(BookmarkStart.b("", 4), string.Empty);

        // A size is read only when there are exactly two items. One specific value maps to a fixed
        // 144, and anything else goes through ParseLength.
        string size = values.Length == 2 ? values[1] : string.Empty;
        if (size == string.Empty)
        {
            return;
        }

        if (size == BookmarkStart.b("", 4))
        {
            watermark.FontSize = 144.0f;
        }
        else
        {
            size = size.Replace(BookmarkStart.b("", 4), string.Empty);
            watermark.FontSize = ParseLength(size);
        }

        // The caller's height and width are written back after FontName and FontSize are set, so
        // the shape size ends as it was captured. The early returns above skip this restore.
        watermark.ShapeHeightInPixels = height;
        watermark.ShapeWidthInPixels = width;
    }

    /// <summary>
    /// Returns the value from the first element with the given local name that carries the
    /// attribute, or null if none does. Either way the stream is left at position 0.
    /// </summary>
    private string GetAttributeFromStream(Stream stream, string elementName, string attributeName, string namespaceUri)
    {
        stream.Position = 0L;
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
        while (reader.Read())
        {
            if (reader.LocalName == elementName)
            {
                string val = reader.GetAttribute(attributeName, namespaceUri);
                if (val != null)
                {
                    stream.Position = 0L;
                    return val;
                }
            }
        }

        stream.Position = 0L;
        return null;
    }

    private DocPicture CreatePicture(MemoryStream stream)
    {
        XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
        DocPicture docPicture = new DocPicture(document);
        // The pending character format is copied into the new picture and then cleared. It
        // therefore applies to this one picture only, and not to later content.
        if (characterFormat != null)
        {
            docPicture.CharacterFormat.ImportContainer(characterFormat);
        }

        characterFormat = null;
        ReadShapeObject(reader, docPicture);
        return docPicture;
    }

    /// <summary>
    /// Advances until a node with the element's own local name appears again, normally its end tag,
    /// and leaves the reader positioned there.
    /// </summary>
    private void SkipElementContent(XmlReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string name = reader.LocalName;
        reader.Read();
        while (reader.LocalName != name)
        {
            reader.Read();
        }
    }
}
