/*
 * Turns XML streams into form fields, footnotes and endnotes, and paragraph objects for the
 * document being built. For form fields, the first matching element name in a stream picks the
 * field subclass, and check-box properties are then filled from child elements. Note entries are
 * read from a package part into footnoteEntries or endnoteEntries, keyed by id. A later note
 * reference looks its Footnote up by id and adds it to the document's Footnotes or Endnotes.
 * Paragraph elements are copied to a stream, tested for two element names, and parsed as an OLE
 * paragraph or a shape paragraph.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections;
using System.IO;
using System.Xml;
internal partial class ShapeXmlReader: IDisposable
{
    /// <summary>
    /// Visits the nodes after the check box's opening element and sets a property for each child
    /// whose local name matches. The loop stops at the first end element, or at any node with the
    /// same local name as the opening element.
    /// </summary>
    private void ReadCheckBoxField(XmlReader reader, CheckBoxFormField checkBox)
    {
        // An empty element has no children, so the check box keeps its current values.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.MoveToContent();
        string text = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != text)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (ClipboardData.b("ࣃￆ", 9) == localName)
                {
                    // A true attribute gives Auto sizing and anything else gives Exactly.
                    checkBox.SizeType = ReadBoolAttribute(reader) ? CheckBoxSizeType.Auto : CheckBoxSizeType.Exactly;
                }
                else if (ClipboardData.b("ࣃￆ", 9) == localName)
                {
                    checkBox.DefaultCheckBoxValue = ReadBoolAttribute(reader);
                }
                else if (ClipboardData.b("\u08f9\uef87\ubadb\u3b2b\u1bde\u8af4", 9) == localName)
                {
                    bool @checked = ReadBoolAttribute(reader);
                    checkBox.Checked = @checked;
                }
                else if (ClipboardData.b("ࣃￆ", 9) == localName)
                {
                    // The attribute value is halved with integer division, so "21" gives 10. An
                    // explicit size always forces SizeType to Exactly. int.Parse throws if the
                    // attribute is missing or not numeric.
                    checkBox.CheckBoxSize = int.Parse(reader.GetAttribute(ClipboardData.b("\u08f9\uef87\ubadb\u3b2b\u1bde\u8af4", 9), ClipboardData.b("ࣃￆ", 9))) / 2;
                    checkBox.SizeType = CheckBoxSizeType.Exactly;
                }
            }
            // Read also steps into a child's own children, so nested elements are tested against
            // the same names.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Rewinds the stream so scanning starts at the top. The first element whose name matches
    /// decides the subclass. If nothing matches before the stream ends, it falls back to a
    /// TextFormField.
    /// </summary>
    private FormField ReadFormField(Stream stream)
    {
        stream.Position = 0L;
        XmlReader xmlReader = TextFormatHelpers.OpenXmlReader(stream);
        while (xmlReader.Read())
        {
            string localName = xmlReader.LocalName;
            if (localName == null)
            {
                continue;
            }
            if (ClipboardData.b("\u08f9\uef87\ubadb\u3b2b\u1bde\u8af4", 19) == localName)
            {
                return new CheckBoxFormField(document);
            }
            if (ClipboardData.b("ࣃￆ", 19) == localName)
            {
                return new DropDownFormField(document);
            }
            if (ClipboardData.b("ࣃￆ", 19) == localName)
            {
                return new TextFormField(document);
            }
        }
        return new TextFormField(document);
    }

    /// <summary>
    /// True only when the field returned by PeekField is a text-input, check-box or drop-down form
    /// field.
    /// </summary>
    private bool IsFormFieldType()
    {
        FieldType type = PeekField().Type;
        switch (type)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// If the part is missing, no entries are added.
    /// </summary>
    private void ReadNoteEntries(bool isFootnote)
    {
        string partName = isFootnote
            ? ClipboardData.b("\ued95\uce19\u930d\u0184\uf6d8\u8b01\uded8\u44d9\u023c\u690f\u17ac\u592d\u61bb", 9)
            : ClipboardData.b("\ued95\uce19\u930d\u0184\uf6d8\u8b01\uded8\u44d9\u023c\u690f\u17ac\u592d\u61bb", 9);
        ContentPart contentPart = FindPackageStream(ClipboardData.b("\ued95\uce19\u930d\u0184\uf6d8\u8b01\uded8\u44d9\u023c\u690f\u17ac\u592d\u61bb", 9), partName);
        if (contentPart == null)
        {
            return;
        }
        XmlReader xmlReader = TextFormatHelpers.OpenXmlReader(contentPart.GetStream());
        xmlReader.MoveToContent();
        string text = string.Empty;
        string text2 = string.Empty;
        // flag is true only right after ReadNoteNodes, so the next pass keeps the position that
        // call left instead of calling Read again.
        bool flag = false;
        while (!xmlReader.EOF)
        {
            if (!flag)
            {
                xmlReader.Read();
            }
            text = xmlReader.GetAttribute(ClipboardData.b("\ued95\uce19\u930d\u0184\uf6d8\u8b01\uded8\u44d9\u023c\u690f\u17ac\u592d\u61bb", 9), ClipboardData.b("\ued95\uce19\u930d\u0184\uf6d8\u8b01\uded8\u44d9\u023c\u690f\u17ac\u592d\u61bb", 9));
            text2 = xmlReader.GetAttribute(ClipboardData.b("\ued95\uce19\u930d\u0184\uf6d8\u8b01\uded8\u44d9\u023c\u690f\u17ac\u592d\u61bb", 9), ClipboardData.b("\ued95\uce19\u930d\u0184\uf6d8\u8b01\uded8\u44d9\u023c\u690f\u17ac\u592d\u61bb", 9));
            // Nodes without the id attribute, such as whitespace or end tags, are passed over.
            if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            // Entries whose id equals either of the two fixed values, and whose second attribute
            // is present, are passed over without building a Footnote.
            if ((text == ClipboardData.b("ࡕᵨࣈ", 9) || text == ClipboardData.b("ࡕᵨࣈ", 9)) && text2 != null && (text2 != string.Empty || text2 != ClipboardData.b("ࡕᵨࣈ", 9)))
            {
                flag = false;
                continue;
            }
            // Any other entry with a non-empty second attribute is kept as a raw node stream and
            // is not parsed into a Footnote.
            if (!string.IsNullOrEmpty(text2))
            {
                ReadNoteNodes(xmlReader, isFootnote);
                flag = true;
                continue;
            }
            // Plain entries are parsed into a Footnote and paired with their id, so FindFootnote
            // can match them later by key.
            Footnote footnote = new Footnote(document);
            ReadDocumentObject2(xmlReader, footnote);
            DictionaryEntry dictionaryEntry = new DictionaryEntry(text, footnote);
            if (isFootnote)
            {
                footnoteEntries.Add(dictionaryEntry);
            }
            else
            {
                footnote.FootnoteType = FootnoteType.Endnote;
                endnoteEntries.Add(dictionaryEntry);
            }
            flag = false;
        }
    }

    private void ReadNoteNodes(XmlReader reader, bool isFootnote)
    {
        // The copied stream is not disposed here, because the document's list holds it once it is
        // added.
        Stream stream = CopyNodeToStream(reader);
        XmlReader nodeReader = TextFormatHelpers.OpenXmlReader(stream);
        if (nodeReader.IsEmptyElement)
        {
            return;
        }
        if (isFootnote)
        {
            document.FootnoteNodes2010.Add(stream);
        }
        else
        {
            document.EndnoteNodes2010.Add(stream);
        }
    }

    /// <summary>
    /// Returns null when the id attribute is absent. A found note is appended to the document
    /// before any custom mark is read.
    /// </summary>
    private Footnote ReadFootnote(XmlReader reader)
    {
        string attribute = reader.GetAttribute(ClipboardData.b("\uebb3\uc4e7\u9d70\u0283\uf68c\u8d1b\udee1\u45b8\u0348\u69be\u17f8\u5918\u61cb\ue7e4", 1), ClipboardData.b("\uebb3\uc4e7\u9d70\u0283\uf68c\u8d1b\udee1\u45b8\u0348\u69be\u17f8\u5918\u61cb\ue7e4", 1));
        string attribute2 = reader.GetAttribute(ClipboardData.b("\uebb3\uc4e7\u9d70\u0283\uf68c\u8d1b\udee1\u45b8\u0348\u69be\u17f8\u5918\u61cb\ue7e4", 1), ClipboardData.b("\uebb3\uc4e7\u9d70\u0283\uf68c\u8d1b\udee1\u45b8\u0348\u69be\u17f8\u5918\u61cb\ue7e4", 1));
        bool isAutoNumbered = true;
        string localName = reader.LocalName;
        bool isFootnote = localName.StartsWith(ClipboardData.b("\uf0ed\uc34b\u9aa2\u01da\uf6da", 1));
        // isEmbedded is updated from the element-name prefix before the id check, so it changes
        // even when null is returned.
        isEmbedded = isFootnote;
        if (attribute == null)
        {
            return null;
        }
        if (attribute2 != null)
        {
            // Auto-numbering is turned off only when the attribute is present and differs from the
            // fixed value. An absent attribute keeps it on.
            isAutoNumbered = attribute2 == ClipboardData.b("ꗲ❋", 1);
        }
        Footnote footnote = FindFootnote(isFootnote, attribute);
        if (footnote != null)
        {
            if (footnote.FootnoteType != FootnoteType.Endnote)
            {
                document.Footnotes.Add(footnote);
            }
            else
            {
                document.Endnotes.Add(footnote);
            }
        }
        if (!isAutoNumbered && footnote != null)
        {
            ReadFootnoteSymbol(reader, footnote);
        }
        return footnote;
    }

    /// <summary>
    /// Does a linear search that compares each entry key's string form with id. The first match
    /// wins and null means none. The entry method is called again on every pass, while the count is
    /// taken once.
    /// </summary>
    private Footnote FindFootnote(bool isFootnote, string id)
    {
        Footnote result = null;
        if (!isFootnote)
        {
            int count = GetSectionEntries().Count;
            for (int i = 0; i < count; i++)
            {
                DictionaryEntry dictionaryEntry = GetSectionEntries()[i];
                if (dictionaryEntry.Key.ToString() == id)
                {
                    return (Footnote)dictionaryEntry.Value;
                }
            }
        }
        else
        {
            int count = GetPendingEntries().Count;
            for (int i = 0; i < count; i++)
            {
                DictionaryEntry dictionaryEntry = GetPendingEntries()[i];
                if (dictionaryEntry.Key.ToString() == id)
                {
                    return (Footnote)dictionaryEntry.Value;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Moves to the next named, non-whitespace node and collects both attributes and its text
    /// before choosing between a font symbol and a custom marker.
    /// </summary>
    private void ReadFootnoteSymbol(XmlReader reader, Footnote footnote)
    {
        footnote.IsAutoNumbered = false;
        SkipWhitespace(reader);
        SkipEmptyNodes(reader);
        string text = reader.GetAttribute(ClipboardData.b("ྤጩṨ", 2), ClipboardData.b("ྤጩṨ", 2));
        string text2 = reader.GetAttribute(ClipboardData.b("ྤጩṨ", 2), ClipboardData.b("ྤጩṨ", 2));
        string text3 = reader.ReadString();
        if (text != null && text2 != null)
        {
            footnote.SymbolFontName = text;
            text2 = text2.Replace(ClipboardData.b("ྤጩṨ", 2), string.Empty);
            // After the fixed substring is removed, the rest is parsed as hexadecimal, so "F0"
            // gives 240. A value above FF throws OverflowException.
            byte symbolCode = byte.Parse(text2, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            footnote.SymbolCode = symbolCode;
        }
        else if (text3 != null)
        {
            footnote.CustomMarker = text3;
        }
    }

    /// <summary>
    /// Always reads at least once, then keeps reading while the node has an empty local name or is
    /// whitespace.
    /// </summary>
    private void SkipEmptyNodes(XmlReader reader)
    {
        do
        {
            reader.Read();
        }
        while (reader.LocalName == string.Empty || reader.NodeType == XmlNodeType.Whitespace);
    }

    /// <summary>
    /// Builds a run whose text is the single character with code 2. The current characterFormat is
    /// applied first when one is set.
    /// </summary>
    private TextRange CreateFootnoteMarkRange()
    {
        TextRange textRange = new TextRange(document);
        if (characterFormat != null)
        {
            TextRange textRange2 = textRange;
            textRange2.ApplyCharacterFormat(characterFormat);
        }
        TextRange textRange3 = textRange;
        char c = '\u0002';
        textRange3.Text = c.ToString();
        return textRange;
    }

    private ParagraphBase ReadParagraph(XmlReader reader)
    {
        // The node is copied to its own stream so that parsing can rewind it freely. The finally
        // block disposes that stream even when parsing throws.
        Stream stream = CopyNodeToStream(reader);
        try
        {
            ParagraphBase result = ParseParagraphBase(stream);
            return result;
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    private ParagraphBase ParseParagraphBase(Stream stream)
    {
        // Both checks run before branching. The OLE check takes priority over the shape check, and
        // null comes back when neither element is found.
        bool flag = HasXmlElement(stream, ClipboardData.b("⃂㛩爯矂", 18));
        bool flag2 = HasXmlElement(stream, ClipboardData.b("\ufb5d溋大䛝긂胺醗兤", 18));
        if (flag2)
        {
            return ReadOleParagraph(stream);
        }
        if (flag)
        {
            // The stream is rewound before the shape parse so it starts from the beginning.
            stream.Position = 0L;
            return ReadShapeParagraph(stream);
        }
        return null;
    }

    private ParagraphBase ReadParagraphOrPicture(Stream stream)
    {
        ParagraphBase paragraphBase = ParseParagraphBase(stream);
        // An OLE object is replaced by a clone of its picture that points back to the object. Any
        // other result, including null, is returned unchanged.
        if (paragraphBase is DocOleObject)
        {
            DocPicture docPicture = (DocPicture)((DocOleObject)paragraphBase).OlePicture.Clone();
            docPicture.EmbedOleObject = (paragraphBase as DocOleObject);
            return docPicture;
        }
        return paragraphBase;
    }
}
