/*
 * Copies XML attributes from a reader to a writer, replacing the values of selected id attributes
 * with newly generated identifiers; it also renumbers attributes on loaded nodes, loads pictures
 * out of package content, and writes OLE objects and picture properties. Two of the copiers and
 * CollectRelationshipIds take new values from NextNumberedId and append each one to the caller's
 * ids list, so the caller ends up holding every identifier issued. LoadPictureFromPackage finds
 * the content item, and LoadPictureFromStream turns its bytes into a picture. WriteOleObject
 * records each embedded storage name with its relationship id in admz, so later objects with the
 * same storage name reuse that id instead of storing their stream again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;

using Img = WelriTec.Fields.DocPicture;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Copies every attribute of the reader's current element unchanged, except a non-empty
    /// attribute with the matching local name, whose value is replaced by a fresh NextNumberedId
    /// value that is also appended to ids.
    /// </summary>
    private void CopyElementRewritingIds(XmlReader xmlReader, System.Xml.XmlWriter xmlWriter, ref List<String> ids)
    {
        String newId;
        // Moving by index with MoveToAttribute leaves the reader on the last attribute after the
        // loop, not on the element, so a caller that keeps reading must move back first.
        for (Int32 i = 0; i < xmlReader.AttributeCount; i++)
        {
            xmlReader.MoveToAttribute(i);
            // An empty value is copied as it is, so no id is generated for it and ids does not
            // grow.
            if (xmlReader.LocalName == ColumnCollection.b("", 5) && !string.IsNullOrEmpty(xmlReader.Value))
            {
                newId = NextNumberedId(); xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, newId); ids.Add(newId);
                continue;
            }
            xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
        }
    }

    /// <summary>
    /// Uses the same copy-and-renumber pattern as CopyElementRewritingIds, but an attribute counts
    /// as an id when its local name matches any of the names tested in isIdAttr.
    /// </summary>
    private void CopyAttributesRewritingIds(XmlReader xmlReader, System.Xml.XmlWriter xmlWriter, ref List<String> ids)
    {
        // newId is reassigned for each renumbered attribute, so only the last value survives the
        // loop, while ids keeps all of them in order.
        String newId = null;
        String nameAttr;
        for (int t = 0; t < xmlReader.AttributeCount; t++)
        {
            xmlReader.MoveToAttribute(t);
            nameAttr = xmlReader.LocalName;
            Boolean isIdAttr = nameAttr == ColumnCollection.b("", 7) || nameAttr == ColumnCollection.b("", 7) || nameAttr == ColumnCollection.b("", 7) || nameAttr == ColumnCollection.b("", 7);
            // Сделаем новый ID для рисунка
            if (isIdAttr && !string.IsNullOrEmpty(xmlReader.Value)) { newId = NextNumberedId(); xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, newId); ids.Add(newId); continue; }
            xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
        } // for
    }

    /// <summary>
    /// Unlike the other copiers, this one takes no ids list: the matching non-empty attribute gets
    /// the decimal text of NextSequenceNumber, and the caller is not told the new value. For
    /// example, if NextSequenceNumber returns 12, the written value is "12".
    /// </summary>
    private void CopyAttributesWithNumericId(XmlReader xmlReader, System.Xml.XmlWriter xmlWriter)
    {
        String newId;
        for (Int32 i = 0; i < xmlReader.AttributeCount; i++)
        {
            xmlReader.MoveToAttribute(i);
            if (xmlReader.LocalName == ColumnCollection.b("", 2) && !string.IsNullOrEmpty(xmlReader.Value))
            {
                Int32 vLink = NextSequenceNumber(); newId = vLink.ToString(); xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, newId);
                continue;
            }
            xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
        }
    }

    /// <summary>
    /// Works on a loaded XmlNode instead of a reader: each looked-up attribute that exists, in the
    /// namespace taken from namespaceMap, is overwritten in place with NextNumberedId, and the new
    /// value is added to ids. Missing attributes are skipped, so a node with none of them leaves
    /// ids unchanged.
    /// </summary>
    private void CollectRelationshipIds(XmlNode node, List<String> ids)
    {
        XmlAttribute attr = null;
        for (Int32 i = 0; i < 4; i++) {
            switch (i) {
                case 0: attr = node.Attributes[ColumnCollection.b("I`I", 16), namespaceMap[ColumnCollection.b("I`I", 16)]]; break;
                case 1: attr = node.Attributes[ColumnCollection.b("I`I", 16), namespaceMap[ColumnCollection.b("I`I", 16)]]; break;
                case 2: attr = node.Attributes[ColumnCollection.b("I`I", 16), namespaceMap[ColumnCollection.b("I`I", 16)]]; break;
                case 3: attr = node.Attributes[ColumnCollection.b("I`I", 16), namespaceMap[ColumnCollection.b("I`I", 16)]]; break;
            }
            if (attr == null) continue;
            attr.Value = NextNumberedId(); ids.Add(attr.Value);
        }
    }

    /// <summary>
    /// Adds the prefixed target to the collection from admk when kind matches the first test; a
    /// kind that matches neither test adds nothing.
    /// </summary>
    private void RegisterLinkTarget(String kind, String target)
    {
        if (kind == ColumnCollection.b("", 14)) admk().Add(ColumnCollection.b("\\PW", 14) + target);
        else if (kind == ColumnCollection.b("", 14)) { admj().Add(ColumnCollection.b("\\PW", 14) + target); }
    }

    /// <summary>
    /// Turns the ocp() entry's value into a part name and looks it up in gcq() of the package node
    /// returned by gcy. Replace with null deletes every occurrence of the fixed substring, not just
    /// a leading one. The method returns null when DocxPackage is null, the node is missing, or the
    /// part name is absent.
    /// </summary>
    private DocPicture LoadPictureFromPackage(String key, DocumentObjectWrapper source)
    {
        if (source.Document.DocxPackage != null)
        {
            var entry = source.ocp()[key];
            var partName = entry.Value.ToString(); partName = partName.Replace(ColumnCollection.b("pg;,", 7), null);

            var node = source.Document.DocxPackage.gcy(ColumnCollection.b("pg;,", 7));
            if (node != null && node.gcq().ContainsKey(partName))
            {
                return LoadPictureFromStream(node.gcq()[partName]);
            }
        }

        return null;
    }

    /// <summary>
    /// length is read before Position is reset to 0, so it is the full stream length. The reset
    /// means an earlier read of the same stream does not shorten the copied bytes.
    /// </summary>
    private DocPicture LoadPictureFromStream(ContentItem item)
    {
        // Знаем, что это всегда картинка...
        int length = (int)item.isj().Length;
        Byte[] imgData = new Byte[length];
        item.isj().Position = 0;
        item.isj().Read(imgData, 0, length);
        Img vImg = new Img(adit);
        vImg.LoadImage(imgData);
        return vImg;
    }

    /// <summary>
    /// Handles three cases in order. An object with OleXmlItem is bound to its owner and written as
    /// a shape image, and nothing else runs. An embedded object without a Container writes nothing.
    /// Otherwise, when OlePicture is set, an embed field is pushed, hasBodyRefs is set and the
    /// object is written as a shape; with no OlePicture nothing is written.
    /// </summary>
    private void WriteOleObjectContent(DocOleObject oleObject)
    {
        if (oleObject.OleXmlItem != null)
        {
            oleObject.OleXmlItem.ams(oleObject.Owner);
            WriteShapeImage(oleObject.OleXmlItem);
            return;
        }
        // This check runs after the OleXmlItem branch, so an embedded object with XML content is
        // still written even when it has no Container.
        if (oleObject.Container == null && oleObject.LinkType == OleLinkType.Embed) return;
        if (oleObject.OlePicture != null)
        {
            Field vFld = new Field(adit); vFld.Type = FieldType.FieldEmbed;
            EnsureFieldStack().Push(vFld); hasBodyRefs = true; WriteShape((ShapeObject)oleObject);
        }
    }

    /// <summary>
    /// Сохранение объекта встраиваемого в DocX
    /// </summary>
    internal void WriteOleObject(DocOleObject oleObject, String imageId)
    {
        writer.vcr(ColumnCollection.b("dfeqets!dfeqets", 9), namespaceMap[ColumnCollection.b("dfeqets!dfeqets", 9)]);
        // These attribute values depend only on the object: Embed chooses one of two fixed
        // link-type values and anything else chooses the other, and DisplayAsIcon chooses between
        // two more.
        String linkType = oleObject.LinkType == OleLinkType.Embed ? ColumnCollection.b("", 9) : ColumnCollection.b("", 9);
        writer.vco(ColumnCollection.b("", 9), linkType);
        writer.vco(ColumnCollection.b("", 9), oleObject.ObjectType);
        writer.vco(ColumnCollection.b("", 9), imageId);
        if (oleObject.DisplayAsIcon) { writer.vco(ColumnCollection.b("", 9), ColumnCollection.b("", 9)); }
        else { writer.vco(ColumnCollection.b("", 9), ColumnCollection.b("", 9)); }

        String relId = null;
        String headerFooterKey = null;
        // When the owner is a header or footer, the key from FindHeaderFooterKey groups its OLE
        // streams in admy; for any other owner headerFooterKey stays null.
        IDocumentObject owner = GetOwnerContainer(oleObject);
        if (owner.DocumentObjectType == DocumentObjectType.HeaderFooter) headerFooterKey = FindHeaderFooterKey(owner as HeaderFooter);

        // Ссылка на уже сохранённый объект
        if ((headerFooterKey == null || admy().ContainsKey(headerFooterKey)) && admz().ContainsKey(oleObject.OleStorageName) && oleObject.LinkType == OleLinkType.Embed)
        {
            relId = admz()[oleObject.OleStorageName];
            writer.vco(ColumnCollection.b("\\", 9), string.Concat(ColumnCollection.b("\\", 9), oleObject.OleStorageName));
            writer.vcq(ColumnCollection.b("\\", 9), namespaceMap[ColumnCollection.b("\\", 9)], relId);
            writer.vcq();
            return;
        }

        relId = NextNumberedId();
        writer.vcq(ColumnCollection.b("\\", 9), namespaceMap[ColumnCollection.b("\\", 9)], relId);
        // Only the first embedded object with a given storage name is recorded in admz; linked
        // objects are never recorded, so each one gets a new id.
        if (!admz().ContainsKey(oleObject.OleStorageName) && oleObject.LinkType == OleLinkType.Embed) admz().Add(oleObject.OleStorageName, relId);

        String target = null;
        // For a linked object, the target comes from LinkPath with one substring replaced, and a
        // fixed prefix is added when the result is non-empty and lacks a marker substring.
        if (oleObject.LinkType != OleLinkType.Embed)
        {
            writer.vco(ColumnCollection.b("\\", 9), ColumnCollection.b("\\", 9));
            WriteProperties();
            target = oleObject.LinkPath.Replace(ColumnCollection.b("\\", 9), ColumnCollection.b("\\", 9));
            if (!string.IsNullOrEmpty(target) && !target.Contains(ColumnCollection.b("", 9))) target = string.Concat(ColumnCollection.b("", 9), target);
        }
        else
        {
            writer.vco(ColumnCollection.b("\\", 9), string.Concat(ColumnCollection.b("\\", 9), oleObject.OleStorageName));
            String partName = GetOleTypeKey(oleObject.OleObjectType);
            // The stream goes to admx for body owners or to the per-key dictionary in admy for
            // header or footer owners; Dictionary.Add throws ArgumentException if that part name
            // is already present.
            if (owner.DocumentObjectType != DocumentObjectType.HeaderFooter) { admx().Add(partName, GetOleStream(oleObject)); }
            else
            {
                if (!admy().ContainsKey(headerFooterKey)) admy().Add(headerFooterKey, new Dictionary<string, Stream>());
                admy()[headerFooterKey].Add(partName, GetOleStream(oleObject));
            }
            target = string.Concat(ColumnCollection.b("\\", 9), partName);
        }

        var typeLabel = GetOleTypeLabel(oleObject.OleObjectType);
        // The type label and target are paired and stored with relId through
        // AddToContainerCollection, and the object type is registered, before the closing
        // writer.vcq() call.
        DictionaryEntry entry = new DictionaryEntry(typeLabel, target);
        AddToContainerCollection(oleObject, relId, entry);
        RegisterKeyword(oleObject.ObjectType);
        writer.vcq();
    }

    /// <summary>
    /// Writes the picture's properties with emptyTitle set to true, then sets exactly one flag:
    /// hasFooterRefs for a metafile picture or adjd for any other picture.
    /// </summary>
    private void WriteOleObjectPicture(DocOleObject oleObject)
    {
        // Выделяем картинку
        var picture = oleObject.OlePicture;
        var pictureId = ResolvePictureId(picture, true, oleObject); WritePictureProperties(pictureId, picture, true);
        // MetaFile
        if (picture.IsMetaFile) { hasFooterRefs = true; }
        else { adjd = true; }
    }

    private void WritePictureProperties(String pictureId, Img picture, Boolean emptyTitle)
    {
        writer.vcr(ColumnCollection.b("", 13), namespaceMap[ColumnCollection.b("", 13)]);
        // pictureId is written only when non-empty. When emptyTitle is true, an empty title is
        // written and picture.Title is ignored; otherwise Title is written only when it is not
        // null.
        if (!string.IsNullOrEmpty(pictureId))
        {
            writer.vcq(ColumnCollection.b("dfeqets!dfeqets", 13), namespaceMap[ColumnCollection.b("dfeqets!dfeqets", 13)], pictureId);
        }
        if (emptyTitle) writer.vcq(ColumnCollection.b("", 13), namespaceMap[ColumnCollection.b("", 13)], "");
        else if (picture.Title != null) writer.vcq(ColumnCollection.b("dfeqets!dfeqets", 13), namespaceMap[ColumnCollection.b("dfeqets!dfeqets", 13)], picture.Title);
        // Each crop side is written only when non-zero, as the value times 65536 followed by a
        // fixed suffix; for example, CropFromBottom 0.25 gives "16384" plus the suffix.
        if (picture.CropFromBottom != 0) { writer.vco(ColumnCollection.b("dfeqets!dfeqets", 13), (picture.CropFromBottom * 65536f).ToString() + ColumnCollection.b("dfeqets!dfeqets", 13)); }
        if (picture.CropFromTop != 0) { writer.vco(ColumnCollection.b("dfeqets!dfeqets", 13), (picture.CropFromTop * 65536f).ToString() + ColumnCollection.b("dfeqets!dfeqets", 13)); }
        if (picture.CropFromLeft != 0) { writer.vco(ColumnCollection.b("dfeqets!dfeqets", 13), (picture.CropFromLeft * 65536f).ToString() + ColumnCollection.b("dfeqets!dfeqets", 13)); }
        if (picture.CropFromRight != 0) { writer.vco(ColumnCollection.b("dfeqets!dfeqets", 13), (picture.CropFromRight * 65536f).ToString() + ColumnCollection.b("dfeqets!dfeqets", 13)); }
        // An empty Color writes nothing; any other ChromaKey is written as a fixed prefix followed
        // by the result of ColorToHex.
        Color tpr = picture.ChromaKey; if (!tpr.IsEmpty) { writer.vco(ColumnCollection.b("dfeqets!dfeqets", 13), ColumnCollection.b("", 13) + ColorToHex(picture.ChromaKey)); }
        writer.vcq();
    }
}
