/*
 * Turns word-processing XML fragments into document objects: symbol elements, text runs, run text,
 * the page background and inline structured tags. Each reader method creates its objects against
 * the shared document and, where the shared character format is set, copies that format into the
 * new text, breaks and symbols. Run reading depends on state that other readers set beforehand:
 * the field at the top of the field stack, the pending-field flag and the font-embedding flag.
 * Image ids met while reading a background fill are cached in the counters map, so a repeated id
 * reuses the image already stored in the document.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// Reads a sym element that carries exactly two attributes and returns null when either
    /// attribute is missing. The char value is hex, and a value starting with F0 is shifted down by
    /// 0xF000: "F04A" gives 0x4A and becomes a Symbol, while "2605" stays above 0xFF and becomes a
    /// one-character TextRange.
    /// </summary>
    private ParagraphBase ReadParagraphItem(XmlReader reader, ParagraphItemCollection items)
    {
        if (reader.LocalName != "sym")
        {
            throw new XmlException(ClipboardData.b("", 14));
        }
        if (reader.AttributeCount != 2)
        {
            return null;
        }
        string fontName = reader.GetAttribute("font", ClipboardData.b("", 14));
        string charCode = reader.GetAttribute("char", ClipboardData.b("", 14));
        if ((fontName == null) || (charCode == null))
        {
            return null;
        }
        // int.Parse throws FormatException when the char value is not hex.
        int code = int.Parse(charCode, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        if (charCode.StartsWith("F0"))
        {
            code -= 0xf000;
        }
        // Symbol.CharacterCode holds one byte, so wider codes are written out as plain text in the
        // named font.
        if (code > 0xff)
        {
            TextRange textRange = new TextRange(this.document);
            if (this.characterFormat != null)
            {
                textRange.CharacterFormat.ImportContainer(this.characterFormat);
            }
            textRange.CharacterFormat.FontName = fontName;
            textRange.Text = Convert.ToString((char) code);
            return textRange;
        }
        Symbol symbol = new Symbol(this.document);
        symbol.CharacterCode = (byte) code;
        symbol.FontName = fontName;
        if (this.characterFormat != null)
        {
            symbol.CharacterFormat.ImportContainer(this.characterFormat);
        }
        return symbol;
    }

    private void ApplyTextFormat(TextRange textRange, string text, CharacterFormat format)
    {
        textRange.ApplyCharacterFormat(format);
        textRange.Text = text;
    }

    /// <summary>
    /// Follows one of three paths: text for a merge field is added to that field's result, a
    /// pending field is read as field items, and any other run becomes TextRange objects. Null
    /// means the result was already stored or added and the caller should add nothing.
    /// </summary>
    private TextRange ReadRunContent(XmlReader reader, ParagraphItemCollection items)
    {
        TextRange textRange = null;
        char[] separator = new char[] { '\v' };
        char ch2 = '‬';
        if (this.PeekField() is MergeField)
        {
            textRange = this.PeekField();
            string fieldText = this.ReadElementText(reader);
            // Clearing Bidi changes the shared format, so runs read later through it are not
            // reversed again.
            if ((this.characterFormat != null) && this.characterFormat.Bidi && (fieldText != null))
            {
                fieldText = this.ReverseText(fieldText);
                this.characterFormat.Bidi = false;
            }
            // Later chunks are appended and keep the format the first chunk gave the field result.
            if (textRange.Text != string.Empty)
            {
                textRange.Text += fieldText;
            }
            else
            {
                textRange.Text = fieldText;
                textRange.ApplyCharacterFormat(this.characterFormat);
            }
            return null;
        }
        if (this.fieldPending)
        {
            // The flag is cleared so that only the first run after a field start is read as field
            // items; textRange is still null here.
            this.ReadFieldItems(reader, items);
            this.fieldPending = false;
            return textRange;
        }
        string text = this.ReadElementText(reader);
        if (text.Length > 0)
        {
            // Newlines become spaces and every occurrence of the character held in ch2 is removed.
            text = text.Replace('\n', ' ').Replace(ch2.ToString(), "");
        }
        if (text.Contains(ClipboardData.b("", 3)))
        {
            // Only empty parts produce line breaks: "a\vb" gives two text ranges with no break
            // between them, while "a\v\vb" gives "a", a line break and "b". The break's text is
            // set to ch2 so it is not empty.
            string[] parts = text.Split(separator);
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] == string.Empty)
                {
                    Break lineBreak = new Break(this.document, BreakType.LineBreak);
                    lineBreak.TextRange.Text = ch2.ToString();
                    if (this.characterFormat != null)
                    {
                        lineBreak.TextRange.ApplyCharacterFormat(this.characterFormat);
                    }
                    this.AddParagraphItem(lineBreak, items);
                }
                else
                {
                    textRange = new TextRange(this.document);
                    if (this.characterFormat != null)
                    {
                        textRange.ApplyCharacterFormat(this.characterFormat);
                    }
                    textRange.Text = parts[i];
                    this.AddParagraphItem(textRange, items);
                }
            }
            // Every part has already been added to items, so the caller receives nothing to add.
            return null;
        }
        textRange = new TextRange(this.document);
        if (this.characterFormat != null)
        {
            textRange.ApplyCharacterFormat(this.characterFormat);
        }
        textRange.Text = text;
        return textRange;
    }

    /// <summary>
    /// Joins the text and significant whitespace of the element and all its descendants, and leaves
    /// the reader on the element's own end tag. An empty element returns an empty string without
    /// reading further.
    /// </summary>
    private string ReadElementText(XmlReader reader)
    {
        string text = string.Empty;
        if (reader.IsEmptyElement)
        {
            return text;
        }
        // The restriction is read before the reader moves on to the child nodes.
        bool embedRestricted = this.ReadEmbedRestriction(reader);
        int depth = 0;
        reader.Read();
        this.SkipWhitespace(reader);
        while ((depth > 0) || (reader.NodeType != XmlNodeType.EndElement))
        {
            if ((reader.NodeType == XmlNodeType.Text) || (reader.NodeType == XmlNodeType.SignificantWhitespace))
            {
                text = text + reader.Value;
            }
            else if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.IsEmptyElement)
                {
                    // This empty child is read as a vertical tab, which ReadRunContent later
                    // splits on.
                    if (reader.LocalName == ClipboardData.b("", 19))
                    {
                        text = text + ControlCharacters.VerticalTabText;
                    }
                }
                else
                {
                    // Depth is raised before recursing because the recursive call returns
                    // positioned on the child's end tag; the end-tag check below then lowers depth
                    // instead of ending the loop.
                    depth++;
                    string innerText = this.ReadElementText(reader);
                    // Carriage-return pairs from nested elements are swapped for the same marker,
                    // and any newline left over becomes a space.
                    innerText = innerText.Replace(ControlCharacters.CrLfText, ClipboardData.b("", 19));
                    innerText = innerText.Replace(ControlCharacters.CarriageReturnAltText, ClipboardData.b("", 19));
                    innerText = innerText.Replace('\n', ' ');
                    text = text + innerText;
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                if (depth == 0)
                {
                    break;
                }
                depth--;
            }
            reader.Read();
            this.SkipWhitespace(reader);
        }
        // Spaces are trimmed only when font embedding is on and the element carried the
        // restriction.
        if (this.isFontEmbedded && embedRestricted)
        {
            return text.Trim(new char[] { ' ' });
        }
        return text;
    }

    /// <summary>
    /// Reverses the string one UTF-16 unit at a time, so "abc" becomes "cba" and an empty string
    /// stays empty.
    /// </summary>
    private string ReverseText(string text)
    {
        char[] chars = text.ToCharArray();
        string str = string.Empty;
        for (int index = chars.Length - 1; index >= 0; index--)
        {
            str = str + chars[index].ToString();
        }
        return str;
    }

    private string NormalizeTextMarkers(string text)
    {
        int num = 0;
        text = text.Replace(ClipboardData.b("", num), ClipboardData.b("", num));
        text = text.Replace(ClipboardData.b("", num), ClipboardData.b("", num));
        text = text.Replace(ClipboardData.b("", num), ClipboardData.b("", num));
        return text;
    }

    /// <summary>
    /// Starts the background as a solid color taken from bgcolor. A child color element with a
    /// non-empty value replaces that color, and fill children can switch the background to a
    /// gradient, picture or texture.
    /// </summary>
    private void ReadBackground(XmlReader reader)
    {
        if (reader.LocalName != "background")
        {
            throw new XmlException(ClipboardData.b("", 1));
        }
        Stream stream = this.CopyNodeToStream(reader);
        // The copied node is read with its own reader, so scanning the children moves that reader
        // rather than the caller's.
        XmlReader backgroundReader = TextFormatHelpers.OpenXmlReader(stream);
        Color color = this.ParseColor2(backgroundReader.GetAttribute("bgcolor", ClipboardData.b("", 1)));
        this.document.Background.Color = color;
        this.document.Background.Type = BackgroundType.Color;
        while (backgroundReader.Read())
        {
            if (backgroundReader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string localName = backgroundReader.LocalName;
            if (localName == null)
            {
                continue;
            }
            if (localName == "color")
            {
                string colorValue = backgroundReader.GetAttribute("color");
                if (!string.IsNullOrEmpty(colorValue))
                {
                    color = this.ParseColor2(colorValue);
                    this.document.Background.Color = color;
                }
            }
            else if (localName == ClipboardData.b("", 1))
            {
                string fillType = backgroundReader.GetAttribute(ClipboardData.b("", 1));
                if (fillType == null)
                {
                    continue;
                }
                if (fillType.StartsWith(ClipboardData.b("", 1)))
                {
                    this.ReadBackgroundGradient(backgroundReader, this.document.Background);
                }
                else if ((fillType == ClipboardData.b("", 1)) || (fillType == ClipboardData.b("", 1)))
                {
                    this.ReadBackgroundFill(backgroundReader, this.document.Background);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing unless both id attributes are present. The counters map links an image id to
    /// the unique key of an image already in the document, so a repeated id reuses that image
    /// instead of extracting its bytes again.
    /// </summary>
    private void ReadBackgroundFill(XmlReader reader, Background background)
    {
        string fillType = reader.GetAttribute("id");
        string imageId = reader.GetAttribute("id", ClipboardData.b("", 14));
        if ((fillType == null) || (imageId == null))
        {
            return;
        }
        if (fillType == ClipboardData.b("", 14))
        {
            background.Type = BackgroundType.Texture;
        }
        else
        {
            background.Type = BackgroundType.Picture;
        }
        imageId = this.LookupValue(imageId, false, false);
        if (this.GetCounters().ContainsKey(imageId))
        {
            background.ImageRecord = this.document.Images.GetByUniqueKey(this.GetCounters()[imageId]);
            return;
        }
        background.ImageBytes = this.ExtractPartBytes(imageId);
        // The key is read back from ImageRecord after the bytes are assigned, so later fills with
        // the same id find it in the map.
        this.GetCounters().Add(imageId, background.ImageRecord.GetUniqueKey());
    }

    /// <summary>
    /// Returns the structure document that belongs to the owner's kind of container. Any other
    /// owner, null included, falls back to the document's last section.
    /// </summary>
    private IStructureDocument GetStructureDocument(IDocumentObject owner)
    {
        if (!(owner is Comment))
        {
            if (!(owner is HeaderFooter))
            {
                if (owner is StructureDocumentTag)
                {
                    return ((StructureDocumentTag) owner).SDTContent.GetStructureDocument();
                }
                if (owner is Footnote)
                {
                    return ((Footnote) owner).TextBody.GetStructureDocument();
                }
            }
            else
            {
                return ((HeaderFooter) owner).GetStructureDocument();
            }
        }
        else
        {
            return ((Comment) owner).Body.GetStructureDocument();
        }
        return this.document.LastSection.GetStructureDocument();
    }

    /// <summary>
    /// Skips ahead to the first element and returns at once if it is empty. It then handles child
    /// elements until it reaches a node with the opening element's name, which normally is its end
    /// tag: sdtPr fills the properties, sdtContent the items and rPr the break character format.
    /// </summary>
    private void ReadInlineStructureTag(XmlReader reader, StructureDocumentTagInline tag)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        this.SkipWhitespace(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null)
                {
                    if (localName == "sdtPr")
                    {
                        this.ReadSdtProperties(reader, tag.SDTProperties);
                    }
                    else if (localName == "sdtContent")
                    {
                        this.ReadInlineContent(reader, tag.SDTContent);
                    }
                    else if (localName == "rPr")
                    {
                        this.ReadCharacterFormat(reader, tag.BreakCharacterFormat);
                    }
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Inline tag content holds paragraph items, so it is read with the paragraph-content reader.
    /// </summary>
    private void ReadInlineContent(XmlReader reader, SDTInlineContent content)
    {
        this.ReadParagraphContent(reader, content.Items);
    }
}
