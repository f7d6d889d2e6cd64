/*
 * Helpers for an XML document reader that turn elements into document items: origin names become
 * VerticalOrigin values, flag elements are checked against attributeDefaults, and break, symbol
 * and text elements become Break, Symbol or TextRange items added to a ParagraphItemCollection.
 * New items take the shared characterFormat. Breaks read without an owner collection wait in the
 * breaks list until FlushPendingBreaks adds them. Text runs depend on the current field and on
 * isFieldOpen. Background elements become shape or image backgrounds, with image keys cached in
 * IndexCounts so repeated images reuse one document image record.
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

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Gets the vertical origin.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <returns></returns>
    private VerticalOrigin ParseVerticalOrigin(string name)
    {
        // Each area has two accepted spellings, one hyphenated and one camel-case, so
        // "insideMargin" and "inner-margin-area" both give InnerMarginArea; any other name,
        // including null, falls to Margin.
        switch(name)
        {
            case "page" : return VerticalOrigin.Page;
            case "paragraph" : return VerticalOrigin.Paragraph;
            case "line" :
            case "text" : return VerticalOrigin.Line;
            case "top-margin-area" :
            case "topMargin" : return VerticalOrigin.TopMarginArea;
            case "bottom-margin-area" :
            case "bottomMargin" : return VerticalOrigin.BottomMarginArea;
            case "inner-margin-area" :
            case "insideMargin" : return VerticalOrigin.InnerMarginArea;
            case "outer-margin-area" :
            case "outsideMargin" : return VerticalOrigin.OuterMarginArea;
            default: return VerticalOrigin.Margin;
        }
   }

    /// <summary>
    /// Reads a flag element and compares its value with the default one.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>True if the element holds the default value.</returns>
    private bool ReadFlagElement2(XmlReader reader)
    {
        // If the reader does not stop on the expected element, the method returns false without
        // reading any attribute.
        ReadToElement(reader, ColumnCollection.b("", 10), ColumnCollection.b("", 10));
        if (reader.LocalName != ColumnCollection.b("", 10))
            return false;

        // The attribute is read while the reader is still on the element, because the next
        // ReadToElement moves it to another node.
        string value = reader.GetAttribute(ColumnCollection.b("", 10));
        ReadToElement(reader, ColumnCollection.b("", 10), ColumnCollection.b("", 10));
        if (value == null)
            return false;

        // A missing attribute has already returned false, so true means only that the attribute is
        // present and equals the stored default.
        return value == this.attributeDefaults[ColumnCollection.b("", 10)];
    }

    /// <summary>
    /// Parses a break
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="ownerItems">The child items container.</param>
    private void ReadBreakItems(XmlReader reader, ParagraphItemCollection ownerItems)
    {
        Break lineBreak = null;
        // Only the two listed element names are accepted; any other element throws XmlException.
        if (reader.LocalName != ColumnCollection.b("", 1) && reader.LocalName != ColumnCollection.b("", 1))
            throw new XmlException(ColumnCollection.b("", 1));

        // A missing attribute gives null, which matches neither the column nor the page check and
        // so yields a line break.
        string breakingType = reader.GetAttribute(ColumnCollection.b("", 1), this.attributeDefaults[ColumnCollection.b("", 1)]);
        if (breakingType == ColumnCollection.b("", 1))
        {
            // Column and page breaks get no text, clear type or character format; only line breaks
            // do.
            lineBreak = new Break(document, BreakType.ColumnBreak);
        }
        else if (breakingType == ColumnCollection.b("", 1))
        {
            lineBreak = new Break(document, BreakType.PageBreak);
        }
        else
        {
            lineBreak = new Break(document, BreakType.LineBreak);
            lineBreak.TextRange.Text = ColumnCollection.b("", 1);
            // The second accepted element name marks the line break with IsCrBreak.
            if (reader.LocalName == ColumnCollection.b("", 1))
                lineBreak.IsCrBreak = true;

            string clearType = reader.GetAttribute(ColumnCollection.b("", 1), this.attributeDefaults[ColumnCollection.b("", 1)]);
            lineBreak.ClearType = ParseLineBreakClear(clearType);
            if (this.characterFormat != null)
                lineBreak.TextRange.ApplyCharacterFormat(this.characterFormat);
        }

        // With no owner collection, the break is parked in this.breaks until FlushPendingBreaks
        // adds it to a paragraph.
        if (ownerItems == null)
            this.breaks.Add(lineBreak);
        else
            this.AppendParagraphItem(lineBreak, ownerItems);
    }

    /// <summary>
    /// Adds the pending breaks to the items.
    /// </summary>
    /// <param name="ownerItems">The child items container.</param>
    private void FlushPendingBreaks(ParagraphItemCollection ownerItems)
	{
		// Parked breaks are appended in the order they were read, then the list is cleared so none
		// is added twice; for example, three parked breaks are appended at indices 0, 1 and 2,
		// leaving an empty list.
		int currentUnusedBreak = 0;
		while (currentUnusedBreak < this.breaks.Count)
		{
			this.AppendParagraphItem(this.breaks[currentUnusedBreak++], ownerItems);
		}
		this.breaks.Clear();
	}

    /// <summary>
	/// Parses a symbol
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="ownerItems">The child items container.</param>
	/// <returns>A symbol, a text range for wide characters, or null.</returns>
    private ParagraphBase ReadSymbolOrText(XmlReader reader, ParagraphItemCollection ownerItems)
    {
        if (reader.LocalName != ColumnCollection.b("", 1))
            throw new XmlException(ColumnCollection.b("", 1));

        // Only elements with exactly two attributes are handled; any other count returns null and
        // creates nothing.
        if (reader.AttributeCount != 2)
            return null;

        string fontName = reader.GetAttribute(ColumnCollection.b("", 1), this.attributeDefaults[ColumnCollection.b("", 1)]);
        string characterCode = reader.GetAttribute(ColumnCollection.b("", 1), this.attributeDefaults[ColumnCollection.b("", 1)]);
        if (fontName == null || characterCode == null)
            return null;

        // The code is read as hexadecimal, so "41" gives 65 and "F041" gives 61505.
        int index = int.Parse(characterCode, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        if (characterCode.StartsWith("0x"))
        {
            index -= 61440;
        }

        // A value above 255 does not fit the byte CharacterCode of a Symbol, so it becomes a
        // one-character TextRange in the given font.
        if (index > 255)
        {
            TextRange range = new TextRange(this.document);
            if (this.characterFormat != null)
                range.CharacterFormat.ImportContainer(this.characterFormat);
            range.CharacterFormat.FontName = fontName;
            range.Text = Convert.ToString((char)index);
            return range;
        }

        // Values up to 255 become a Symbol whose format is copied from the current character
        // format when one is set.
        Symbol symbol = new Symbol(this.document);
        symbol.CharacterCode = (byte)index;
        symbol.FontName = fontName;
        if (this.characterFormat != null)
            symbol.CharacterFormat.ImportContainer(this.characterFormat);
        return symbol;
    }

    /// <summary>
    /// Applies the character format.
    /// </summary>
    /// <param name="range">A text.</param>
    /// <param name="text">A string to be added.</param>
    /// <param name="characterFormat">The character format.</param>
	private void ApplyTextRun(TextRange range, string text, CharacterFormat characterFormat)
	{
		range.ApplyCharacterFormat(characterFormat);
		range.Text = text;
	}

	/// <summary>
	/// Gets the text of the element.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="ownerItems">The child items container.</param>
	/// <returns>The element text.</returns>
	private TextRange ReadTextRun(XmlReader reader, ParagraphItemCollection ownerItems)
	{
		// Passes no builder and both flags false, so the result is a new TextRange or null.
		return ReadTextRunInto(reader, ownerItems, null, false, false);
	}

    /// <summary>
    /// Gets the text of the element.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="ownerItems">The child items container.</param>
    /// <param name="builder">The range to fill if any.</param>
    /// <param name="applyToInnerRange">True to fill the builder's inner range.</param>
    /// <param name="applyToBuilder">True to fill the builder itself.</param>
    /// <returns>The element text.</returns>
    private TextRange ReadTextRunInto(XmlReader reader, ParagraphItemCollection ownerItems, DocumentBuilder builder, bool applyToInnerRange, bool applyToBuilder)
    {
        TextRange range = null;
        // While the current field is a MergeField, the text is added to that field's range instead
        // of becoming a new item, and null is returned so the caller adds nothing.
        if (CurrentField() is MergeField)
        {
            range = CurrentField();
            string fieldText = ReadElementText(reader);
            // Right-to-left text is reversed, for example "abc" becomes "cba", and Bidi is cleared
            // on the shared format object, which also affects later runs that use it.
            if (this.characterFormat != null && this.characterFormat.Bidi && fieldText != null)
            {
                fieldText = ReverseString(fieldText);
                this.characterFormat.Bidi = false;
            }

            // The format is applied only with the first piece of field text; later pieces are
            // appended to the existing text.
            if (range.Text == string.Empty)
            {
                range.Text = fieldText;
                range.ApplyCharacterFormat(this.characterFormat);
            }
            else
                range.Text += fieldText;
            return null;
        }

        // With a field open, the element is handed to ReadField and the flag is reset; range is
        // still null here, so null is returned.
        if (this.isFieldOpen)
        {
            this.ReadField(reader, ownerItems);
            this.isFieldOpen = false;
            return range;
        }

        string text = ReadElementText(reader);
        if (text.Length > 0)
            text = text.Replace(ColumnCollection.b("", 1), "").Replace(ColumnCollection.b("", 1), "");

        // Text that contains the separator is split on character code 11, and each part is added
        // at once: an empty part becomes a line break and any other part a formatted TextRange.
        // For example, a separator followed by "ab" gives the parts "" and "ab", which produce a
        // line break and then a range.
        if (text.Contains(ColumnCollection.b("", 1)))
        {
            string[] parts = text.Split((char)11);
            int i = 0;
            int count = parts.Length;
            while (i < count)
            {
                if (parts[i] == string.Empty)
                {
                    Break lineBreak = new Break(this.document, BreakType.LineBreak);
                    lineBreak.TextRange.Text = ColumnCollection.b("", 1);
                    if (this.characterFormat != null)
                        lineBreak.TextRange.ApplyCharacterFormat(this.characterFormat);
                    this.AppendParagraphItem(lineBreak, ownerItems);
                }
                else
                {
                    range = new TextRange(this.document);
                    if (this.characterFormat != null)
                        range.ApplyCharacterFormat(this.characterFormat);
                    range.Text = parts[i];
                    this.AppendParagraphItem(range, ownerItems);
                }
                i++;
            }
            // The pieces are already in ownerItems, so the caller gets null and adds nothing more.
            return null;
        }

        // With a builder, its inner range, the builder itself, or both receive the format and
        // text, and the builder is returned. If both flags are false, the builder is returned
        // unchanged.
        if (builder != null)
        {
            if (applyToInnerRange)
            {
                builder.ᜁ().ApplyCharacterFormat(this.characterFormat);
                builder.ᜁ().Text = text;
            }
            if (applyToBuilder)
            {
                builder.ApplyCharacterFormat(this.characterFormat);
                builder.Text = text;
            }
            return builder;
        }

        // In the default case, a new range carries the text and the current format, and the caller
        // decides where it goes.
        range = new TextRange(this.document);
        if (this.characterFormat != null)
            range.ApplyCharacterFormat(this.characterFormat);
        range.Text = text;
        return range;
    }

    /// <summary>
    /// Gets the inner text of the element.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>The element text.</returns>
	private string ReadElementText(XmlReader reader)
	{
        string text = string.Empty;
        // An empty element yields an empty string without moving the reader.
        if (reader.IsEmptyElement)
            return text;

        // The value returned here decides, together with hasNestedContent, whether spaces are
        // trimmed at the end.
        bool trimSpaces = ReadDefaultAttributes(reader);
        // subTagCount tracks how many nested non-empty child elements are open, so that only the
        // element's own end tag stops the loop.
        int subTagCount = 0;
        reader.Read();
        this.SkipToElement(reader);
        bool atChild = true;
        while (true)
        {
            if (atChild)
            {
                // A non-empty child is read recursively; its newline and carriage-return texts
                // become a replacement string and any remaining '\n' becomes a space before it is
                // appended.
                if (!reader.IsEmptyElement)
                {
                    subTagCount++;
                    string innerText = ReadElementText(reader);
                    innerText = innerText.Replace(ControlCodes.NewLineString, ColumnCollection.b("", 14));
                    innerText = innerText.Replace(ControlCodes.CarriageReturnText, ColumnCollection.b("", 14));
                    innerText = innerText.Replace('\n', ' ');
                    text += innerText;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.b("", 14))
                {
                    text += ControlCodes.VerticalTabString;
                }
            }

            // An end tag at depth zero ends the loop; a deeper one only lowers the count.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (subTagCount == 0)
                    break;
                subTagCount--;
            }
            reader.Read();
            this.SkipToElement(reader);

            if (subTagCount <= 0 && reader.NodeType == XmlNodeType.EndElement)
                break;

            // Text and significant whitespace are appended as they are. atChild is set to false so
            // the next pass does not treat the current node as a child element.
            if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace)
            {
                text += reader.Value;
                atChild = false;
            }
            else
                atChild = reader.NodeType == XmlNodeType.Element;
        }

        // Only spaces are trimmed at both ends, and only when both conditions hold.
        if (this.hasNestedContent && trimSpaces)
            return text.Trim(' ');
        return text;
    }

    /// <summary>
    /// Reverses the text.
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    private string ReverseString(string text)
    {           
        // Builds the result by adding UTF-16 code units from last to first, so "ab" becomes "ba".
        char[] textArray = text.ToCharArray();
        string reverseText = string.Empty;
        for (int index = textArray.Length - 1; index >= 0; index--)
        {
            reverseText = reverseText + textArray[index].ToString();
        }
        return reverseText;
    }

    /// <summary>
    /// Replaces line separators with line feeds.
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    private string CleanText(string text)
    {
        // Next line (U+0085), form feed and line separator (U+2028) all become a line feed.
        text = text.Replace('\x0085', '\x000A');
        text = text.Replace('\x000C', '\x000A');
        text = text.Replace('\x2028', '\x000A');
        return text;
    }

    /// <summary>
    /// Build and assign background.
    /// </summary>
    /// <param name="reader">The reader.</param>
    private void ReadDocumentBackground(System.Xml.XmlReader reader)
    {
        // Any element other than the expected background element throws XmlException.
        if (reader.LocalName != ColumnCollection.b("", 13))
            throw new System.Xml.XmlException(ColumnCollection.b("", 13));

        // The whole node is copied to a stream and loaded as a shape. The result is cast to
        // ShapeBase, so any other type would throw InvalidCastException.
        Stream st = this.CopyNodeToStream(reader);
        this.document.Background = new WelriTec.Background(this.document, (ShapeBase)ShapeFactory2.ᜄ(new ImageStreamLoader(st, this.document, this)));
    }

	/// <summary>
    /// Build a image background.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="background">The background to.</param>
    private void ReadBackgroundAttributes(XmlReader reader, WelriTec.Background background)
    {
        string imageName = reader.GetAttribute(ColumnCollection.b("", 9));
        string linkType = reader.GetAttribute(ColumnCollection.b("", 9), this.attributeDefaults[ColumnCollection.b("", 9)]);
        // If either attribute is missing, the background is left unchanged.
        if (imageName == null || linkType == null)
        {
            return;
        }
        
        else
        {
            // The type is Picture unless the image name equals the listed value, in which case it
            // is Texture.
            BackgroundType backgroundType = BackgroundType.Picture;
            if (imageName == ColumnCollection.b("", 9))
                backgroundType = BackgroundType.Texture;

            background.Type = backgroundType;
            // The link value is turned into a key. If IndexCounts already holds that key, the
            // stored value selects an existing document image record, so the image bytes are not
            // read again.
            string key = this.LookupValue(linkType, false, false);
            if (this.IndexCounts().ContainsKey(key))
            {
                background.ImageRecord = this.document.Images.ᜀ(this.IndexCounts()[key]);
                return;
            }             

            // For a new key, the part's bytes are assigned first, and then a value taken from the
            // resulting ImageRecord is cached under the key for later backgrounds.
            background.ImageBytes = this.ReadPartBytes(key);
            this.IndexCounts().Add(key, background.ImageRecord.ᜊ());
        }   
    }
}
