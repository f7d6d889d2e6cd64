/*
 * Writes embedded and linked OLE objects into the document XML. WriteOleObject takes one of two
 * paths. If the object already has an OleXmlItem, it hands that item to WriteDocxPart. Otherwise,
 * if the object has a Container or is linked, and has an OlePicture, it pushes an embed field,
 * writes the preview picture and then the object element through WriteOleAttributes.
 * WriteOleAttributes either reuses a relation id cached in mvu for the storage name, or issues a
 * new one, queues the object's stream in mvs or mvt and records a relationship entry. GetOleStream
 * supplies that stream from NativeData, from dgm or from SerializeOleStorage, which copies one
 * storage of the Container into a new compound file.
 */
using System;
using System.IO;
using System.Web;
using System.Drawing.Imaging;
using System.Collections;
using System.Collections.Generic;
using WelriTec.Packaging;
using WelriTec.Formatting;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.OleObjsupport;
using Spire.CompoundFile.Doc;

    internal partial class DocumentXmlWriter : IDisposable
    {
        
        private void WriteOleObject(DocOleObject oleObject)
        {

            string shapeId;
            string pictureSize;
            // When an OleXmlItem exists, ada receives the owner, the item is written as a part,
            // and none of the markup below is produced.
            if (oleObject.OleXmlItem != null)
            {
                oleObject.OleXmlItem.ada(oleObject.Owner);
                WriteDocxPart(oleObject.OleXmlItem);
                return;
            }
            // An object that has no OlePicture produces no output at all. So does an object that
            // has no Container and is Embedded.
            if ((oleObject.Container != null || oleObject.LinkType != OleLinkType.Embedded) && oleObject.OlePicture != null)
            {
                WelriTec.Fields.Field field = new WelriTec.Fields.Field(msg);
                field.Type = FieldType.FieldEmbed;
                // The embed field stays on the mwt stack, since this method never pops it.
                // embedsOle records that at least one OLE object was written.
                mwt().Push(field);
                embedsOle = true;
                xmlWriter.WriteStartElement(ClipboardData.b("", 11), ClipboardData.b("", 11));
                xmlWriter.WriteStartElement(ClipboardData.b("", 11), ClipboardData.b("", 11));
                xmlWriter.WriteStartElement(ClipboardData.b("", 11), ClipboardData.b("", 11));
                // The shape id is a fixed prefix plus NextNoteId. The same value is passed to
                // WriteOleAttributes, so the object element refers back to this shape.
                shapeId = ClipboardData.b("", 11) + NextNoteId();
                xmlWriter.WriteAttributeString(ClipboardData.b("", 11), shapeId);
                xmlWriter.WriteAttributeString(ClipboardData.b("", 11), ClipboardData.b("", 11));
                pictureSize = GetPictureSizeMarkup(oleObject.OlePicture);
                xmlWriter.WriteAttributeString(ClipboardData.b("", 11), pictureSize);
                xmlWriter.WriteAttributeString(ClipboardData.b("", 11), ClipboardData.b("", 11), "");
                WritePicture(oleObject);
                // The innermost element is closed after the picture, so the object element written
                // next is its sibling. The two outer elements close last.
                xmlWriter.WriteEndElement();
                WriteOleAttributes(oleObject, shapeId);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
        }
        private void WriteOleAttributes(DocOleObject oleObject, string shapeId)
        {
            string relationId = null;
            string headerFooterKey = null;
            string objectKind;
            WelriTec.Interface.IDocumentObject owner;
            xmlWriter.WriteStartElement(ClipboardData.b("", 0), ClipboardData.b("", 0));
            if (oleObject.LinkType == OleLinkType.Embedded)
                objectKind = ClipboardData.b("", 0);
            else
                objectKind = ClipboardData.b("", 0);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 0), objectKind);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 0), oleObject.ObjectType);
            xmlWriter.WriteAttributeString(ClipboardData.b("", 0), shapeId);
            if (oleObject.DisplayAsIcon)
                xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0));
            else
                xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0));
            // The ancestor decides where a newly queued stream goes: into the per-key dictionary
            // in mvt for a header or footer, or into mvs otherwise.
            owner = FindAncestorSection(oleObject);

            if (owner.DocumentObjectType == DocumentObjectType.HeaderFooter)
                headerFooterKey = FindHeaderFooterKey(owner as HeaderFooter);
            // This is the reuse path. It needs an Embedded object whose storage name already has
            // an id in mvu, and that sits either outside a header or footer, or in one whose key
            // already exists in mvt. Such an object gets the cached id and no new stream is
            // queued. For example, a second body object with the same OleStorageName shares the
            // first one's relation id and stored part.
            if ((headerFooterKey == null || mvt().ContainsKey(headerFooterKey))
                && mvu().ContainsKey(oleObject.OleStorageName)
                && oleObject.LinkType == OleLinkType.Embedded)
            {
                relationId = mvu()[oleObject.OleStorageName];
                xmlWriter.WriteAttributeString(ClipboardData.b("", 0), string.Concat(ClipboardData.b("", 0), oleObject.OleStorageName));
                xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0), relationId);
            }
            else
            {
                // A new id is cached in mvu only for an Embedded object whose storage name is not
                // yet present, so linked objects never feed the reuse path.
                relationId = NextIdString();
                xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0), relationId);
                if (!mvu().ContainsKey(oleObject.OleStorageName) && oleObject.LinkType == OleLinkType.Embedded)
                    mvu().Add(oleObject.OleStorageName, relationId);
                string target = null;
                if (oleObject.LinkType != OleLinkType.Embedded)
                {
                    xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0));
                    WriteLinkPath();
                    // The link target is LinkPath with one substring replaced. A fixed prefix is
                    // added when the result is non-empty and lacks a given substring.
                    target = oleObject.LinkPath.Replace(ClipboardData.b("", 0), ClipboardData.b("", 0));
                    if (!string.IsNullOrEmpty(target) && !target.Contains(ClipboardData.b("", 0)))
                        target = string.Concat(ClipboardData.b("", 0), target);
                }
                else
                {
                    xmlWriter.WriteAttributeString(ClipboardData.b("", 0), string.Concat(ClipboardData.b("", 0), oleObject.OleStorageName));
                    string partName = BuildOleObjectMarkup(oleObject.OleObjectType);
                    if (owner.DocumentObjectType == DocumentObjectType.HeaderFooter)
                    {
                        // The inner dictionary is created on first use of a key. Dictionary.Add
                        // throws ArgumentException if the same partName is added twice under one
                        // key.
                        if (!mvt().ContainsKey(headerFooterKey))
                            mvt().Add(headerFooterKey, new Dictionary<string, Stream>());
                        mvt()[headerFooterKey].Add(partName, GetOleStream(oleObject));
                    }
                    else
                    {
                        // Adding a partName already present in mvs throws ArgumentException.
                        mvs().Add(partName, GetOleStream(oleObject));
                    }
                    target = string.Concat(ClipboardData.b("", 0), partName);
                }
                string objectName = ResolveOleObjectName(oleObject.OleObjectType);
                DictionaryEntry entry = new DictionaryEntry(objectName, target);
                // The entry pairs the resolved object name with the target built above, filed
                // under relationId.
                AddEntryToTarget(oleObject, relationId, entry);
                ResolveFieldSwitch(oleObject.ObjectType);
            }
            xmlWriter.WriteEndElement();
      
        }
        /// <summary>
        /// Writes the OlePicture under the id from GetPictureId, then sets one of two flags
        /// depending on whether the picture is a metafile.
        /// </summary>
        private void WritePicture(DocOleObject oleObject)
        {
            DocPicture emf = oleObject.OlePicture;
            string pictureId = GetPictureId(emf, true, oleObject);
            WritePicture(pictureId, emf, true);
            if ((emf.IsMetaFile))
            {
                hasHeaderFooterFound = true;
            }
            else
            {
                hasBitmap = true;
            }
        }
        /// <summary>
        /// Chooses the stream stored as the object's part. The first group of types returns the
        /// NativeData bytes unchanged. The second group and any unlisted type rebuild a compound
        /// file from the Container.
        /// </summary>
        private Stream GetOleStream(DocOleObject oleObject)
        {
            OleObjectType OleType = oleObject.OleObjectType;
            switch (OleType)
            {
                case OleObjectType.Word_97_2003_Document:
                case OleObjectType.ExcelChart:
                case OleObjectType.ExcelMacroWorksheet:
                case OleObjectType.ExcelWorksheet:
                case OleObjectType.Excel_97_2003_Worksheet:
                case OleObjectType.PowerPoint_97_2003_Presentation:
                case OleObjectType.PowerPointMacroPresentation:
                case OleObjectType.PowerPointMacroSlide:
                case OleObjectType.PowerPointPresentation:
                case OleObjectType.PowerPointSlide:
                case OleObjectType.WordDocument:
                case OleObjectType.WordMacroDocument:
                case OleObjectType.ExcelBinaryWorksheet:
                    // The MemoryStream wraps the NativeData array directly and cannot grow.
                    return new MemoryStream(oleObject.NativeData);
                case OleObjectType.AdobeAcrobatDocument:
                case OleObjectType.BitmapImage:
                case OleObjectType.MediaClip:
                case OleObjectType.Equation:
                case OleObjectType.GraphChart:
                case OleObjectType.PowerPoint_97_2003_Slide:
                    return SerializeOleStorage(oleObject);
                case OleObjectType.VisioDrawing_2013:
                     return new MemoryStream(oleObject.NativeData);
                // An Undefined object whose dgm stream is non-null returns that stream. Otherwise
                // its storage is serialized, and its class id is then looked up in the source
                // file.
                case OleObjectType.Undefined:
                    if (oleObject.dgm != null)
                        return oleObject.dgm;
                    else
                        return SerializeOleStorage(oleObject);
                default:
                    return SerializeOleStorage(oleObject);
            }
        }
        /// <summary>
        /// Copies every stream of one storage, found by a fixed prefix plus OleStorageName, from
        /// the Container compound file into a new compound file. The result is returned as a
        /// MemoryStream.
        /// </summary>
        private Stream SerializeOleStorage(DocOleObject oleObject)
        {
            string path = ClipboardData.b("", 12) + oleObject.OleStorageName;
            // A Container already read to its end is rewound so CompoundFile2 parses it from the
            // start. A Container left at any other position is used from there.
            if (oleObject.Container.Position == oleObject.Container.Length)
            {
                oleObject.Container.Position = 0;
            }
            CompoundFile2 source = new CompoundFile2(oleObject.Container);
            Storage storage = source.__n5feceb66ffc86f38d952786c().__nef2d127de37b942baad06145(path);
            CompoundFile2 target;
            // Undefined objects take their class id from FindClassId, and other types from
            // ClipboardFormatter.fie. Either way, the id is applied to entry 0 of the target's
            // directory.
            if (oleObject.OleObjectType == OleObjectType.Undefined)
            {
                target = new CompoundFile2();
                target.__n6b86b273ff34fce19d6b804e().pdp()[0].ndq(FindClassId(source, oleObject));
            }
            else
            {
                target = new CompoundFile2(path, true);
                target.__n6b86b273ff34fce19d6b804e().pdp()[0].ndq(ClipboardFormatter.fie(oleObject.OleObjectType));
            }

            MemoryStream result;
            int index = 0;
            int count = storage.__n6b86b273ff34fce19d6b804e().Length;
            // Each stream is read whole into a buffer sized to its length with a single Read call.
            // It is then written to a stream created in target from the same entry. Both streams
            // are closed before the next index.
            while (index < count)
            {
                NamedStream output = target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(storage.__n6b86b273ff34fce19d6b804e()[index]);
                NamedStream input = storage.__n6b86b273ff34fce19d6b804e(storage.__n6b86b273ff34fce19d6b804e()[index]);
                byte[] buffer = new byte[input.Length];
                input.Read(buffer, 0, buffer.Length);
                output.Write(buffer, 0, buffer.Length);
                input.Close();
                input.Dispose();
                output.Close();
                output.Dispose();
                index++;
            }

            // The source is disposed before the target is saved into a fresh MemoryStream and
            // disposed in turn.
            source.Dispose();
            result = new MemoryStream();
            target.__n5feceb66ffc86f38d952786c(result);
            target.Dispose();
            return result;
        }
        /// <summary>
        /// Starts from the default class id for the object's type. It replaces that id with the one
        /// from the first directory entry named by a fixed prefix plus OleStorageName. If no entry
        /// matches, the default is returned.
        /// </summary>
        private Guid FindClassId(CompoundFile2 compoundFile, WelriTec.Fields.DocOleObject oleObject)
        {
            Guid classId = ClipboardFormatter.fie(oleObject.OleObjectType);
            foreach (DirectoryEntry entry in compoundFile.__n6b86b273ff34fce19d6b804e().pdp())
            {
                if (entry.ndq() == ClipboardData.b("", 3) + oleObject.OleStorageName)
                {
                    classId = entry.ndz();
                    break;
                }
            }
            return classId;
        }
        /// <summary>
        /// Writes three fixed elements with text content. The third element's text is preceded by
        /// SwitchPrefix twice.
        /// </summary>
        private void WriteLinkPath()
        {
           xmlWriter.WriteStartElement(ClipboardData.b("", 7), ClipboardData.b("", 7));
           xmlWriter.WriteString(ClipboardData.b("", 7));
           xmlWriter.WriteEndElement();
           xmlWriter.WriteStartElement(ClipboardData.b("", 7), ClipboardData.b("", 7));
           xmlWriter.WriteString(ClipboardData.b("", 7));
           xmlWriter.WriteEndElement();
           xmlWriter.WriteStartElement(ClipboardData.b("", 7), ClipboardData.b("", 7));
           xmlWriter.WriteString(SwitchPrefix + SwitchPrefix + ClipboardData.b("", 7));
           xmlWriter.WriteEndElement();
        }
    }
