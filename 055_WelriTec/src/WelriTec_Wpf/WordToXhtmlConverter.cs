/*
 * Copies XML attributes from a reader to a writer, swapping in fresh values for selected
 * attributes, and writes OLE objects and their pictures into the output. The four attribute-copy
 * methods share one loop: every attribute is written through, and a matched name with a non-empty
 * value gets the result of ᜆ() or ᜂ() instead, with the list variants recording each new string in
 * ids. The OLE path starts at ᜄ, which hands off XML items, skips embedded objects that have no
 * container, or pushes an embed field, sets oar and writes the object as a shape. ᜀ(DocOleObject,
 * string) writes the object's attributes through nzz and keeps a shared map, ᝋ(), from storage
 * name to relation id, so one embedded storage is given only one relation id. Embedded streams are
 * gathered per header/footer folder in odw() or otherwise in ᝣ().
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Resources;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using ρWord = WelriTec.Document;
using System.Collections;
using System.Drawing.Imaging;
using Size = System.Drawing.Size;
using System.Drawing;

namespace WelriTec_Wpf
{
    internal partial class sprᬶ : IDisposable
    {
        /// <summary>
        /// Loops over every attribute of the current element and leaves the reader on the last
        /// attribute, so a caller needing the element again must move back to it. Only a non-empty
        /// value of one of the two matched names is replaced by ᜆ() and added to ids; an empty
        /// value is copied as it is and adds nothing.
        /// </summary>
        private void ᜂ(XmlReader reader, XmlWriter writer, ref List<string> ids)
        {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                string name = reader.LocalName;
                if (name == sprᴉ.sprᬳ(2346607) || name == ColumnCollection.b("", 14))
                {
                    if (reader.Value != null && reader.Value.Length > 0)
                    {
                        // The same string goes both to the output and to ids, so ids lists the
                        // written values in document order.
                        string tempr = ᜆ();
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, tempr);
                        ids.Add(tempr);
                    }
                    else
                    {
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                    }
                }
                else
                {
                    writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                }
            }
        }

        /// <summary>
        /// Same copy loop as the method above, but with a single matched attribute name.
        /// </summary>
        private void ᜁ(XmlReader reader, XmlWriter writer, ref List<string> ids)
        {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                if (reader.LocalName == sprᴉ.sprᬳ(2346545))
                {
                    if (reader.Value != null && reader.Value.Length > 0)
                    {
                        string tempr = ᜆ();
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, tempr);
                        ids.Add(tempr);
                    }
                    else
                    {
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                    }
                }
                else
                {
                    writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                }
            }
        }

        /// <summary>
        /// Same copy loop with a longer list of matched names; any of them with a non-empty value
        /// gets a value from ᜆ(), which is logged in ids.
        /// </summary>
        private void ᜀ(XmlReader reader, XmlWriter writer, ref List<string> ids)
        {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                string name = reader.LocalName;
                if (name == sprᴉ.sprᬳ(11706)
                    || name == ColumnCollection.b("", 2)
                    || name == ColumnCollection.b("", 2)
                    || name == ColumnCollection.b("", 2))
                {
                    if (reader.Value != null && reader.Value.Length > 0)
                    {
                        string tempr = ᜆ();
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, tempr);
                        ids.Add(tempr);
                    }
                    else
                    {
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                    }
                }
                else
                {
                    writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                }
            }
        }

        /// <summary>
        /// Variant without an ids list: a non-empty matched attribute gets the integer from ᜂ() in
        /// text form. For example, if ᜂ() returns 7, the attribute is written as "7".
        /// </summary>
        private void ᜀ(XmlReader reader, XmlWriter writer)
        {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                if (reader.LocalName == sprᴉ.sprᬳ(11691))
                {
                    if (reader.Value != null && reader.Value.Length > 0)
                    {
                        int key = ᜂ();
                        string value = key.ToString();
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, value);
                    }
                    else
                    {
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                    }
                }
                else
                {
                    writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                }
            }
        }

        /// <summary>
        /// Edits the node in place instead of copying it: up to four attributes are looked up by
        /// local name, with the namespace taken from odc under the same key. Each one found gets a
        /// new value from ᜆ(), which is appended to ids; the two-argument indexer gives null for a
        /// missing attribute, and that attribute is skipped.
        /// </summary>
        private void ᜀ(XmlNode node, List<string> ids)
        {
            XmlAttribute tempXmlAttr = null;
            // The loop index picks the attribute, so ids receives the new values in case order 0
            // to 3.
            for (int i = 0; i < 4; i++)
            {
                switch (i)
                {
                    case 0:
                        tempXmlAttr =
                            node.Attributes[sprᴉ.sprᬳ(11697),
                                odc[sprᴉ.sprᬳ(11697)]];
                        break;
                    case 1:
                        tempXmlAttr =
                            node.Attributes[sprᴉ.sprᬳ(11702),
                                odc[sprᴉ.sprᬳ(11702)]];
                        break;
                    case 2:
                        tempXmlAttr =
                            node.Attributes[sprᴉ.sprᬳ(11711),
                                odc[sprᴉ.sprᬳ(11711)]];
                        break;
                    case 3:
                        tempXmlAttr =
                            node.Attributes[sprᴉ.sprᬳ(11716),
                                odc[sprᴉ.sprᬳ(11716)]];
                        break;
                }

                // The test is on the attribute's presence, not its value, so an existing empty
                // attribute is still replaced.
                if (tempXmlAttr != null)
                {
                    tempXmlAttr.Value = ᜆ();
                    ids.Add(tempXmlAttr.Value);
                }
            }
        }

        /// <summary>
        /// Sends value to one of two collections, prefixed with the matching kind string; a kind
        /// that matches neither is dropped. For example, value "x" is stored as kind followed by
        /// "x".
        /// </summary>
        private void ᜂ(string kind, string value)
        {
            if (kind == sprᴉ.sprᬳ(3356043))
            {
                ᝐ().Add(sprᴉ.sprᬳ(3356043) + value);
            }
            else if (kind == ColumnCollection.b("", 14))
            {
                odo().Add(ColumnCollection.b("", 14) + value);
            }
        }

        /// <summary>
        /// Returns null when the document has no DOCX package, when the fixed part is absent, or
        /// when the relationship id is not in that part's map.
        /// </summary>
        private DocPicture ᜀ(string key, sprᵯ context)
        {
            if (context.Document.DocxPackage != null)
            {
                DictionaryEntry sectionPair = context.ᜀ()[key];
                string relateID = sectionPair.Value.ToString();
                // The relationship id is the context entry's value with a fixed substring removed,
                // because the part's map is keyed without it.
                relateID = relateID.Replace(sprᴉ.sprᬳ(365067), null);
                ex part = context.Document.DocxPackage.ᜁ(sprᴉ.sprᬳ(365067));
                if (part != null)
                {
                    if (part.ᜃ().ContainsKey(relateID))
                    {
                        return ᜀ(part.ᜃ()[relateID]);
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the whole source stream into a byte array and loads it as a new picture.
        /// </summary>
        private DocPicture ᜀ(sprᩜ source)
        {
            int dataLength = (int)source.ᜆ().Length;
            byte[] picData = new byte[dataLength];
            // The position is reset before reading, because earlier reads of the same stream may
            // have moved it and the buffer must start at byte zero.
            source.ᜆ().Position = 0;
            source.ᜆ().Read(picData, 0, dataLength);
            DocPicture docPicture = new DocPicture(nzy);
            docPicture.LoadImage(picData);
            return docPicture;
        }

        /// <summary>
        /// Has three outcomes: an XML item is given the object's owner and handed to ᜁ; an embedded
        /// object without a container writes nothing; otherwise an object that has a picture is
        /// written as a shape.
        /// </summary>
        private void ᜄ(DocOleObject oleObject)
        {
            if (oleObject.OleXmlItem != null)
            {
                ((OwnerHolder)oleObject.OleXmlItem).ᜀ(oleObject.Owner);
                ᜁ(oleObject.OleXmlItem);
                return;
            }

            if (oleObject.Container == null && oleObject.LinkType == OleLinkType.Embed)
            {
                return;
            }

            if (oleObject.OlePicture != null)
            {
                Field fs = new Field(nzy);
                fs.Type = FieldType.FieldEmbed;
                // The embed field goes on the oeb() stack and oar is set before the shape is
                // written, so that work runs while this field is current.
                oeb().Push(fs);
                oar = true;
                ᜂ((ShapeObject)oleObject);
            }
        }

        /// <summary>
        /// Both return paths end with the parameterless nzz.ᜁ() after the attribute calls, so the
        /// output stays balanced whichever branch is taken.
        /// </summary>
        internal void ᜀ(DocOleObject oleObject, string oleId)
        {
            nzz.ᜃ(sprᴉ.sprᬳ(11720), odc[sprᴉ.sprᬳ(11720)]);

            string linkTypeStr = oleObject.LinkType == OleLinkType.Embed
                ? ColumnCollection.b("", 18)
                : ColumnCollection.b("", 18);
            nzz.ᜂ(ColumnCollection.b("", 18), linkTypeStr);
            nzz.ᜂ(ColumnCollection.b("", 18), oleObject.ObjectType);
            nzz.ᜂ(ColumnCollection.b("", 18), oleId);
            if (oleObject.DisplayAsIcon)
            {
                nzz.ᜂ(ColumnCollection.b("", 18), ColumnCollection.b("", 18));
            }
            else
            {
                nzz.ᜂ(ColumnCollection.b("", 18), ColumnCollection.b("", 18));
            }

            string relationId = null;
            string folder = null;
            // Only a header/footer owner gets a folder name; for other owners folder stays null.
            IDocumentObject owner = ᜁ((DocumentObject)oleObject);
            if (owner.DocumentObjectType == DocumentObjectType.HeaderFooter)
            {
                folder = ᜀ(owner as HeaderFooter);
            }

            // Reuse path for embedded objects: when the storage name already has a relation id,
            // and the folder is null or already has a stream table, the stored id is written and
            // the method returns without storing the stream again. A second body object with the
            // same storage name takes this path.
            if ((folder == null || odw().ContainsKey(folder))
                && ᝋ().ContainsKey(oleObject.OleStorageName)
                && oleObject.LinkType == OleLinkType.Embed)
            {
                relationId = ᝋ()[oleObject.OleStorageName];
                nzz.ᜂ(ColumnCollection.b("", 18), ColumnCollection.b("", 18) + oleObject.OleStorageName);
                nzz.ᜁ(ColumnCollection.b("", 18), odc[ColumnCollection.b("", 18)], relationId);
                nzz.ᜁ();
                return;
            }

            // A new relation id is recorded in ᝋ() only for embedded objects not yet mapped, so a
            // linked object never supplies an id to later objects.
            relationId = ᜆ();
            nzz.ᜁ(ColumnCollection.b("", 18), odc[ColumnCollection.b("", 18)], relationId);
            if (!ᝋ().ContainsKey(oleObject.OleStorageName) && oleObject.LinkType == OleLinkType.Embed)
            {
                ᝋ().Add(oleObject.OleStorageName, relationId);
            }

            string pathStr = null;
            if (oleObject.LinkType == OleLinkType.Embed)
            {
                nzz.ᜂ(ColumnCollection.b("", 18), ColumnCollection.b("", 18) + oleObject.OleStorageName);
                string fileName = ᜁ(oleObject.OleObjectType);
                if (owner.DocumentObjectType == DocumentObjectType.HeaderFooter)
                {
                    // The folder's stream table is created on first use; the reuse test above
                    // checks for this table.
                    if (!odw().ContainsKey(folder))
                    {
                        odw().Add(folder, new Dictionary<string, Stream>());
                    }

                    // Dictionary.Add throws if fileName is already a key in that table, so each
                    // file name may be stored only once per folder, or once in ᝣ().
                    odw()[folder].Add(fileName, ᜂ(oleObject));
                }
                else
                {
                    ᝣ().Add(fileName, ᜂ(oleObject));
                }

                pathStr = ColumnCollection.b("", 18) + fileName;
            }
            else
            {
                nzz.ᜂ(ColumnCollection.b("", 18), ColumnCollection.b("", 18));
                ᜤ();
                // A linked object takes its path from LinkPath with one substring replaced, and
                // gets a fixed prefix only if the result is non-empty and lacks the marker
                // substring.
                pathStr = oleObject.LinkPath.Replace(ColumnCollection.b("", 18), ColumnCollection.b("", 18));
                if (!string.IsNullOrEmpty(pathStr) && !pathStr.Contains(ColumnCollection.b("", 18)))
                {
                    pathStr = ColumnCollection.b("", 18) + pathStr;
                }
            }

            string progId = ᜀ(oleObject.OleObjectType);
            // The program id and the path travel together as one entry to the writer, along with
            // relationId.
            DictionaryEntry oleObjParameters = new DictionaryEntry(progId, pathStr);
            ᜀ((ParagraphBase)oleObject, relationId, oleObjParameters);
            ᜈ(oleObject.ObjectType);
            nzz.ᜁ();
        }

        /// <summary>
        /// Writes the OLE object's picture to a path from ᜀ and sets one of two flags, picking the
        /// flag by whether the picture is a metafile.
        /// </summary>
        private void ᜃ(DocOleObject oleObject)
        {
            DocPicture docPicture = oleObject.OlePicture;
            string path = ᜀ(docPicture, true, oleObject);
            ᜀ(path, docPicture, true);

            if (docPicture.IsMetaFile)
            {
                oaq = true; // emf
            }
            else
            {
                oai = true;
            }
        }
    }
}
