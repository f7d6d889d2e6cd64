/*
 * Writes parts of a document package as XML: it copies attributes while giving some of them fresh
 * ids, loads pictures from the package, and writes OLE object and picture elements. The attribute
 * copiers walk the current element of an XmlReader and write each attribute to an XmlWriter. Any
 * attribute whose local name is in a fixed set gets a new value from NextIdentifier or
 * NextTableId, and new identifiers are recorded in the caller's list. WriteOleObject registers
 * each embedded storage's relationship id and stream in shared maps, so a later object with the
 * same storage reuses that id. The hasBitmap, hasExtraParts and hasCustomParts flags record what
 * kinds of parts were met.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    #region private member fields

    /// <summary>
    /// Passed to every DocPicture and Field created here.
    /// </summary>
    private Document document;
    private MarkupWriter writer;
    private bool hasBitmap;
    private bool hasExtraParts;
    private bool hasCustomParts;
    /// <summary>
    /// Maps spr10 keys to namespace URIs; each lookup throws KeyNotFoundException if its key was
    /// never added.
    /// </summary>
    private Dictionary<string, string> namespaceMap;
    #endregion


    #region methods

    /// <summary>
    /// Copies every attribute unchanged except a non-empty one whose local name is spr11.spr2733,
    /// which gets a new identifier that is also appended to addedAttrValues. Names are matched on
    /// local name only, so the namespace is ignored. The reader is left on the last attribute.
    /// </summary>
    private void CopyAttributesWithReplacement(XmlReader reader, XmlWriter writer, ref List<string> addedAttrValues)
    {
        for (int i = 0; i < reader.AttributeCount; i++)
        {
            reader.MoveToAttribute(i);
            if (reader.LocalName == spr11.spr2733 && !string.IsNullOrEmpty(reader.Value))
            {
                // relationship attributes get a new id
                String attrVal = NextIdentifier();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI,
                                            attrVal);
                addedAttrValues.Add(attrVal);
                continue;
            }
            writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI,
                                        reader.Value);
        }
    }

    /// <summary>
    /// Same as CopyAttributesWithReplacement, but four local names take new identifiers. An empty
    /// value is copied as it is and adds nothing to the list.
    /// </summary>
    private void CopyAttributesTracked(XmlReader reader, XmlWriter writer, ref List<string> addedAttrValues)
    {
        for (int i = 0; i < reader.AttributeCount; i++)
        {
            reader.MoveToAttribute(i);
            string localName = reader.LocalName;
            bool isRelationship = localName == spr11.spr2731
                                  || localName == spr11.spr2738
                                  || localName == spr11.spr2732
                                  || localName == spr11.spr2727;
            if (isRelationship && !string.IsNullOrEmpty(reader.Value))
            {
                // relationship attributes get a new id
                String attrVal = NextIdentifier();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI,
                                            attrVal);
                addedAttrValues.Add(attrVal);
                continue;
            }
            writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI,
                                        reader.Value);
        }
    }

    /// <summary>
    /// An attribute named spr11.spr2728 with a value is renumbered with NextTableId instead;
    /// nothing is recorded for the caller.
    /// </summary>
    private void CopyAttributesWithNumbering(XmlReader reader, XmlWriter writer)
    {
        for (int i = 0; i < reader.AttributeCount; i++)
        {
            reader.MoveToAttribute(i);
            if (reader.LocalName == spr11.spr2728 && !string.IsNullOrEmpty(reader.Value))
            {
                int id = NextTableId();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI,
                                            id.ToString());
                continue;
            }
            writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI,
                                        reader.Value);
        }
    }

    /// <summary>
    /// Works on a DOM node in place. The names and namespaceKeys arrays pair by index: the first
    /// three names are looked up in the spr10.spr252 namespace and the last in the spr10.spr255
    /// namespace. The node must be an element, since Attributes is null for other node types.
    /// </summary>
    private void CollectAttributeValues(XmlNode node, List<string> addedAttrValues)
    {
        string[] names = { spr11.spr2731, spr11.spr2738, spr11.spr2727, spr11.spr2733 };
        string[] namespaceKeys = { spr10.spr252, spr10.spr252, spr10.spr252, spr10.spr255 };
        XmlAttribute attribute = null;
        for (int i = 0; i < names.Length; i++)
        {
            attribute = node.Attributes[names[i], namespaceMap[namespaceKeys[i]]];
            if (attribute != null)
            {
                attribute.Value = NextIdentifier();
                addedAttrValues.Add(attribute.Value);
            }
        }
    }

    /// <summary>
    /// Any kind other than the two tested is ignored. LoadPictureById strips this same spr10.spr244
    /// prefix again.
    /// </summary>
    private void AddPrefixedEntry(string kind, string value)
    {
        if (kind == spr10.spr255)
        {
            PrimaryEntries().Add(spr10.spr244 + value);
        }
        else if (kind == spr10.spr256)
        {
            SecondaryEntries().Add(spr10.spr244 + value);
        }
    }

    /// <summary>
    /// Returns null when the document has no package, or when the folder or file is missing. The
    /// picture's location value has every spr10.spr244 removed, which gives the key into the
    /// spr10.spr258 folder's files.
    /// </summary>
    private DocPicture LoadPictureById(string olePicName, ShapeContainer3 container)
    {
        if (null == container.Document.DocxPackage)
        {
            return null;
        }
        DictionaryEntry entry = container.PicLocations()[olePicName];
        String mediaItemUri = entry.Value.ToString();
        mediaItemUri = mediaItemUri.Replace(spr10.spr244, null);
        VirtualFolder folder = container.Document.DocxPackage.GetFolder(spr10.spr258);
        if (folder != null && folder.Files().ContainsKey(mediaItemUri))
        {
            return CreatePictureFromStream(folder.Files()[mediaItemUri]);
        }
        return null;
    }

    /// <summary>
    /// Rewinds to position 0 first, because the stream may already have been read, then reads its
    /// whole length into one buffer; the length is cast to int.
    /// </summary>
    private DocPicture CreatePictureFromStream(StreamHolder imageData)
    {
        int length = (int)imageData.BaseStream().Length;
        byte[] buffer = new byte[length];
        imageData.BaseStream().Position = 0;
        imageData.BaseStream().Read(buffer, 0, length);
        DocPicture pic = new DocPicture(this.document);
        pic.LoadImage(buffer);
        return pic;
    }

    /// <summary>
    /// Three cases. A present XML item is exported and ends the call. An embedded object with no
    /// container writes nothing. Otherwise, only when a picture exists, an embed field is pushed
    /// and the shape is exported.
    /// </summary>
    private void ProcessOleObject(DocOleObject ole)
    {
        if (ole.OleXmlItem != null)
        {
            ole.OleXmlItem.SetAncestor(ole.Owner);
            ExportShapeProperties(ole.OleXmlItem);
            return;
        }
        if (ole.Container == null && ole.LinkType == OleLinkType.Embed)
        {
            return;
        }
        if (ole.OlePicture != null)
        {
            // We're going to create an inline shape, so we need to maintain a field.
            Field field = new Field(this.document);
            field.Type = FieldType.FieldEmbed;
            FieldStack().Push(field);
            hasCustomParts = true;
            ExportShape(ole);
        }
    }

    /// <summary>
    /// Writes one OLE element in the spr10.spr256 namespace and closes it on both exit paths.
    /// </summary>
    internal void WriteOleObject(DocOleObject ole, string olePicName)
    {
        writer.WriteStartElement(spr11.spr2700, namespaceMap[spr10.spr256]);

        string linkType;
        if (ole.LinkType == OleLinkType.Embed)
        {
            linkType = spr10.spr257;
        }
        else
        {
            linkType = spr10.spr258;
        }
        writer.WriteAttributeString(spr11.spr2728, linkType);
        writer.WriteAttributeString(spr11.spr2722, ole.ObjectType);
        writer.WriteAttributeString(spr11.spr2720, olePicName);

        if (ole.DisplayAsIcon)
        {
            writer.WriteAttributeString(spr11.spr2721, spr11.spr2706);
        }
        else
        {
            writer.WriteAttributeString(spr11.spr2721, spr11.spr2711);
        }

        string relationId = null;
        string headerFooterKey = null;
        // A header/footer key is looked up only when the object's story owner is a HeaderFooter;
        // in the body it stays null.
        IDocumentObject storyOwner = FindStoryOwner(ole);
        if (storyOwner.DocumentObjectType == DocumentObjectType.HeaderFooter)
        {
            headerFooterKey = FindHeaderFooterKey(storyOwner as HeaderFooter);
        }

        // Reuse needs an embedded object whose storage name already has a relationship id, and
        // either a body story or a header/footer that already owns a stream map. For example, when
        // two body objects share storage "S", the first stores a new id and the second writes that
        // id and returns early. The early return also skips registering a stream and collecting
        // the field entry.
        if ((headerFooterKey == null || HeaderFooterOleStreams().ContainsKey(headerFooterKey))
            && OleRelationIds().ContainsKey(ole.OleStorageName)
            && ole.LinkType == OleLinkType.Embed)
        {
            // the storage was already written, reuse its relationship
            relationId = OleRelationIds()[ole.OleStorageName];
            writer.WriteAttributeString(spr11.spr2732, spr11.spr2713 + ole.OleStorageName);
            writer.WriteAttributeString(spr11.spr2727, namespaceMap[spr10.spr252], relationId);
            writer.WriteEndElement();
            return;
        }

        // A new id is written for every object reaching this point, but only the first embedded
        // object with a given storage name records it for later reuse.
        relationId = NextIdentifier();
        writer.WriteAttributeString(spr11.spr2727, namespaceMap[spr10.spr252], relationId);
        if (!OleRelationIds().ContainsKey(ole.OleStorageName) && ole.LinkType == OleLinkType.Embed)
        {
            OleRelationIds().Add(ole.OleStorageName, relationId);
        }

        string oleFieldValue = null;
        // Body streams go into OleStreams, and header/footer streams into a per-key map created on
        // first use. Dictionary.Add throws if the same part name is added twice to one map.
        if (ole.LinkType == OleLinkType.Embed)
        {
            writer.WriteAttributeString(spr11.spr2732, spr11.spr2713 + ole.OleStorageName);
            string partName = GetProgIdForType(ole.OleObjectType);
            if (storyOwner.DocumentObjectType != DocumentObjectType.HeaderFooter)
            {
                OleStreams().Add(partName, GetObjectStream(ole));
            }
            else
            {
                if (!HeaderFooterOleStreams().ContainsKey(headerFooterKey))
                {
                    HeaderFooterOleStreams().Add(headerFooterKey, new Dictionary<string, Stream>());
                }
                HeaderFooterOleStreams()[headerFooterKey].Add(partName, GetObjectStream(ole));
            }
            oleFieldValue = string.Concat(spr10.spr259, partName);
        }
        else
        {
            // Linked objects carry the link path as the field value instead of a part name. Every
            // spr10.spr245 is replaced by spr10.spr246, and spr10.spr254 is prefixed when the path
            // is non-empty and lacks spr10.spr253.
            writer.WriteAttributeString(spr11.spr2731, spr11.spr2738);
            WriteObjectElement();
            oleFieldValue = ole.LinkPath.Replace(spr10.spr245, spr10.spr246);
            if (!string.IsNullOrEmpty(oleFieldValue) && !oleFieldValue.Contains(spr10.spr253))
            {
                oleFieldValue = string.Concat(spr10.spr254, oleFieldValue);
            }
        }

        // The type name and field value are handed to the story together with the relationship id
        // before the element closes.
        string oleTypeName = GetOleTypeName(ole.OleObjectType);
        DictionaryEntry entry = new DictionaryEntry(oleTypeName, oleFieldValue);
        CollectEntryIntoStory(ole, relationId, entry);
        InitializeTokens(ole.ObjectType);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the picture with an empty title, then flags a metafile as an extra part and anything
    /// else as a bitmap.
    /// </summary>
    private void ProcessOlePicture(DocOleObject ole)
    {
        DocPicture olePic = ole.OlePicture;
        string imgRelId = ResolveImageSource(olePic, true, ole);
        WritePictureProperties(imgRelId, olePic, true);
        if (olePic.IsMetaFile)
        {
            hasExtraParts = true;
            return;
        }
        hasBitmap = true;
    }

    /// <summary>
    /// When bStartWriter is true the title attribute is always written, as an empty string.
    /// Otherwise it is written only when Title is non-null. The relationship attribute is omitted
    /// when the id is null or empty.
    /// </summary>
    private void WritePictureProperties(string imgRelId, DocPicture pic, bool bStartWriter)
    {
        writer.WriteStartElement(spr11.spr2705, namespaceMap[spr10.spr255]);
        if (!string.IsNullOrEmpty(imgRelId))
        {
            writer.WriteAttributeString(spr11.spr2737, namespaceMap[spr10.spr252], imgRelId);
        }

        if (bStartWriter)
        {
            writer.WriteAttributeString(spr11.spr2702, namespaceMap[spr10.spr251], "");
        }
        else if (pic.Title != null)
        {
            writer.WriteAttributeString(spr11.spr2702, namespaceMap[spr10.spr251], pic.Title);
        }

        // Each crop value is scaled by 65536 and suffixed with spr10.spr262, so 0.25 becomes
        // "16384" plus the suffix. A zero crop writes no attribute.
        if (pic.CropFromBottom != 0)
        {
            writer.WriteAttributeString(spr11.spr2717,
                (pic.CropFromBottom * 65536f).ToString() + spr10.spr262);
        }
        if (pic.CropFromTop != 0)
        {
            writer.WriteAttributeString(spr11.spr2715,
                (pic.CropFromTop * 65536f).ToString() + spr10.spr262);
        }
        if (pic.CropFromLeft != 0)
        {
            writer.WriteAttributeString(spr11.spr2716,
                (pic.CropFromLeft * 65536f).ToString() + spr10.spr262);
        }
        if (pic.CropFromRight != 0)
        {
            writer.WriteAttributeString(spr11.spr2714,
                (pic.CropFromRight * 65536f).ToString() + spr10.spr262);
        }
        // An empty chroma key writes nothing; otherwise it is written as spr10.spr247 followed by
        // its hex text.
        if (!pic.ChromaKey.IsEmpty)
        {
            writer.WriteAttributeString(spr11.spr2710,
                spr10.spr247 + ColorToHex(pic.ChromaKey));
        }

        writer.WriteEndElement();
    }
    #endregion
}
