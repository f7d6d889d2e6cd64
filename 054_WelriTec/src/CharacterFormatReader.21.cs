/*
 * Reads watermark and picture settings from XML streams into document objects. Each reader method
 * records the current element's local name, steps inside, skips non-element nodes and stops at the
 * next node with that name, normally the closing tag. Style attributes are split on ';' into
 * entries that become sizes, font settings, layout or picture options, with numbers parsed by
 * ParseMeasure. ReadWatermark first scans the whole stream with FindAttributeValue, which rewinds
 * it, then reads it again from the start. ReadDocPicture moves the pending characterFormat onto
 * the new picture and clears it, so that format is applied only once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class CharacterFormatReader
{
    /// <summary>
    /// Returns at once if the shape element has no style attribute, leaving the reader inside the
    /// element; otherwise width and height entries are parsed, and every other entry with a colon
    /// goes to ApplyPictureOption.
    /// </summary>
    private void ReadPictureWatermark(XmlReader reader, PictureWatermark watermark)
    {
        if (reader.IsEmptyElement)
            return;
        string ns = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The EOF check stops the loop on truncated input where the closing tag never arrives.
        while (reader.LocalName != ns && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name != null && name == BookmarkStart.b("", 6))
            {
                string shapeAttr = reader.GetAttribute(BookmarkStart.b("", 6));
                if (shapeAttr == null)
                    return;
                // float.MaxValue marks a dimension that was not found, so scaling is only changed
                // when both width and height entries are present.
                float shapeWidth = float.MaxValue;
                float shapeHeight = float.MaxValue;
                string[] shapeAttrs = shapeAttr.Split(';');
                string v8Style = null;
                int nCount = shapeAttrs.Length;
                for (int i = 0; i < nCount; i++)
                {
                    v8Style = shapeAttrs[i];
                    if (v8Style.StartsWith(BookmarkStart.b("", 6)))
                    {
                        v8Style = v8Style.Replace(BookmarkStart.b("", 6), string.Empty);
                        shapeWidth = ParseMeasure(v8Style);
                    }
                    else if (v8Style.StartsWith(BookmarkStart.b("", 6)))
                    {
                        v8Style = v8Style.Replace(BookmarkStart.b("", 6), string.Empty);
                        shapeHeight = ParseMeasure(v8Style);
                    }
                    else
                    {
                        // Entries without a colon are ignored, and only the text between the first
                        // and second colon is used as the value, so "a:b:c" gives key "a" and
                        // value "b".
                        string[] option = v8Style.Split(':');
                        if (option.Length > 1)
                            ApplyPictureOption(watermark.WordPicture, option[0], option[1]);
                    }
                }
                if (shapeWidth != float.MaxValue && shapeHeight != float.MaxValue)
                {
                    // When the width differs, only the width ratio is used, even if the height
                    // differs too: a shape width of 150 on a picture 100 wide gives Scaling 150.
                    if (watermark.WordPicture.Width != shapeWidth)
                    {
                        float xScale = shapeWidth / watermark.WordPicture.Width * 100f;
                        watermark.Scaling = xScale;
                    }
                    else if (watermark.WordPicture.Height != shapeHeight)
                    {
                        float yScale = shapeHeight / watermark.WordPicture.Height * 100f;
                        watermark.Scaling = yScale;
                    }
                    else
                    {
                        // When both sizes match the picture, auto scaling is turned off and
                        // Scaling keeps its current value.
                        watermark.ScalingAuto = false;
                    }
                }
            }
            reader.Read();
        }
    }

    private WatermarkBase ReadWatermark(Stream stream)
    {
        // The result is always a TextWatermark, and Semitransparent is cleared only when the style
        // lookup finds no value.
        TextWatermark watermark = new TextWatermark(document);
        string shapeStyle = FindAttributeValue(stream, BookmarkStart.b("", 0), BookmarkStart.b("", 0), null);
        if (shapeStyle == null)
            watermark.Semitransparent = false;
        // FindAttributeValue leaves the stream at position 0, so this reader starts from the
        // beginning.
        XmlReader xml = XmlReaderFactory.Create(stream);
        ReadTextWatermark(xml, watermark);
        return watermark;
    }

    private void ReadTextWatermark(XmlReader reader, TextWatermark watermark)
    {
        if (reader.IsEmptyElement)
            return;
        string parentName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != parentName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name != null)
            {
                if (name == BookmarkStart.b("", 1))
                {
                    if (reader.GetAttribute(BookmarkStart.b("", 1)) != null)
                        watermark.Text = reader.GetAttribute(BookmarkStart.b("", 1));
                    if (reader.GetAttribute(BookmarkStart.b("", 1)) != null)
                    {
                        // The current shape size is saved before the font is read, and
                        // ApplyTextWatermarkSize writes it back after setting the font size.
                        int height = watermark.ShapeHeightInPixels;
                        int width = watermark.ShapeWidthInPixels;
                        ApplyTextWatermarkSize(reader, watermark, height, width);
                    }
                }
                else if (name == BookmarkStart.b("", 1))
                {
                    string color = reader.GetAttribute(BookmarkStart.b("", 1));
                    // A missing color attribute ends the whole read, and any later elements are
                    // left unread.
                    if (color == null)
                        return;
                    if (color == BookmarkStart.b("", 1))
                        watermark.Color = Color.Empty;
                    else
                        watermark.Color = ParseColor(color);
                    ReadTextWatermarkFont(reader, watermark);
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Width and height entries are converted by multiplying the parsed value by 20 and truncating,
    /// so 36.5 becomes 730. Layout becomes Horizontal unless the third kind of entry is present, in
    /// which case it stays unchanged. A null or empty attribute leaves everything unchanged.
    /// </summary>
    private void ReadTextWatermarkFont(XmlReader reader, TextWatermark watermark)
    {
        string shapeAttr = reader.GetAttribute(BookmarkStart.b("", 3));
        if (string.IsNullOrEmpty(shapeAttr))
            return;
        string[] shapeAttrs = shapeAttr.Split(';');
        string opera = null;
        bool horizontal = true;
        int nCount = shapeAttrs.Length;
        for (int i = 0; i < nCount; i++)
        {
            opera = shapeAttrs[i];
            if (opera.StartsWith(BookmarkStart.b("", 3)))
            {
                opera = opera.Replace(BookmarkStart.b("", 3), string.Empty);
                watermark.ShapeWidthInPixels = (int)(ParseMeasure(opera) * 20f);
            }
            else if (opera.StartsWith(BookmarkStart.b("", 3)))
            {
                opera = opera.Replace(BookmarkStart.b("", 3), string.Empty);
                watermark.ShapeHeightInPixels = (int)(ParseMeasure(opera) * 20f);
            }
            else if (opera.StartsWith(BookmarkStart.b("", 3)))
            {
                horizontal = false;
            }
        }
        if (horizontal)
            watermark.Layout = WatermarkLayout.Horizontal;
    }

    private void ApplyTextWatermarkSize(XmlReader reader, TextWatermark watermark, int height, int width)
    {
        string shapeAttr = reader.GetAttribute(BookmarkStart.b("", 13));
        if (shapeAttr.Length == 0)
            return;
        string[] shapeAttrs = shapeAttr.Split(';');
        // The first entry holds the font name after two prefixes are removed.
        string fnt = shapeAttrs[0];
        fnt = fnt.Replace(BookmarkStart.b("", 13), string.Empty);
        watermark.FontName = fnt.Replace(BookmarkStart.b("", 13), string.Empty);
        // A font size is read only when there are exactly two entries; with one or three, the
        // method returns before the saved size is restored.
        string font = shapeAttrs.Length == 2 ? shapeAttrs[1] : string.Empty;
        if (font == string.Empty)
            return;
        if (font == BookmarkStart.b("", 13))
        {
            // One specific size value maps to a fixed 144-point font instead of being parsed.
            watermark.FontSize = 144f;
        }
        else
        {
            font = font.Replace(BookmarkStart.b("", 13), string.Empty);
            watermark.FontSize = ParseMeasure(font);
        }
        watermark.ShapeHeightInPixels = height;
        watermark.ShapeWidthInPixels = width;
    }

    /// <summary>
    /// Scans from the start of the stream for the first node whose local name is keyValue and that
    /// carries attrKey in the attrValue namespace. It rewinds the stream to 0 on both the found and
    /// the not-found paths so callers can read it again.
    /// </summary>
    private string FindAttributeValue(Stream stream, string keyValue, string attrKey, string attrValue)
    {
        string shapeStyle = null;
        stream.Position = 0;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        while (xmlReader.Read())
        {
            if (xmlReader.LocalName == keyValue)
            {
                shapeStyle = xmlReader.GetAttribute(attrKey, attrValue);
                if (shapeStyle != null)
                {
                    stream.Position = 0;
                    return shapeStyle;
                }
            }
        }
        stream.Position = 0;
        return null;
    }

    private DocPicture ReadDocPicture(MemoryStream ms)
    {
        XmlReader xmlReader = XmlReaderFactory.Create(ms);
        DocPicture docPicture = new DocPicture(document);
        // The character format is cleared after the import so it does not carry over to a later
        // picture.
        if (characterFormat != null)
            docPicture.CharacterFormat.ImportContainer(characterFormat);
        characterFormat = null;
        ReadShapeContent2(xmlReader, docPicture);
        return docPicture;
    }

    private void ReadShapeContent2(XmlReader reader, IDocumentObject obj)
    {
        if (reader.IsEmptyElement)
            return;
        string parentName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != parentName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string fldCharString = reader.LocalName;
            // Either of the two element names is treated as picture data. Attributes are read
            // before IsShape is set and before ReadPicture is called.
            if (fldCharString != null
                && (fldCharString == BookmarkStart.b("", 1) || fldCharString == BookmarkStart.b("", 1)))
            {
                ReadPictureAttributes(reader, obj);
                DocPicture pic = obj as DocPicture;
                pic.IsShape = true;
                ReadPicture(reader, obj);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Skips everything inside the current element and leaves the reader on the next node with the
    /// same local name. An empty element returns without moving the reader.
    /// </summary>
    private void ReadIgnoredElement(XmlReader reader)
    {
        if (reader.IsEmptyElement)
            return;
        string name = reader.LocalName;
        reader.Read();
        while (reader.LocalName != name)
        {
            reader.Read();
        }
    }
}
