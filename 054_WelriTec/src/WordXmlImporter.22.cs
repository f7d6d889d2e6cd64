/*
 * Reads pieces of a WordprocessingML-style XML document into the importer's objects: a text
 * watermark's text, font, colour and size, a picture or shape with its image, crop, wrap and
 * border settings, and single attribute lookups from a raw stream. Each element reader takes an
 * XmlReader placed on a start tag and walks its children until it meets a node with the same local
 * name, leaving the reader on that closing node for the caller's next Read. ReadPicture hands the
 * picture-level character format, held in a field, to the new picture and clears it. ReadShape
 * then runs ReadPictureAttributes2 before ReadPictureAttributes on each matching child. The
 * element-name-to-case table is built on first use and kept in LookupTables for later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Fills A_1 from the children of the current element. If the colour attribute is missing, it
    /// returns at once without reading any later children.
    /// </summary>
    private void ReadWatermark(XmlReader A_0, TextWatermark A_1) {
        if (A_0.IsEmptyElement)
        {
            return;
        }
        string a = A_0.LocalName;
        A_0.Read();
        // The loop ends on the first node whose local name equals the parent's, normally its end
        // tag; nodes that are not elements are stepped over.
        while (A_0.LocalName != a)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string c = A_0.LocalName;
            if (c == BookmarkStart.b("", 17))
            {
                if (A_0.GetAttribute(BookmarkStart.b("", 17)) != null)
                {
                    A_1.Text = A_0.GetAttribute(BookmarkStart.b("", 17));
                }
                if (A_0.GetAttribute(BookmarkStart.b("", 17)) != null)
                {
                    // The current shape height and width are captured here and handed to
                    // ReadWatermarkFont, which writes them back after it sets the font size.
                    int d = A_1.ShapeHeightInPixels;
                    int e = A_1.ShapeWidthInPixels;
                    ReadWatermarkFont(A_0, A_1, d, e);
                }
            }
            else if (c == BookmarkStart.b("", 17))
            {
                string color = A_0.GetAttribute(BookmarkStart.b("", 17));
                if (color == null)
                {
                    return;
                }
                // One particular colour value maps to Color.Empty; any other value goes through
                // ParseColor.
                if (color == BookmarkStart.b("", 17))
                {
                    A_1.Color = Color.Empty;
                }
                else
                {
                    A_1.Color = ParseColor(color);
                }
                ReadWatermarkStyle(A_0, A_1);
            }
            A_0.Read();
        }
    }
    /// <summary>
    /// Reads the semicolon-separated style attribute. For the width and height entries, the prefix
    /// is stripped, the value is parsed, then multiplied by 20 and truncated; for example, a parsed
    /// 12.5 gives 250.
    /// </summary>
    private void ReadWatermarkStyle(XmlReader A_0, TextWatermark A_1)
    {
        string b = A_0.GetAttribute(BookmarkStart.b("", 5));
        if (b.Length == 0)
        {
            return;
        }
        string[] array = b.Split(new char[] { ';' });
        // Layout becomes Horizontal unless some entry starts with the third prefix; that entry
        // only clears the flag and sets nothing else.
        bool flag = true;
        foreach (string text in array)
        {
            if (text.StartsWith(BookmarkStart.b("", 5)))
            {
                string value = text.Replace(BookmarkStart.b("", 5), string.Empty);
                A_1.ShapeWidthInPixels = (int)(ParseDimension(value) * 20f);
            }
            else if (text.StartsWith(BookmarkStart.b("", 5)))
            {
                string value = text.Replace(BookmarkStart.b("", 5), string.Empty);
                A_1.ShapeHeightInPixels = (int)(ParseDimension(value) * 20f);
            }
            else if (text.StartsWith(BookmarkStart.b("", 5)))
            {
                flag = false;
            }
        }
        if (flag)
        {
            A_1.Layout = WatermarkLayout.Horizontal;
        }
    }
    /// <summary>
    /// A_2 is the height and A_3 the width, matching the order in which ReadWatermark passes them.
    /// </summary>
    private void ReadWatermarkFont(XmlReader A_0, TextWatermark A_1, int A_2, int A_3)
    {
        string attribute = A_0.GetAttribute(BookmarkStart.b("", 6));
        if (attribute.Length == 0)
        {
            return;
        }
        string[] source = attribute.Split(new char[]
        {
            ';'
        });
        // The font name is always taken from the first part, with two substrings removed in turn.
        string fontName = source[0].Replace(BookmarkStart.b("", 6), string.Empty);
        A_1.FontName = fontName.Replace(BookmarkStart.b("", 6), string.Empty);
        // A font size is read only when the attribute splits into exactly two parts; with one part
        // or three or more, both the size and the shape dimensions stay unchanged.
        string value = source.Length == 2 ? source[1] : string.Empty;
        if (value != string.Empty)
        {
            // One special value means the default size of 144; any other value has its suffix
            // stripped and is parsed as a dimension.
            if (value == BookmarkStart.b("", 6))
            {
                A_1.FontSize = 144f;
            }
            else
            {
                A_1.FontSize = ParseDimension(value.Replace(BookmarkStart.b("", 6), string.Empty));
            }
            A_1.ShapeHeightInPixels = A_2;
            A_1.ShapeWidthInPixels = A_3;
        }
    }
    /// <summary>
    /// Returns the A_2 attribute in namespace A_3 from the first A_1 element that has it, or null
    /// if no such element does. The stream is rewound before reading and again before either
    /// return, so callers can read it afresh.
    /// </summary>
    private string ReadAttributeFromStream(Stream A_0, string A_1, string A_2, string A_3) {
        A_0.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        while (xmlReader.Read())
        {
            if (xmlReader.LocalName == A_1)
            {
                string attribute = xmlReader.GetAttribute(A_2, A_3);
                if (attribute != null)
                {
                    A_0.Position = 0L;
                    return attribute;
                }
            }
        }
        A_0.Position = 0L;
        return null;
    }
    /// <summary>
    /// A_0 should already hold the picture markup positioned where reading should begin, since no
    /// rewind happens here.
    /// </summary>
    private DocPicture ReadPicture(MemoryStream A_0)
    {
        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        DocPicture docPicture = new DocPicture(this.document);
        if (this.characterFormat != null)
        {
            docPicture.CharacterFormat.ImportContainer(this.characterFormat);
        }
        // The pending character format is cleared so it applies only to this picture and not to
        // the next object read.
        this.characterFormat = null;
        this.ReadShape(xmlReader, docPicture);
        return docPicture;
    }
    private void ReadShape(XmlReader A_0, IDocumentObject A_1) {
        if (!A_0.IsEmptyElement)
        {
            string a = A_0.LocalName;
            A_0.Read();
            while (A_0.LocalName != a)
            {
                if (A_0.NodeType != XmlNodeType.Element)
                {
                    A_0.Read();
                }
                else
                {
                    string b = A_0.LocalName;
                    // Either of two element names is treated as a shape. The second attribute
                    // reader runs before IsShape is set, and the first runs after.
                    if (b == BookmarkStart.b("", 7) || b == BookmarkStart.b("", 7))
                    {
                        this.ReadPictureAttributes2(A_0, A_1);
                        (A_1 as DocPicture).IsShape = true;
                        this.ReadPictureAttributes(A_0, A_1);
                    }
                    A_0.Read();
                }
            }
        }
    }
    /// <summary>
    /// Advances to the matching closing node and leaves the reader on it; an empty element is left
    /// untouched.
    /// </summary>
    private void SkipElement(XmlReader A_0)
    {
        if (!A_0.IsEmptyElement)
        {
            string a = A_0.LocalName;
            A_0.Read();
            while (A_0.LocalName != a)
            {
                A_0.Read();
            }
        }
    }
    private void ReadPictureAttributes(XmlReader A_0, IDocumentObject A_1) {
        if (A_0.IsEmptyElement)
        {
            return;
        }
        string a = A_0.LocalName;
        A_0.Read();
        DocPicture docPicture = A_1 as DocPicture;
        while (A_0.LocalName != a)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string b = A_0.LocalName;
            // The shared map is built once on first use and reused by later calls. Its keys are
            // element names and its values are the case numbers 0 to 7 of the switch below.
            if (LookupTables.PictureElementMap == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(8)
                {
                    {
                        BookmarkStart.b("", 9),
                        0
                    },
                    {
                        BookmarkStart.b("", 9),
                        1
                    },
                    {
                        BookmarkStart.b("", 9),
                        2
                    },
                    {
                        BookmarkStart.b("", 9),
                        3
                    },
                    {
                        BookmarkStart.b("", 9),
                        4
                    },
                    {
                        BookmarkStart.b("", 9),
                        5
                    },
                    {
                        BookmarkStart.b("", 9),
                        6
                    },
                    {
                        BookmarkStart.b("", 9),
                        7
                    }
                };
                LookupTables.PictureElementMap = dictionary;
            }
            int num;
            if (b != null && LookupTables.PictureElementMap.TryGetValue(b, out num))
            {
                switch (num)
                {
                    case 0:
                        {
                            string strA = A_0.GetAttribute(BookmarkStart.b("", 9), this.attributeNames[BookmarkStart.b("", 9)]);
                            if (!string.IsNullOrEmpty(strA))
                            {
                                // The picture is marked as a header picture when BufferedText
                                // starts with either of two prefixes, and this flag is also passed
                                // to LoadPicture.
                                bool flag = this.BufferedText.StartsWith(BookmarkStart.b("", 9)) || this.BufferedText.StartsWith(BookmarkStart.b("", 9));
                                // Width and height are saved around LoadPicture and restored after
                                // it, so the size already read from the markup wins over whatever
                                // loading the image sets.
                                float width = docPicture.Width;
                                float height = docPicture.Height;
                                this.LoadPicture(docPicture, strA, flag, false);
                                docPicture.Width = width;
                                docPicture.Height = height;
                                docPicture.IsHeaderPicture = flag;
                            }
                            string title = A_0.GetAttribute(BookmarkStart.b("", 9), this.attributeNames[BookmarkStart.b("", 9)]);
                            if (title != null)
                            {
                                docPicture.Title = title;
                            }
                            string text = A_0.GetAttribute(BookmarkStart.b("", 9));
                            if (text != null && text.EndsWith(BookmarkStart.b("", 9)))
                            {
                                // Crop values carry a suffix and are fixed-point with 65536 as one
                                // whole; for example, "6554" plus the suffix gives about 0.1.
                                // Values without the suffix are ignored.
                                docPicture.CropFromTop = float.Parse(text.Replace(BookmarkStart.b("", 9), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                            }
                            text = A_0.GetAttribute(BookmarkStart.b("", 9));
                            if (text != null && text.EndsWith(BookmarkStart.b("", 9)))
                            {
                                docPicture.CropFromBottom = float.Parse(text.Replace(BookmarkStart.b("", 9), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                            }
                            text = A_0.GetAttribute(BookmarkStart.b("", 9));
                            if (text != null && text.EndsWith(BookmarkStart.b("", 9)))
                            {
                                docPicture.CropFromLeft = float.Parse(text.Replace(BookmarkStart.b("", 9), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                            }
                            text = A_0.GetAttribute(BookmarkStart.b("", 9));
                            if (text != null && text.EndsWith(BookmarkStart.b("", 9)))
                            {
                                docPicture.CropFromRight = float.Parse(text.Replace(BookmarkStart.b("", 9), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
                            }
                            string chromaKey = A_0.GetAttribute(BookmarkStart.b("", 9));
                            if (chromaKey != null)
                            {
                                docPicture.ChromaKey = this.ParseColor(chromaKey);
                            }
                            break;
                        }
                    case 1:
                        {
                            string str = A_0.GetAttribute(BookmarkStart.b("", 9));
                            // The border type is applied only when the picture is not already
                            // marked as having no border.
                            if (!docPicture.Borders.NoBorder)
                            {
                                docPicture.Borders.BorderType = this.BorderStyleFromName(str);
                            }
                            break;
                        }
                    case 2:
                        {
                            string attribute = A_0.GetAttribute(BookmarkStart.b("", 9));
                            if (attribute != null)
                            {
                                docPicture.TextWrappingStyle = this.ParseTextWrappingStyle(attribute);
                            }
                            attribute = A_0.GetAttribute(BookmarkStart.b("", 9));
                            if (attribute != null)
                            {
                                docPicture.TextWrappingType = this.ParseTextWrappingType(attribute);
                            }
                            break;
                        }
                    case 3:
                        this.ReadBorder(A_0, docPicture.Borders.Top);
                        break;
                    case 4:
                        this.ReadBorder(A_0, docPicture.Borders.Left);
                        break;
                    case 5:
                        this.ReadBorder(A_0, docPicture.Borders.Bottom);
                        break;
                    case 6:
                        this.ReadBorder(A_0, docPicture.Borders.Right);
                        break;
                    case 7:
                        {
                            string value = A_0.GetAttribute(BookmarkStart.b("", 9));
                            if (!string.IsNullOrEmpty(value))
                            {
                                // Any non-empty value sets LockAspectRatio to whatever
                                // IsKnownAttributeName returns for it.
                                docPicture.LockAspectRatio = this.IsKnownAttributeName(value);
                            }
                            break;
                        }
                }
            }
            // Each child is advanced past whether or not its name was in the map.
            A_0.Read();
        }
    }
    private void ReadBorder(XmlReader A_0, Border A_1) {
        string text = A_0.GetAttribute(BookmarkStart.b("", 14));
        if (text != null)
        {
            BorderStyle value = this.ParseBorderStyle(text);
            A_1.BorderType = value;
        }
        text = A_0.GetAttribute(BookmarkStart.b("", 14));
        if (text != null)
        {
            // The width attribute is divided by 8 with integer division before being stored as a
            // byte; for example, 12 becomes 1 and 4 becomes 0.
            int num = int.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture) / 8;
            A_1.LineWidth = (byte)num;
        }
        text = A_0.GetAttribute(BookmarkStart.b("", 14));
        // Shadow is only ever switched on here, for any of three values, and is never cleared by
        // this method.
        if (text == BookmarkStart.b("", 14) || text == BookmarkStart.b("", 14) || text == BookmarkStart.b("", 14))
        {
            A_1.Shadow = true;
        }
    }
}
