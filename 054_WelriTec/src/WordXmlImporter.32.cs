/*
 * Turns pieces of a WordprocessingML-style XML stream into document objects: breaks, symbol
 * characters, text runs, line-broken text, page backgrounds and inline structured document tags.
 * The methods share importer state. The current characterFormat, when set, is applied to each text
 * range, symbol or break they create. The Breaks list holds breaks read while no target collection
 * exists. The inField flag sends the next text run to field handling. ReadElementText is the
 * common text reader, and ReadFormattedTextRun decides whether that text extends a merge field,
 * becomes several ranges split by line breaks, fills a ruby annotation or becomes one new range.
 */
using System;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System.Xml;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using WelriTec.Interface;
using WelriTec.Fields.Shape;
using WelriTec.Documents.FormInternal;
using System.IO;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Builds a column, page or line break from the element's type attribute; any other or missing
    /// value gives a line break. With a null bodyItems the break is buffered in Breaks until
    /// FlushBreaks runs, so call order decides where buffered breaks land.
    /// </summary>
    private void ReadBreak(XmlReader reader, ParagraphItemCollection bodyItems)
    {
        Break brk = null;
        if (reader.LocalName != BookmarkStart.b("", 14) && reader.LocalName != BookmarkStart.b("", 14))
        {
            throw new XmlException(BookmarkStart.b("", 14));
        }
        string val = reader.GetAttribute(BookmarkStart.b("", 14), attributeNames[BookmarkStart.b("", 14)]);
        if (val == BookmarkStart.b("", 14))
        {
            brk = new Break(document, BreakType.ColumnBreak);
        }
        else if (val == BookmarkStart.b("", 14))
        {
            brk = new Break(document, BreakType.PageBreak);
        }
        else
        {
            // Only line breaks get break text, the CR flag, a clear type and the run's character
            // format; column and page breaks are created bare.
            brk = new Break(document, BreakType.LineBreak);
            brk.TextRange.Text = BookmarkStart.b("", 14);
            if (reader.LocalName == BookmarkStart.b("", 14))
            {
                brk.IsCrBreak = true;
            }
            string attribute = reader.GetAttribute(BookmarkStart.b("", 14), attributeNames[BookmarkStart.b("", 14)]);
            brk.ClearType = ParseTextWrapping(attribute);
            if (characterFormat != null)
            {
                brk.TextRange.ApplyCharacterFormat(characterFormat);
            }
        }
        if (bodyItems != null)
        {
            AppendToCollection(brk, bodyItems);
        }
        else
        {
            Breaks.Add(brk);
        }
    }

    /// <summary>
    /// Appends every buffered break to paras in the order read, then empties the buffer so the same
    /// breaks cannot be appended twice.
    /// </summary>
    private void FlushBreaks(ParagraphItemCollection paras)
    {
        int num = 0;
        while (num < Breaks.Count)
        {
            AppendToCollection(Breaks[num++], paras);
        }
        Breaks.Clear();
    }

    /// <summary>
    /// Reads a symbol element and returns null unless it has exactly two attributes and both the
    /// font and the code are present. The code is parsed as hexadecimal, so a malformed value makes
    /// int.Parse throw.
    /// </summary>
    private ParagraphBase ReadRunContent2(XmlReader reader, ParagraphItemCollection paraItems)
    {
        if (reader.LocalName != BookmarkStart.b("", 12))
        {
            throw new XmlException(BookmarkStart.b("", 12));
        }
        if (reader.AttributeCount != 2)
        {
            return null;
        }
        string fontName = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
        string val = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
        if (fontName == null || val == null)
        {
            return null;
        }
        int num = int.Parse(val, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        // When the value passes the prefix test, 0xF000 is removed. For example, a parsed 0xF041
        // that passes becomes 0x41 (65), which is at most 255 and yields a Symbol with code 65.
        if (val.StartsWith(BookmarkStart.b("", 12)))
        {
            num -= 0xF000;
        }
        if (num <= 255)
        {
            Symbol symbol = new Symbol(document);
            symbol.CharacterCode = (byte)num;
            symbol.FontName = fontName;
            if (characterFormat != null)
            {
                symbol.CharacterFormat.ImportContainer(characterFormat);
            }
            return symbol;
        }
        // Codes above 255 cannot fit Symbol's byte, so they become a one-character text range in
        // the given font instead.
        TextRange textRange = new TextRange(document);
        if (characterFormat != null)
        {
            textRange.CharacterFormat.ImportContainer(characterFormat);
        }
        textRange.CharacterFormat.FontName = fontName;
        textRange.Text = Convert.ToString((char)num);
        return textRange;
    }

    private void ApplyTextRun(TextRange range, string text, CharacterFormat charFormat)
    {
        range.ApplyCharacterFormat(charFormat);
        range.Text = text;
    }

    private TextRange ReadTextRun(XmlReader reader, ParagraphItemCollection paraItems)
    {
        return ReadFormattedTextRun(reader, paraItems, null, false, false);
    }

    /// <summary>
    /// Returns null when the text was already placed elsewhere (merge field or split lines), the
    /// ruby annotation when one is given, and otherwise a new unattached range the caller must add.
    /// </summary>
    private TextRange ReadFormattedTextRun(XmlReader reader, ParagraphItemCollection paraItems, RubyAnnotation groupTextRange, bool applySourceFormat, bool applyRubyFormat)
    {
        TextRange textRange = null;
        // Text inside a merge field is added to that field's own text rather than making a new
        // range. Right-to-left text is reversed first and the Bidi flag is cleared, so later runs
        // are not reversed again.
        if (GetCurrentField() is MergeField)
        {
            textRange = GetCurrentField();
            string text = ReadElementText(reader);
            if (characterFormat != null && characterFormat.Bidi && text != null)
            {
                text = ReverseString(text);
                characterFormat.Bidi = false;
            }
            if (textRange.Text == string.Empty)
            {
                textRange.Text = text;
                // Character format is only copied onto the field when the field still has default
                // formatting, so a format set earlier is kept.
                if (textRange.CharacterFormat.IsDefault)
                {
                    textRange.ApplyCharacterFormat(characterFormat);
                }
            }
            else
            {
                textRange.Text += text;
            }
            return null;
        }
        if (inField)
        {
            // Field-run handling consumes the element itself, and clearing inField means only this
            // one run is diverted. textRange is still null here.
            ReadFieldRun(reader, paraItems);
            inField = false;
            return textRange;
        }
        string str = ReadElementText(reader);
        if (str.Length > 0)
        {
            str = str.Replace(BookmarkStart.b("", 8), "").Replace(BookmarkStart.b("", 8), "");
        }
        if (str.Contains(BookmarkStart.b("", 8)))
        {
            // Each non-empty segment becomes a range, with a line break between neighbours. Empty
            // segments are skipped but still get their breaks: "a\v\vb" splits into "a", "" and
            // "b", and gives "a", break, break, "b".
            string[] array = str.Split('\v');
            int num = 0;
            int num2 = array.Length;
            while (num < num2)
            {
                if (!string.IsNullOrEmpty(array[num]))
                {
                    textRange = new TextRange(document);
                    if (characterFormat != null)
                    {
                        textRange.ApplyCharacterFormat(characterFormat);
                    }
                    textRange.Text = array[num];
                    AppendToCollection(textRange, paraItems);
                }
                if (num + 1 < num2)
                {
                    Break @break = new Break(document, BreakType.LineBreak);
                    @break.TextRange.Text = BookmarkStart.b("", 8);
                    if (characterFormat != null)
                    {
                        @break.TextRange.ApplyCharacterFormat(characterFormat);
                    }
                    AppendToCollection(@break, paraItems);
                }
                num++;
            }
            return null;
        }
        if (groupTextRange != null)
        {
            // The two flags pick whether the text goes to the annotation's source range, to the
            // annotation itself, or to both.
            if (applySourceFormat)
            {
                groupTextRange.GetSourceRange().ApplyCharacterFormat(characterFormat);
                groupTextRange.GetSourceRange().Text = str;
            }
            if (applyRubyFormat)
            {
                groupTextRange.ApplyCharacterFormat(characterFormat);
                groupTextRange.Text = str;
            }
            return groupTextRange;
        }
        textRange = new TextRange(document);
        if (characterFormat != null)
        {
            textRange.ApplyCharacterFormat(characterFormat);
        }
        textRange.Text = str;
        return textRange;
    }

    /// <summary>
    /// Collects text from the current element and its nested elements, leaving the reader on the
    /// element's end tag. An empty element returns "" without moving the reader.
    /// </summary>
    private string ReadElementText(XmlReader reader)
    {
        string text = string.Empty;
        if (reader.IsEmptyElement)
        {
            return text;
        }
        bool trimSpaces = HasIgnorableNamespaces(reader);
        int nestedDepth = 0;
        reader.Read();
        SkipToElement(reader);
        // nestedDepth is raised before each recursive read. The recursive call stops on the
        // child's end tag, which the check below then takes as the child's end by lowering the
        // depth. Only a closing tag seen at depth zero ends this element.
        while (nestedDepth > 0 || reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace)
            {
                text += reader.Value;
            }
            else if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
            {
                nestedDepth++;
                string str = ReadElementText(reader);
                // Text from nested elements has two delimiter characters replaced and newlines
                // turned into spaces before it is joined.
                str = str.Replace(Delimiters.utg, BookmarkStart.b("", 9));
                str = str.Replace(Delimiters.uud, BookmarkStart.b("", 9));
                str = str.Replace('\n', ' ');
                text += str;
            }
            else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 9))
            {
                text += Delimiters.uti;
            }
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (nestedDepth == 0)
                {
                    break;
                }
                nestedDepth--;
            }
            reader.Read();
            SkipToElement(reader);
        }
        // Leading and trailing spaces are trimmed only when breaks are being emitted and the
        // element carried ignorable namespaces.
        if (ShouldEmitBreak && trimSpaces)
        {
            return text.Trim(' ');
        }
        return text;
    }

    /// <summary>
    /// Reverses the text one UTF-16 char at a time; an empty string returns empty.
    /// </summary>
    private string ReverseString(string text)
    {
        char[] array = text.ToCharArray();
        string str = string.Empty;
        int num = array.Length - 1;
        while (num >= 0)
        {
            str += array[num].ToString();
            num--;
        }
        return str;
    }

    private string NormalizeText(string txt)
    {
        txt = txt.Replace(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        txt = txt.Replace(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        txt = txt.Replace(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        return txt;
    }

    private void ReadBackground(XmlReader reader)
    {
        if (reader.LocalName != BookmarkStart.b("", 7))
        {
            throw new XmlException(BookmarkStart.b("", 7));
        }
        // The whole background element is copied to a stream and handed to a shape mapper. The
        // resulting shape becomes the document's new Background and replaces any earlier one.
        Stream src = CopyNodeToStream(reader);
        document.Background = new Background(document, (ShapeBase)ShapeAttributeMapper.abij(new DocumentImportHandler(src, document, this)));
    }

    /// <summary>
    /// Does nothing unless both the type attribute and the image reference are present. An image
    /// name is mapped to an image id once, so later backgrounds naming the same image reuse its
    /// stored record instead of extracting the bytes again.
    /// </summary>
    private void ReadBackgroundImage(XmlReader reader, Background srcBackground)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 9));
        string text = reader.GetAttribute(BookmarkStart.b("", 9), attributeNames[BookmarkStart.b("", 9)]);
        if (attribute == null || text == null)
        {
            return;
        }
        srcBackground.Type = (attribute == BookmarkStart.b("", 9)) ? BackgroundType.Texture : BackgroundType.Picture;
        string name = LookupValue(text, false, false);
        if (!GetIntIdMap().ContainsKey(name))
        {
            srcBackground.ImageBytes = ExtractEmbeddedBytes(name);
            GetIntIdMap().Add(name, srcBackground.ImageRecord.lpl());
        }
        else
        {
            srcBackground.ImageRecord = document.Images.frb(GetIntIdMap()[name]);
        }
    }

    /// <summary>
    /// Chooses the structure container from the owner's type: header/footer, footnote body, comment
    /// body or SDT content. Any other owner, including null, falls back to the document's last
    /// section.
    /// </summary>
    private IStructureDocument GetStructureDocument(IDocumentObject ownerNode)
    {
        if (ownerNode is HeaderFooter)
        {
            return ((HeaderFooter)ownerNode).atm();
        }
        if (ownerNode is Footnote)
        {
            return ((Footnote)ownerNode).TextBody.atm();
        }
        if (ownerNode is Comment)
        {
            return ((Comment)ownerNode).Body.atm();
        }
        if (ownerNode is StructureDocumentTag)
        {
            return ((StructureDocumentTag)ownerNode).SDTContent.atm();
        }
        return document.LastSection.cbg();
    }

    /// <summary>
    /// Moves to the first element, then reads children until an element with the starting element's
    /// name is reached, which is normally its end tag. Properties, content and break character
    /// format each go to their own reader, and unknown children are passed over.
    /// </summary>
    private void ReadInlineSdt(XmlReader reader, StructureDocumentTagInline sdt)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string localName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != localName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName2 = reader.LocalName;
                if (localName2 != null)
                {
                    if (localName2 == BookmarkStart.b("", 5))
                    {
                        ReadSdtProperties(reader, sdt.SDTProperties);
                    }
                    else if (localName2 == BookmarkStart.b("", 5))
                    {
                        ReadSdtContent(reader, sdt.SDTContent);
                    }
                    else if (localName2 == BookmarkStart.b("", 5))
                    {
                        ReadCharacterFormat(reader, sdt.BreakCharacterFormat);
                    }
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Inline SDT content is read with the normal paragraph-content reader straight into the SDT's
    /// item list.
    /// </summary>
    private void ReadSdtContent(XmlReader reader, SDTInlineContent sdtContent)
    {
        ReadParagraphContent(reader, sdtContent.Items);
    }
}
