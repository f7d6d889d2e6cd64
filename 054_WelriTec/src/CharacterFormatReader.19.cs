/*
 * Reads footnote and endnote parts and note references into the document model, together with
 * embedded objects and the picture and data of OLE objects. ReadNotes walks a notes part once: it
 * keeps untyped notes as id-to-Footnote entries and stores typed notes on the document as raw node
 * streams. ReadNoteReference later resolves a reference element through FindNote, adds the note to
 * the document's footnote or endnote list and reads any custom mark. While ReadNotes runs,
 * pendingText holds the part name, and ReadOlePicture reads it to decide whether a picture belongs
 * to a note part. Embedded objects are copied into a stream, checked for marker elements and then
 * read either as an OLE object or as a shape.
 */
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using System.IO;
using WelriTec.Documents;
using System.Collections;
using WelriTec.Collections;
using WelriTec.Interface;
using System.Globalization;
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using System;
using WelriTec;
using WelriTec.Formatting;

partial class CharacterFormatReader
    : IDisposable
{
    private void ReadNotes(bool isFootnote)
    {
        string partName;
        ContentPart part;
        XmlReader reader;
        string id;
        string type;
        bool alreadyRead;
        Footnote note;
        DictionaryEntry entry;

        if (isFootnote)
        {
            partName = Constants.FootnotesPart;
        }
        else
        {
            partName = Constants.EndnotesPart;
        }

        part = this.FindPart(Constants.Footnote, partName);
        if (part == null)
        {
            return;
        }

        // Cleared again at the end of the method, so this value only applies while this part's
        // notes are being read.
        pendingText = partName;
        reader = XmlReaderFactory.cnm(part.fch());
        EnterNamespace(reader, Constants.Type);
        id = string.Empty;
        type = string.Empty;
        alreadyRead = false;
        do
        {
            // ReadNotes and StoreNoteNode set alreadyRead when the reader already sits on the next
            // node; in that case Read is skipped so that node is not passed over.
            if (!alreadyRead)
            {
                reader.Read();
            }

            SkipWhitespace(reader);
            id = reader.GetAttribute(Constants.FootnoteId, namespaceUris[Constants.Id]);
            type = reader.GetAttribute(Constants.Type, namespaceUris[Constants.Type]);
            // In a do-while loop, continue jumps straight to the EOF test. On the next pass the
            // reader only advances if alreadyRead is false.
            if (string.IsNullOrEmpty(id))
            {
                continue;
            }

            // Entries that match this id and type test are passed over without being stored, and
            // the next pass reads a fresh node.
            if ((id == Constants.FootnotePidr || id == Constants.FootnoteRef) &&
                type != null &&
                (type != string.Empty || type != Constants.FootnotePibr))
            {
                alreadyRead = false;
                continue;
            }

            // Notes with a non-empty type are not parsed into Footnote objects; their XML is kept
            // as a stream on the document instead.
            if (!string.IsNullOrEmpty(type))
            {
                this.StoreNoteNode(reader, isFootnote);
                alreadyRead = true;
                continue;
            }

            // Only notes without a type reach this point. The id is the key that FindNote later
            // compares against a reference's id.
            note = new Footnote(this.document);
            ReadXmlContent(reader, note);
            entry = new DictionaryEntry(id, note);
            if (isFootnote)
            {
                footnoteEntries.Add(entry);
            }
            else
            {
                // Endnotes share the Footnote class, and FootnoteType is what later routes them to
                // document.Endnotes.
                note.FootnoteType = FootnoteType.Endnote;
                completedEntries.Add(entry);
            }

            alreadyRead = false;
        }
        while (!reader.EOF);

        ExitNamespace();
        pendingText = string.Empty;
    }

    private void StoreNoteNode(XmlReader reader, bool isFootnote)
    {
        Stream nodeStream;
        XmlReader nodeReader;

        // The node is copied into its own stream so it can be stored and reread separately. Empty
        // elements are dropped, so only notes with content are kept.
        nodeStream = ReadNodeToStream(reader);
        nodeReader = XmlReaderFactory.cnm(nodeStream);
        if (nodeReader.IsEmptyElement)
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

    private Footnote ReadNoteReference(XmlReader reader)
    {
        bool isFootnote;
        Footnote note;
        string id;
        string customMark;
        bool autoNumbered;
        string name;

        id = reader.GetAttribute(Constants.FId, namespaceUris[Constants.Id]);
        customMark = reader.GetAttribute(Constants.FType, namespaceUris[Constants.Type]);
        autoNumbered = true;
        name = reader.LocalName;
        // Whether the note is a footnote comes from the element's local name prefix. The list the
        // note is finally added to depends instead on the FootnoteType stored on the note.
        isFootnote = name.StartsWith(Constants.FootnoteRPf);
        if (id == null)
        {
            return null;
        }

        // An absent or empty custom mark attribute leaves the note auto-numbered. Otherwise the
        // note stays auto-numbered only when IsTableOptionName rejects the value.
        if (!string.IsNullOrEmpty(customMark))
        {
            autoNumbered = !IsTableOptionName(customMark);
        }

        // If no entry matches the id, the reference is ignored and null is returned, so nothing is
        // added to the document.
        note = this.FindNote(isFootnote, id);
        if (note == null)
        {
            return null;
        }

        if (note.FootnoteType == FootnoteType.Endnote)
        {
            document.Endnotes.Add(note);
        }
        else
        {
            document.Footnotes.Add(note);
        }

        note.IsAutoNumbered = autoNumbered;
        if (!autoNumbered)
        {
            ReadNoteSymbol(reader, note);
        }

        return note;
    }

    /// <summary>
    /// Linear search by comparing each key's string form with id. With duplicate ids the first
    /// entry wins, and null is returned when nothing matches or the list is empty.
    /// </summary>
    private Footnote FindNote(bool isFootnote, string id)
    { 
        int pendingIndex;
        int pendingCount;
        int completedIndex;
        int completedCount;
        DictionaryEntry pending;
        DictionaryEntry completed;
        Footnote note;

        note = null;
        if (isFootnote)
        {
            pendingIndex = 0;
            pendingCount = PendingEntries().Count;
            while (pendingIndex < pendingCount)
            {
                pending = PendingEntries()[pendingIndex];
                if (pending.Key.ToString() == id)
                {
                    note = (Footnote)PendingEntries()[pendingIndex].Value;
                    break;
                }

                pendingIndex++;
            }

            return note;
        }

        completedIndex = 0;
        completedCount = CompletedEntries().Count;
        while (completedIndex < completedCount)
        {
            completed = CompletedEntries()[completedIndex];
            if (completed.Key.ToString() == id)
            {
                note = (Footnote)CompletedEntries()[completedIndex].Value;
                break;
            }

            completedIndex++;
        }

        return note;
    }

    /// <summary>
    /// The font and hex attributes are read from the first element after the reference. A symbol
    /// only wins when both attributes are present; otherwise the element text becomes the custom
    /// marker.
    /// </summary>
    private void ReadNoteSymbol(XmlReader reader, Footnote note)
    {
        string fontName, hexCode, text;
        byte symbolCode;

        note.IsAutoNumbered = false;
        SkipWhitespace(reader);
        SkipEmptyNodes(reader);
        fontName = reader.GetAttribute(Constants.Font, namespaceUris[Constants.Ascii]);
        hexCode = reader.GetAttribute(Constants.Hex, namespaceUris[Constants.HexAscii]);
        text = reader.ReadString();
        if (fontName != null && hexCode != null)
        {
            note.SymbolFontName = fontName;
            // After the prefix is stripped, the digits are parsed as hexadecimal, so "F0" gives
            // 240. A value above FF or non-hex text makes byte.Parse throw.
            hexCode = hexCode.Replace(Constants.FPfx, string.Empty);
            symbolCode = byte.Parse(hexCode, NumberStyles.HexNumber,
                CultureInfo.InvariantCulture);
            note.SymbolCode = symbolCode;
            return;
        }

        if (text != null)
        {
            note.CustomMarker = text;
        }
    }

    /// <summary>
    /// Always calls Read at least once, then keeps reading past text and whitespace nodes, which
    /// have an empty LocalName, until it reaches a named node.
    /// </summary>
    private void SkipEmptyNodes(XmlReader reader)
    {
        do
        {
            reader.Read();
        }
        while (reader.LocalName == string.Empty ||
            reader.NodeType == XmlNodeType.Whitespace);
    }

    /// <summary>
    /// Builds a one-character range holding U+0002 and gives it the reader's current character
    /// format when one is set.
    /// </summary>
    private TextRange CreateNoteMarker()
    {
        TextRange marker;
        char markerChar;

        marker = new TextRange(document);
        markerChar = '\u0002';
        marker.Text = markerChar.ToString();
        if (characterFormat != null)
        {
            marker.ApplyCharacterFormat(characterFormat);
        }

        return marker;
    }

    private ParagraphBase ReadEmbeddedObject(XmlReader reader)
    {
        Stream objectStream = ReadNodeToStream(reader);
        return ReadEmbeddedObject(objectStream);
    }

    private ParagraphBase ReadEmbeddedObject(Stream stream)
    {
        bool hasShape, hasOleObject;

        // Both checks run on the same stream. When both elements are present the OLE path takes
        // precedence, and null is returned when neither is present.
        hasShape = ContainsElement(stream, Constants.FPfRT);
        hasOleObject = ContainsElement(stream, Constants.FPfClip);
        if (hasOleObject)
        {
            return ReadOleObject(stream);
        }

        if (hasShape)
        {
            // Position is rewound so ReadDocument2 parses the captured node from its beginning.
            stream.Position = 0;
            return ReadDocument2(stream);
        }

        return null;
    }

    private ParagraphBase ReadObjectAsPicture(Stream stream)
    {
        ParagraphBase item;

        item = ReadEmbeddedObject(stream);
        // An OLE result is replaced by a clone of its picture that links back to the OLE object
        // through EmbedOleObject. Any other result, including null, is returned unchanged.
        if (item is DocOleObject)
        {
            DocPicture picture = (DocPicture)(item as DocOleObject).OlePicture.Clone();
            picture.EmbedOleObject = item as DocOleObject;
            return picture;
        }

        return item;
    }

    private ParagraphBase ReadOleObject(Stream stream)
    {
        DocOleObject oleObject;
        XmlReader reader;
        MemoryStream nodeStream;
        ShapeBase shape;

        // This placeholder is overwritten below by the OleFormat of the imported shape. Null is
        // returned only when the root element is empty.
        oleObject = new DocOleObject(document);
        reader = XmlReaderFactory.cnm(stream);
        if (reader.IsEmptyElement)
        {
            return null;
        }

        nodeStream = ReadNodeToStream(reader);
        nodeStream.Position = 0;
        shape = ShapeImporter.ReadShapeReference(new DocumentPartImporter(nodeStream, document, this));
        oleObject = (shape as ShapeObject).OleFormat;
        return oleObject;
    }

    private void ReadOlePicture(XmlReader reader, DocOleObject oleObject)
    {
        bool inNotePart;
        string style, imageId;
        DocPicture picture;

        // Any element other than the two accepted names raises XmlException.
        if (reader.LocalName != Constants.FDrp &&
            reader.LocalName != Constants.Dropcap)
        {
            throw new XmlException(Constants.Id);
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        inNotePart = pendingText.StartsWith(Constants.FootnotePibr) ||
            pendingText.StartsWith(Constants.EndnotePibr);
        // The style is read before MoveToNamedElement moves the reader off this element.
        style = reader.GetAttribute(Constants.Style);
        MoveToNamedElement(reader, Constants.FDrp, Constants.Dropcap);
        if (reader.LocalName != Constants.OImgb)
        {
            return;
        }

        imageId = reader.GetAttribute(Constants.Dxaorig, namespaceUris[Constants.ForigId]);
        picture = new DocPicture(document);
        // The picture is attached to the OLE object only when an image id exists. A style still
        // sizes the picture and marks it as a shape even without an image id.
        if (imageId != null)
        {
            picture.apb(oleObject);
            AddPicture(picture, imageId, inNotePart, false);
            oleObject.SetOlePicture(picture);
        }

        if (style != null)
        {
            ApplyPictureSize(picture, style);
            picture.IsShape = true;
        }
    }

    private void ReadOleData(XmlReader reader, DocOleObject oleObject)
    {
        OleCompoundFile compoundFile;
        OleObjectBuilder builder;
        string linkType, progId, objectId, drawAspect, relationId;
        ContentPart part;
        byte[] nativeData;

        if (reader.LocalName != Constants.FDrp)
        {
            throw new XmlException(Constants.Id);
        }

        linkType = reader.GetAttribute(Constants.OleLinkType);
        // When linkType is present, a value equal to OleLink means a link and any other value
        // means embedded. When it is absent, the object's current link type is kept.
        if (linkType != null)
        {
            if (linkType == Constants.OleLink)
            {
                oleObject.yx(OleLinkType.Link);
            }
            else
            {
                oleObject.yx(OleLinkType.Embed);
            }
        }

        progId = reader.GetAttribute(Constants.ProgId);
        if (progId != null)
        {
            oleObject.ObjectType = progId;
        }

        objectId = reader.GetAttribute(Constants.ObjectId);
        if (objectId != null)
        {
            oleObject.OleStorageName = objectId.Replace(Constants.ObjectIdPrefix, string.Empty);
        }

        drawAspect = reader.GetAttribute(Constants.DrawAspect);
        if (drawAspect != null && drawAspect == Constants.DrawAspectContent)
        {
            oleObject.DisplayAsIcon = false;
        }

        relationId = reader.GetAttribute(Constants.FId, namespaceUris[Constants.Id]);
        // A non-embedded object only records a link path built from the relation id; no part data
        // is read for it.
        if (oleObject.LinkType != OleLinkType.Embed)
        {
            oleObject.LinkPath = RemovePlaceholders(relationId);
            return;
        }

        part = ResolveEntry(relationId);
        if (part == null)
        {
            return;
        }

        nativeData = null;
        // The part stream is rewound before it is stored and read here, and rewound again
        // afterwards, so later readers of the stored stream start at offset zero.
        part.fch().Position = 0;
        oleObject.yn = part.fch();
        // Some object types have their part bytes copied whole. Other types are opened as compound
        // files, and their native data comes from OleObjectBuilder, with package objects also
        // passing two builder values to yx.
        if (IsEmbeddedOleType(oleObject.OleObjectType))
        {
            nativeData = new byte[part.fch().Length];
            part.fch().Read(nativeData, 0, nativeData.Length);
        }
        else
        {
            compoundFile = new OleCompoundFile(part.fch());
            builder = new OleObjectBuilder();
            builder.afmp(compoundFile.__n5feceb66ffc86f38d952786c());
            nativeData = builder.afmo();
            if (oleObject.OleObjectType == OleObjectType.Package)
            {
                oleObject.yx(builder.afmq(), builder.afmr());
            }
        }

        part.fch().Position = 0;
        oleObject.NativeData = nativeData;
        oleObject.yx(nativeData, string.Empty);
    }
}
