/*
 * Copies XML attributes from an XmlReader to an XmlWriter, replacing the values of selected
 * attributes with new identifiers from NextIdentifier or positions from NextPosition, and records
 * the new identifiers in a list the caller supplies. It also writes OLE object markup.
 * ProcessOleObject decides whether an object is written as a shape. WriteOleObject emits the
 * object element, reuses or allocates its relation id and stores embedded data in StreamParts, or
 * in NestedStreamParts under a per-header/footer key. The picture helpers write image attributes
 * and load pictures back from the document package. The methods share the writer field, the
 * tagNames lookup, the OLE relation id map and the hasCustomParts, hasExtraParts and hasBodyParts
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.Globalization;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using System.IO;
using WelriTec.Documents;

using System.Drawing;

internal partial class DocxPackageWriter : IDisposable
{
    #region Copy XmlNode Attributes

    /// <summary>
    /// Walks the current element's attributes by index. An attribute whose local name equals
    /// BookmarkStart.b("", 19) and whose value is non-empty gets a new identifier, which is also
    /// appended to relationIds. For example, with three attributes where only the second matches,
    /// the first and third are copied unchanged and the list grows by one.
    /// </summary>
    private void CopyAttributesAndCollect(XmlReader reader, XmlWriter writer, ref List<string> relationIds)
    {
        string propertyName;
        int currentAttributeIndex;

        for (currentAttributeIndex = 0; currentAttributeIndex < reader.AttributeCount; currentAttributeIndex++)
        {
            // MoveToAttribute leaves the reader on the last attribute once the loop ends, so a
            // caller that reads on must move back to the element itself.
            reader.MoveToAttribute(currentAttributeIndex);

            // An empty value is copied as it stands and does not consume an identifier.
            if ((propertyName = reader.LocalName) != null
                && propertyName == BookmarkStart.b("", 19)
                && reader.Value != null && reader.Value.Length > 0)
            {
                string newRelationId = NextIdentifier();
                // Prefix, local name and namespace are kept, so only the value of the rewritten
                // attribute changes.
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, newRelationId);
                relationIds.Add(newRelationId);
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }

    /// <summary>
    /// Works like CopyAttributesAndCollect but tests the local name against the BookmarkStart.b("",
    /// 18) comparisons. Each match consumes one NextIdentifier value and appends it to relationIds
    /// in attribute order.
    /// </summary>
    private void CopyAttributesReplacingValues(XmlReader reader, XmlWriter writer, ref List<string> relationIds)
    {
        string propertyName;

        for (int currentAttributeIndex = 0; currentAttributeIndex < reader.AttributeCount; currentAttributeIndex++)
        {
            reader.MoveToAttribute(currentAttributeIndex);

            if ((propertyName = reader.LocalName) != null
                && (propertyName == BookmarkStart.b("", 18)
                    || propertyName == BookmarkStart.b("", 18)
                    || propertyName == BookmarkStart.b("", 18)
                    || propertyName == BookmarkStart.b("", 18))
                && reader.Value != null && reader.Value.Length > 0)
            {
                string newRId = NextIdentifier();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, newRId);
                relationIds.Add(newRId);
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }

    //Copy Node Attributes.
    private void CopyAttributesNumbered(XmlReader reader, XmlWriter writer)
    {
        // Unlike the two methods above, a matching attribute gets the next number from
        // NextPosition, and nothing is recorded for the caller.
        string propertyName;

        int currentAttributeIndex;

        for (currentAttributeIndex = 0; currentAttributeIndex < reader.AttributeCount; currentAttributeIndex++)
        {
            reader.MoveToAttribute(currentAttributeIndex);

            if ((propertyName = reader.LocalName) != null
                && propertyName == BookmarkStart.b("", 18)
                && reader.Value != null && reader.Value.Length > 0)
            {
                int position = NextPosition();
                string positionText = position.ToString();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, positionText);
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }

    //Copy Node Attributes.
    private void CollectAttributeValues(XmlNode reader, List<string> relationIds)
    {
        // Changes attributes on an existing DOM node in place instead of writing copies. The node
        // must be an element, because XmlNode.Attributes is null for other node types and the
        // indexer would then throw.
        XmlAttribute result = null;

        // The loop makes four lookups. Each assigns result anew, so a lookup that finds nothing
        // sets result to null and skips the update for that pass.
        for (int index = 0; index < 4; index++)
        {
            switch (index)
            {
                case 0:
                    result = reader.Attributes[BookmarkStart.b("", 15), tagNames[BookmarkStart.b("", 15)]];
                    break;
                case 1:
                    result = reader.Attributes[BookmarkStart.b("", 15), tagNames[BookmarkStart.b("", 15)]];
                    break;
                case 2:
                    result = reader.Attributes[BookmarkStart.b("", 15), tagNames[BookmarkStart.b("", 15)]];
                    break;
                case 3:
                    result = reader.Attributes[BookmarkStart.b("", 15), tagNames[BookmarkStart.b("", 15)]];
                    break;
            }
            if (result != null)
            {
                // Setting Value changes the node itself, and the same string is added to
                // relationIds.
                result.Value = NextIdentifier();
                relationIds.Add(result.Value);
            }
        }
    }

    #endregion

    #region Internal

    /// <summary>
    /// An object with an OleXmlItem is always written through that item, after the object's owner
    /// is copied onto it. An embedded object with no container, or any object without a picture,
    /// writes nothing. Otherwise a FieldEmbed field is pushed and hasCustomParts is set before the
    /// object is written as a shape.
    /// </summary>
    private void ProcessOleObject(DocOleObject oleObject)
    {
        Field field;

        if (oleObject.OleXmlItem != null)
        {
            oleObject.OleXmlItem.SetOwner(oleObject.Owner);
            WriteShape(oleObject.OleXmlItem);
            return;
        }
        // A linked object without a container is not stopped here, so it goes on to the picture
        // check.
        if (oleObject.Container == null && oleObject.LinkType == OleLinkType.Embed)
        {
            return;
        }
        if (oleObject.OlePicture == null)
        {
            return;
        }

        field = new Field(document);
        field.Type = FieldType.FieldEmbed;
        // The field is pushed before WriteShape runs, so it is on the field stack during that
        // write.
        EnsureFieldStack().Push(field);
        hasCustomParts = true;
        WriteShape(oleObject);
    }

    //Write the Ole object xml format mapping data to xml
    internal void WriteOleObject(DocOleObject oleObject, string propertyValue)
    {
        string relationId;
        string headerFooterKey;
        IDocumentObject container;
        string linkPath;
        string progIdKey;
        string objectKind;

        // The start element opens here, so every attribute below must be written before
        // WriteEndElement.
        writer.WriteStartElement(BookmarkStart.b("", 18), tagNames[BookmarkStart.b("", 18)]);
        if (oleObject.LinkType == OleLinkType.Embed)
            objectKind = BookmarkStart.b("", 18);
        else
            objectKind = BookmarkStart.b("", 18);
        writer.WriteAttributeString(BookmarkStart.b("", 18), objectKind);
        writer.WriteAttributeString(BookmarkStart.b("", 18), oleObject.ProgId);
        writer.WriteAttributeString(BookmarkStart.b("", 18), propertyValue);
        if (oleObject.DisplayAsIcon)
            writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
        else
            writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));

        relationId = null;
        headerFooterKey = null;
        // headerFooterKey stays null for body content, and the null value selects StreamParts
        // later on.
        container = GetOwnerContainer(oleObject);
        if (container.DocumentObjectType == DocumentObjectType.HeaderFooter)
        {
            headerFooterKey = FindHeaderFooterKey(container as HeaderFooter);
        }

        // This is the reuse path for an embedded storage name that already has a relation id. For
        // example, if the same storage name appears twice in the body, the first call allocates an
        // id and stores the stream. The second call writes that same id and returns without adding
        // a second stream.
        if ((headerFooterKey == null || NestedStreamParts.ContainsKey(headerFooterKey))
            && GetOleRelationIds().ContainsKey(oleObject.OleStorageName)
            && oleObject.LinkType == OleLinkType.Embed)
        {
            relationId = GetOleRelationIds()[oleObject.OleStorageName];
            writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18) + oleObject.OleStorageName);
            writer.WriteAttributeString(BookmarkStart.b("", 18), tagNames[BookmarkStart.b("", 18)], relationId);
            writer.WriteEndElement();
            return;
        }

        // Only embedded objects are entered in the relation id map, so a linked object gets a
        // fresh id on every call.
        relationId = NextIdentifier();
        writer.WriteAttributeString(BookmarkStart.b("", 18), tagNames[BookmarkStart.b("", 18)], relationId);
        if (!GetOleRelationIds().ContainsKey(oleObject.OleStorageName) && oleObject.LinkType == OleLinkType.Embed)
        {
            GetOleRelationIds().Add(oleObject.OleStorageName, relationId);
        }

        linkPath = null;
        if (oleObject.LinkType != OleLinkType.Embed)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
            WriteObjectProperties();
            // LinkPath must be non-null for linked objects, because Replace is called on it
            // directly.
            linkPath = oleObject.LinkPath.Replace(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
            // The prefix is added only to a non-empty path that does not already contain the
            // tested text.
            if (!string.IsNullOrEmpty(linkPath) && !linkPath.Contains(BookmarkStart.b("", 18)))
            {
                linkPath = BookmarkStart.b("", 18) + linkPath;
            }
        }
        else
        {
            writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18) + oleObject.OleStorageName);
            progIdKey = GetOleProgIdKey(oleObject.OleObjectType);
            if (container.DocumentObjectType != DocumentObjectType.HeaderFooter)
            {
                // Dictionary.Add throws if progIdKey is already present, so each embedded object
                // needs a distinct key in its target dictionary.
                StreamParts.Add(progIdKey, ReadOleObjectData(oleObject));
            }
            else
            {
                // The inner dictionary for a header/footer is created on first use and then shared
                // by later objects in that part.
                if (!NestedStreamParts.ContainsKey(headerFooterKey))
                {
                    NestedStreamParts.Add(headerFooterKey, new Dictionary<string, Stream>());
                }
                NestedStreamParts[headerFooterKey].Add(progIdKey, ReadOleObjectData(oleObject));
            }
            linkPath = BookmarkStart.b("", 18) + progIdKey;
        }

        string classKey = GetOleClassKey(oleObject.OleObjectType);
        // The entry pairs the class key with the link path, or for embedded objects with the
        // prefixed progIdKey, and AddToCollection files it under relationId.
        DictionaryEntry entry = new DictionaryEntry(classKey, linkPath);
        AddToCollection(oleObject, relationId, entry);
        RegisterKeyword(oleObject.ProgId);
        writer.WriteEndElement();
    }

    //Write picture data to object xml format
    private void ProcessOleImage(DocOleObject oleObject)
    {
        DocPicture picture = oleObject.OlePicture;
        // Exactly one of hasExtraParts and hasBodyParts is set on each call, chosen by whether the
        // picture is a metafile.
        string picturePath = ResolvePictureSource(picture, true, oleObject);
        WritePictureProperties(picturePath, picture, true);
        if (picture.IsMetaFile)
        {
            hasExtraParts = true;
            return;
        }
        hasBodyParts = true;
    }

    //Set picture attribute
    private void WritePictureProperties(string picturePath, DocPicture picture, bool isForObject)
    {
        writer.WriteStartElement(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)]);
        // The path attribute is omitted when the path is null or empty.
        if (!string.IsNullOrEmpty(picturePath))
        {
            writer.WriteAttributeString(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], picturePath);
        }
        // For an OLE object an empty string is written instead of the title, and otherwise a title
        // is written only when it is non-null.
        if (isForObject)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], "");
        }
        else if (picture.Title != null)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 9), tagNames[BookmarkStart.b("", 9)], picture.Title);
        }
        if (picture.CropFromBottom != 0f)
        {
            // Crops are written only when non-zero and are scaled by 65536. For example, 0.25
            // becomes 16384 followed by the suffix. The invariant culture keeps 6553.6 from
            // becoming 6553,6 under cultures that use a comma.
            writer.WriteAttributeString(BookmarkStart.b("", 9), (picture.CropFromBottom * 65536f).ToString(CultureInfo.InvariantCulture) + BookmarkStart.b("", 9));
        }
        if (picture.CropFromTop != 0f)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 9), (picture.CropFromTop * 65536f).ToString(CultureInfo.InvariantCulture) + BookmarkStart.b("", 9));
        }
        if (picture.CropFromLeft != 0f)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 9), (picture.CropFromLeft * 65536f).ToString(CultureInfo.InvariantCulture) + BookmarkStart.b("", 9));
        }
        if (picture.CropFromRight != 0f)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 9), (picture.CropFromRight * 65536f).ToString(CultureInfo.InvariantCulture) + BookmarkStart.b("", 9));
        }
        Color chromaKey = picture.ChromaKey;
        // Color.Empty means no chroma key, so nothing is written in that case.
        if (!chromaKey.IsEmpty)
        {
            writer.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9) + ColorToHex(picture.ChromaKey));
        }
        writer.WriteEndElement();
    }

    #endregion

    #region Register Named Entries

    private void RegisterNamedEntry(string entryName, string entryValue)
    {
        // The first matching comparison wins, and names that match neither comparison are ignored.
        if (entryName == BookmarkStart.b("", 15))
            GetOpenTags().Add(BookmarkStart.b("", 15) + entryValue);
        else if (entryName == BookmarkStart.b("", 15))
            GetCloseTags().Add(BookmarkStart.b("", 15) + entryValue);
    }

    #endregion

    #region Load Pictures

    private DocPicture LoadPictureByKey(string id, PictureParagraph shape)
    {
        DictionaryEntry relation;
        FolderNode folder;

        // Returns null when the document has no package, when the folder is missing, or when the
        // folder has no file for the key.
        if (shape.Document.DocxPackage == null)
        {
            return null;
        }

        relation = shape.XmlAttributes[id];
        // relation.Value must be non-null here, or ToString throws.
        string pictureId = relation.Value.ToString();
        // String.Replace with a null replacement removes every occurrence, turning the stored
        // target into a bare file key.
        pictureId = pictureId.Replace(BookmarkStart.b("", 4), null);
        folder = shape.Document.DocxPackage.GetFolder(BookmarkStart.b("", 4));
        if (folder == null)
        {
            return null;
        }

        // Check picture target exists.
        if (!folder.Files().ContainsKey(pictureId))
            return null;

        return LoadPictureFromStream(folder.Files()[pictureId]);
    }

    private DocPicture LoadPictureFromStream(DocumentPart partForFix)
    {
        int pictureDataLength;
        byte[] pictureData;

        // The whole part stream is read into one buffer sized from its Length, cast to int.
        pictureDataLength = (int)partForFix.GetStream().Length;
        pictureData = new byte[pictureDataLength];
        // Position is reset first, so a stream already read elsewhere is read again from its
        // start.
        partForFix.GetStream().Position = 0L;
        partForFix.GetStream().Read(pictureData, 0, pictureDataLength);
        DocPicture picture = new DocPicture(document);

        picture.LoadImage(pictureData);
        return picture;
    }

    #endregion
}
