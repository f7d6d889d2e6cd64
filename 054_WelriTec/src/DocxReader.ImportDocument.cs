/*
 * Builds a PictureParagraph from a captured XML stream and attaches the images it references.
 * ReadStringList scans the stream for relationship ids on recognised elements, and ApplyNames
 * picks a RelationId from those ids. IsFoundOrgoing then resolves each id to an image, reusing one
 * already registered in NameIndexes or loading its bytes and registering a new index. Ids that
 * resolve to no image are stored in XmlAttributes with a relationship entry. If any image was
 * attached, the next matching element is read as a DocPicture when it is detected as a picture
 * shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    #region Methods (5)

    // Private Methods (5) 

    private PictureParagraph ImportDocument(XmlReader reader, Stream memoryStream)
    {
        // The shape wraps the same stream that ReadStringList rewinds to position 0 and scans
        // next.
        PictureParagraph shape = new PictureParagraph(memoryStream, document);
        shape.CopyFormatFrom(characterFormat);
        List<string> childShapeInfo = ReadStringList(memoryStream);

        // When no ids are found or entries is null, resolution is skipped, and the picture step
        // below depends only on what shape.Entries already holds.
        if (childShapeInfo.Count > 0 && entries != null)
        {
            // This runs before resolution; when several ids match FieldFlags, the last one in list
            // order becomes RelationId.
            ApplyNames(shape, childShapeInfo);
            int index = 0;
            int countToFind = childShapeInfo.Count;
            while (index < countToFind)
            {
                string relId = childShapeInfo[index];
                // IsFoundOrgoing both tests the id and adds the image to shape.Entries, so a found
                // id needs nothing more here.
                bool hasFound = IsFoundOrgoing(shape, relId);
                if (!hasFound)
                {
                    DictionaryEntry entry = default(DictionaryEntry);
                    // A non-empty ValuePrefix switches lookup to relationships loaded for that
                    // prefix instead of the shared entries map; entry stays default when neither
                    // source supplies one.
                    if (ValuePrefix != null && ValuePrefix != string.Empty)
                    {
                        Dictionary<string, DictionaryEntry> relations = LoadRelationships(ValuePrefix);
                        if (relations != null)
                        {
                            entry = relations[relId];
                        }
                    }
                    else if (entries.ContainsKey(relId))
                    {
                        entry = entries[relId];
                    }

                    // The list can hold the same id more than once, so this check keeps it from
                    // being added a second time.
                    if (!shape.XmlAttributes.ContainsKey(relId))
                    {
                        shape.XmlAttributes.Add(relId, entry);
                    }
                }
                index++;
            }
        }

        // The order of the tests matters: FindElement moves the reader, and LocalName is read only
        // after it returns true.
        if (shape.Entries.Count > 0
            && FindElement(reader, BookmarkStart.b("", 10), BookmarkStart.b("", 10))
            && reader.LocalName == BookmarkStart.b("", 10))
        {
            // The element is copied into its own stream so its type can be detected and then read
            // again from the start.
            MemoryStream nodeStream = CaptureNode(reader);
            WelriTec.Fields.Shape.ShapeType docxParserShapeType = DetectShapeType(nodeStream);
            if (docxParserShapeType == WelriTec.Fields.Shape.ShapeType.PictureShape)
            {
                DocPicture picture = new DocPicture(document);
                // DetectShapeType has read the stream, so it is rewound before a second reader is
                // built over it.
                nodeStream.Position = 0L;
                XmlReader xmlReader = XmlReaderFactory.ᜀ(nodeStream);
                ReadPictureProperties(xmlReader, picture);
                // docPicture is the same object as picture; IsShape is set after the properties
                // are read and before ReadPicture.
                DocPicture docPicture = picture;
                docPicture.IsShape = true;
                ReadPicture(xmlReader, picture);
                shape.Picture = docPicture;
            }
        }
        return shape;
    }

    /// <summary>
    /// Resolves one relationship id to an image, keyed by the resolved link, so repeated links
    /// share one image index instead of loading again; returns true whenever an image was found or
    /// loaded.
    /// </summary>
    private bool IsFoundOrgoing(PictureParagraph shape, string relId)
    {
        ImageData image = null;
        // isExternal depends only on how ValuePrefix starts and tells ResolveValue how to build
        // the link.
        bool isExternal = ValuePrefix.StartsWith(BookmarkStart.b("", 7)) || ValuePrefix.StartsWith(BookmarkStart.b("", 7));
        string outgoingLink = ResolveValue(relId, isExternal, false);
        if (NameIndexes().ContainsKey(outgoingLink))
        {
            image = document.Images.ᜀ(NameIndexes()[outgoingLink]);
            // Each reuse raises the stored revision by one, so a link met three times is raised
            // twice after its first load.
            image.SetRevision(image.GetRevision() + 1);
        }
        else
        {
            // A null or empty byte array leaves image null, so false is returned and the caller
            // records a relationship entry instead.
            byte[] bytes = ReadImageData(outgoingLink);
            if (bytes != null && bytes.Length > 0)
            {
                image = document.Images.LoadImage(bytes);
                NameIndexes().Add(outgoingLink, image.GetImageIndex());
            }
        }

        if (image != null && !shape.Entries.ContainsKey(relId))
        {
            shape.Entries.Add(relId, image);
        }

        return image != null;
    }

    /// <summary>
    /// Rewinds the stream and reads node by node until EOF, collecting ids from elements named in
    /// the lookup table; ids keep document order and duplicates are kept.
    /// </summary>
    private List<string> ReadStringList(Stream reader)
    {
        string id = string.Empty;
        string outGoingId = string.Empty;

        reader.Position = 0L;
        var xmlReader = XmlReaderFactory.ᜀ(reader);
        var childShapeList = new List<string>();
        var isAdded = false;

        do
        {
            isAdded = false;
            xmlReader.Read();
            id = string.Empty;
            outGoingId = string.Empty;

            string localName = xmlReader.LocalName;
            int parserIndex;
            if (localName != null)
            {
                // The name-to-index table is built on first use and kept in ElementIndexTable.ជ;
                // element names missing from it add no id.
                if (ElementIndexTable.ជ == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                    dictionary.Add("v:rect", 0);
                    dictionary.Add("v:roundrect", 1);
                    dictionary.Add("v:group", 2);
                    dictionary.Add("v:shape", 3);
                    dictionary.Add("v:shapetype", 4);
                    dictionary.Add("v:polyline", 5);
                    dictionary.Add("w:control", 6);
                    dictionary.Add(BookmarkStart.b("", 11), 7);
                    dictionary.Add("v:oval", 8);
                    ElementIndexTable.ជ = dictionary;
                }

                if (ElementIndexTable.ជ.TryGetValue(localName, out parserIndex))
                {
                    // Cases 0 to 6 read an id and an outgoing id, case 7 reads only w:id, and case
                    // 8 adds up to four ids itself and sets isAdded so the shared add below does
                    // not repeat its last value.
                    switch (parserIndex)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            id = xmlReader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
                            outGoingId = xmlReader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
                            break;
                        case 7:
                            id = xmlReader.GetAttribute("w:id", attributeNames["w:id"]);
                            break;
                        case 8:
                            id = xmlReader.GetAttribute("r:id", attributeNames["r:id"]);
                            if (!string.IsNullOrEmpty(id))
                            {
                                childShapeList.Add(id);
                            }
                            id = xmlReader.GetAttribute("r:pict", attributeNames["r:pict"]);
                            if (!string.IsNullOrEmpty(id))
                            {
                                childShapeList.Add(id);
                            }
                            id = xmlReader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
                            if (!string.IsNullOrEmpty(id))
                            {
                                childShapeList.Add(id);
                            }
                            id = xmlReader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
                            if (!string.IsNullOrEmpty(id))
                            {
                                childShapeList.Add(id);
                            }
                            isAdded = true;
                            break;
                    }
                }
            }

            // A case 0 to 6 element with both attributes non-empty adds two entries, id first.
            if (!string.IsNullOrEmpty(id) && !isAdded)
            {
                childShapeList.Add(id);
            }
            if (!string.IsNullOrEmpty(outGoingId))
            {
                childShapeList.Add(outGoingId);
            }
        }
        while (!xmlReader.EOF);

        return childShapeList;
    }

    /// <summary>
    /// Scans every id and keeps the last one present in FieldFlags as RelationId; with no match,
    /// RelationId is left as it was.
    /// </summary>
    private void ApplyNames(PictureParagraph shape, List<string> childInfo)
    {
        string outGoingId = string.Empty;
        int index = 0;
        int countToFind = childInfo.Count;
        while (index < countToFind)
        {
            outGoingId = childInfo[index];
            if (FieldFlags.ContainsKey(outGoingId))
            {
                shape.RelationId = outGoingId;
            }
            index++;
        }
    }

    /// <summary>
    /// Copies the pending character format onto the picture, then reads the anchor data into the
    /// same picture and returns it.
    /// </summary>
    private ParagraphBase ImportPicture(XmlReader reader, DocPicture docPicture)
    {
        if (characterFormat != null)
        {
            docPicture.CharacterFormat.ImportContainer(characterFormat);
        }

        // Cleared even when it was already null, so the format is never applied to a later run.
        characterFormat = null;
        ReadPictureAnchor(reader, docPicture);
        return docPicture;
    }
    #endregion
}
