/*
 * Reads shape-related DOCX XML into the document model. It covers a background's pattern fill and
 * image, and a text box's fill image, wrapping, text direction, insets, line format, style
 * declarations and body content. Most helpers read attributes from the element the XmlReader is on
 * and map keyword strings to enum members, with a default when the attribute is missing or matches
 * nothing. Image references go through ResolveValue and then ReadImageData. Fill images are also
 * cached by resolved path in NameIndexes, so a repeated reference reuses the stored image.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// The attribute is read while the reader is still on the element, before the reader is handed
    /// to CopyNodeToStream. PatternFill is set whether or not an image reference exists; image
    /// bytes are loaded only when the attribute is present.
    /// </summary>
    private void ReadBackground(XmlReader reader, Background background)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 1), this.namespaceUris[BookmarkStart.b("", 1)]);
        background.PatternFill = this.CopyNodeToStream(reader);
        if (attribute == null)
        {
            return;
        }
        bool isRelationship = this.ValuePrefix.StartsWith(BookmarkStart.b("", 1))
            || this.ValuePrefix.StartsWith(BookmarkStart.b("", 1));
        // The value prefix decides whether the attribute is resolved as a relationship reference.
        // The third argument is false in both callers in this class.
        string path = this.ResolveValue(attribute, isRelationship, false);
        background.PatternImageBytes = this.ReadImageData(path);
    }

    /// <summary>
    /// A fillType equal to the one keyword gives Picture. Any other value, null included, gives
    /// Texture. The type is set before the image is resolved, so it stays set even if loading the
    /// image fails.
    /// </summary>
    private void ReadFillImage(XmlReader reader, TextBox textBox, string fillType)
    {
        string str = reader.GetAttribute(BookmarkStart.b("", 16), this.namespaceUris[BookmarkStart.b("", 16)]);
        if (str == null)
        {
            return;
        }
        bool flag = this.ValuePrefix.StartsWith(BookmarkStart.b("", 16))
            || this.ValuePrefix.StartsWith(BookmarkStart.b("", 16));
        if (fillType == BookmarkStart.b("", 16))
        {
            textBox.Format.FillEfects.Type = BackgroundType.Picture;
        }
        else
        {
            textBox.Format.FillEfects.Type = BackgroundType.Texture;
        }
        string path = this.ResolveValue(str, flag, false);
        // NameIndexes acts as a path-to-index cache. A path already seen takes its record from the
        // document's image collection by the cached index, so the file is read only once.
        if (this.NameIndexes().ContainsKey(path))
        {
            textBox.Format.FillEfects.ImageRecord = this.document.Images.ᜀ(this.NameIndexes()[path]);
            return;
        }
        byte[] imageBytes = this.ReadImageData(path);
        ImageData record = new ImageData(imageBytes);
        textBox.Format.FillEfects.ImageRecord = record;
        this.document.Images.ᜀ(record);
        // The cached index is taken from the record after the record has been passed to the
        // document's image collection.
        this.NameIndexes().Add(path, record.GetImageIndex());
    }

    /// <summary>
    /// Exact, case-sensitive string comparison. Null and unrecognised values both fall back to
    /// InFrontOfText.
    /// </summary>
    private TextWrappingStyle ParseWrappingStyle(string value)
    {
        if (value == null)
        {
            return TextWrappingStyle.InFrontOfText;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return TextWrappingStyle.Square;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return TextWrappingStyle.Tight;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return TextWrappingStyle.Through;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return TextWrappingStyle.TopAndBottom;
        }
        if (value == BookmarkStart.b("", 14))
        {
            return TextWrappingStyle.Inline;
        }
        return TextWrappingStyle.InFrontOfText;
    }

    /// <summary>
    /// Null or any value that matches neither keyword yields Both.
    /// </summary>
    private TextWrappingType ParseWrappingType(string value)
    {
        if (value == null)
        {
            return TextWrappingType.Both;
        }
        if (value == BookmarkStart.b("", 0))
        {
            return TextWrappingType.Left;
        }
        if (value == BookmarkStart.b("", 0))
        {
            return TextWrappingType.Right;
        }
        return TextWrappingType.Both;
    }

    /// <summary>
    /// Acts only on the two accepted element names, and returns at once for an empty element, which
    /// has no content to read.
    /// </summary>
    internal void ReadShapeContent(XmlReader reader, IDocumentObject shape)
    {
        if (reader.LocalName != BookmarkStart.b("", 14) && reader.LocalName != BookmarkStart.b("", 14))
        {
            return;
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The starting element's local name is kept as the loop's stop marker. Reading ends at the
        // next node with that name, or at EOF.
        string attribute = reader.LocalName;
        reader.Read();
        // An empty first child whose lowercased name matches the keyword means there is nothing to
        // read, and the text box is left untouched.
        if (reader.IsEmptyElement && reader.LocalName.ToLower() == BookmarkStart.b("", 14))
        {
            return;
        }
        // Resets the shared characterFormat field before nested paragraphs are read.
        this.characterFormat = null;
        // shape must be a ShapeObject. Any other type makes the cast null, and reading
        // InternerTextbox then throws a NullReferenceException.
        TextBox box = (shape as ShapeObject).InternerTextbox;
        while (reader.LocalName != attribute && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string str2 = reader.LocalName;
                if (str2 == BookmarkStart.b("", 14))
                {
                    IParagraph paragraph = box.Body.AddParagraph();
                    this.ReadParagraphItems(reader, paragraph.Items);
                }
                else if (str2 == BookmarkStart.b("", 14))
                {
                    ITable table = box.Body.AddTable();
                    this.ReadTable(reader, table as Table);
                    // A table is added to the body before it is read. If reading produces no rows,
                    // the table is removed so the body keeps no empty tables.
                    if (table.Rows.Count <= 0 && box.Body.Items.Contains(table))
                    {
                        box.Body.Items.Remove(table);
                    }
                }
                else if (str2 == BookmarkStart.b("", 14))
                {
                    IStructureDocument document = box.Body.GetStructureDocument();
                    this.ReadSdtProperties(reader, document as StructureDocumentTag);
                }
            }
            // Each pass moves one node forward and then calls SkipToElement before the stop test
            // runs again.
            reader.Read();
            this.SkipToElement(reader);
        }
    }

    private void ReadTextDirection(XmlReader reader, TextBox textBox)
    {
        // Matching uses Contains, so each keyword may appear anywhere in the value.
        string value = reader.GetAttribute(BookmarkStart.b("", 16));
        if (value == null)
        {
            return;
        }
        // The fit-to-text flag is checked on its own and can be set alongside a direction.
        if (value.Contains(BookmarkStart.b("", 16)))
        {
            textBox.Format.IsFitShapeToText = true;
        }
        // Only the first matching direction keyword sets LayoutFlowAlt. With no match, the current
        // direction is kept.
        if (value.Contains(BookmarkStart.b("", 16)))
        {
            textBox.Format.LayoutFlowAlt = TextDirection.LeftToRight;
        }
        else if (value.Contains(BookmarkStart.b("", 16)))
        {
            textBox.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
        }
        else if (value.Contains(BookmarkStart.b("", 16)))
        {
            textBox.Format.LayoutFlowAlt = TextDirection.RightToLeft;
        }
        else if (value.Contains(BookmarkStart.b("", 16)))
        {
            textBox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
        }
    }

    private void ReadInsets(XmlReader reader, TextBox textBox)
    {
        string value = reader.GetAttribute(BookmarkStart.b("", 3));
        if (value == null)
        {
            return;
        }
        // Replace removes every occurrence of the marker substring, not only a trailing one.
        value = value.Replace(BookmarkStart.b("", 3), string.Empty);
        string[] strArray = value.Split(new char[] { ',' });
        // Positions 0 to 3 set Left, Top, Right and Bottom; entries past the fourth are ignored.
        // An empty entry keeps its margin unchanged. For a value shaped like "x,,y", Left comes
        // from x, Top stays as it was, and Right comes from y.
        for (int index = 0; index < strArray.Length; index++)
        {
            if (strArray[index] == string.Empty)
            {
                continue;
            }
            float inset = this.ParseLength(strArray[index]);
            if (index == 0)
            {
                textBox.Format.InternalMargin.Left = inset;
            }
            else if (index == 1)
            {
                textBox.Format.InternalMargin.Top = inset;
            }
            else if (index == 2)
            {
                textBox.Format.InternalMargin.Right = inset;
            }
            else if (index == 3)
            {
                textBox.Format.InternalMargin.Bottom = inset;
            }
        }
    }

    /// <summary>
    /// Converts a length string to points. Empty gives 0. One suffix is parsed as a plain number,
    /// another is read as inches, and anything else is read as millimetres; for example "10" is
    /// converted from 10 mm. Parsing uses the invariant culture, so text such as "1,5" makes the
    /// parse throw a FormatException.
    /// </summary>
    private float ParseLength(string value)
    {
        if (value == string.Empty)
        {
            return 0f;
        }
        if (value.EndsWith(BookmarkStart.b("", 19)))
        {
            return 0f;
        }
        float num = float.MaxValue;
        if (value.EndsWith(BookmarkStart.b("", 19)))
        {
            // Replace strips every occurrence of the suffix before parsing.
            value = value.Replace(BookmarkStart.b("", 19), string.Empty);
            num = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        else if (value.EndsWith(BookmarkStart.b("", 19)))
        {
            value = value.Replace(BookmarkStart.b("", 19), string.Empty);
            num = (float) UnitConverter.GetSharedInstance().ConvertUnits(Convert.ToDouble(value, CultureInfo.InvariantCulture), PrintUnits.Inch, PrintUnits.Point);
        }
        else
        {
            float num2 = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            num = (float) UnitConverter.GetSharedInstance().ConvertUnits((double) num2, PrintUnits.Millimeter, PrintUnits.Point);
        }
        return num;
    }

    private void ReadLineFormat(XmlReader reader, TextBox textBox)
    {
        // Each attribute is applied only when present. An absent one leaves the current dashing or
        // style as it is.
        string str = reader.GetAttribute(BookmarkStart.b("", 10));
        if (str != null)
        {
            textBox.Format.LineDashing = this.ParseLineDashing(str);
        }
        string str2 = reader.GetAttribute(BookmarkStart.b("", 10));
        if (str2 != null)
        {
            textBox.Format.LineStyle = this.ParseLineStyle(str2);
        }
    }

    private LineDashing ParseLineDashing(string value)
    {
        if (value == null)
        {
            return LineDashing.Solid;
        }
        // The keyword table is built on the first call and cached in a static field, so later
        // calls only look up values.
        if (KeywordTables.TokenTable072 == null)
        {
            Dictionary<string, int> dictionary1 = new Dictionary<string, int>(7);
            dictionary1.Add(BookmarkStart.b("", 1), 0);
            dictionary1.Add(BookmarkStart.b("", 1), 1);
            dictionary1.Add(BookmarkStart.b("", 1), 2);
            dictionary1.Add(BookmarkStart.b("", 1), 3);
            dictionary1.Add(BookmarkStart.b("", 1), 4);
            dictionary1.Add(BookmarkStart.b("", 1), 5);
            dictionary1.Add(BookmarkStart.b("", 1), 6);
            KeywordTables.TokenTable072 = dictionary1;
        }
        int num;
        if (!KeywordTables.TokenTable072.TryGetValue(value, out num))
        {
            return LineDashing.Solid;
        }
        // Codes 0 and 1 both map to Dot. Null and keywords not in the table give Solid.
        switch (num)
        {
            case 0:
            case 1:
                return LineDashing.Dot;
            case 2:
                return LineDashing.DashGEL;
            case 3:
                return LineDashing.DashDot;
            case 4:
                return LineDashing.LongDashGEL;
            case 5:
                return LineDashing.LongDashDotGEL;
            case 6:
                return LineDashing.LongDashDotDotGEL;
        }
        return LineDashing.Solid;
    }

    private TextBoxLineStyle ParseLineStyle(string value)
    {
        // Null or any unmatched value gives Simple.
        if (value == null)
        {
            return TextBoxLineStyle.Simple;
        }
        if (value == BookmarkStart.b("", 12))
        {
            return TextBoxLineStyle.Double;
        }
        if (value == BookmarkStart.b("", 12))
        {
            return TextBoxLineStyle.ThinThick;
        }
        if (value == BookmarkStart.b("", 12))
        {
            return TextBoxLineStyle.ThickThin;
        }
        if (value == BookmarkStart.b("", 12))
        {
            return TextBoxLineStyle.Triple;
        }
        return TextBoxLineStyle.Simple;
    }

    /// <summary>
    /// If shape is not a TextBox, box is null and is passed on as null.
    /// </summary>
    internal void ReadStyleProperties(XmlReader reader, IDocumentObject shape)
    {
        TextBox box = shape as TextBox;
        string attribute = reader.GetAttribute(BookmarkStart.b("", 6));
        if (attribute == null)
        {
            return;
        }
        attribute = attribute.Trim();
        // The attribute holds semicolon-separated declarations. Each one is split by
        // SplitKeyValuePair, and entries it rejects with null are skipped. An empty piece, such as
        // the one after a trailing semicolon, is still passed to SplitKeyValuePair.
        string[] strArray2 = attribute.Split(new char[] { ';' });
        string[] strArray = new string[2];
        for (int num = 0; num < strArray2.Length; num++)
        {
            strArray = this.SplitKeyValuePair(strArray2[num]);
            if (strArray != null)
            {
                this.ApplyStyleProperty(box, strArray[0], strArray[1]);
            }
        }
        // Runs after every style declaration has been applied, and only when the style attribute
        // exists.
        this.ReadTextBoxAttributes(reader, box);
    }
}
