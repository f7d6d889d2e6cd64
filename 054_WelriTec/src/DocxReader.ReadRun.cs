/*
 * Converts the run-level elements of a WordprocessingML XML stream into document objects: breaks,
 * symbols, text runs, merge-field text, page backgrounds and inline structured document tags. Each
 * reader takes an XmlReader placed on the element. Most of them share the reader's current
 * character format (characterFormat) and the current field state (CurrentField, fieldBegun).
 * Breaks read with no target collection are held in the breaks list until FlushBreaks adds them to
 * a paragraph. ReadElementText gathers the text of an element and its nested elements, and
 * ReadTextRun splits that text into ranges and line breaks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Only br and cr elements are accepted; anything else throws. A matching type attribute gives
    /// a column or page break, and any other value gives a line break with "br" as its text, a
    /// clear setting taken from the attribute, and the current character format. A null
    /// paragraphItems means no paragraph is ready yet, so the break is held in the breaks list.
    /// </summary>
    private void ReadBreak(XmlReader reader, ParagraphItemCollection paragraphItems)
    {
        Break @break = null;
        if (reader.LocalName != "br" && reader.LocalName != "cr")
        {
            throw new XmlException("type");
        }
        string breakType = reader.GetAttribute("type", attributeNames["type"]);
        if (breakType == "")
        {
            @break = new Break(document, BreakType.ColumnBreak);
        }
        else if (breakType == "")
        {
            @break = new Break(document, BreakType.PageBreak);
        }
        else
        {
            @break = new Break(document, BreakType.LineBreak);
            @break.TextRange.Text = "br";
            if (reader.LocalName == "cr")
            {
                @break.IsCrBreak = true;
            }
            string attribute = reader.GetAttribute("type", attributeNames["type"]);
            @break.ClearType = ParseLineBreakClear(attribute);
            if (characterFormat != null)
            {
                @break.TextRange.ApplyCharacterFormat(characterFormat);
            }
        }
        if (paragraphItems == null)
        {
            breaks.Add(@break);
        }
        else
        {
            AddParagraphItem(@break, paragraphItems);
        }
    }

    /// <summary>
    /// Adds the held breaks to paragraphItems in the order they were read, then empties the list so
    /// that a later flush cannot add them twice.
    /// </summary>
    private void FlushBreaks(ParagraphItemCollection paragraphItems)
    {
        int num = 0;
        while (num < breaks.Count)
        {
            AddParagraphItem(breaks[num++], paragraphItems);
        }
        breaks.Clear();
    }

    /// <summary>
    /// Reads a sym element into either a Symbol or a TextRange, and returns null unless it has
    /// exactly two attributes and both char and font are present. The char value is parsed as
    /// hexadecimal, so a malformed value makes int.Parse throw.
    /// </summary>
    private ParagraphBase ReadParagraphItem(XmlReader reader, ParagraphItemCollection paragraphItems)
    {
        Symbol symbol = null;
        string text = null;
        string text2 = null;
        if (reader.LocalName != "sym")
        {
            throw new XmlException("");
        }
        if (reader.AttributeCount != 2)
        {
            return null;
        }
        text = reader.GetAttribute("char", attributeNames["char"]);
        text2 = reader.GetAttribute("font", attributeNames["font"]);
        if (text2 == null || text == null)
        {
            return null;
        }
        int num = int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        // When this prefix check passes, 61440 is subtracted, which moves a code such as F041
        // (61505) down to 65.
        if (text.StartsWith(""))
        {
            num -= 61440;
        }
        // Codes that fit in a byte become a Symbol with that code and font. Larger codes become a
        // one-character TextRange in the given font; for example, 2022 parses to 8226 and is kept
        // as that character.
        if (num <= 255)
        {
            symbol = new Symbol(document);
            symbol.CharacterCode = (byte)num;
            symbol.FontName = text2;
            if (characterFormat != null)
            {
                symbol.CharacterFormat.ImportContainer(characterFormat);
                return symbol;
            }
            return symbol;
        }
        TextRange textRange = new TextRange(document);
        if (characterFormat != null)
        {
            textRange.CharacterFormat.ImportContainer(characterFormat);
        }
        textRange.CharacterFormat.FontName = text2;
        textRange.Text = Convert.ToString((char)num);
        return textRange;
    }

    /// <summary>
    /// The format is applied before the text is set.
    /// </summary>
    private void ApplyRunText(TextRange textRange, string text, CharacterFormat charFormat)
    {
        textRange.ApplyCharacterFormat(charFormat);
        textRange.Text = text;
    }

    /// <summary>
    /// A plain run with no ruby annotation, so ReadTextRun either returns a new range for the
    /// caller to add or adds its pieces itself and returns null.
    /// </summary>
    private TextRange ReadRun(XmlReader reader, ParagraphItemCollection paragraphItems)
    {
        return ReadTextRun(reader, paragraphItems, null, false, false);
    }

    /// <summary>
    /// Gets its result along one of four paths. While a merge field is open, the run's text is
    /// appended to that field and null is returned. Right after a field begins, the run is passed
    /// to ProcessFieldContent and null is returned. Text that passes the check is split into pieces
    /// that are added directly. Otherwise a new unadded range is returned, or the text goes to the
    /// ruby annotation's base text, its annotation text, or both.
    /// </summary>
    private TextRange ReadTextRun(XmlReader reader, ParagraphItemCollection paragraphItems, RubyAnnotation contentBuilder, bool applyToBaseText, bool applyToContent)
    {
        TextRange textRange = null;
        if (CurrentField is MergeField)
        {
            textRange = CurrentField;
            string fieldText = ReadElementText(reader);
            // Bidi text is reversed once here. The shared format's Bidi flag is then cleared, so
            // that flag also changes for the runs read after this one.
            if (characterFormat != null && characterFormat.Bidi && fieldText != null)
            {
                fieldText = ReverseText(fieldText);
                characterFormat.Bidi = false;
            }
            // The first text placed into an empty field also takes the run's format, but only if
            // the field's format is still the default; later text is only appended.
            if (textRange.Text == string.Empty)
            {
                textRange.Text = fieldText;
                if (textRange.CharacterFormat.IsDefault)
                {
                    textRange.ApplyCharacterFormat(characterFormat);
                }
            }
            else
            {
                textRange.Text += fieldText;
            }
            return null;
        }
        // The flag is reset at once, so only the first run after a field begins goes to
        // ProcessFieldContent.
        if (fieldBegun)
        {
            ProcessFieldContent(reader, paragraphItems);
            fieldBegun = false;
            return textRange;
        }
        string text = ReadElementText(reader);
        if (text.Length > 0)
        {
            text = text.Replace(WelriTec.BookmarkStart.b("\uc4fb\u3a34", 18), "").Replace(WelriTec.BookmarkStart.b("\ue279\u83d9", 18), "");
        }
        if (text.Contains(""))
        {
            // The text is split on vertical tabs. Empty pieces add no range, and a line break goes
            // between each pair of pieces. For example, "a\vb" adds "a", a break and "b", while
            // "a\v" adds "a" and a break. Null is returned because the items are already in
            // paragraphItems.
            string[] array = text.Split(new char[] { '\v' });
            for (int i = 0; i < array.Length; i++)
            {
                if (!string.IsNullOrEmpty(array[i]))
                {
                    textRange = new TextRange(document);
                    if (characterFormat != null)
                    {
                        textRange.ApplyCharacterFormat(characterFormat);
                    }
                    textRange.Text = array[i];
                    AddParagraphItem(textRange, paragraphItems);
                }
                if (i + 1 >= array.Length)
                {
                    continue;
                }
                Break break2 = new Break(document, BreakType.LineBreak);
                break2.TextRange.Text = "br";
                if (characterFormat != null)
                {
                    break2.TextRange.ApplyCharacterFormat(characterFormat);
                }
                AddParagraphItem(break2, paragraphItems);
            }
            return null;
        }
        if (contentBuilder == null)
        {
            textRange = new TextRange(document);
            if (characterFormat != null)
            {
                textRange.ApplyCharacterFormat(characterFormat);
            }
            textRange.Text = text;
            return textRange;
        }
        if (applyToBaseText)
        {
            contentBuilder.GetSourceRange().ApplyCharacterFormat(characterFormat);
            contentBuilder.GetSourceRange().Text = text;
        }
        if (applyToContent)
        {
            contentBuilder.ApplyCharacterFormat(characterFormat);
            contentBuilder.Text = text;
        }
        return contentBuilder;
    }

    /// <summary>
    /// Returns an empty string for an empty element. The compatibility flag is read while the
    /// reader is still on the start tag, before it moves into the content.
    /// </summary>
    private string ReadElementText(XmlReader reader)
    {
        string text = string.Empty;
        if (reader.IsEmptyElement)
        {
            return text;
        }
        bool flag = ReadCompatibilityFlag(reader);
        int num = 0;
        reader.Read();
        SkipWhitespaceNodes(reader);
        // num counts how many nested elements are open. Each recursive call returns with the
        // reader on its own end tag, and the check below then lowers num by one, so the loop stops
        // only on this element's end tag.
        while (num > 0 || reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace)
            {
                text += reader.Value;
            }
            else if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
            {
                num++;
                string text2 = ReadElementText(reader);
                text2 = text2.Replace(SpaceSymbols.EscapedLessThan, "<");
                text2 = text2.Replace(SpaceSymbols.EscapedGreaterThan, ">");
                // In nested text, the escaped angle-bracket forms are replaced and newlines become
                // spaces before the text is appended.
                text2 = text2.Replace('\n', ' ');
                text += text2;
            }
            else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "tab")
            {
                text += SpaceSymbols.Tab;
            }
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (num == 0)
                {
                    break;
                }
                num--;
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
        }
        // Spaces are trimmed from both ends only when emitTextNodes is set and the element's
        // compatibility flag was true.
        if (emitTextNodes && flag)
        {
            return text.Trim(' ');
        }
        return text;
    }

    /// <summary>
    /// Reverses the string one UTF-16 unit at a time, so "abc" becomes "cba".
    /// </summary>
    private string ReverseText(string text)
    {
        char[] array = text.ToCharArray();
        string text2 = string.Empty;
        for (int num = array.Length - 1; num >= 0; num--)
        {
            text2 += array[num].ToString();
        }
        return text2;
    }

    private string ReplaceSpecialCharacters(string text)
    {
        return text.Replace("&lt;", "<").Replace("&amp;", "&").Replace("&gt;", ">");
    }

    /// <summary>
    /// The whole pict element is copied into a stream and read by a separate importer, and the
    /// shape it yields becomes the document background.
    /// </summary>
    private void ReadBackground(XmlReader reader)
    {
        if (reader.LocalName != "pict")
        {
            throw new XmlException("");
        }
        Stream stream = CaptureNodeToStream(reader);
        document.Background = new Background(document, ShapeImporter.ReadShapeReference(new DocumentPartImporter(stream, document, this)));
    }

    /// <summary>
    /// Nothing changes unless both the type and id attributes are present. A type of "background"
    /// means Texture, and any other value means Picture.
    /// </summary>
    private void ReadBackgroundImage(XmlReader reader, Background background)
    {
        string attribute = reader.GetAttribute("type");
        string attribute2 = reader.GetAttribute("id", attributeNames["id"]);
        if (attribute == null)
        {
            return;
        }
        if (attribute2 == null)
        {
            return;
        }
        background.Type = ((attribute == "background") ? BackgroundType.Texture : BackgroundType.Picture);
        string text = ResolveValue(attribute2, false, false);
        // Counters maps each resolved image reference to an image index, so that repeated
        // references share one stored image. The index saved for a new image is read from
        // ImageRecord right after ImageBytes is assigned.
        if (Counters.ContainsKey(text))
        {
            background.ImageRecord = document.Images.GetImageRecord(Counters[text]);
            return;
        }
        background.ImageBytes = ReadImageData(text);
        Counters.Add(text, background.ImageRecord.GetImageIndex());
    }

    /// <summary>
    /// Picks the structure of the container that matches the object's runtime type. Any other
    /// object, including null, falls back to the body of the document's last section.
    /// </summary>
    private IStructureDocument GetStructureBody(IDocumentObject documentObject)
    {
        if (documentObject is HeaderFooter)
        {
            return (documentObject as HeaderFooter).GetStructureDocument();
        }
        if (documentObject is Comment)
        {
            return (documentObject as Comment).Body.GetStructureDocument();
        }
        if (documentObject is Footnote)
        {
            return (documentObject as Footnote).TextBody.GetStructureDocument();
        }
        if (documentObject is StructureDocumentTag)
        {
            return (documentObject as StructureDocumentTag).SDTContent.GetStructureDocument();
        }
        return document.LastSection.GetBodyStructure();
    }

    /// <summary>
    /// Moves forward to the first element and returns if it is empty. The loop then reads child
    /// elements until it reaches a node with the same local name. Properties, content and the break
    /// character format are each passed to their own reader, and other elements are skipped.
    /// </summary>
    private void ReadStructureTagInline(XmlReader reader, StructureDocumentTagInline sdt)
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
        SkipWhitespaceNodes(reader);
        while (reader.LocalName != localName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "sdtPr":
                        ParseSdtProperties(reader, sdt.SDTProperties);
                        break;
                    case "sdtContent":
                        ReadSdtContent(reader, sdt.SDTContent);
                        break;
                    case "":
                        ReadCharacterFormat2(reader, sdt.BreakCharacterFormat);
                        break;
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Inline SDT content is read like paragraph content into the tag's item collection.
    /// </summary>
    private void ReadSdtContent(XmlReader reader, SDTInlineContent inlineContent)
    {
        ReadParagraphContent(reader, inlineContent.Items);
    }
}
