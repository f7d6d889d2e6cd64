/*
 * Reads footnote and endnote parts and embedded OLE objects or shapes from a document package into
 * the document model. ReadNotes walks a notes part and stores each parsed note as an id/note
 * DictionaryEntry in footnoteEntries or deferredEntries, or keeps a copied node stream in the
 * document's 2010 node lists. ReadNote later resolves a reference by id through FindNote, adds the
 * note to the document's footnote or endnote collection, and reads a custom symbol or marker when
 * the note is not auto-numbered. The embedded-object methods copy the current node into a stream,
 * send it to OLE or shape parsing, and fill an OLE object's picture, link settings and native
 * data. The partName field is set while a notes part is read and is checked by ReadOleImage.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal partial class TextBoxParser : IDisposable {
    private void ReadNotes(bool isFootnote) {
        string partPath = string.Empty;
        if (isFootnote)
        {
            partPath = spr8845.oli();
        }
        else
        {
            partPath = spr8845.oli();
        }
        // A missing part means there are no notes of this kind, so the method returns without
        // changing any state.
        DocumentPart xdocument = FindPackagePart(spr8845.oli(), partPath);
        if (xdocument == null)
        {
            return;
        }
        // partName stays set for the whole loop so that nested readers such as ReadOleImage can
        // see which part they are in, and it is cleared at the end.
        partName = partPath;
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(xdocument.fbr());
        EnterNamespace(xmlReader, spr8845.oli());
        string text = string.Empty;
        string text2 = string.Empty;
        bool flag = false;
        do
        {
            // flag is true only after ReadNoteNodes has copied the current node out of the reader,
            // so the next pass looks at where the reader now stands instead of reading past it.
            if (!flag)
            {
                xmlReader.Read();
            }
            SkipWhitespace(xmlReader);
            text = xmlReader.GetAttribute(spr8845.oli(), namespaceUris[spr8845.oli()]);
            text2 = xmlReader.GetAttribute(spr8845.oli(), namespaceUris[spr8845.oli()]);
            // Nodes without the id attribute are skipped, and the loop continues until the reader
            // reaches EOF.
            if (!string.IsNullOrEmpty(text))
            {
                bool isSeparator = text == spr8845.oli() || text == spr8845.oli();
                if (isSeparator && text2 != null && (text2 != string.Empty || text2 != spr8845.oli()))
                {
                    flag = false;
                }
                else if (string.IsNullOrEmpty(text2))
                {
                    Footnote footnote = new Footnote(document);
                    ReadElement(xmlReader, footnote);
                    // The id text is the key that FindNote later compares against with
                    // Key.ToString().
                    DictionaryEntry entry = new DictionaryEntry(text, footnote);
                    if (isFootnote)
                    {
                        footnoteEntries.Add(entry);
                    }
                    else
                    {
                        // Marking endnotes here lets ReadNote send them to document.Endnotes by
                        // FootnoteType alone.
                        footnote.FootnoteType = FootnoteType.Endnote;
                        deferredEntries.Add(entry);
                    }
                    flag = false;
                }
                else
                {
                    ReadNoteNodes(xmlReader, isFootnote);
                    flag = true;
                }
            }
        }
        while (!xmlReader.EOF);
        ExitNamespace();
        partName = string.Empty;
    }
    private void ReadNoteNodes(XmlReader reader, bool isFootnote) {
        Stream nodeStream = CopyNodeToStream(reader);
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(nodeStream);
        // An empty copied element is dropped, so only notes with content reach the node lists,
        // which then hold the stream.
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        if (isFootnote)
        {
            document.FootnoteNodes2010.Add(nodeStream);
        }
        else
        {
            document.EndnoteNodes2010.Add(nodeStream);
        }
    }
    private Footnote ReadNote(XmlReader reader) {
        string xAttribute = reader.GetAttribute(spr8845.oli(), namespaceUris[spr8845.oli()]);
        string xAttribute2 = reader.GetAttribute(spr8845.oli(), namespaceUris[spr8845.oli()]);
        bool isAutoNumbered = true;
        string localName = reader.LocalName;
        bool isFootnote = localName.StartsWith(spr8845.oli());
        // Without the id attribute there is nothing to look up, so the caller receives null.
        if (xAttribute == null)
        {
            return null;
        }
        if (!string.IsNullOrEmpty(xAttribute2))
        {
            // A second attribute value accepted by IsKnownTableElement turns off auto-numbering.
            // An absent or empty value leaves the note auto-numbered.
            isAutoNumbered = !IsKnownTableElement(xAttribute2);
        }
        Footnote footnote = FindNote(isFootnote, xAttribute);
        if (footnote != null)
        {
            // The type set in ReadNotes decides the collection. Any type other than Endnote counts
            // as a footnote.
            if (footnote.FootnoteType != FootnoteType.Endnote)
            {
                document.Footnotes.Add(footnote);
            }
            else
            {
                document.Endnotes.Add(footnote);
            }
        }
        footnote.IsAutoNumbered = isAutoNumbered;
        // Only notes that are not auto-numbered have their own marker, so only they are read
        // further.
        if (!isAutoNumbered)
        {
            ReadNoteProperties(reader, footnote);
        }
        return footnote;
    }
    private Footnote FindNote(bool isFootnote, string id) {
        Footnote result = null;
        if (isFootnote)
        {
            // The search is linear and stops at the first key equal to id, so with duplicate ids
            // the earliest entry wins. With no match the result is null.
            int count = PendingEntries().Count;
            for (int i = 0; i < count; i++)
            {
                if (PendingEntries()[i].Key.ToString() == id)
                {
                    result = (Footnote)PendingEntries()[i].Value;
                    break;
                }
            }
        }
        else
        {
            int count = DeferredEntries().Count;
            for (int i = 0; i < count; i++)
            {
                if (DeferredEntries()[i].Key.ToString() == id)
                {
                    result = (Footnote)DeferredEntries()[i].Value;
                    break;
                }
            }
        }
        return result;
    }
    private void ReadNoteProperties(XmlReader reader, Footnote footnote) {
        footnote.IsAutoNumbered = false;
        SkipWhitespace(reader);
        // SkipToContent moves past nameless and whitespace nodes so that the attributes below are
        // read from the first real child element.
        SkipToContent(reader);
        string xAttribute = reader.GetAttribute(spr8845.oli(), namespaceUris[spr8845.oli()]);
        string xAttribute2 = reader.GetAttribute(spr8845.oli(), namespaceUris[spr8845.oli()]);
        string text = reader.ReadString();
        // A symbol needs both a font and a code. If either is missing, the element's text is used
        // as a custom marker instead.
        if (xAttribute != null && xAttribute2 != null)
        {
            footnote.SymbolFontName = xAttribute;
            xAttribute2 = xAttribute2.Replace(spr8845.oli(), string.Empty);
            // The code is parsed as hex into one byte, so "2A" gives 42, and a value above FF
            // throws OverflowException.
            byte symbolCode = byte.Parse(xAttribute2, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            footnote.SymbolCode = symbolCode;
            return;
        }
        if (text != null)
        {
            footnote.CustomMarker = text;
        }
    }
    private void SkipToContent(XmlReader reader) {
        do
        {
            reader.Read();
        }
        while (reader.LocalName == string.Empty || reader.NodeType == XmlNodeType.Whitespace);
    }
    private TextRange CreateReferenceMark() {
        TextRange textRange = new TextRange(document);
        // The range holds the single character U+0002 and takes on the current characterFormat
        // when one is set.
        char c = '\u0002';
        textRange.Text = c.ToString();
        if (characterFormat != null)
        {
            textRange.ApplyCharacterFormat(characterFormat);
        }
        return textRange;
    }
    private ParagraphBase ReadEmbeddedObject(XmlReader reader) {
        Stream nodeStream = CopyNodeToStream(reader);
        return ParseEmbeddedContent(nodeStream);
    }
    private ParagraphBase ParseEmbeddedContent(Stream stream) {
        bool flag = HasRootElement(stream, spr8845.oli());
        bool flag2 = HasRootElement(stream, spr8845.oli());
        // The OLE check is made before the shape check, so content that matches both is read as an
        // OLE object. Content that matches neither gives null.
        if (flag2)
        {
            return ReadOleObject(stream);
        }
        if (flag)
        {
            // The stream is rewound so that ReadShape starts at the beginning, whatever position
            // the root checks left it at.
            stream.Position = 0L;
            return ReadShape(stream);
        }
        return null;
    }
    private ParagraphBase ReadEmbeddedParagraph(Stream stream) {
        ParagraphBase paragraphBase = ParseEmbeddedContent(stream);
        // For an OLE object the caller receives a clone of its picture that points back to the
        // object through EmbedOleObject, rather than the OLE object itself.
        if (paragraphBase is DocOleObject)
        {
            DocPicture docPicture = (DocPicture)(paragraphBase as DocOleObject).OlePicture.Clone();
            docPicture.EmbedOleObject = paragraphBase as DocOleObject;
            return docPicture;
        }
        return paragraphBase;
    }
    private ParagraphBase ReadOleObject(Stream stream) {
        DocOleObject docOleObject = new DocOleObject(document);
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        if (xmlReader.IsEmptyElement)
        {
            return null;
        }
        // The object that is built is discarded, and the result is the OleFormat of the shape
        // imported from the copied node.
        MemoryStream shapeStream = CopyNodeToStream(xmlReader);
        shapeStream.Position = 0L;
        ShapeBase shapeBase = ShapeImporter2.ImportShapeElement(new ShapeImporter(shapeStream, document, this));
        docOleObject = (shapeBase as ShapeObject).OleFormat;
        return docOleObject;
    }
    private void ReadOleImage(XmlReader reader, DocOleObject oleObject) {
        if (reader.LocalName != spr8845.oli() && reader.LocalName != spr8845.oli())
        {
            // Only the two expected element names are accepted, and any other element is a format
            // error.
            throw new XmlException(spr8845.oli());
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        bool isSpecialPart = partName.StartsWith(spr8845.oli()) || partName.StartsWith(spr8845.oli());
        // The style attribute is read before SeekElement moves the reader away from this element.
        string style = reader.GetAttribute(spr8845.oli());
        SeekElement(reader, spr8845.oli(), spr8845.oli());
        if (reader.LocalName != spr8845.oli())
        {
            return;
        }
        string text = reader.GetAttribute(spr8845.oli(), namespaceUris[spr8845.oli()]);
        DocPicture olePicture = new DocPicture(document);
        // The image is loaded only when the reference attribute is present. The size from style is
        // applied either way.
        if (text != null)
        {
            olePicture.aou(oleObject);
            LoadPictureImage(olePicture, text, isSpecialPart, false);
            oleObject.SetOlePicture(olePicture);
        }
        if (style != null)
        {
            ApplyPictureSize(olePicture, style);
            olePicture.IsShape = true;
        }
    }
    private void ReadOleObjectProperties(XmlReader reader, DocOleObject oleObject) {
        if (reader.LocalName != spr8845.oli())
        {
            throw new XmlException(spr8845.oli());
        }
        string attribute = reader.GetAttribute(spr8845.oli());
        if (attribute != null)
        {
            // One value means a link, and any other value means an embed. When the attribute is
            // absent, the existing link type is kept.
            if (attribute == spr8845.oli())
            {
                oleObject.zc(OleLinkType.Link);
            }
            else
            {
                oleObject.zc(OleLinkType.Embed);
            }
        }
        string attribute2 = reader.GetAttribute(spr8845.oli());
        if (attribute2 != null)
        {
            oleObject.ObjectType = attribute2;
        }
        string attribute3 = reader.GetAttribute(spr8845.oli());
        if (attribute3 != null)
        {
            oleObject.OleStorageName = attribute3.Replace(spr8845.oli(), string.Empty);
        }
        string attribute4 = reader.GetAttribute(spr8845.oli());
        if (attribute4 != null && attribute4 == spr8845.oli())
        {
            oleObject.DisplayAsIcon = false;
        }
        string attribute5 = reader.GetAttribute(spr8845.oli(), namespaceUris[spr8845.oli()]);
        // Anything other than an embed keeps only the link path and loads no data.
        if (oleObject.LinkType != OleLinkType.Embed)
        {
            oleObject.LinkPath = StripMarkers(attribute5);
            return;
        }
        DocumentPart xdocument = LookupValue(attribute5);
        // If the referenced part cannot be found, NativeData is left as it was.
        if (xdocument == null)
        {
            return;
        }
        byte[] array = null;
        // The part stream is rewound before it is read and again afterwards, because the same
        // stream is also kept in yt and must start at position 0 for later readers.
        xdocument.fbr().Position = 0L;
        oleObject.yt = xdocument.fbr();
        // Some OLE types are copied byte for byte. Others are parsed as a storage, and their data
        // is taken from OleObjectData.
        if (IsEmbeddedOleType(oleObject.OleObjectType))
        {
            array = new byte[xdocument.fbr().Length];
            xdocument.fbr().Read(array, 0, array.Length);
        }
        else
        {
            BlockLocator locator = new BlockLocator(xdocument.fbr());
            OleObjectData oleData = new OleObjectData();
            oleData.LoadFromStorage(locator.__n5feceb66ffc86f38d952786c());
            array = oleData.Data();
            if (oleObject.OleObjectType == OleObjectType.Package)
            {
                // Package objects also take their display name and file path from the parsed
                // storage.
                oleObject.zc(oleData.DisplayName(), oleData.FilePath());
            }
        }
        xdocument.fbr().Position = 0L;
        oleObject.NativeData = array;
        oleObject.zc(array, string.Empty);
    }
}
