/*
 * Reads watermark and picture descriptions from XML into document objects. Most readers move an
 * XmlReader forward from the current element until they reach the next node with the same local
 * name. Along the way they split style-like attribute values on ';' into parts, and those parts
 * set sizes, scaling, layout, font and other properties. ReadTextWatermark scans the whole stream
 * with FindAttributeValue first. That scan rewinds the stream to position 0, so the reader created
 * afterwards starts from the beginning. ReadPicture copies any pending characterFormat onto the
 * new picture and clears it, so each pending format is used only once.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Graphics;
using WelriTec.Interface;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

internal partial class DocxParser : IDisposable
{
    /// <summary>
    /// Fills a picture watermark from the child elements of the current element. The loop stops at
    /// the next node with the starting local name or at EOF. Width and height found in a matching
    /// element's style attribute are turned into a scaling percentage of the picture's present
    /// size.
    /// </summary>
    private void ReadPictureWatermark(XmlReader A_0, PictureWatermark A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string localName = A_0.LocalName;
        A_0.Read();
        SkipToElement(A_0);
        while (A_0.LocalName != localName && !A_0.EOF)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }

            if (A_0.LocalName != null && A_0.LocalName == ColumnCollection.b("", 14))
            {
                string attribute = A_0.GetAttribute(ColumnCollection.b("", 14));
                // Without the attribute, the method returns at once and leaves the reader on this
                // element.
                if (attribute == null)
                {
                    return;
                }

                // float.MaxValue marks a length as not found, and scaling is computed only when
                // both lengths were parsed.
                float num5 = float.MaxValue;
                float num4 = float.MaxValue;
                string[] array = attribute.Split(';');
                string text = null;
                int num6 = 0;
                int num7 = array.Length;
                while (num6 < num7)
                {
                    text = array[num6];
                    if (text.StartsWith(ColumnCollection.b("", 14)))
                    {
                        text = text.Replace(ColumnCollection.b("", 14), string.Empty);
                        num5 = ParseLength(text);
                    }
                    else if (text.StartsWith(ColumnCollection.b("", 14)))
                    {
                        text = text.Replace(ColumnCollection.b("", 14), string.Empty);
                        num4 = ParseLength(text);
                    }
                    else
                    {
                        // Parts without ':' are ignored. Only the first two pieces reach
                        // ApplyPictureStyleProperty, so a value containing another ':' is cut
                        // short.
                        string[] array2 = text.Split(':');
                        if (array2.Length > 1)
                        {
                            ApplyPictureStyleProperty(A_1.WordPicture, array2[0], array2[1]);
                        }
                    }

                    num6++;
                }

                // For example, a picture width of 200 with a style width of 100 gives 100 / 200 *
                // 100 = 50. The height ratio is used only when the widths match. When both sizes
                // match, ScalingAuto is turned off and Scaling is left unchanged.
                if (num5 != float.MaxValue && num4 != float.MaxValue)
                {
                    float num;
                    if (A_1.WordPicture.Width != num5)
                    {
                        num = num5 / A_1.WordPicture.Width * 100f;
                        A_1.Scaling = num;
                    }
                    else if (A_1.WordPicture.Height != num4)
                    {
                        num = num4 / A_1.WordPicture.Height * 100f;
                        A_1.Scaling = num;
                    }
                    else
                    {
                        A_1.ScalingAuto = false;
                    }
                }
            }

            A_0.Read();
        }
    }

    /// <summary>
    /// Semitransparent is cleared only when no matching attribute exists anywhere in the stream;
    /// otherwise it keeps the constructor's value. The reader is created after the scan, so it
    /// reads from position 0.
    /// </summary>
    private WatermarkBase ReadTextWatermark(Stream A_0)
    {
        TextWatermark textWatermark = new TextWatermark(document);
        string text = FindAttributeValue(A_0, ColumnCollection.b("", 2), ColumnCollection.b("", 2), null);
        if (text == null)
        {
            textWatermark.Semitransparent = false;
        }

        XmlReader A_2 = XmlReaderFactory.Create(A_0);
        ReadTextWatermarkProperties(A_2, textWatermark);
        return textWatermark;
    }

    /// <summary>
    /// Walks child elements until the next node with the starting local name. One element kind sets
    /// the text and font. Another sets the colour and then the size and layout.
    /// </summary>
    private void ReadTextWatermarkProperties(XmlReader A_0, TextWatermark A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string localName = A_0.LocalName;
        A_0.Read();
        while (A_0.LocalName != localName)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }

            string name = A_0.LocalName;
            if (name != null)
            {
                if (name == ColumnCollection.b("", 9))
                {
                    if (A_0.GetAttribute(ColumnCollection.b("", 9)) != null)
                    {
                        A_1.Text = A_0.GetAttribute(ColumnCollection.b("", 9));
                    }

                    if (A_0.GetAttribute(ColumnCollection.b("", 9)) != null)
                    {
                        // ReadShapeSize writes these two values back after it sets FontSize, so
                        // the shape's pixel size ends as it was here.
                        int height = A_1.ShapeHeightInPixels;
                        int width = A_1.ShapeWidthInPixels;
                        ReadShapeSize(A_0, A_1, height, width);
                    }
                }
                else if (name == ColumnCollection.b("", 9))
                {
                    string attribute = A_0.GetAttribute(ColumnCollection.b("", 9));
                    if (attribute == null)
                    {
                        // A missing colour attribute ends the whole walk, not just this element.
                        return;
                    }

                    if (attribute == ColumnCollection.b("", 9))
                    {
                        // One specific attribute value maps to Color.Empty instead of being
                        // parsed.
                        A_1.Color = System.Drawing.Color.Empty;
                    }
                    else
                    {
                        A_1.Color = ParseColor2(attribute);
                    }

                    ReadTextWatermarkFormat(A_0, A_1);
                }
            }

            A_0.Read();
        }
    }

    /// <summary>
    /// Reads width, height and layout from a ';'-separated attribute. A null or empty attribute
    /// changes nothing.
    /// </summary>
    private void ReadTextWatermarkFormat(XmlReader A_0, TextWatermark A_1)
    {
        string attribute = A_0.GetAttribute(ColumnCollection.b("", 8));
        if (string.IsNullOrEmpty(attribute))
        {
            return;
        }

        string[] array = attribute.Split(';');
        string text = null;
        bool flag = true;
        int num = 0;
        while (num < array.Length)
        {
            text = array[num];
            if (text.StartsWith(ColumnCollection.b("", 8)))
            {
                text = text.Replace(ColumnCollection.b("", 8), string.Empty);
                // Each parsed length is multiplied by 20 and truncated. For example, 5.04 becomes
                // 100.8 and is stored as 100.
                A_1.ShapeWidthInPixels = (int)(ParseLength(text) * 20f);
            }
            else if (text.StartsWith(ColumnCollection.b("", 8)))
            {
                text = text.Replace(ColumnCollection.b("", 8), string.Empty);
                A_1.ShapeHeightInPixels = (int)(ParseLength(text) * 20f);
            }
            else if (text.StartsWith(ColumnCollection.b("", 8)))
            {
                flag = false;
            }

            num++;
        }

        // Layout is forced to Horizontal unless a part with the third prefix was present. In that
        // case Layout is left as it was.
        if (flag)
        {
            A_1.Layout = WatermarkLayout.Horizontal;
        }
    }

    /// <summary>
    /// The first ';' part gives FontName after two prefix removals. A second part is read only when
    /// there are exactly two parts.
    /// </summary>
    private void ReadShapeSize(XmlReader A_0, TextWatermark A_1, int A_2, int A_3)
    {
        string attribute = A_0.GetAttribute(ColumnCollection.b("", 17));
        if (attribute.Length == 0)
        {
            return;
        }

        string[] array2 = attribute.Split(';');
        string text = array2[0];
        text = text.Replace(ColumnCollection.b("", 17), string.Empty);
        A_1.FontName = text.Replace(ColumnCollection.b("", 17), string.Empty);
        string text2;
        if (array2.Length == 2)
        {
            text2 = array2[1];
        }
        else
        {
            text2 = string.Empty;
        }

        if (text2 != string.Empty)
        {
            if (text2 == ColumnCollection.b("", 17))
            {
                // One specific size value stands for 144 instead of a parsed length.
                A_1.FontSize = 144f;
            }
            else
            {
                text2 = text2.Replace(ColumnCollection.b("", 17), string.Empty);
                A_1.FontSize = ParseLength(text2);
            }

            // The saved shape size is restored only when a size part was present.
            A_1.ShapeHeightInPixels = A_2;
            A_1.ShapeWidthInPixels = A_3;
        }
    }

    /// <summary>
    /// Returns the first non-null value of attribute A_2 in namespace A_3 on any node whose local
    /// name is A_1, scanning in document order. The stream is rewound on both the found and
    /// not-found paths, so the caller can read it again from the start.
    /// </summary>
    private string FindAttributeValue(Stream A_0, string A_1, string A_2, string A_3)
    {
        string result = null;
        A_0.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        while (xmlReader.Read())
        {
            if (xmlReader.LocalName == A_1)
            {
                result = xmlReader.GetAttribute(A_2, A_3);
                if (result != null)
                {
                    A_0.Position = 0L;
                    return result;
                }
            }
        }

        A_0.Position = 0L;
        return null;
    }

    private DocPicture ReadPicture(MemoryStream A_0)
    {
        XmlReader A_ = XmlReaderFactory.Create(A_0);
        DocPicture docPicture = new DocPicture(document);
        if (characterFormat != null)
        {
            // The pending format is applied once and then cleared, so a later picture does not
            // inherit it.
            docPicture.CharacterFormat.ImportContainer(characterFormat);
            characterFormat = null;
        }

        ReadPictureContent(A_, docPicture);
        return docPicture;
    }

    /// <summary>
    /// For each matching child element, reads the shape attributes, marks the object as a shape,
    /// then hands the reader to the two-argument ReadPicture.
    /// </summary>
    private void ReadPictureContent(XmlReader A_0, IDocumentObject A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string localName = A_0.LocalName;
        A_0.Read();
        while (A_0.LocalName != localName)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }

            string name = A_0.LocalName;
            if (name != null && (name == ColumnCollection.b("", 6) || name == ColumnCollection.b("", 6)))
            {
                ReadShapeAttributes(A_0, A_1);
                // A_1 is expected to be a DocPicture here. The as-cast gives null otherwise, and
                // the next line would throw.
                DocPicture docPicture = A_1 as DocPicture;
                docPicture.IsShape = true;
                ReadPicture(A_0, A_1);
            }

            A_0.Read();
        }
    }

    /// <summary>
    /// Advances the reader to the next node with the current local name and leaves it there. An
    /// empty element leaves the reader where it was.
    /// </summary>
    private void SkipElement(XmlReader A_0)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }

        string localName = A_0.LocalName;
        A_0.Read();
        while (A_0.LocalName != localName)
        {
            A_0.Read();
        }
    }
}
