/*
 * Reads shape XML held in a stream to set up the document's watermark and to build pictures.
 * ApplyWatermarkHeader looks up one attribute and, when the document has no watermark yet, hands
 * the stream to the text or picture watermark writer. Each writer first pulls single attributes
 * through FindAttributeValue, which scans from the start and rewinds the stream afterwards, and
 * then opens a fresh reader to walk child elements. CreatePicture passes the pending
 * characterFormat field to one new picture, clears it, and walks the markup with ReadPicture.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class ShapeXmlReader : IDisposable
{
    #region parse headers and watermarks

    /// <summary>
    /// Reads the watermark of a header from the shape markup and marks the header.
    /// </summary>
    private void ApplyWatermarkHeader(MemoryStream stream, ParagraphItemCollection items)
    {
        // Only a document without a watermark has its markup inspected; an existing watermark is
        // kept, but the header is still marked below.
        if (document.Watermark.Type == WatermarkType.NoWatermark)
        {
            // A null result means no element with that name carried the attribute, and then
            // neither writer runs.
            string value = FindAttributeValue(stream, Spire.CompoundFile.Doc.ClipboardData.b("문〯眸붺", 16), Spire.CompoundFile.Doc.ClipboardData.b("眸저喰쁺", 16), null);
            if (value != null && value.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("文〯眸붺", 16)))
            {
                WriteTextWatermark(stream);
            }
            else if (value != null && value.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("文〯眸붺", 16)))
            {
                WritePictureWatermark(stream);
            }
        }

        // When the call on items returns a HeaderFooter, its WriteWatermark flag is set whether or
        // not a watermark was read above.
        HeaderFooter headerFooter = items.adb();
        if (headerFooter != null)
        {
            headerFooter.WriteWatermark = true;
        }
    }

    private void WritePictureWatermark(MemoryStream stream)
    {
        document.awj(WatermarkType.PictureWatermark);
        // The settings below go onto the document's current watermark, cast to PictureWatermark.
        PictureWatermark watermark = document.Watermark as PictureWatermark;

        // The third argument is the namespace passed to GetAttribute, so the image path is looked
        // up in that namespace only.
        string imagePath = FindAttributeValue(stream, Spire.CompoundFile.Doc.ClipboardData.b("헂벨퍰鬠흺菂먆", 10), Spire.CompoundFile.Doc.ClipboardData.b("ょ맢", 10), Spire.CompoundFile.Doc.ClipboardData.b("虬쀸ⅾ頻凜", 10));
        DocPicture picture = new DocPicture(document);
        LoadPicture(picture, imagePath, true, false);
        // The loaded picture's Width and Height are later compared with the sizes in the style
        // attribute to derive Scaling.
        watermark.WordPicture = picture;

        string gain = FindAttributeValue(stream, Spire.CompoundFile.Doc.ClipboardData.b("헂벨퍰鬠흺菂먆", 10), Spire.CompoundFile.Doc.ClipboardData.b("ょ맢", 10), null);
        string blackLevel = FindAttributeValue(stream, Spire.CompoundFile.Doc.ClipboardData.b("헂벨퍰鬠흺菂먆", 10), Spire.CompoundFile.Doc.ClipboardData.b("ょ맢", 10), null);
        // Washout is only turned off when neither attribute is found; otherwise IsWashout keeps
        // the value it already had.
        if (gain == null && blackLevel == null)
        {
            watermark.IsWashout = false;
        }

        // Rewinding lets the new reader start at the beginning of the markup.
        stream.Position = 0;
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
        ReadPictureWatermarkProperties(reader, watermark);
    }

    private void ReadPictureWatermarkProperties(XmlReader reader, PictureWatermark watermark)
    {
        // elementName is the local name at the reader's position on entry. The loop stops at the
        // first end element of any name, or at a node with that same name, and skips non-element
        // nodes one Read at a time.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName != null && localName == Spire.CompoundFile.Doc.ClipboardData.b("文〯眸붺", 16))
            {
                string style = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("문〯眸붺", 16));
                if (style == null)
                {
                    return;
                }

                // float.MaxValue marks a size not yet found; Scaling changes only when both sizes
                // were parsed.
                float width = float.MaxValue;
                float height = float.MaxValue;
                // The style is split on semicolons, and a part's key prefix is stripped before
                // ParseLength. The loop breaks once the height is read, so a width part after the
                // height is never seen.
                string[] parts = style.Split(new char[] { ';' });
                string part = null;
                for (int i = 0; i < parts.Length; i++)
                {
                    part = parts[i];
                    if (part.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("문〯眸붺", 16)))
                    {
                        part = part.Replace(Spire.CompoundFile.Doc.ClipboardData.b("문〯眸붺", 16), string.Empty);
                        width = ParseLength(part);
                    }
                    else if (part.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("문〯眸붺", 16)))
                    {
                        part = part.Replace(Spire.CompoundFile.Doc.ClipboardData.b("문〯眸붺", 16), string.Empty);
                        height = ParseLength(part);
                        break;
                    }
                }

                // Width is checked first, and height is used only when the widths already match.
                // For example, a style width of 200 against a picture width of 100 gives 200 / 100
                // * 100 = 200. If both sizes match, ScalingAuto is turned off instead.
                if (width != float.MaxValue && height != float.MaxValue)
                {
                    if (watermark.WordPicture.Width != width)
                    {
                        watermark.Scaling = width / watermark.WordPicture.Width * 100f;
                    }
                    else if (watermark.WordPicture.Height != height)
                    {
                        watermark.Scaling = height / watermark.WordPicture.Height * 100f;
                    }
                    else
                    {
                        watermark.ScalingAuto = false;
                    }
                }
            }

            reader.Read();
        }
    }

    private void WriteTextWatermark(Stream stream)
    {
        document.awj(WatermarkType.TextWatermark);
        TextWatermark watermark = document.Watermark as TextWatermark;

        string opacity = FindAttributeValue(stream, Spire.CompoundFile.Doc.ClipboardData.b("镋⚞琁吃齲", 9), Spire.CompoundFile.Doc.ClipboardData.b("ስ禚", 9), null);
        if (opacity == null)
        {
            // Semitransparent is only cleared when the attribute is absent; otherwise it keeps its
            // current value.
            watermark.Semitransparent = false;
        }

        // No rewind is needed here because FindAttributeValue has just left the stream at position
        // 0.
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
        ReadTextWatermarkProperties(reader, watermark);
    }

    private void ReadTextWatermarkProperties(XmlReader reader, TextWatermark watermark)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        // Unlike the picture walk, this loop has no end-element test and ends only at a node whose
        // local name equals the one on entry.
        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName != null)
            {
                if (localName == Spire.CompoundFile.Doc.ClipboardData.b("倖剱湡ꃠ옧퇮벸", 17))
                {
                    // Text is replaced only when the attribute is present.
                    if (reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("为幙琸鋘đ轩", 17)) != null)
                    {
                        watermark.Text = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("为幙琸鋘đ轩", 17));
                    }
                    if (reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("朵孚婆ꃠ옧퇮벸", 17)) != null)
                    {
                        // The current shape size is saved so that ReadTextWatermarkSize can write
                        // it back after FontSize is set.
                        int height = watermark.ShapeHeightInPixels;
                        int width = watermark.ShapeWidthInPixels;
                        ReadTextWatermarkSize(reader, watermark, height, width);
                    }
                }
                else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("罗剱湡ꃠ옧퇮벸", 17))
                {
                    string color = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("할济俴㬬∮峰Ἠ휢", 17));
                    if (color == null)
                    {
                        // A missing color attribute ends the whole walk, so later elements and the
                        // format on this element are not read.
                        return;
                    }
                    // One keyword maps to Color.Empty, and every other value goes through
                    // ParseColor2.
                    if (color == Spire.CompoundFile.Doc.ClipboardData.b("객犜匀愤가夤쨴짼", 17))
                    {
                        watermark.Color = Color.Empty;
                    }
                    else
                    {
                        watermark.Color = ParseColor2(color);
                    }
                    // Width, height and layout are read from the same element that carried the
                    // color.
                    ReadTextWatermarkFormat(reader, watermark);
                }
            }

            reader.Read();
        }
    }

    private void ReadTextWatermarkFormat(XmlReader reader, TextWatermark watermark)
    {
        string style = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("朵孚婆ꃠ옧퇮벸", 17));
        // A null or empty style leaves the watermark untouched, including its Layout.
        if (string.IsNullOrEmpty(style))
        {
            return;
        }

        string[] parts = style.Split(new char[] { ';' });
        string part = null;
        bool horizontal = true;
        for (int i = 0; i < parts.Length; i++)
        {
            part = parts[i];
            if (part.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("轹與琸鋘đ轩", 17)))
            {
                part = part.Replace(Spire.CompoundFile.Doc.ClipboardData.b("轹與琸鋘đ轩", 17), string.Empty);
                // The parsed length is multiplied by 20 and truncated; for example, 36.5 becomes
                // 730.
                watermark.ShapeWidthInPixels = (int)(ParseLength(part) * 20f);
            }
            else if (part.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("頟臤ㄶ疸ک揚✞凙ꃠ옧퇮벸륽⯴", 17)))
            {
                part = part.Replace(Spire.CompoundFile.Doc.ClipboardData.b("頟臤ㄶ疸ک揚✞凙ꃠ옧퇮벸륽⯴", 17), string.Empty);
                watermark.ShapeHeightInPixels = (int)(ParseLength(part) * 20f);
            }
            else if (part.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("文〯眸붺", 17)))
            {
                // When a part with this prefix appears, Layout keeps its current value; otherwise
                // it is forced to Horizontal below.
                horizontal = false;
            }
        }

        if (horizontal)
        {
            watermark.Layout = WatermarkLayout.Horizontal;
        }
    }

    private void ReadTextWatermarkSize(XmlReader reader, TextWatermark watermark, int height, int width)
    {
        string style = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("朵孚婆ꃠ옧퇮벸", 8));
        // An empty style returns early and leaves the font and size unchanged.
        if (style.Length == 0)
        {
            return;
        }

        string[] parts = style.Split(new char[] { ';' });
        // The first part, with its key text removed, becomes FontName.
        string fontName = parts[0];
        fontName = fontName.Replace(Spire.CompoundFile.Doc.ClipboardData.b("为幙琸鋘đ轩", 8), string.Empty);
        watermark.FontName = fontName.Replace(Spire.CompoundFile.Doc.ClipboardData.b("为幙琸鋘đ轩", 8), string.Empty);

        // The size is read only when the style has exactly two parts. With one part, or three or
        // more, FontSize and the shape size are left as they were.
        string fontSize = parts.Length == 2 ? parts[1] : string.Empty;
        if (fontSize != string.Empty)
        {
            // One keyword value means a fixed size of 144; any other value has its key stripped
            // and is parsed as a length.
            if (fontSize == Spire.CompoundFile.Doc.ClipboardData.b("文〯眸붺", 8))
            {
                watermark.FontSize = 144f;
            }
            else
            {
                fontSize = fontSize.Replace(Spire.CompoundFile.Doc.ClipboardData.b("轹與琸鋘đ轩", 8), string.Empty);
                watermark.FontSize = ParseLength(fontSize);
            }
            watermark.ShapeHeightInPixels = height;
            watermark.ShapeWidthInPixels = width;
        }
    }

    /// <summary>
    /// Reads forward over every node and returns the attribute from the first element with a
    /// matching local name that actually carries it; later matches are ignored. The stream is
    /// rewound to 0 in both outcomes, so callers can reread it at once.
    /// </summary>
    private string FindAttributeValue(Stream stream, string elementName, string attributeName, string namespaceUri)
    {
        stream.Position = 0;
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
        string value = null;
        while (reader.Read())
        {
            if (reader.LocalName == elementName)
            {
                value = reader.GetAttribute(attributeName, namespaceUri);
                if (value != null)
                {
                    stream.Position = 0;
                    return value;
                }
            }
        }
        stream.Position = 0;
        return null;
    }

    /// <summary>
    /// Creates a picture from the shape markup.
    /// </summary>
    private DocPicture CreatePicture(MemoryStream stream)
    {
        // The reader starts at the stream's current position, because nothing is rewound here.
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
        DocPicture picture = new DocPicture(document);
        // The pending character format is used once: it is imported into this picture and then
        // cleared, so the next picture does not inherit it.
        if (characterFormat != null)
        {
            picture.PictureCharacterFormat.ImportContainer(characterFormat);
        }

        characterFormat = null;
        ReadPicture(reader, picture);
        return picture;
    }

    private void ReadPicture(XmlReader reader, IDocumentObject obj)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            // On a matching element, the attributes are read first, then the object is cast to
            // DocPicture and flagged as a shape before ReadPicture2 continues. CreatePicture
            // always passes a DocPicture here.
            if (localName != null && localName == Spire.CompoundFile.Doc.ClipboardData.b("雀涾穀篼景渮竰竨", 5))
            {
                ReadPictureAttributes(reader, obj);
                DocPicture picture = obj as DocPicture;
                picture.IsShape = true;
                ReadPicture2(reader, obj);
            }

            reader.Read();
        }
    }

    private void ReadWatermarkStart(XmlReader reader)
    {
        // An empty element returns with the reader unmoved. Otherwise the reader is advanced,
        // reading nothing, until it reaches a node with the same local name.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != elementName)
        {
            reader.Read();
        }
    }

    #endregion
}
