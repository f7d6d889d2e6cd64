/*
 * Reads picture settings from Word document XML streams and applies them to picture objects and
 * picture paragraphs. ReadChromaKey and ReadPictureEffects build an XmlReader over a memory stream
 * and copy attribute values onto a DocPicture. ReadShapeSize and ReadShape rewind a shared stream,
 * step down through nested elements, and store spacing and fill tile values on a PictureParagraph.
 * ParseDocument creates the paragraph, fills its attribute table from a list of names read from
 * the stream, and then makes further passes over the same stream for the picture, size, fill,
 * title and hidden state. ReadBody is ParseDocument with its flag set to false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using System.Web;
using WelriTec.Formatting;
using System.Globalization;
using System.Drawing;
using System.Text.RegularExpressions;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using System.Net;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Reads the chroma key color of a picture.
    /// </summary>
    private void ReadChromaKey(MemoryStream A_0, IDocumentObject A_1)
    {
        // The reader starts wherever A_0 is positioned, because the stream is not rewound here.
        // The caller must leave it at the start of the XML.
        XmlReader a = XmlReaderFactory.ᜀ(A_0);
        if (A_1 is DocPicture)
        {
            // Two FindElement calls go one level deeper each. The color is read only when both
            // succeed, so a missing element leaves ChromaKey unchanged.
            if (FindElement(a, BookmarkStart.b("설", 19), BookmarkStart.b("설", 19)))
            {
                if (FindElement(a, BookmarkStart.b("설", 19), BookmarkStart.b("설", 19)))
                {
                    string b = a.GetAttribute(BookmarkStart.b("왆", 19));
                    (A_1 as DocPicture).ChromaKey = ParseColor(b);
                }
            }
        }
    }

    /// <summary>
    /// Reads the brightness and contrast of a picture.
    /// </summary>
    private void ReadPictureEffects(MemoryStream A_0, IDocumentObject A_1)
    {
        XmlReader a = XmlReaderFactory.ᜀ(A_0);
        // The name is checked on the node the factory's reader is on, with no FindElement search
        // first. If it does not match, nothing is set.
        if (a.LocalName == BookmarkStart.b("욌", 15))
        {
            if (A_1 is DocPicture)
            {
                // Two patterns sort each value. A value matching b is parsed after a marker string
                // is removed, with no scaling. A value matching c is parsed as a number and
                // divided by 1000: if c matches "50000", the result is 50.
                Regex b = new Regex(BookmarkStart.b("욆", 15));
                Regex c = new Regex(BookmarkStart.b("욋", 15));
                // If the brightness attribute is absent or empty, it is skipped. A value that
                // matches neither pattern leaves Brightness unchanged.
                string d = a.GetAttribute(BookmarkStart.b("잜", 15));
                if (!string.IsNullOrEmpty(d))
                {
                    // b is tested before c, so a value that matches both takes the unscaled
                    // branch.
                    if (b.IsMatch(d))
                    {
                        (A_1 as DocPicture).Brightness =
                            float.Parse(d.Replace(BookmarkStart.b("우영", 15), string.Empty),
                            NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (c.IsMatch(d))
                    {
                        (A_1 as DocPicture).Brightness =
                            float.Parse(d, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    }
                }
                // Contrast is read with the same two patterns and the same rules as brightness.
                string e = a.GetAttribute(BookmarkStart.b("워롬", 15));
                if (!string.IsNullOrEmpty(e))
                {
                    if (b.IsMatch(e))
                    {
                        (A_1 as DocPicture).Contrast =
                            float.Parse(e.Replace(BookmarkStart.b("롴", 15), string.Empty), NumberStyles.Float,
                            CultureInfo.InvariantCulture);
                        return;
                    }
                    // A c-form contrast is scaled like brightness: if c matches "25000", the
                    // result is 25.
                    if (c.IsMatch(e))
                    {
                        (A_1 as DocPicture).Contrast =
                            float.Parse(e, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a hyperlink element when the reader is positioned on one.
    /// </summary>
    private bool TryReadParagraphItem(XmlReader A_0, ParagraphItemCollection A_1)
    {
        // The result of FindElement is not used. The LocalName check below decides the outcome and
        // sees wherever FindElement left the reader.
        FindElement(A_0, BookmarkStart.b("곈", 19), BookmarkStart.b("곈", 19));
        if (A_0.LocalName == BookmarkStart.b("곈", 19))
        {
            // ReadHyperlink receives the collection and reads the element into it. True tells the
            // caller that the element was handled.
            ReadHyperlink(A_0, A_1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads an image from a file path or a web address.
    /// </summary>
    private System.Drawing.Image LoadImage(string A_0)
    {
        Image a = null;
        // A null or empty path returns null before any request or file access is tried.
        if (string.IsNullOrEmpty(A_0))
        {
            return null;
        }
        // The catch swallows any exception from the request, the decoding or the file read. A
        // failure returns whatever a holds at that point, which is normally null.
        try
        {
            // Paths with the web prefix are fetched with HttpWebRequest, and the image is decoded
            // straight from the response stream.
            if (A_0.StartsWith(BookmarkStart.b("배애", 1)) || A_0.StartsWith(BookmarkStart.b("배애", 1)))
            {
                HttpWebRequest b;
                WebResponse c;
                Stream d;
                b = (HttpWebRequest)WebRequest.Create(A_0);
                b.AllowWriteStreamBuffering = true;
                c = b.GetResponse();
                d = c.GetResponseStream();
                a = Image.FromStream(d);
                // The response is closed only after Image.FromStream has finished reading it.
                c.Close();
            }
            else
            {
                // For this prefix, the path is split on '/'. Only when exactly two non-empty parts
                // remain is the second part kept as the file path, after a string replacement. For
                // example, "p/name.png" becomes name.png before that replacement.
                if (A_0.StartsWith(BookmarkStart.b("배애", 1)))
                {
                    string[] e = A_0.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (e.Length == 2)
                    {
                        A_0 = e[1].Replace(BookmarkStart.b("배애", 1), BookmarkStart.b("배애", 1));
                    }
                }
                a = Image.FromFile(A_0);
            }
        }
        catch
        {
        }
        return a;
    }

    /// <summary>
    /// Reads the left, top, right and bottom offsets of the picture.
    /// </summary>
    /// <param name="A_0">A base stream.</param>
    /// <param name="A_1">The paragraph that receives the values.</param>
    private void ReadShapeSize(Stream A_0, PictureParagraph A_1)
    {
        // ParseDocument has already read from this stream, so it must be rewound before a new
        // reader is built.
        A_0.Position = 0;
        XmlReader a = XmlReaderFactory.ᜀ(A_0);
        // Three nested FindElement calls must all succeed. Otherwise ShapeOptions is not touched.
        if (FindElement(a, BookmarkStart.b("욌", 10), BookmarkStart.b("욌", 10)))
        {
            if (FindElement(a, BookmarkStart.b("욌", 10), BookmarkStart.b("욌", 10)))
            {
                if (FindElement(a, BookmarkStart.b("욌", 10), BookmarkStart.b("욌", 10)))
                {
                    // Each side of the new Spacing is set only when its attribute is present.
                    // ShapeOptions is assigned even if all four attributes are empty.
                    Spacing b = new Spacing();
                    string m_ExtendedProperties = a.GetAttribute(BookmarkStart.b("욆", 10));
                    string verticalPosition = a.GetAttribute(BookmarkStart.b("욆", 10));
                    string characterWidth = a.GetAttribute(BookmarkStart.b("욆", 10));
                    string twoLines = a.GetAttribute(BookmarkStart.b("욆", 10));
                    if (!string.IsNullOrEmpty(m_ExtendedProperties))
                    {
                        // Each value is divided by 1000, so "25000" gives 25. Parsing uses
                        // CurrentCulture, so the decimal separator follows the machine's culture.
                        b.Left =
                            float.Parse(m_ExtendedProperties, NumberStyles.Float,
                            CultureInfo.CurrentCulture) / 1000f;
                    }
                    if (!string.IsNullOrEmpty(verticalPosition))
                    {
                        b.Top =
                            float.Parse(verticalPosition,
                            NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                    }
                    if (!string.IsNullOrEmpty(characterWidth))
                    {
                        b.Right =
                            float.Parse(characterWidth,
                            NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                    }
                    if (!string.IsNullOrEmpty(twoLines))
                    {
                        b.Bottom =
                            float.Parse(twoLines,
                            NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                    }
                    A_1.ShapeOptions = b;
                }
            }
        }
    }

    /// <summary>
    /// Reads the offset, scale, flip and alignment of the picture fill.
    /// </summary>
    /// <param name="A_0">A base stream.</param>
    /// <param name="A_1">The paragraph that receives the values.</param>
    private void ReadShape(Stream A_0, PictureParagraph A_1)
    {
        // The stream is rewound for the same reason as in ReadShapeSize.
        A_0.Position = 0;
        XmlReader a = XmlReaderFactory.ᜀ(A_0);
        if (FindElement(a, BookmarkStart.b("욋", 1), BookmarkStart.b("욋", 1)))
        {
            if (FindElement(a, BookmarkStart.b("욋", 1), BookmarkStart.b("욋", 1)))
            {
                // IsBehindText is set as soon as both elements are found, before any attribute is
                // parsed.
                A_1.IsBehindText = true;
                // Any property whose attribute is absent keeps the value from the FillTile(100,
                // 100) constructor.
                FillTile b = new FillTile(100, 100);
                string lineColor = a.GetAttribute(BookmarkStart.b("욆", 1));
                string m_ExtendedProperties = a.GetAttribute(BookmarkStart.b("욆", 1));
                string characterType = a.GetAttribute(BookmarkStart.b("욆", 1));
                string charPosX = a.GetAttribute(BookmarkStart.b("욆", 1));
                string charPosY = a.GetAttribute(BookmarkStart.b("욆", 1));
                string charHeight = a.GetAttribute(BookmarkStart.b("욆", 1));
                if (!string.IsNullOrEmpty(lineColor))
                {
                    // Offsets are divided by 12700, so "127000" gives an OffsetX of 10.
                    b.OffsetX =
                        float.Parse(lineColor, NumberStyles.Float,
                        CultureInfo.CurrentCulture) / 12700f;
                }
                if (!string.IsNullOrEmpty(m_ExtendedProperties))
                {
                    // The flip and alignment text is converted to enum values by
                    // ShapeEnumConverter.
                    b.FlipMode = ShapeEnumConverter.ParseFlipOrientation(m_ExtendedProperties);
                }
                if (!string.IsNullOrEmpty(characterType))
                {
                    // Scales are divided by 1000, so "50000" gives 50.
                    b.ScaleX =
                        float.Parse(characterType,
                        NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                }
                // The fifth attribute read feeds ScaleY, and the fourth feeds OffsetY further
                // below.
                if (!string.IsNullOrEmpty(charPosY))
                {
                    b.ScaleY =
                        float.Parse(charPosY,
                        NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
                }
                if (!string.IsNullOrEmpty(charPosX))
                {
                    b.OffsetY =
                        float.Parse(charPosX,
                        NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
                }
                if (!string.IsNullOrEmpty(charHeight))
                {
                    b.Alignment =
                        ShapeEnumConverter.ParseRectAlignment(charHeight);
                }
                A_1.LayoutFormat = b;
            }
        }
    }

    /// <summary>
    /// Parses a picture paragraph from the stream.
    /// </summary>
    private PictureParagraph ReadBody(Stream A_0)
    {
        // Passing false lets ParseDocument run its picture-shape detection.
        return ParseDocument(A_0, false);
    }

    /// <summary>
    /// Parses a picture paragraph from the stream.
    /// </summary>
    private PictureParagraph ParseDocument(Stream A_0, bool A_1)
    {
        // The paragraph wraps the stream and the document and copies the reader's current
        // characterFormat.
        PictureParagraph a = new PictureParagraph(A_0, document);
        a.CopyFormatFrom(characterFormat);
        XmlReader k;
        // The name list is read from the stream. All attribute work and the picture, size and fill
        // passes run only when the list is non-empty and entries exists.
        List<string> b = ReadStringList(A_0);
        if (b.Count > 0 && entries != null)
        {
            ApplyNames(a, b);
            int i = 0; int count = b.Count;
            while (i < count)
            {
                string str = b[i];
                // Names for which IsFoundOrgoing is false are looked up. If no lookup runs or
                // matches, the entry stays default but is still added.
                if (!IsFoundOrgoing(a, str))
                {
                    DictionaryEntry entry = default(DictionaryEntry);
                    // When ValuePrefix is set, the map from LoadRelationships is used instead of
                    // entries.
                    if (ValuePrefix != null && ValuePrefix != String.Empty)
                    {
                        Dictionary<string, DictionaryEntry> ddd = LoadRelationships(ValuePrefix);
                        if (ddd != null)
                        {
                            entry = ddd[str];
                        }
                    }
                    else if (entries.ContainsKey(str))
                    {
                        entry = entries[str];
                    }
                    // For a repeated name, the entry added first is kept.
                    if (!a.XmlAttributes.ContainsKey(str))
                    {
                        a.XmlAttributes.Add(str, entry);
                    }
                }
                i++;
            }
            k = XmlReaderFactory.ᜀ(A_0);
            // The picture, size and fill passes run only when a.Entries has items.
            if (a.Entries.Count > 0)
            {
                // A_1 set to true skips picture detection. Otherwise, after the search, the reader
                // must be on an element with the expected name.
                if (!A_1
                    && FindElement(k, BookmarkStart.b("날", 5), BookmarkStart.b("날", 5))
                    && k.LocalName == BookmarkStart.b("욇", 5))
                {
                    // CaptureNode copies the current node into a memory stream. DetectShapeType
                    // reads that stream, so it is rewound before the second reader is built.
                    MemoryStream ms = CaptureNode(k);
                    if (DetectShapeType(ms) == WelriTec.Fields.Shape.ShapeType.PictureShape)
                    {
                        DocPicture m_docPicture = new DocPicture(document);
                        ms.Position = 0;
                        XmlReader k1 = XmlReaderFactory.ᜀ(ms);
                        // ReadPictureProperties and ReadPicture share reader k1, so ReadPicture
                        // continues from where the first call stopped.
                        ReadPictureProperties(k1, m_docPicture);
                        DocPicture picture = m_docPicture;
                        picture.IsShape = true;
                        ReadPicture(k1, m_docPicture);
                        a.Picture = picture;
                    }
                }
                // Both passes rewind A_0 themselves. ShapeOptions is set before LayoutFormat.
                ReadShapeSize(A_0, a);
                ReadShape(A_0, a);
            }
        }
        // Title and description come from the same element, and an empty attribute leaves the
        // existing value in place.
        A_0.Position = 0;
        k = XmlReaderFactory.ᜀ(A_0);
        if (FindElement(k, BookmarkStart.b("욏", 5), BookmarkStart.b("욏", 5)))
        {
            string temp1 = k.GetAttribute(BookmarkStart.b("욆", 5));
            if (!string.IsNullOrEmpty(temp1))
            {
                a.Title = temp1;
            }
            temp1 = k.GetAttribute(BookmarkStart.b("욆", 5));
            if (!string.IsNullOrEmpty(temp1))
            {
                a.Description = temp1;
            }
        }
        A_0.Position = 0;
        k = XmlReaderFactory.ᜀ(A_0);
        // IsHidden is decided by IsKnownTableAttribute on the attribute text, and only when that
        // text is non-empty.
        if (FindElement(k, BookmarkStart.b("욇", 5), BookmarkStart.b("욇", 5)))
        {
            string temp1 = k.GetAttribute(BookmarkStart.b("욆", 5));
            if (!string.IsNullOrEmpty(temp1))
            {
                a.IsHidden = IsKnownTableAttribute(temp1);
            }
        }
        k.Close();
        return a;
    }
}
