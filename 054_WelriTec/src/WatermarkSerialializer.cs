/*
 * Reads watermark and picture-shape markup from XML streams into TextWatermark, PictureWatermark
 * and DocPicture objects. Each element reader remembers the current element's local name, steps
 * inside, and walks forward until it meets a node with that same local name, normally the closing
 * tag. It dispatches on child elements and ignores all other node kinds. Sizes and fonts come from
 * semicolon-separated style strings whose lengths go through ParseLength. FindAttributeValue
 * rewinds the stream to position 0 before and after its scan, so it can run before another reader
 * opens the same stream. ReadDocPicture consumes the shared characterFormat field.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class WatermarkSerialializer : IDisposable
{
    #region Watermark
    private void ReadPictureWatermark(XmlReader r, PictureWatermark shape)
    {
        // An empty element has no children and no end tag, so the loop below would never meet a
        // closing node with this name.
        if (r.IsEmptyElement)
            return;

        string nodeName = r.LocalName;
        r.Read();
        SkipWhitespace(r);

        while (r.LocalName != nodeName)
        {
            // Stops reading if the input ends before the closing node is found.
            if (r.EOF)
                return;

            if (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
                continue;
            }

            string localName = r.LocalName;
            if (localName == BookmarkStart.b("", 8))
            {
                string _value = r.GetAttribute(BookmarkStart.b("", 8));
                // A missing attribute ends the whole read, not just this element.
                if (_value == null)
                    return;

                // float.MaxValue acts as a "not found" marker, so scaling is applied only when
                // both width and height appear in the style.
                float widthSharp = float.MaxValue;
                float heightSharp = float.MaxValue;
                string[] style = _value.Split(';');
                string item = null;
                for (int i = 0, t = style.Length; i < t; i++)
                {
                    item = style[i];
                    if (item.StartsWith(BookmarkStart.b("", 8)))
                    {
                        item = item.Replace(BookmarkStart.b("", 8), string.Empty);
                        widthSharp = ParseLength(item);
                    }
                    else if (item.StartsWith(BookmarkStart.b("", 8)))
                    {
                        item = item.Replace(BookmarkStart.b("", 8), string.Empty);
                        heightSharp = ParseLength(item);
                    }
                    else
                    {
                        // Any part that matches neither length key is split on ':' into a name and
                        // a value and handed to the picture.
                        string[] pair = item.Split(':');
                        ApplyPictureAttribute(shape.WordPicture, pair[0], pair[1]);
                    }
                }

                // Width takes priority. If the style width is 200 and the picture width is 100,
                // Scaling becomes 200 / 100 * 100 = 200. Height is used only when the widths
                // match. When both sizes match, automatic scaling is turned off.
                if (widthSharp != float.MaxValue && heightSharp != float.MaxValue)
                {
                    if (shape.WordPicture.Width != widthSharp)
                    {
                        float shapeScale = widthSharp / shape.WordPicture.Width * 100f;
                        shape.Scaling = shapeScale;
                    }
                    else if (shape.WordPicture.Height != heightSharp)
                    {
                        float shapeScale = heightSharp / shape.WordPicture.Height * 100f;
                        shape.Scaling = shapeScale;
                    }
                    else
                    {
                        shape.ScalingAuto = false;
                    }
                }
            }

            r.Read();
        }
    }

    private WatermarkBase ReadWatermark(Stream stream)
    {
        TextWatermark watermark = new TextWatermark(this.document);
        // This lookup only checks whether the attribute exists. FindAttributeValue leaves the
        // stream at position 0, so the reader below starts from the root.
        string shapeStyle = FindAttributeValue(stream, BookmarkStart.b("", 16), BookmarkStart.b("", 16), null);

        if (shapeStyle == null)
        {
            watermark.Semitransparent = false;
        }
        XmlReader r = XmlReaderFactory.ReadRootReader(stream);
        ReadTextWatermark(r, watermark);
        return watermark;
    }

    private void ReadTextWatermark(XmlReader r, TextWatermark shape)
    {
        if (r.IsEmptyElement)
            return;

        string nodeName = r.LocalName;
        r.Read();

        while (r.LocalName != nodeName)
        {
            if (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
                continue;
            }

            string localName = r.LocalName;
            if (localName == BookmarkStart.b("", 13))
            {
                if (r.GetAttribute(BookmarkStart.b("", 13)) != null)
                {
                    shape.Text = r.GetAttribute(BookmarkStart.b("", 13));
                }

                if (r.GetAttribute(BookmarkStart.b("", 13)) != null)
                {
                    // The current pixel size is captured here and handed over, so
                    // SetWatermarkShapeSize writes it back after changing the font size.
                    int shapeHeightInPixels = shape.ShapeHeightInPixels;
                    int shapeWidthInPixels = shape.ShapeWidthInPixels;
                    SetWatermarkShapeSize(r, shape, shapeHeightInPixels, shapeWidthInPixels);
                }
            }
            else if (localName == BookmarkStart.b("", 13))
            {
                // A missing color attribute ends the whole read. One keyed value means no color
                // (Color.Empty); any other value goes through ParseColor.
                string color = r.GetAttribute(BookmarkStart.b("", 13));
                if (color == null)
                    return;

                if (color == BookmarkStart.b("", 13))
                    shape.Color = Color.Empty;
                else
                    shape.Color = ParseColor(color);

                // The style is read from the same element as the color.
                ReadTextWatermarkStyle(r, shape);
            }

            r.Read();
        }
    }

    private void ReadTextWatermarkStyle(XmlReader r, TextWatermark shape)
    {
        string attr = r.GetAttribute(BookmarkStart.b("", 5));

        if (attr.Length == 0)
            return;

        string[] _tonal = attr.Split(';');
        string str = null;
        // The flag stays true unless a part starting with the third key appears. Only then is
        // Layout forced to Horizontal; otherwise the layout is left unchanged.
        bool flag = true;
        for (int i = 0, t = _tonal.Length; i < t; i++)
        {
            str = _tonal[i];
            if (str.StartsWith(BookmarkStart.b("", 5)))
            {
                str = str.Replace(BookmarkStart.b("", 5), string.Empty);
                // The parsed length is multiplied by 20 and truncated, so 36 gives 720.
                shape.ShapeWidthInPixels = (int)(ParseLength(str) * 20f);
            }
            else if (str.StartsWith(BookmarkStart.b("", 5)))
            {
                str = str.Replace(BookmarkStart.b("", 5), string.Empty);
                shape.ShapeHeightInPixels = (int)(ParseLength(str) * 20f);
            }
            else if (str.StartsWith(BookmarkStart.b("", 5)))
            {
                flag = false;
            }
        }

        if (flag)
        {
            shape.Layout = WatermarkLayout.Horizontal;
        }
    }

    private void SetWatermarkShapeSize(XmlReader r, TextWatermark shape, int height, int width)
    {
        string name = r.GetAttribute(BookmarkStart.b("", 16));
        string[] _tonal;
        string font;

        if (name.Length == 0)
            return;

        _tonal = name.Split(';');
        // The first part is the font name, with two keyed substrings removed from it.
        font = _tonal[0];
        font = font.Replace(BookmarkStart.b("", 16), string.Empty);
        shape.FontName = font.Replace(BookmarkStart.b("", 16), string.Empty);

        // A size is taken only when the value splits into exactly two parts. A keyed value selects
        // 144; otherwise the part is parsed as a length.
        string size = _tonal.Length == 2 ? _tonal[1] : string.Empty;
        if (size != String.Empty)
        {
            if (size == BookmarkStart.b("", 16))
            {
                shape.FontSize = 144;
            }
            else
            {
                size = size.Replace(BookmarkStart.b("", 16), string.Empty);
                float fontSize = ParseLength(size);
                shape.FontSize = fontSize;
            }
            // The saved pixel size is restored only when a size part was present.
            shape.ShapeHeightInPixels = height;
            shape.ShapeWidthInPixels = width;
        }
    }

    /// <summary>
    /// Scans the whole document from the start and returns the attribute from the first element
    /// with the given local name that has it, or null if none does. Both exits reset the stream
    /// position to 0.
    /// </summary>
    private string FindAttributeValue(Stream stream, string elementName, string attrName, string namespaceUri)
    {
        XmlReader r;

        stream.Position = 0;
        r = XmlReaderFactory.ReadRootReader(stream);
        while (r.Read())
        {
            if (r.LocalName == elementName)
            {
                string strValue = r.GetAttribute(attrName, namespaceUri);

                if (strValue != null)
                {
                    stream.Position = 0;
                    return strValue;
                }
            }
        }
        stream.Position = 0;
        return null;
    }

    private DocPicture ReadDocPicture(MemoryStream stream)
    {
        XmlReader r = XmlReaderFactory.ReadRootReader(stream);
        DocPicture docPicture = new DocPicture(document);
        // The pending character format is applied to this picture only, then cleared so the next
        // picture does not inherit it.
        if (characterFormat != null)
        {
            docPicture.CharacterFormat.ImportContainer(characterFormat);
        }
        characterFormat = null;
        ReadShapeObject(r, docPicture);

        return docPicture;

    }

    /// <summary>
    /// For either of two keyed child element names, reads the picture attributes, marks the object
    /// as a shape and reads the picture. The element must be a DocPicture, because the cast result
    /// is used without a null check.
    /// </summary>
    void ReadShapeObject(XmlReader r, IDocumentObject element)
    {
        if (r.IsEmptyElement)
            return;

        string nodeName = r.LocalName;
        r.Read();

        while (r.LocalName != nodeName)
        {
            if (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
                continue;
            }

            string localName = r.LocalName;
            if (localName == BookmarkStart.b("", 18) || localName == BookmarkStart.b("", 18))
            {
                ReadPictureAttributes(r, element);

                DocPicture docPicture = element as DocPicture;
                docPicture.IsShape = true;

                ReadPicture(r, element);
            }

            r.Read();
        }
    }

    #endregion

    /// <summary>
    /// Advances the reader to the next node whose local name equals the current element's name. An
    /// empty element is left where it is.
    /// </summary>
    private void SkipToEndElement(XmlReader r)
    {
        if (r.IsEmptyElement)
            return;

        string nodeName = r.LocalName;
        r.Read();

        while (r.LocalName != nodeName)
            r.Read();
    }
}
