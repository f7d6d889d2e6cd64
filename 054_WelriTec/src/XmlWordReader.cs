/*
 * Turns word-processing XML nodes into document objects: vertical anchoring origins, line, page
 * and column breaks, symbols, text runs and page backgrounds. Run readers take an XmlReader
 * positioned on an element and use the shared state in characterFormat, fieldBegun, breaks and the
 * image cache. Breaks read with no paragraph to receive them wait in the breaks list until
 * FlushPendingBreaks appends them in order. Text comes from ReadTextContent, which walks nested
 * elements recursively, and ReadRunContent then splits it, merges it into an open merge field, or
 * writes it into a range the caller supplies.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal partial class XmlWordReader : IDisposable
{
    /// <summary>
    /// Maps an origin keyword to a VerticalOrigin by exact, case-sensitive match, so "Page" falls
    /// through to the default.
    /// </summary>
    private VerticalOrigin ParseVerticalOrigin(string type)
    {
        VerticalOrigin origin;
        // A missing attribute gives the same result as an unknown keyword, Margin, so callers
        // never receive an unset origin.
        if (type == null)
            return VerticalOrigin.Margin;

        switch (type)
        {
            case ("margin" ):
                origin = VerticalOrigin.Margin;
                break;

            case ("page"):
                origin = VerticalOrigin.Page;
                break;
            case ("paragraph"):
                origin = VerticalOrigin.Paragraph;
                break;
            case ("line"):
                origin = VerticalOrigin.Line;
                break;
            case ("topMarginArea"):
                origin = VerticalOrigin.TopMarginArea;
                break;
            case ("innerMarginArea"):
                origin = VerticalOrigin.InnerMarginArea;
                break;
            case ("outerMarginArea"):
                origin = VerticalOrigin.OuterMarginArea;
                break;
            case ("bottomMarginArea"):
                origin = VerticalOrigin.BottomMarginArea;
                break;
            default:
                origin = VerticalOrigin.Margin;
                break;
        }
        return origin;
    }

    #region XmlReader helper methods
    /// <summary>
    /// Seeks forward, then checks both the element's local name and one of its attributes against
    /// looked-up names. The second seek runs before the null test, so the reader moves on whether
    /// or not the match succeeds.
    /// </summary>
    private bool IsExpectedElement(XmlReader reader)
    {
        SeekElement(reader, attributeNames["bookmark"], attributeNames["bookmark"]);
        if (reader.LocalName != attributeNames["bookmark"])
            return false;
        string value = reader.GetAttribute(attributeNames["bookmark"]);
        SeekElement(reader, attributeNames["bookmark"], attributeNames["bookmark"]);
        if (value == null)
            return false;
        return value == attributeNames["bookmark"];
    }

    #endregion

    #region Break

    /// <summary>
    /// The reader must be on an element with one of the two accepted names, or this throws
    /// XmlException. A column or page type gives a bare break. Any other type gives a line break
    /// that carries text, a CR flag, a clear type and the current character format.
    /// </summary>
    private void ReadRunBreak(XmlReader reader, ParagraphItemCollection paragraphItems)
    {
        Break breakObj = null;
        string value;
        if (reader.LocalName != attributeNames["bookmark"] &&
            reader.LocalName != attributeNames["bookmark"])
            throw new XmlException(attributeNames["bookmark"]);

        string type = reader.GetAttribute(attributeNames["bookmark"], attributeNames["bookmark"]);
        if (type == attributeNames["bookmark"])
        {
            breakObj = new Break(document, BreakType.ColumnBreak);
        }
        else if (type == attributeNames["bookmark"])
        {
            breakObj = new Break(document, BreakType.PageBreak);
        }
        else
        {
            breakObj = new Break(document, BreakType.LineBreak);
            breakObj.TextRange.Text = attributeNames["bookmark"];
            if (reader.LocalName == attributeNames["bookmark"])
                breakObj.IsCrBreak = true;
            value = reader.GetAttribute(attributeNames["bookmark"], attributeNames["bookmark"]);
            breakObj.ClearType = ConvertToClearType(value);
            if (characterFormat != null)
                breakObj.TextRange.ApplyCharacterFormat(characterFormat);
        }

        // With no paragraph collection the break is buffered in the shared breaks list and stays
        // there until FlushPendingBreaks is called with a collection.
        if (paragraphItems == null)
            breaks.Add(breakObj);
        else
            AppendParagraph(breakObj, paragraphItems);
    }

    /// <summary>
    /// Appends buffered breaks in the order they were read and then empties the list, so a second
    /// call adds nothing.
    /// </summary>
    private void FlushPendingBreaks(ParagraphItemCollection paraItems)
    {
        for (int i = 0; i < breaks.Count; )
        {
            AppendParagraph(breaks[i++], paraItems);
        }
        breaks.Clear();
    }

    #endregion
    #region DocPart
    /// <summary>
    /// Returns null unless the element has exactly two attributes and both the font and hex code
    /// are present. A non-hex code makes int.Parse throw FormatException.
    /// </summary>
    private ParagraphBase ReadSymbolOrText(XmlReader reader, ParagraphItemCollection paragraphItems)
    {

        string fontName;
        string hex;
        if (reader.LocalName != attributeNames["bookmark"])
            throw new XmlException(attributeNames["bookmark"]);
        int unicodeIndex = 0;
        if (reader.AttributeCount == 2)
        {
            fontName =
                reader.GetAttribute(attributeNames["bookmark"], attributeNames["bookmark"]);
            hex = reader.GetAttribute(attributeNames["bookmark"], attributeNames["bookmark"]);
        }
        else
            return null;

        if (fontName == null || hex == null)
            return null;

        unicodeIndex = int.Parse(hex, NumberStyles.HexNumber,
                                 CultureInfo.InvariantCulture);
        // When the hex string has the looked-up prefix, the offset is removed. For example, "F0A7"
        // parses to 0xF0A7, minus 0xF000 gives 167, so a Symbol is built. Without the prefix match
        // 61607 stays above 255 and becomes a one-character TextRange.
        if (hex.StartsWith(attributeNames["bookmark"]))
            unicodeIndex -= 0xF000;
        if (unicodeIndex <= 255)
        {
            Symbol sym = new Symbol(document);
            sym.CharacterCode = (byte)unicodeIndex;
            sym.FontName = fontName;
            if (characterFormat != null)
                sym.CharacterFormat.ImportContainer(characterFormat);
            return sym;
        }
        // Codes above 255 don't fit the Symbol byte, so they become a text range in the named
        // font. The font is set after the format import so the attribute's font wins.
        TextRange txtRange = new TextRange(document);
        if (characterFormat != null)
            txtRange.CharacterFormat.ImportContainer(characterFormat);

        txtRange.CharacterFormat.FontName = fontName;
        txtRange.Text = Convert.ToString((char)unicodeIndex);
        return txtRange;
    }
    /// <summary>
    /// Applies the format before setting the text.
    /// </summary>
    private void ApplyTextAndFormat(TextRange txtRange, string text,
                                    CharacterFormat charFormat)
    {
        txtRange.ApplyCharacterFormat(charFormat);
        txtRange.Text = text;
    }

    /// <summary>
    /// Add the control character and text to a range.
    /// </summary>
    private TextRange ReadTextRun(XmlReader reader,
                                  ParagraphItemCollection
                                      paragraphItems)
    {
        // Reads with no override range and no append or field-code flags, so the result is a new
        // range, or null when the text held line-break characters.
        return ReadRunContent(reader, paragraphItems, null, false, false);
    }
    /// <summary>
    /// Adds control characters and text to a range.
    /// </summary>
    private TextRange ReadRunContent(XmlReader reader,
                                     ParagraphItemCollection
                                         paragraphItems,
                                     BorderSettings overRideLastTextRange,
                                     bool appendAsText, bool IsFieldCode)
    {
        // Works through the cases in order: text belonging to a merge field, a pending field
        // character, text containing vertical tabs, plain text, and text written into an override
        // range. A null return means the content has already been attached somewhere and the
        // caller must not append anything.
        TextRange textRange = null;
        if (GetLastTextRange() is MergeField)
        {
            textRange = GetLastTextRange();
            string fieldText = ReadTextContent(reader);
            // Right-to-left field text is reversed once. Bidi is then cleared on the shared
            // characterFormat, which affects every later run that uses the same format object.
            if (characterFormat != null && characterFormat.Bidi && fieldText != null)
            {
                fieldText = ReverseString(fieldText);
                characterFormat.Bidi = false;
            }
            if (textRange.Text == string.Empty)
            {
                textRange.Text = fieldText;
                // Format is copied only onto an empty field whose own format is still default, and
                // appended text keeps the field's existing format.
                if (textRange.CharacterFormat.IsDefault)
                    textRange.ApplyCharacterFormat(characterFormat);
            }
            else
            {
                textRange.Text += fieldText;
            }
            return null;
        }
        // A begun field makes this call handle a field character instead of text. The flag is
        // reset so the next run is read as text, and the return value is null.
        if (fieldBegun)
        {
            ProcessFieldCharacter(reader, paragraphItems);
            fieldBegun = false;
            return textRange;
        }
        string body = ReadTextContent(reader);
        if (body.Length > 0)
            body = body.Replace(attributeNames["bookmark"], "").Replace(attributeNames["bookmark"], "");
        // Each vertical tab becomes a line break between text ranges. For example, "ab\x0Bcd"
        // splits to ["ab","cd"] and gives range, break, range. "\x0B\x0B" splits to three empty
        // strings and gives only two breaks.
        if (body.Contains("\x0B"))
        {
            Break lineBreak;
            string[] str_arr = body.Split('\x000B');
            for (int i = 0; i < str_arr.Length;)
            {
                if (!string.IsNullOrEmpty(str_arr[i]))
                {
                    textRange = new TextRange(document);
                    if (characterFormat != null)
                        textRange.ApplyCharacterFormat(characterFormat);
                    textRange.Text = str_arr[i];
                    AppendParagraph(textRange, paragraphItems);
                }
                if (++i < str_arr.Length)
                {
                    lineBreak = new Break(document, BreakType.LineBreak);
                    lineBreak.TextRange.Text = attributeNames["bookmark"];
                    if (characterFormat != null)
                    {
                        lineBreak.TextRange.ApplyCharacterFormat(characterFormat);
                    }
                    AppendParagraph(lineBreak, paragraphItems);
                }
            }
            return null;
        }
        else
        {
            if (overRideLastTextRange == null)
            {
                textRange = new TextRange(document);
                if (characterFormat != null)
                    textRange.ApplyCharacterFormat(characterFormat);
                textRange.Text = body;
                return textRange;
            }
            // The two flags are independent. Both may write the body, and with neither set the
            // override range is returned unchanged.
            if (appendAsText)
            {
                overRideLastTextRange.GetTextRange().ApplyCharacterFormat(characterFormat);
                overRideLastTextRange.GetTextRange().Text = body;
            }
            if (IsFieldCode)
            {
                overRideLastTextRange.ApplyCharacterFormat(characterFormat);
                overRideLastTextRange.Text = body;
            }
            return overRideLastTextRange;
        }
    }

    /// <summary>
    /// Returns an empty string for a self-closing element without advancing the reader. Otherwise
    /// it collects text and significant whitespace until the matching end element and leaves the
    /// reader on that end element.
    /// </summary>
    private string ReadTextContent(XmlReader reader)
    {
        string sb = string.Empty;
        if (reader.IsEmptyElement)
            return sb;
        bool preserve_flag = TryReadAttributes(reader);
        int level = 0;
        reader.Read();
        SkipWhitespace(reader);
        do
        {
            if (level == 0 && reader.NodeType == XmlNodeType.EndElement)
                break;
            switch (reader.NodeType)
            {
                case XmlNodeType.Text:
                case XmlNodeType.SignificantWhitespace:
                    sb += reader.Value;
                    break;
                // Text from a nested element is read by a recursive call, which stops on the
                // child's end element. Its CR, LF and CRLF characters become single spaces, so
                // only text directly under this element keeps its line ends.
                case XmlNodeType.Element:
                    if (!reader.IsEmptyElement)
                    {
                        string temp;
                        level++;
                        temp = ReadTextContent(reader);
                        temp = temp.Replace(CharacterVariants.CarriageReturnLineFeed,
                                            " ");
                        temp = temp.Replace(CharacterVariants.CarriageReturn, " ");
                        temp = temp.Replace('\n', ' ');
                        sb += temp;
                    }
                    else if (reader.LocalName == attributeNames["bookmark"])
                    {
                        sb += CharacterVariants.CellMark;
                    }
                    break;
            }
            // After a recursive read the reader sits on the child's end element. Decrementing here
            // balances the level++ so the outer end element is still recognised at level 0.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (level == 0)
                    break;
                level--;
            }
            reader.Read();
            SkipWhitespace(reader);
        } while (true);
        // Leading and trailing spaces are trimmed only when text-node emission is on and the
        // attribute check reported true.
        if (emitTextNodes && preserve_flag)
            return sb.Trim(' ');
        return sb;
    }

    /// <summary>
    /// Reverses UTF-16 code units one at a time, so "abc" becomes "cba".
    /// </summary>
    private string ReverseString(string s)
    {
        char[] ArrChar = s.ToCharArray();
        string Rtn = string.Empty;
        for (int i = ArrChar.Length - 1; i >= 0; i--)
        {
            Rtn += ArrChar[i].ToString();
        }
        return Rtn;
    }
    /// <summary>
    /// Removes three looked-up substrings in sequence, so a match created by one removal can still
    /// be removed by a later step.
    /// </summary>
    private string UnescapeMarkup(string text)
    {
        text = text.Replace(attributeNames["bookmark"], "");
        text = text.Replace(attributeNames["bookmark"], "");
        text = text.Replace(attributeNames["bookmark"], "");
        return text;
    }

    #endregion

    #region Background
    /// <summary>
    /// Copies the current node into a stream, lets ShapeFactory build a shape from it, and replaces
    /// the document's background with one wrapping that shape.
    /// </summary>
    private void ReadBackground(XmlReader reader)
    {
        Stream stream;
        if (reader.LocalName != attributeNames["bookmark"])
            throw new XmlException(attributeNames["bookmark"]);
        stream = CaptureNode(reader);
        document.Background = new Background(document,
                                             (ShapeBase)ShapeFactory.CreateShape(
                                                 new ShapeContext(
                                                     stream, document,
                                                     this)));
    }

    /// <summary>
    /// Both the id and the second attribute must be present, or the background is left untouched.
    /// </summary>
    private void ReadBackgroundFill(XmlReader reader, Background background)
    {
        string id, s;
        Background bk = background;
        id = reader.GetAttribute(attributeNames["bookmark"]);
        s = reader.GetAttribute(attributeNames["bookmark"], attributeNames["bookmark"]);

        if (id == null)
            return;
        if (s == null)
            return;
        // The id decides the fill type: a match means texture, and any other id means picture.
        if (id == attributeNames["bookmark"])
            bk.Type = BackgroundType.Texture;
        else
            bk.Type = BackgroundType.Picture;

        // Images are cached by resolved key. On a hit the existing document image record is
        // reused. On a miss the data is decoded and the new record's id is stored under the key,
        // so later fills with the same key share one image.
        string key = LookupCustomValue(s, false, false);
        if (GetImageCache().ContainsKey(key))
        {
            bk.ImageRecord = document.Images.FindImage(GetImageCache()[key]);
            return;
        }
        bk.ImageBytes = DecodeBinary(key);
        GetImageCache().Add(key, bk.ImageRecord.GetImageId());
    }

    #endregion
}
