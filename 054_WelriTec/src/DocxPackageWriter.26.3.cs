/*
 * Copies XML part streams while changing their contents as they pass through. RewriteNamespaces
 * replays a stream into the shared `writer`, swapping namespace URIs found in `namespaceMap`.
 * ExtractParts copies a stream through WriteXmlCopy, which replaces selected attribute values with
 * newly numbered ids. It then pairs each old id read from the source with the new id at the same
 * index, and files it either as an image (RegisterPart) or as a container entry. FindContainer
 * walks owner links to choose the table that receives an image, and several boolean fields are set
 * along the way for later steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using Comment = WelriTec.Fields.Comment;
using DocumentObject = WelriTec.DocumentObject;
using DocumentObjectType = WelriTec.Documents.DocumentObjectType;
using Paragraph = WelriTec.Documents.Paragraph;
using TableCell = WelriTec.TableCell;
using TextBox = WelriTec.Fields.TextBox;

internal partial class DocxPackageWriter
{
    /// <summary>
    /// Walks every node of `stream` and re-emits elements, attributes, text and significant
    /// whitespace through `writer`, leaving other node kinds (comments, processing instructions,
    /// declarations) out of the output.
    /// </summary>
    private void RewriteNamespaces(Stream stream, bool stopAtType)
    {
        // Rewinding lets a stream that was already read or written, such as the MemoryStream
        // returned by WriteXmlCopy, be replayed from its start.
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory2.aaxv(stream);
        // This test runs before the first Read, so its outcome depends on where the reader from
        // the factory is positioned when it is returned.
        if (stopAtType && xmlReader.LocalName == "Type")
        {
            return;
        }
        while (xmlReader.Read())
        {
            XmlNodeType nodeType = xmlReader.NodeType;
            switch (nodeType)
            {
                case XmlNodeType.Element:
                {
                    // A mapped prefix keeps its prefix but is written with the URI from
                    // `namespaceMap`; unmapped prefixes keep the source URI.
                    if (namespaceMap.ContainsKey(xmlReader.Prefix))
                    {
                        writer.vco(xmlReader.Prefix, xmlReader.LocalName, namespaceMap[xmlReader.Prefix]);
                    }
                    else
                    {
                        writer.vco(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                    }
                    string localName = xmlReader.LocalName;
                    if (xmlReader.HasAttributes)
                    {
                        while (xmlReader.MoveToNextAttribute())
                        {
                            // Attributes whose prefix equals this value are dropped from the
                            // output entirely.
                            if (xmlReader.Prefix == ColumnCollection.b("", 6))
                            {
                                continue;
                            }
                            if (namespaceMap.ContainsKey(xmlReader.Prefix))
                            {
                                writer.vcp(xmlReader.Prefix, xmlReader.LocalName, namespaceMap[xmlReader.Prefix], xmlReader.Value);
                            }
                            else if (localName.Equals("SectionPageSetup") && xmlReader.LocalName.Equals("Type"))
                            {
                                writer.vcp(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, MapNamespaceValue(xmlReader.Value));
                            }
                            else
                            {
                                writer.vcp(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
                            }
                        }
                    }
                    // The attribute loop leaves the reader on the last attribute; moving back is
                    // required so IsEmptyElement describes the element itself.
                    xmlReader.MoveToElement();
                    // An empty element such as `<a/>` produces no EndElement node, so it must be
                    // closed here or later elements would nest inside it.
                    if (xmlReader.IsEmptyElement)
                    {
                        writer.vcq();
                    }
                    break;
                }
                case XmlNodeType.Text:
                    writer.vcp(xmlReader.Value);
                    break;
                case XmlNodeType.SignificantWhitespace:
                    writer.vct(xmlReader.Value);
                    break;
                case XmlNodeType.EndElement:
                    writer.vcq();
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a value by its final character. Null or empty gives an empty string; a value ending in
    /// "|" (e.g. "x|") gives `namespaceMap["%"]`; one ending in "~" gives `namespaceMap["~"]`;
    /// anything else is returned unchanged. A missing key makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private string MapNamespaceValue(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        if (value.EndsWith("|"))
        {
            return this.namespaceMap["%"];
        }
        if (!value.EndsWith("~"))
        {
            return value;
        }
        return this.namespaceMap["~"];
    }

    /// <summary>
    /// `useAlternate` selects the source stream, `ocw()` instead of `ocv()`, for both the id read
    /// and the copy, so both lists come from the same XML.
    /// </summary>
    private Stream ExtractParts(DocumentObjectWrapper wrapper, bool useAlternate)
    {
        List<string> newIds = new List<string>();
        List<string> oldIds;
        if (useAlternate)
        {
            // The old ids are read before the copy, while the source still holds its original
            // values.
            oldIds = ReadXmlTextValues(wrapper.ocw());
        }
        else
        {
            oldIds = ReadXmlTextValues(wrapper.ocv());
        }
        Stream stream;
        if (useAlternate)
        {
            stream = WriteXmlCopy(wrapper.ocw(), ref newIds);
        }
        else
        {
            stream = WriteXmlCopy(wrapper.ocv(), ref newIds);
        }
        // Old and new ids are matched purely by position, so the i-th id read from the source is
        // assumed to be the one WriteXmlCopy replaced i-th.
        int count = oldIds.Count;
        for (int i = 0; i < count; i++)
        {
            string key = oldIds[i];
            string text = newIds[i];
            // Ids present in `ocu()` are images; RegisterPart files them under the new id and the
            // rest of the loop is skipped.
            if (wrapper.ocu().ContainsKey(key))
            {
                RegisterPart(wrapper, key, text);
                continue;
            }
            DictionaryEntry entry = wrapper.ocp()[key];
            // For non-image ids, the kind comes from the text of the `DictionaryEntry` key stored
            // in `ocp()`, and the entry is added to the container collection under the new id
            // before the kind is checked.
            string kind = entry.Key.ToString();
            AddToContainerCollection((ParagraphBase) wrapper, text, entry);
            if (kind == ColumnCollection.b("", 5) || kind == ColumnCollection.b("", 5))
            {
                RegisterLinkTarget(kind, entry.Value.ToString());
            }
            else if (kind == ColumnCollection.b("", 5) || kind == ColumnCollection.b("", 5))
            {
                // These kinds also record that body references exist and read an attribute from
                // the primary stream `ocv()`, even when `useAlternate` is true.
                this.hasBodyRefs = true;
                ReadXmlAttribute(wrapper.ocv());
            }
            else
            {
                this.adld = true;
            }
        }
        return stream;
    }

    /// <summary>
    /// Files an image under its new id in the table that matches the container the wrapper lives
    /// in, checked in order: header/footer, its direct owner, footnote or endnote, comment, or
    /// otherwise the default table `adnt()`.
    /// </summary>
    private void RegisterPart(DocumentObjectWrapper wrapper, string oldId, string newId)
    {
        if (!wrapper.ocu().ContainsKey(oldId))
        {
            return;
        }
        BlipImage image = wrapper.ocu()[oldId];
        DocumentObject documentObject = FindContainer(wrapper);
        if (documentObject is HeaderFooter)
        {
            RegisterHeaderFooterPicture(newId, documentObject as HeaderFooter, image);
        }
        else if (documentObject.Owner != null && documentObject.Owner is HeaderFooter)
        {
            RegisterHeaderFooterPicture(newId, documentObject.Owner as HeaderFooter, image);
        }
        else if (documentObject is Footnote)
        {
            // The footnote type splits footnote and endnote images into separate tables;
            // Dictionary.Add throws if `newId` is already present.
            if ((documentObject as Footnote).FootnoteType == FootnoteType.Footnote)
            {
                adnv().Add(newId, image);
            }
            else
            {
                adnw().Add(newId, image);
            }
        }
        else if (documentObject is Comment)
        {
            adnx().Add(newId, image);
        }
        else
        {
            adnt().Add(newId, image);
        }
        // The `hsa()` result decides which of two flags is raised: false sets `adjd`, true sets
        // `hasFooterRefs`.
        if (!image.hsa())
        {
            this.adjd = true;
            return;
        }
        this.hasFooterRefs = true;
    }

    /// <summary>
    /// Resolves the paragraph holding the wrapper, then its text body, then either the
    /// header/footer that encloses that body or the body's owner.
    /// </summary>
    private DocumentObject FindContainer(DocumentObjectWrapper wrapper)
    {
        DocumentObject documentObject = wrapper.Owner;
        Paragraph paragraph = null;
        if (wrapper.Owner is DocOleObject)
        {
            // An OLE object is replaced by its owning paragraph before the type checks, so it is
            // treated like content in that paragraph.
            documentObject = (wrapper.Owner as DocOleObject).OwnerParagraph;
        }
        if (documentObject.DocumentObjectType == DocumentObjectType.SDTInlineContent)
        {
            // Inline SDT content sits two owner levels below its paragraph.
            paragraph = documentObject.Owner.Owner as Paragraph;
        }
        else if (documentObject.DocumentObjectType == DocumentObjectType.Paragraph)
        {
            paragraph = documentObject as Paragraph;
        }
        TableCell cell = paragraph.Owner as TableCell;
        DocumentObject body;
        if (cell == null)
        {
            body = paragraph.Owner;
        }
        else
        {
            // A paragraph inside a table cell is not directly owned by the body, so the body is
            // reached through the row and table.
            body = cell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        DocumentObject container = body.Owner;
        HeaderFooter headerFooter;
        // A text box is followed out to the text body of its anchoring paragraph, so images in a
        // text box placed in a header or footer are filed with that header/footer.
        if (container is TextBox && (container as TextBox).OwnerParagraph != null)
        {
            headerFooter = (container as TextBox).OwnerParagraph.OwnerTextBody as HeaderFooter;
        }
        else
        {
            headerFooter = body as HeaderFooter;
        }
        if (headerFooter == null)
        {
            return container;
        }
        return headerFooter;
    }

    /// <summary>
    /// Groups entries by the key returned by FindHeaderFooterKey, creating each inner dictionary on
    /// first use; a header/footer without a key is ignored, and a duplicate `id` under one key
    /// throws.
    /// </summary>
    private void RegisterHeaderFooterEntry(string id, HeaderFooter headerFooter, DictionaryEntry entry)
    {
        string key = FindHeaderFooterKey(headerFooter);
        if (key == null)
        {
            return;
        }
        Dictionary<string, DictionaryEntry> entries;
        if (adml().ContainsKey(key))
        {
            entries = adml()[key];
        }
        else
        {
            entries = new Dictionary<string, DictionaryEntry>();
            adml().Add(key, entries);
        }
        entries.Add(id, entry);
    }

    /// <summary>
    /// Produces an in-memory copy of the XML in which CopyElement may rewrite attributes, appending
    /// every generated id to `ids` in document order.
    /// </summary>
    private Stream WriteXmlCopy(Stream stream, ref List<string> ids)
    {
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory2.aaxv(stream);
        // The source length is only the starting capacity; the MemoryStream grows if the rewritten
        // XML is longer.
        MemoryStream memoryStream = new MemoryStream((int) stream.Length);
        XmlWriter xmlWriter = XmlReaderFactory2.aaxv(memoryStream, Encoding.UTF8);
        while (xmlReader.Read())
        {
            XmlNodeType nodeType = xmlReader.NodeType;
            switch (nodeType)
            {
                case XmlNodeType.Element:
                    xmlWriter.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                    CopyElement(xmlReader, xmlWriter, ref ids);
                    xmlReader.MoveToElement();
                    if (xmlReader.IsEmptyElement)
                    {
                        xmlWriter.WriteEndElement();
                    }
                    break;
                case XmlNodeType.Text:
                    xmlWriter.WriteString(xmlReader.Value);
                    break;
                case XmlNodeType.SignificantWhitespace:
                    xmlWriter.WriteWhitespace(xmlReader.Value);
                    break;
                case XmlNodeType.EndElement:
                    xmlWriter.WriteEndElement();
                    break;
            }
        }
        xmlWriter.Flush();
        memoryStream.Flush();
        // The stream is returned positioned at its end, so callers must reset Position before
        // reading it, as RewriteNamespaces does.
        return memoryStream;
    }

    /// <summary>
    /// Runs right after WriteStartElement, while attributes can still be written, and picks an
    /// attribute-copy strategy from the element's local name. Elements with no special handling
    /// have all attributes copied unchanged.
    /// </summary>
    private void CopyElement(XmlReader xmlReader_0, XmlWriter xmlWriter_0, ref List<string> list_0)
    {
        if (xmlReader_0.LocalName == ColumnCollection.b("", 11)
            || xmlReader_0.LocalName == ColumnCollection.b("", 11)
            || xmlReader_0.LocalName == ColumnCollection.b("", 11)
            || xmlReader_0.LocalName == ColumnCollection.b("", 11)
            || xmlReader_0.LocalName == ColumnCollection.b("", 11)
            || xmlReader_0.LocalName == ColumnCollection.b("", 11)
            || xmlReader_0.LocalName == ColumnCollection.b("", 11))
        {
            CopyAttributes(xmlReader_0, xmlWriter_0, ref list_0);
            return;
        }
        if (xmlReader_0.LocalName == ColumnCollection.b("", 11))
        {
            CopyElementRewritingIds(xmlReader_0, xmlWriter_0, ref list_0);
            return;
        }
        if (xmlReader_0.LocalName == ColumnCollection.b("", 11))
        {
            CopyAttributesRewritingIds(xmlReader_0, xmlWriter_0, ref list_0);
            return;
        }
        if (xmlReader_0.LocalName == "TableCell")
        {
            CopyAttributesWithNumericId(xmlReader_0, xmlWriter_0);
            return;
        }
        for (int num2 = 0; num2 < xmlReader_0.AttributeCount; num2++)
        {
            xmlReader_0.MoveToAttribute(num2);
            xmlWriter_0.WriteAttributeString(xmlReader_0.Prefix, xmlReader_0.LocalName, xmlReader_0.NamespaceURI, xmlReader_0.Value);
        }
    }

    private void CopyAttributes(XmlReader xmlReader_0, XmlWriter xmlWriter_0, ref List<string> list_0)
    {
        // Replaces the value of `Data` and the other matched attribute with a new numbered id, but
        // only when the value is non-empty. For example, elements with `Data="a"` and `Data=""`
        // add one id to the list, and the empty value is copied as is.
        for (int num = 0; num < xmlReader_0.AttributeCount; num++)
        {
            xmlReader_0.MoveToAttribute(num);
            string localName = xmlReader_0.LocalName;
            if (localName != null
                && (localName == "Data" || localName == ColumnCollection.b("", 16))
                && xmlReader_0.Value != null
                && xmlReader_0.Value.Length > 0)
            {
                string id = NextNumberedId();
                xmlWriter_0.WriteAttributeString(xmlReader_0.Prefix, xmlReader_0.LocalName, xmlReader_0.NamespaceURI, id);
                list_0.Add(id);
            }
            else
            {
                xmlWriter_0.WriteAttributeString(xmlReader_0.Prefix, xmlReader_0.LocalName, xmlReader_0.NamespaceURI, xmlReader_0.Value);
            }
        }
    }
}
