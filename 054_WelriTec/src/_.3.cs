/*
 * Reads watermark and picture settings from XML streams into document objects. CreateWatermark
 * probes the stream with FindAttributeValue, then builds a TextWatermark through
 * ReadTextWatermark, which hands off to ReadWatermarkFont and ReadWatermarkStyle. ReadDocPicture
 * fills a DocPicture through ReadPictureObject. Each element reader follows the same pattern: it
 * returns at once on an empty element, records the starting local name, and reads forward,
 * skipping non-element nodes. It stops when the reader reaches a node with that same local name
 * again. The pending characterFormat field is consumed by ReadDocPicture, so it applies to only
 * one picture.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class sprἱ : IDisposable
{
    private void ReadPictureWatermark(XmlReader A_0, PictureWatermark A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }

        // The loop ends at the next node carrying this local name, or at end of input.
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

            if (A_0.LocalName == WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔ᾖ擘톜ᬘ", 8))
            {
                string text4 = A_0.GetAttribute(WelriTec.BookmarkStart.b(@"ꒁⶃ켅㶇毉ᾋཌྷᄏྏᖑ⚓", 8));
                if (text4 == null)
                {
                    // A missing style attribute ends the whole read, leaving the reader inside the
                    // element.
                    return;
                }

                // float.MaxValue marks a dimension that was not found, and scaling is applied only
                // when both dimensions were parsed.
                float value = float.MaxValue;
                float value2 = float.MaxValue;
                string[] array = text4.Split(';');
                string text5 = null;
                int num = 0;
                int num2 = array.Length;
                while (num < num2)
                {
                    text5 = array[num];
                    if (text5.StartsWith(WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔ᾖ擘톜", 8)))
                    {
                        text5 = text5.Replace(WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔ᾖ擘톜", 8), string.Empty);
                        value = ParseDimension(text5);
                    }
                    else if (text5.StartsWith(WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔ᾖᬘ", 8)))
                    {
                        text5 = text5.Replace(WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔ᾖᬘ", 8), string.Empty);
                        value2 = ParseDimension(text5);
                    }
                    else
                    {
                        // Entries without a recognised prefix are treated as "name:value" pairs,
                        // and entries with no colon are ignored.
                        string[] pair = text5.Split(':');
                        if (pair.Length > 1)
                        {
                            ApplyPictureProperty(A_1.WordPicture, pair[0], pair[1]);
                        }
                    }

                    num++;
                }

                if (value != float.MaxValue && value2 != float.MaxValue)
                {
                    // Scaling is a percentage of the picture's own size. For example, a picture
                    // 200 wide with a parsed width of 100 gives 100 / 200 * 100 = 50. Height is
                    // consulted only when the widths match.
                    if (A_1.WordPicture.Width != value)
                    {
                        A_1.Scaling = value / A_1.WordPicture.Width * 100f;
                    }
                    else if (A_1.WordPicture.Height != value2)
                    {
                        A_1.Scaling = value2 / A_1.WordPicture.Height * 100f;
                    }
                    else
                    {
                        // When both sizes equal the picture's own size, no scaling is set and
                        // automatic scaling is switched off.
                        A_1.ScalingAuto = false;
                    }
                }
            }

            A_0.Read();
        }
    }

    private WatermarkBase CreateWatermark(Stream A_0)
    {
        TextWatermark textWatermark = new TextWatermark(document);

        // FindAttributeValue rewinds the stream on both its return paths, so the reader created
        // below starts from the beginning.
        string text = FindAttributeValue(
            A_0,
            WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔ᾖ擘", 9),
            WelriTec.BookmarkStart.b(@"ۜᗞ舠詢ᣤ냦恨唪⃬狮ꃰ๲傴ㇶጸʺ歼뛾마듂㳌䓎躐镒俔ᣖ䛘暚곜", 9),
            null);
        if (text == null)
        {
            // An absent attribute anywhere in the stream turns semi-transparency off, and any
            // match leaves the default.
            textWatermark.Semitransparent = false;
        }

        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        ReadTextWatermark(xmlReader, textWatermark);
        return textWatermark;
    }

    private void ReadTextWatermark(XmlReader A_0, TextWatermark A_1)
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
            // Text and font are set from this element, while color and shape size come from the
            // other branch.
            if (name == WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔灚灌", 1))
            {
                if (A_0.GetAttribute(WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔ឆ儌㹎㝐錒ฒﾔ磖缘靚", 1)) != null)
                {
                    A_1.Text = A_0.GetAttribute(WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔ឆ儌㹎㝐錒ฒﾔ磖缘靚", 1));
                }

                if (A_0.GetAttribute(WelriTec.BookmarkStart.b(@"ꒁⶃ켅㶇毉ᾋཌྷᄏྏᖑ⚓", 1)) != null)
                {
                    // The current shape size is captured so that ReadWatermarkFont can write it
                    // back after setting the font size.
                    int text6 = A_1.ShapeHeightInPixels;
                    int text7 = A_1.ShapeWidthInPixels;
                    ReadWatermarkFont(A_0, A_1, text6, text7);
                }
            }
            else if (name == WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔䞚䞌", 1))
            {
                string attribute = A_0.GetAttribute(WelriTec.BookmarkStart.b(@"ꒁⶃ켅㶇毉ᾋཌྷᄏྞᆓ┕", 1));
                if (attribute == null)
                {
                    // A missing color attribute stops reading the rest of the watermark.
                    return;
                }

                // One specific value maps to Color.Empty, and every other value goes through
                // ParseColor.
                if (attribute != WelriTec.BookmarkStart.b(@"◜ꍴ_㿥", 1))
                {
                    A_1.Color = ParseColor(attribute);
                }
                else
                {
                    A_1.Color = Color.Empty;
                }

                // The style is read from the same element that supplied the color.
                ReadWatermarkStyle(A_0, A_1);
            }

            A_0.Read();
        }
    }

    /// <summary>
    /// Expects the style attribute to exist, and an empty value returns without changes.
    /// </summary>
    private void ReadWatermarkStyle(XmlReader A_0, TextWatermark A_1)
    {
        string text = A_0.GetAttribute(WelriTec.BookmarkStart.b(@"ꒁⶃ켅㶇毉ᾋཌྷᄏྏᖑ⚓", 2));
        if (text.Length == 0)
        {
            return;
        }

        string[] array = text.Split(';');
        string text2 = null;
        bool flag = true;
        int num = 0;
        int num2 = array.Length;
        while (num < num2)
        {
            text2 = array[num];
            if (text2.StartsWith(WelriTec.BookmarkStart.b(@"渀藂", 2)))
            {
                text2 = text2.Replace(WelriTec.BookmarkStart.b(@"渀藂", 2), string.Empty);
                // Parsed dimensions are multiplied by 20. For example, 36 becomes 720, and the
                // result is truncated to int.
                A_1.ShapeWidthInPixels = (int)(ParseDimension(text2) * 20f);
            }
            else if (text2.StartsWith(WelriTec.BookmarkStart.b(@"渀葂ᭀ벂ꩆ", 2)))
            {
                text2 = text2.Replace(WelriTec.BookmarkStart.b(@"渀葂ᭀ벂ꩆ", 2), string.Empty);
                A_1.ShapeHeightInPixels = (int)(ParseDimension(text2) * 20f);
            }
            else if (text2.StartsWith(WelriTec.BookmarkStart.b(@"洀藂", 2)))
            {
                // Layout is forced to Horizontal unless some entry carries this prefix, in which
                // case the existing layout is kept.
                flag = false;
            }

            num++;
        }

        if (flag)
        {
            A_1.Layout = WatermarkLayout.Horizontal;
        }
    }

    private void ReadWatermarkFont(XmlReader A_0, TextWatermark A_1, int A_2, int A_3)
    {
        string text = A_0.GetAttribute(WelriTec.BookmarkStart.b(@"ꒁⶃ켅㶇毉ᾋཌྷᄏྏᖑ⚓", 12));
        if (text.Length == 0)
        {
            return;
        }

        string[] array = text.Split(';');
        // The first semicolon entry is the font name after its prefix is stripped.
        string fontName = array[0];
        fontName = fontName.Replace(WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔倚儌", 12), string.Empty);
        A_1.FontName = fontName.Replace(WelriTec.BookmarkStart.b(@"◜ꍴ_㿎좐껒胔倚儌", 12), string.Empty);
        // A size is read only when there are exactly two entries. One entry, or three or more,
        // leaves FontSize unchanged.
        string text2 = (array.Length == 2) ? array[1] : string.Empty;
        if (text2 == string.Empty)
        {
            return;
        }

        if (text2 == WelriTec.BookmarkStart.b(@"渀ǀɈ͊", 12))
        {
            // This token maps to a fixed size of 144, and any other text has the token removed and
            // is parsed as a number.
            A_1.FontSize = 144f;
        }
        else
        {
            text2 = text2.Replace(WelriTec.BookmarkStart.b(@"渀ǀɈ͊", 12), string.Empty);
            A_1.FontSize = ParseDimension(text2);
        }

        // On the paths that set FontSize, the shape size is restored to the values captured by the
        // caller.
        A_1.ShapeHeightInPixels = A_2;
        A_1.ShapeWidthInPixels = A_3;
    }

    private string FindAttributeValue(Stream A_0, string A_1, string A_2, string A_3)
    {
        // The stream is rewound before scanning so the search always covers the whole document,
        // whatever the caller's position.
        A_0.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        while (xmlReader.Read())
        {
            if (xmlReader.LocalName == A_1)
            {
                // Only the first element with a non-null attribute counts, and later matches are
                // never examined.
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

    private DocPicture ReadDocPicture(MemoryStream A_0)
    {
        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        DocPicture docPicture = new DocPicture(document);
        // A pending character format is imported into the new picture and then cleared, so it is
        // used once.
        if (characterFormat != null)
        {
            docPicture.CharacterFormat.ImportContainer(characterFormat);
        }

        characterFormat = null;
        ReadPictureObject(xmlReader, docPicture);
        return docPicture;
    }

    private void ReadPictureObject(XmlReader A_0, IDocumentObject A_1)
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
            // Two element names are accepted here. For either one, A_1 must be a DocPicture, since
            // it is cast and marked as a shape before ReadPicture runs.
            if (name == WelriTec.BookmarkStart.b(@"ۜᗜ舌詞ᣠ냢恌唦⃤犢ꂬ๮催㇮ጰʲ歗", 12)
                || name == WelriTec.BookmarkStart.b(@"ۜᗜ舌詞ᣠ냢恌唦⃤犢ꂬ๮催㇮ጰʲ歗뛖마", 12))
            {
                ReadPictureAttributes(A_0, A_1);
                DocPicture docPicture = A_1 as DocPicture;
                docPicture.IsShape = true;
                ReadPicture(A_0, A_1);
            }

            A_0.Read();
        }
    }

    /// <summary>
    /// Advances the reader to the next node with the current element's local name, and leaves an
    /// empty element where it is.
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
