/*
 * Reads the footnote and endnote package part into buffered Footnote objects keyed by id, resolves
 * note references against that buffer, reads custom note marks, and turns paragraph XML holding
 * shapes or OLE objects into paragraph items. ReadNotesSection stores ordinary notes as id–note
 * DictionaryEntry pairs and keeps notes with a nonempty type attribute as raw XML streams on the
 * document. ReadFootnote then looks up a buffered note through FindNoteByKey and adds it to the
 * document's footnote or endnote list. The bookmarkPrefix field is shared state: ReadNotesSection
 * sets it while a notes part is being read, and ReadOlePicture uses it to tell whether a picture
 * belongs to a note part.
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

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Returns without any change when the notes part is not found; otherwise bookmarkPrefix holds
    /// the part prefix only for the length of the read and is reset to empty at the end.
    /// </summary>
    private void ReadNotesSection(bool isFootnotes)
    {
        string prefix = isFootnotes ? WelriTec.BookmarkStart.GetString("", 13) : WelriTec.BookmarkStart.GetString("", 13);
        PackagePart part = FindPart(WelriTec.BookmarkStart.GetString("", 13), prefix);
        if (part == null)
        {
            return;
        }
        bookmarkPrefix = prefix;
        XmlReader xmlReader = XmlReaderFactory.Create(part.GetStream());
        EnterNamespace(xmlReader, WelriTec.BookmarkStart.GetString("", 13));
        string id = string.Empty;
        string type = string.Empty;
        // After ReadNoteNodes the loop skips the next Read, treating the reader as already
        // positioned on the following node; calling Read again would step past that node.
        bool nodeConsumed = false;
        do
        {
            if (!nodeConsumed)
            {
                xmlReader.Read();
            }
            SkipToElement(xmlReader);
            id = xmlReader.GetAttribute(WelriTec.BookmarkStart.GetString("", 13), namespaceUris[WelriTec.BookmarkStart.GetString("", 13)]);
            type = xmlReader.GetAttribute(WelriTec.BookmarkStart.GetString("", 13), namespaceUris[WelriTec.BookmarkStart.GetString("", 13)]);
            // Elements without the id attribute are passed over, so only note elements are
            // processed.
            if (string.IsNullOrEmpty(id))
            {
                continue;
            }
            // Notes whose id equals either of two reserved values and that carry the type
            // attribute at all are skipped without being parsed or stored.
            if ((id == WelriTec.BookmarkStart.GetString("", 13) || id == WelriTec.BookmarkStart.GetString("", 13))
                && type != null
                && (type != string.Empty || type != WelriTec.BookmarkStart.GetString("", 13)))
            {
                nodeConsumed = false;
                continue;
            }
            // Any other note with a nonempty type is kept only as copied XML, not converted into a
            // Footnote.
            if (!string.IsNullOrEmpty(type))
            {
                ReadNoteNodes(xmlReader, isFootnotes);
                nodeConsumed = true;
                continue;
            }
            // Ordinary notes are parsed and buffered as id–note pairs; endnotes get
            // FootnoteType.Endnote here, which ReadFootnote later uses to pick the document list.
            Footnote footnote = new Footnote(document);
            ReadDocumentContent(xmlReader, footnote);
            DictionaryEntry item = new DictionaryEntry(id, footnote);
            if (!isFootnotes)
            {
                footnote.FootnoteType = FootnoteType.Endnote;
                endnoteEntries.Add(item);
            }
            else
            {
                footnoteEntries.Add(item);
            }
            nodeConsumed = false;
        }
        while (!xmlReader.EOF);
        // Balances the EnterNamespace call made before the loop.
        PopNamespace();
        bookmarkPrefix = string.Empty;
    }

    /// <summary>
    /// Copies the current element into a stream and stores it in the document's 2010 endnote or
    /// footnote node list; an empty copied element is dropped and its stream is not stored.
    /// </summary>
    private void ReadNoteNodes(XmlReader reader, bool isFootnotes)
    {
        Stream stream = CopyNodeToStream(reader);
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        if (xmlReader.IsEmptyElement)
        {
            return;
        }
        if (!isFootnotes)
        {
            document.EndnoteNodes2010.Add(stream);
        }
        else
        {
            document.FootnoteNodes2010.Add(stream);
        }
    }

    /// <summary>
    /// Returns null when the id attribute is missing or no buffered note has that key. Footnote
    /// versus endnote is chosen from the prefix of the element's local name, and each found note is
    /// appended to document.Footnotes or document.Endnotes by its FootnoteType, so the lists follow
    /// reference order. A nonempty second attribute turns auto-numbering off unless
    /// IsTableElementName accepts its value, and then the custom mark is read; for example, a
    /// reference with only an id stays auto-numbered and reads no properties.
    /// </summary>
    private Footnote ReadFootnote(XmlReader reader)
    {
        string id = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 3), namespaceUris[WelriTec.BookmarkStart.GetString("", 3)]);
        string customMarkFollows = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 3), namespaceUris[WelriTec.BookmarkStart.GetString("", 3)]);
        bool isAutoNumbered = true;
        string localName = reader.LocalName;
        bool isFootnote = localName.StartsWith(WelriTec.BookmarkStart.GetString("", 3));
        if (id == null)
        {
            return null;
        }
        if (!string.IsNullOrEmpty(customMarkFollows))
        {
            isAutoNumbered = !IsTableElementName(customMarkFollows);
        }
        Footnote footnote = FindNoteByKey(isFootnote, id);
        if (footnote == null)
        {
            return null;
        }
        if (footnote.FootnoteType != FootnoteType.Endnote)
        {
            document.Footnotes.Add(footnote);
        }
        else
        {
            document.Endnotes.Add(footnote);
        }
        footnote.IsAutoNumbered = isAutoNumbered;
        if (!isAutoNumbered)
        {
            ReadFootnoteProperties(reader, footnote);
        }
        return footnote;
    }

    /// <summary>
    /// Linear search comparing the key with each entry key's ToString; footnotes are searched in
    /// ParagraphItems() and endnotes in ItemBuffer(). With duplicate ids the first entry wins, and
    /// null is returned when nothing matches.
    /// </summary>
    private Footnote FindNoteByKey(bool isFootnote, string key)
    {
        Footnote result = null;
        if (isFootnote)
        {
            int count = ParagraphItems().Count;
            for (int i = 0; i < count; i++)
            {
                DictionaryEntry entry = ParagraphItems()[i];
                if (entry.Key.ToString() == key)
                {
                    result = (Footnote)ParagraphItems()[i].Value;
                    return result;
                }
            }
            return result;
        }
        int endCount = ItemBuffer().Count;
        for (int i = 0; i < endCount; i++)
        {
            DictionaryEntry entry = ItemBuffer()[i];
            if (entry.Key.ToString() == key)
            {
                result = (Footnote)ItemBuffer()[i].Value;
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Steps to the mark's content element and reads two attributes and its text; ReadString runs
    /// before the checks, so the reader advances either way.
    /// </summary>
    private void ReadFootnoteProperties(XmlReader reader, Footnote footnote)
    {
        footnote.IsAutoNumbered = false;
        SkipToElement(reader);
        SkipToContentElement(reader);
        string fontName = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 15), namespaceUris[WelriTec.BookmarkStart.GetString("", 15)]);
        string charCode = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 15), namespaceUris[WelriTec.BookmarkStart.GetString("", 15)]);
        string text = reader.ReadString();
        // A symbol mark needs both attributes; the code is parsed as a hex byte after a fixed
        // substring is removed, so "2A" gives 42, while a value above FF or with non-hex
        // characters makes byte.Parse throw.
        if (fontName != null && charCode != null)
        {
            footnote.SymbolFontName = fontName;
            charCode = charCode.Replace(WelriTec.BookmarkStart.GetString("", 15), string.Empty);
            footnote.SymbolCode = byte.Parse(charCode, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return;
        }
        // Without a symbol, the element text becomes the custom marker.
        if (text != null)
        {
            footnote.CustomMarker = text;
        }
    }

    /// <summary>
    /// Reads at least once, then keeps reading while the node has an empty local name, such as
    /// text, or is whitespace.
    /// </summary>
    private void SkipToContentElement(XmlReader reader)
    {
        do
        {
            reader.Read();
        }
        while (reader.LocalName == string.Empty || reader.NodeType == XmlNodeType.Whitespace);
    }

    /// <summary>
    /// Builds a one-character range holding U+0002 that takes the current characterFormat when one
    /// is set.
    /// </summary>
    private WelriTec.Fields.TextRange CreateNoteMarkRange()
    {
        WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange(document)
        {
            Text = '\u0002'.ToString()
        };
        if (characterFormat != null)
        {
            textRange.ApplyCharacterFormat(characterFormat);
        }
        return textRange;
    }

    private ParagraphBase ReadParagraphFromXml(XmlReader reader)
    {
        Stream stream = CopyNodeToStream(reader);
        return ParseParagraphFromStream(stream);
    }

    /// <summary>
    /// An OLE object takes precedence over a shape when the stream contains both element names;
    /// null is returned when it has neither.
    /// </summary>
    private ParagraphBase ParseParagraphFromStream(Stream stream)
    {
        bool hasShape = ContainsXmlElement(stream, WelriTec.BookmarkStart.GetString("", 15));
        bool hasOleObject = ContainsXmlElement(stream, WelriTec.BookmarkStart.GetString("", 15));
        if (hasOleObject)
        {
            return ReadOleObjectParagraph(stream);
        }
        if (hasShape)
        {
            // The stream is rewound to its start before shape parsing.
            stream.Position = 0L;
            return ParseShapes(stream);
        }
        return null;
    }

    /// <summary>
    /// When the item is an OLE object, a clone of its picture is returned with EmbedOleObject
    /// pointing back to the object; any other result, including null, is returned unchanged.
    /// </summary>
    private ParagraphBase ReadPictureOrOleParagraph(Stream stream)
    {
        ParagraphBase paragraphBase = ParseParagraphFromStream(stream);
        if (paragraphBase is DocOleObject)
        {
            DocPicture docPicture = (DocPicture)(paragraphBase as DocOleObject).OlePicture.Clone();
            docPicture.EmbedOleObject = paragraphBase as DocOleObject;
            return docPicture;
        }
        return paragraphBase;
    }

    /// <summary>
    /// Copies the element into a fresh memory stream, rewinds it, builds a shape through
    /// ShapeFactory and returns that shape's OleFormat; an empty element gives null.
    /// </summary>
    private ParagraphBase ReadOleObjectParagraph(Stream stream)
    {
        DocOleObject docOleObject;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        if (xmlReader.IsEmptyElement)
        {
            return null;
        }
        MemoryStream memoryStream = CopyNodeToStream(xmlReader);
        memoryStream.Position = 0L;
        ShapeBase shapeBase = ShapeFactory.CreateShape(new ShapeSource(memoryStream, document, this));
        docOleObject = (shapeBase as ShapeObject).OleFormat;
        return docOleObject;
    }

    /// <summary>
    /// Throws XmlException unless the reader is on one of two element names, and leaves the OLE
    /// object unchanged for an empty element.
    /// </summary>
    private void ReadOlePicture(XmlReader reader, DocOleObject oleObject)
    {
        if (reader.LocalName != WelriTec.BookmarkStart.GetString("", 2) && reader.LocalName != WelriTec.BookmarkStart.GetString("", 2))
        {
            throw new XmlException(WelriTec.BookmarkStart.GetString("", 2));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        bool isNotePart = bookmarkPrefix.StartsWith(WelriTec.BookmarkStart.GetString("", 2)) || bookmarkPrefix.StartsWith(WelriTec.BookmarkStart.GetString("", 2));
        // The style attribute is captured before FindElement moves the reader to the child element
        // that holds the relation id.
        string style = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 2));
        FindElement(reader, WelriTec.BookmarkStart.GetString("", 2), WelriTec.BookmarkStart.GetString("", 2));
        if (reader.LocalName != WelriTec.BookmarkStart.GetString("", 2))
        {
            return;
        }
        string relationId = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 2), namespaceUris[WelriTec.BookmarkStart.GetString("", 2)]);
        DocPicture docPicture = new DocPicture(document);
        // The owner is set before LoadPicture runs; without a relation id the picture is never
        // attached to the OLE object, although style can still size it.
        if (relationId != null)
        {
            ((OwnerHolder)docPicture).SetOwner(oleObject);
            LoadPicture(docPicture, relationId, isNotePart, false);
            oleObject.SetOlePicture(docPicture);
        }
        if (style != null)
        {
            ApplyPictureSize(docPicture, style);
            docPicture.IsShape = true;
        }
    }

    /// <summary>
    /// Throws XmlException for any other element name.
    /// </summary>
    private void ReadOleObjectData(XmlReader reader, DocOleObject oleObject)
    {
        if (reader.LocalName != WelriTec.BookmarkStart.GetString("", 7))
        {
            throw new XmlException(WelriTec.BookmarkStart.GetString("", 7));
        }
        string linkType = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 7));
        // A link-type value equal to the fixed value means Link, any other present value means
        // Embed, and an absent attribute leaves the link type as it was.
        if (linkType != null)
        {
            if (linkType != WelriTec.BookmarkStart.GetString("", 7))
            {
                oleObject.SetLinkType(OleLinkType.Embed);
            }
            else
            {
                oleObject.SetLinkType(OleLinkType.Link);
            }
        }
        string progId = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 7));
        if (progId != null)
        {
            oleObject.ObjectType = progId;
        }
        string storageName = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 7));
        if (storageName != null)
        {
            oleObject.OleStorageName = storageName.Replace(WelriTec.BookmarkStart.GetString("", 7), string.Empty);
        }
        string drawAspect = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 7));
        // Only the one fixed draw-aspect value changes DisplayAsIcon, turning it off.
        if (drawAspect != null && drawAspect == WelriTec.BookmarkStart.GetString("", 7))
        {
            oleObject.DisplayAsIcon = false;
        }
        string relationId = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 7), namespaceUris[WelriTec.BookmarkStart.GetString("", 7)]);
        // Linked objects only record the path resolved from the relation id and read no data.
        if (oleObject.LinkType != OleLinkType.Embed)
        {
            oleObject.LinkPath = ReadTextValue(relationId);
            return;
        }
        PackagePart part = ReadEntry(relationId);
        // When the embedded part is not found, no storage or native data is set.
        if (part == null)
        {
            return;
        }
        byte[] nativeData = null;
        part.GetStream().Position = 0L;
        oleObject.StorageStream = part.GetStream();
        // For embedded object types the part bytes are used as native data directly; for others
        // the part is opened as a compound file and encoded, and Package objects also receive the
        // package data and name.
        if (IsEmbeddedOleType(oleObject.OleObjectType))
        {
            nativeData = new byte[part.GetStream().Length];
            part.GetStream().Read(nativeData, 0, nativeData.Length);
        }
        else
        {
            CompoundFile2 compoundFile = new CompoundFile2(part.GetStream());
            OleDataEncoder encoder = new OleDataEncoder();
            encoder.Encode(compoundFile.GetRootStorage());
            nativeData = encoder.GetNativeData();
            if (oleObject.OleObjectType == OleObjectType.Package)
            {
                oleObject.SetPackage(encoder.GetPackageData(), encoder.GetPackageName());
            }
        }
        // Rewinds the part stream after reading so the stored StorageStream is read from its
        // start.
        part.GetStream().Position = 0L;
        oleObject.NativeData = nativeData;
        oleObject.SetObjectData(nativeData, string.Empty);
    }
}
