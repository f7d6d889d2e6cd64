/*
 * Reads the footnote and endnote parts of a Word XML package and loads the OLE objects, shapes and
 * pictures found while parsing. ReadNotesPart parses each untyped note into a Footnote and stores
 * it as an id-keyed DictionaryEntry, and copies typed notes as raw streams onto the document.
 * ReadNote later resolves a note reference by id through FindNote and appends the note to the
 * document's footnote or endnote list. BufferedText is shared state: ReadNotesPart sets it to the
 * part name while reading, and GetPart and ReadOlePicture check its prefix to pick the
 * relationship table or icon mode. ReadOleObjectAttributes uses GetPart to fetch the bytes of
 * embedded objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using System.Xml;
using System.Collections;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Must run before ReadNote, whose id lookups through FindNote search the stored entries.
    /// </summary>
    private void ReadNotesPart(bool isFootnote)
    {
        StreamHolder bodyNode = null;
        string nodeName = string.Empty;
        XmlReader xmlReader = null;
        string footnoteId = string.Empty, noteType = string.Empty;
        Footnote footnote = null;
        bool isPositioned = false;
        DictionaryEntry entry;

        if (isFootnote)
            nodeName = BookmarkStart.b("", 4);
        else
            nodeName = BookmarkStart.b("", 4);
        // If the package has no such part, nothing is read and BufferedText is left unchanged.
        bodyNode = GetPackagePart(BookmarkStart.b("b28fc694faf06eeb8", 4), nodeName);
        if (bodyNode == null)
            return;
        // Kept set for the whole read so nested object loading resolves relationships against this
        // part; it is cleared again at the end.
        this.BufferedText = nodeName;
        xmlReader = XmlReaderFactory.cmi(bodyNode.BaseStream());
        EnterNamespace(xmlReader, BookmarkStart.b("be3a6aba850cb1fdb", 4));
        footnoteId = string.Empty;
        noteType = string.Empty;
        // Set to true after a typed note is copied out, so the next pass goes straight to
        // SkipToElement without calling Read first.
        isPositioned = false;
        do
        {
            if (!isPositioned)
                xmlReader.Read();
            SkipToElement(xmlReader);
            footnoteId = xmlReader.GetAttribute(BookmarkStart.b("be3a6aba850cb1fdb", 4), (attributeNames)[BookmarkStart.b("be3a6aba850cb1fdb", 4)]);
            noteType = xmlReader.GetAttribute(BookmarkStart.b("be32669ec3096caa0", 4), (attributeNames)[BookmarkStart.b("be32669ec3096caa0", 4)]);
            // A node without an id is skipped; continue still tests EOF in the do-while condition.
            if (string.IsNullOrEmpty(footnoteId))
                continue;
            // Notes whose id equals either of two fixed ids and that have a non-null type
            // attribute are dropped without being parsed or stored.
            if (((footnoteId == BookmarkStart.b("b27f5c2cdffa2fac3", 4)) || (footnoteId == BookmarkStart.b("be326c7ce30a6e93c", 4)))
                && (noteType != null)
                && ((noteType != string.Empty) || (noteType != BookmarkStart.b("ba6ba463f8deeb442", 4))))
            {
                isPositioned = false;
                continue;
            }
            // Any other note with a non-empty type is kept as raw XML rather than turned into a
            // Footnote.
            if (!string.IsNullOrEmpty(noteType))
            {
                StoreNoteNodes(xmlReader, isFootnote);
                isPositioned = true;
                continue;
            }
            footnote = new Footnote(document);
            ReadDocumentElement(xmlReader, footnote);

            // The key is the id string exactly as read; FindNote matches on it with ordinal string
            // equality.
            entry = new DictionaryEntry(footnoteId, footnote);
            if (isFootnote)
            {
                PendingEntries.Add(entry);
            }
            else
            {
                // Marking the type here is what makes ReadNote add the note to document.Endnotes
                // instead of document.Footnotes.
                footnote.FootnoteType = FootnoteType.Endnote;
                SavedEntries.Add(entry);
            }
            isPositioned = false;
        }
        while (!xmlReader.EOF);

        PopNamespace();
        this.BufferedText = string.Empty;
    }

    private void StoreNoteNodes(XmlReader xmlReader, bool isFootnote)
    {
        // The node is copied and reread from its own stream, so the stored copy is independent of
        // the outer reader's position.
        Stream stream = CopyNodeToStream(xmlReader);
        XmlReader xmlReader2 = XmlReaderFactory.cmi(stream);
        // Empty copies are discarded and never reach the document's node lists.
        if ((xmlReader2.IsEmptyElement))
            return;
        if (isFootnote)
            this.document.FootnoteNodes2010.Add(stream);
        else
            this.document.EndnoteNodes2010.Add(stream);
    }

    private Footnote ReadNote(XmlReader xmlReader)
    {
        string footnoteId = xmlReader.GetAttribute(BookmarkStart.b("ba8ef724404e3e5a6", 17), (attributeNames)[BookmarkStart.b("ba8ef724404e3e5a6", 17)]);
        string noteType = xmlReader.GetAttribute(BookmarkStart.b("b736e097535724b20", 17), (attributeNames)[BookmarkStart.b("b736e097535724b20", 17)]);
        bool isAutoNum = true;
        string localName = xmlReader.LocalName;
        bool isFootnote = localName.StartsWith(BookmarkStart.b("ba6808b73aba30b79", 17));
        // A reference without an id yields null, as does an id that FindNote cannot match.
        if (footnoteId == null)
            return null;
        // With no type attribute the note stays auto-numbered; a non-empty type that
        // IsKnownAttributeName rejects turns numbering off and its marker properties are read.
        if (!string.IsNullOrEmpty(noteType))
            isAutoNum = !IsKnownAttributeName(noteType);
        Footnote footnote = this.FindNote(isFootnote, footnoteId);
        if (footnote == null)
            return null;
        // Each call appends, so a note referenced twice appears twice in the list.
        if (footnote.FootnoteType != FootnoteType.Endnote)
        {
            this.document.Footnotes.Add(footnote);
        }
        else
        {
            this.document.Endnotes.Add(footnote);
        }
        footnote.IsAutoNumbered = isAutoNum;
        if (!isAutoNum)
            ReadNoteProperties(xmlReader, footnote);
        return footnote;
    }

    /// <summary>
    /// Linear search that returns the first entry whose key text equals footnoteId, or null when
    /// there is none; footnotes and endnotes are searched in separate collections.
    /// </summary>
    private Footnote FindNote(bool isFootnote, string footnoteId)
    {
        int index = 0, dataCount = 0;
        DictionaryEntry entry;
        Footnote footnote = null;

        if ((isFootnote))
        {
            dataCount = GetPendingEntries().Count;
            for (index = 0; (index < dataCount); ++index)
            {
                entry = GetPendingEntries()[index];
                if ((entry.Key.ToString() == footnoteId))
                {
                    footnote = (Footnote)(entry.Value);
                    break;
                }
            }
        }
        else
        {
            dataCount = GetSavedEntries().Count;
            for (index = 0; (index < dataCount); ++index)
            {
                entry = GetSavedEntries()[index];
                if ((entry.Key.ToString() == footnoteId))
                {
                    footnote = (Footnote)(entry.Value);
                    break;
                }
            }
        }

        return footnote;
    }

    private void ReadNoteProperties(XmlReader xmlReader, Footnote footnote)
    {
        string fontName;
        string hexCodeString;
        string customMarker;
        byte hexCode;
        int st = 1;
        // Called only for non-auto-numbered notes; the flag is cleared again so it holds even if
        // this method is reused.
        footnote.IsAutoNumbered = false;
        this.SkipToElement(xmlReader);
        this.SkipWhitespace(xmlReader);
        fontName = xmlReader.GetAttribute(BookmarkStart.b("b27f5c2cdffa2fac3", st), (attributeNames)[BookmarkStart.b("b27f5c2cdffa2fac3", st)]);
        hexCodeString = xmlReader.GetAttribute(BookmarkStart.b("bafdc815263b08a89", st), (attributeNames)[BookmarkStart.b("bafdc815263b08a89", st)]);
        customMarker = xmlReader.ReadString();
        // A symbol is used only when both attributes are present, and it takes precedence over the
        // text marker.
        if (fontName != null && hexCodeString != null)
        {
            footnote.SymbolFontName = fontName;
            hexCodeString = hexCodeString.Replace(BookmarkStart.b("b30c4ad873c30feeb", st), string.Empty);
            // Parsed as hexadecimal, so "F0" gives 240; text that is not hex or exceeds FF throws
            // from byte.Parse.
            hexCode = byte.Parse(hexCodeString, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
            footnote.SymbolCode = hexCode;
            return;
        }
        // Otherwise the element's text becomes the custom marker.
        if (customMarker == null)
            return;
        footnote.CustomMarker = customMarker;
    }

    /// <summary>
    /// Always reads at least once, then keeps reading past nodes with no local name and past
    /// whitespace, stopping on the next named node.
    /// </summary>
    private void SkipWhitespace(XmlReader xmlReader)
    {
        do
        {
            xmlReader.Read();
        }
        while ((xmlReader.LocalName == string.Empty) || (xmlReader.NodeType == XmlNodeType.Whitespace));
    }

    private TextRange CreateNoteReferenceRange()
    {
        TextRange txtRange;
        // A single U+0002 character stands in the text for the note reference mark.
        char guard = '\u0002';
        txtRange = new TextRange(document);
        txtRange.Text = guard.ToString();
        // The current run's character format is applied when one is active, so the mark matches
        // the surrounding text.
        if (this.characterFormat != null)
        {
            txtRange.ApplyCharacterFormat(this.characterFormat);
        }
        return txtRange;
    }

    private ParagraphBase ReadParagraphBase(XmlReader childReader)
    {
        // The node is copied so that detection can scan the data before it is parsed.
        Stream stream = CopyNodeToStream(childReader);
        return LoadParagraphBase(stream);
    }

    private ParagraphBase LoadParagraphBase(Stream embPackageData)
    {
        bool isShapeObject;
        bool isMathtypeObject;
        int itmp = 3;
        isShapeObject = HasElement(embPackageData, BookmarkStart.b("b0b556782fc263ab8", itmp));
        isMathtypeObject = HasElement(embPackageData, BookmarkStart.b("b0b556782fc263ab8", itmp));
        // Shapes take priority; the stream is rewound so ReadShape starts reading at the start of
        // the copied data.
        if (isShapeObject)
        {
            embPackageData.Position = 0;
            return ReadShape(embPackageData);
        }
        else if (isMathtypeObject)
        {
            return LoadOleObject(embPackageData);
        }
        // Returns null when neither element is found.
        return null;
    }

    private ParagraphBase LoadEmbeddedObject(Stream embPackageData)
    {
        ParagraphBase result = LoadParagraphBase(embPackageData);
        // An OLE object is returned as a clone of its picture with the object attached, so callers
        // receive a picture carrying the embedding; other results, including null, pass through
        // unchanged.
        if (result is DocOleObject)
        {
            DocPicture pic = (DocPicture)(result as DocOleObject).OlePicture.Clone();
            pic.EmbedOleObject = result as DocOleObject;
            return pic;
        }
        return result;
    }

    private ParagraphBase LoadOleObject(Stream embPackageData)
    {
        DocOleObject oleObject = new DocOleObject(document);
        XmlReader popReader = XmlReaderFactory.cmi(embPackageData);
        // An empty element yields null instead of an OLE object.
        if (popReader.IsEmptyElement)
            return null;
        MemoryStream shapeStream = CopyNodeToStream(popReader);
        // Rewound so the import handler reads the copied node from its first byte.
        shapeStream.Position = 0;
        ShapeBase shape = ShapeAttributeMapper.abim(new DocumentImportHandler(shapeStream, document, this));
        oleObject = (shape as ShapeObject).OleFormat;
        return oleObject;
    }

    private void ReadOlePicture(XmlReader xmlReader, DocOleObject oleObject)
    {
        bool isDisplayAsIconFile = false;
        string oleSize = null, progId = null;
        DocPicture pic = null;
        int st = 3;
        // Being positioned on any other element is treated as malformed input and raises
        // XmlException.
        if ((xmlReader.LocalName != BookmarkStart.b("b51d8a8cb189a43ed", st)) && (xmlReader.LocalName != BookmarkStart.b("b51d8a8cb189a43ed", st)))
        {
            throw new XmlException(BookmarkStart.b("6421c6ef568df041f5dc9d13a4e0830a", st));
        }
        if (xmlReader.IsEmptyElement)
            return;
        // Icon display is derived from the prefix of the part currently being read, not from an
        // attribute.
        isDisplayAsIconFile = this.BufferedText.StartsWith(BookmarkStart.b("b27f5c2cdffa2fac3", st))
            || this.BufferedText.StartsWith(BookmarkStart.b("be326c7ce30a6e93c", st));
        progId = xmlReader.GetAttribute(BookmarkStart.b("b1839b5c47f74a97b", st));
        this.IsMatchingElement(xmlReader, BookmarkStart.b("b51d8a8cb189a43ed", st), BookmarkStart.b("b51d8a8cb189a43ed", st));
        // If IsMatchingElement leaves the reader on a different element, no picture is loaded.
        if (xmlReader.LocalName != BookmarkStart.b("b51d8a8cb189a43ed", st))
            return;

        oleSize = xmlReader.GetAttribute(BookmarkStart.b("b51d8a8cb189a43ed", st), (attributeNames)[BookmarkStart.b("b51d8a8cb189a43ed", st)]);
        pic = new DocPicture(document);
        // The picture is attached to the OLE object only when the size attribute exists.
        if (oleSize != null)
        {
            pic.aok(oleObject);
            this.LoadPicture(pic, oleSize, isDisplayAsIconFile, false);
            oleObject.SetOlePicture(pic);
        }
        // The progId attribute sets the picture size and marks it as a shape.
        if (progId != null)
        {
            SetPictureSize(pic, progId);
            pic.IsShape = true;
        }
    }

    private void ReadOleObjectAttributes(XmlReader xmlReader, DocOleObject oleObject)
    {
        string linkType = null;
        string objectType = null;
        string storageName = null;
        string drawAspect = null;
        string relationId = null;
        StreamHolder bodyNode = null;
        byte[] bytes = null;
        OleBinaryBuffer oleBuffer = null;
        CompoundStorage storage;
        int itmp = 13;

        if (xmlReader.LocalName != BookmarkStart.b("b51d8a8cb189a43ed", itmp))
        {
            throw new XmlException(BookmarkStart.b("", itmp));
        }
        linkType = xmlReader.GetAttribute(BookmarkStart.b("", itmp));
        // An absent attribute leaves the link type unchanged; any value other than the one matched
        // counts as Embed.
        if (linkType != null)
        {
            if (linkType == BookmarkStart.b("", itmp))
                oleObject.zc(OleLinkType.Link);
            else
                oleObject.zc(OleLinkType.Embed);
        }
        objectType = xmlReader.GetAttribute(BookmarkStart.b("b5ca611f77b909963", itmp));
        if (objectType != null)
        {
            oleObject.ObjectType = objectType;
        }
        storageName = xmlReader.GetAttribute(BookmarkStart.b("", itmp));
        if (storageName != null)
        {
            oleObject.OleStorageName = storageName.Replace(BookmarkStart.b("", itmp), string.Empty);
        }
        drawAspect = xmlReader.GetAttribute(BookmarkStart.b("", itmp));
        if (drawAspect != null && drawAspect == BookmarkStart.b("", itmp))
        {
            oleObject.DisplayAsIcon = false;
        }
        relationId = xmlReader.GetAttribute(BookmarkStart.b("b51d8a8cb189a43ed", itmp), (attributeNames)[BookmarkStart.b("b51d8a8cb189a43ed", itmp)]);

        // Linked objects store a path resolved from the relationship id and load no data.
        if (oleObject.LinkType != OleLinkType.Embed)
        {
            oleObject.LinkPath = this.GetTemplateValue(relationId);
            return;
        }

        bodyNode = this.GetPart(relationId);
        if (bodyNode == null)
            return;

        bytes = null;
        // Rewound before the stream is handed to the object and read, so the full part is used.
        bodyNode.BaseStream().Position = 0;
        oleObject.yt = bodyNode.BaseStream();
        // Supported types copy the whole part unchanged; other types are parsed as compound
        // storage and their payload extracted through OleBinaryBuffer.
        if (IsSupportedOleType(oleObject.OleObjectType))
        {
            bytes = new byte[bodyNode.BaseStream().Length];
            bodyNode.BaseStream().Read(bytes, 0, bytes.Length);
        }
        else
        {
            storage = new CompoundStorage(bodyNode.BaseStream());
            oleBuffer = new OleBinaryBuffer();
            oleBuffer.afkq(storage.__n5feceb66ffc86f38d952786c());
            bytes = oleBuffer.afkp();
            if (oleObject.OleObjectType == OleObjectType.Package)
            {
                oleObject.zc(oleBuffer.afkr(), oleBuffer.afks());
            }
        }
        // Rewound again so the stream kept on the object starts at its beginning for later
        // readers.
        bodyNode.BaseStream().Position = 0;
        oleObject.NativeData = bytes;
        oleObject.zc(bytes, string.Empty);
    }

    /// <summary>
    /// Chooses the relationship table by the prefix of BufferedText and falls back to
    /// attributeEntries; a missing id throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    internal StreamHolder GetPart(string progID)
    {
        DictionaryEntry signature;
        string strSignature = null;
        int itmp = 7;
        bool isOwnPart = this.BufferedText.StartsWith(BookmarkStart.b("", itmp))
            || this.BufferedText.StartsWith(BookmarkStart.b("", itmp));
        if (isOwnPart)
        {
            Dictionary<string, DictionaryEntry> embedded = LoadPartProperties(this.BufferedText);
            signature = (embedded)[progID];
            strSignature = (string)signature.Value;
        }
        else if ((this.BufferedText.StartsWith(BookmarkStart.b("b327b5ec992723df7", itmp))))
        {
            Dictionary<string, DictionaryEntry> docPart = LoadPartProperties(BookmarkStart.b("ba6ba463f8deeb442", itmp));
            signature = docPart[progID];
            strSignature = (string)signature.Value;
        }
        else if ((this.BufferedText.StartsWith(BookmarkStart.b("b735c5ec40595c05b", itmp))))
        {
            Dictionary<string, DictionaryEntry> dOleXml = LoadPartProperties(BookmarkStart.b("ba8e62b2eb608d708", itmp));
            signature = dOleXml[progID];
            strSignature = (string)signature.Value;
        }
        else if ((this.BufferedText.StartsWith(BookmarkStart.b("", itmp))))
        {
            Dictionary<string, DictionaryEntry> partEntries = LoadPartProperties(BookmarkStart.b("", itmp));
            signature = partEntries[progID];
            strSignature = (string)signature.Value;
        }
        else
        {
            signature = (attributeEntries)[progID];
            strSignature = signature.Value.ToString();
        }
        if ((strSignature == null))
            return null;
        // Passing null to Replace removes every occurrence of the prefix before the package part
        // is looked up.
        strSignature = strSignature.Replace(BookmarkStart.b("b18bf12a928f08c6b", itmp), null);
        return GetPackagePart(BookmarkStart.b("b18bf12a928f08c6b", itmp), strSignature);
    }
}
