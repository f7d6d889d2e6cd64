/*
 * Copies or replays XML package parts for a mail merge and records where each merge field's data
 * belongs. The entry method takes one of two paths. If the source holds merge data, it reads the
 * part once for field names and once to copy it while collecting ids, then pairs the two lists by
 * index and sends each field's data to a per-location store or to follow-up handling. Otherwise it
 * only copies the part. Copying streams an XmlReader into a UTF-8 XmlWriter over a MemoryStream,
 * handing certain elements' attributes to dedicated handlers. A separate path replays a part's
 * nodes into nzz, mapping namespaces through odc by prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

internal partial class sprᬶ : IDisposable
{
    /// <summary>
    /// Mail merge.
    /// </summary>
    /// <returns>Result stream.</returns>
    private System.IO.Stream ᜁ(sprᵯ packageSource, bool isPreview)
    {
        System.IO.Stream ms_from_mail_merge_datasource;
        // Either collection being non-empty sends the part down the field-pairing path. Otherwise
        // it is only copied, and the collected list is thrown away.
        if (packageSource.ᜀ().Count != 0 || packageSource.ᜈ().Count != 0)
        {
            ms_from_mail_merge_datasource = ᜀ(packageSource, isPreview);
        }
        else
        {
            List<string> merged_fields_all = new List<string>();
            // isPreview picks which of the source's part streams is read: ᜉ() for preview, ᜁ()
            // otherwise.
            if (isPreview)
                ms_from_mail_merge_datasource = ᜀ(packageSource.ᜉ(), ref merged_fields_all);
            else
                ms_from_mail_merge_datasource = ᜀ(packageSource.ᜁ(), ref merged_fields_all);
        }
        return ms_from_mail_merge_datasource;
    }

    /// <summary>
    /// Writes the specified part to the result writer.
    /// </summary>
    /// <param name="stream">Stream of the part.</param>
    private void ᜄ(Stream stream)
    {
        // Passing false means the preview early return on the first node never applies here.
        ᜀ(stream, false);
    }

    /// <summary>
    /// Writes the nodes of the specified part to the result writer.
    /// </summary>
    /// <param name="documentSource">Stream of the part.</param>
    /// <param name="isPreview">Whether the part is written for preview.</param>
    private void ᜀ(Stream documentSource, bool isPreview)
    {
        // Rewinds first because the stream may already have been read or written, for example a
        // MemoryStream returned by the copy method, which is left positioned at its end.
        documentSource.Position = 0L;
        XmlReader sourceReader = adi.ᜀ(documentSource);
        // In preview, nothing is written when the node the reader starts on has this local name.
        if (isPreview && sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 5))
            return;

        // Keeps the element's local name because, while its attributes are iterated, the reader's
        // LocalName refers to the attribute.
        string elementName = null;
        // A do-while is used so the node the reader is already on is handled before the first
        // Read.
        do
        {
            switch (sourceReader.NodeType)
            {
                case XmlNodeType.Element:
                    // A prefix found in odc takes its mapped value as the namespace instead of the
                    // reader's URI, so output namespaces can differ from the source.
                    if (odc.ContainsKey(sourceReader.Prefix))
                        nzz.ᜂ(sourceReader.Prefix, sourceReader.LocalName, odc[sourceReader.Prefix]);
                    else
                        nzz.ᜂ(sourceReader.Prefix, sourceReader.LocalName, sourceReader.NamespaceURI);
                    elementName = sourceReader.LocalName;
                    if (sourceReader.HasAttributes)
                    {
                        while (sourceReader.MoveToNextAttribute())
                        {
                            // Attributes with this prefix are dropped.
                            if (sourceReader.Prefix == WelriTec.Collections.ColumnCollection.b("", 5))
                                continue;
                            if (odc.ContainsKey(sourceReader.Prefix))
                                nzz.ᜀ(sourceReader.Prefix, sourceReader.LocalName, odc[sourceReader.Prefix], sourceReader.Value);
                            else if (elementName.Equals(WelriTec.Collections.ColumnCollection.b("", 5)) && sourceReader.LocalName.Equals(WelriTec.Collections.ColumnCollection.b("", 5)))
                                nzz.ᜀ(sourceReader.Prefix, sourceReader.LocalName, sourceReader.NamespaceURI, ᜉ(sourceReader.Value));
                            else
                                nzz.ᜀ(sourceReader.Prefix, sourceReader.LocalName, sourceReader.NamespaceURI, sourceReader.Value);
                        }
                    }

                    // Returns from the last attribute to the element so that IsEmptyElement
                    // describes the element. An empty element yields no EndElement node, so it
                    // must be closed here.
                    sourceReader.MoveToElement();
                    //If current node is empty then write a end element.
                    if (sourceReader.IsEmptyElement)
                    {
                        nzz.ᜁ();
                    }

                    break;
                // Only significant whitespace, text, elements and end elements are replayed.
                // Comments, CDATA, processing instructions and insignificant whitespace are
                // dropped.
                case XmlNodeType.SignificantWhitespace:
                    nzz.ᜅ(sourceReader.Value);
                    break;
                case XmlNodeType.Text:
                    nzz.ᜀ(sourceReader.Value);
                    break;
                case XmlNodeType.EndElement:
                    nzz.ᜁ();
                    break;
            }
        }
        while (sourceReader.Read());
    }

    /// <summary>
    /// Gets the value written for the specified attribute value.
    /// </summary>
    private string ᜉ(string value)
    {
        // Null and empty both give an empty string.
        if (string.IsNullOrEmpty(value))
            return string.Empty;
        // A value ending with this suffix is replaced whole by odc's entry under that same key,
        // and the lookup throws KeyNotFoundException if the key is absent.
        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 18)))
            return odc[WelriTec.Collections.ColumnCollection.b("", 18)];
        if (value.EndsWith(WelriTec.Collections.ColumnCollection.b("", 18)))
            return odc[WelriTec.Collections.ColumnCollection.b("", 18)];
        // Any other value is written unchanged.
        return value;
    }

    /// <summary>
    /// Merge data to specific package part.
    /// </summary>
    /// <returns>Result stream.</returns>
    private System.IO.Stream ᜀ(sprᵯ packageSource, bool isPreview)
    {
        // The part is read twice: first for the field names, then copied while its ids are
        // collected into mergedIds.
        List<string> mergedIds = new List<string>();
        List<string> fieldNames;
        if (isPreview)
            fieldNames = ᜀ(packageSource.ᜉ());
        else
            fieldNames = ᜀ(packageSource.ᜁ());

        System.IO.Stream ms_from_mail_merge_datasource;
        if (isPreview)
            ms_from_mail_merge_datasource = ᜀ(packageSource.ᜉ(), ref mergedIds);
        else
            ms_from_mail_merge_datasource = ᜀ(packageSource.ᜁ(), ref mergedIds);

        // Names and ids are paired by index, so mergedIds must have at least as many entries as
        // fieldNames, or the indexer throws.
        int count = fieldNames.Count;
        for (int index = 0; index < count; index++)
        {
            string fieldName = fieldNames[index];
            string id = mergedIds[index];
            // A field with an entry in ᜈ() goes to the location store. Any other field is looked
            // up in ᜀ() by name, which throws if the name is missing there too.
            if (packageSource.ᜈ().ContainsKey(fieldName))
            {
                ᜀ(packageSource, fieldName, id);
            }
            else
            {
                DictionaryEntry fieldValue = packageSource.ᜀ()[fieldName];
                string key = fieldValue.Key.ToString();
                // The entry is handed on with its id before its key is examined.
                ᜀ((WelriTec.Fields.ParagraphBase)packageSource, id, fieldValue);
                // The entry's key picks the follow-up. One set of keys passes key and value to ᜂ.
                // Another sets oar and runs ᜃ on the part. Any other key sets ocj.
                if (key == WelriTec.Collections.ColumnCollection.b("", 1) || key == WelriTec.Collections.ColumnCollection.b("", 1))
                {
                    ᜂ(key, fieldValue.Value.ToString());
                }
                else if (key == WelriTec.Collections.ColumnCollection.b("", 1) || key == WelriTec.Collections.ColumnCollection.b("", 1))
                {
                    oar = true;
                    ᜃ(packageSource.ᜁ());
                }
                else
                {
                    ocj = true;
                }
            }
        }
        // The loop does not touch the returned stream. It is the output of the second copying
        // pass.
        return ms_from_mail_merge_datasource;
    }

    /// <summary>
    /// Stores the merge data of a field by the place of the field.
    /// </summary>
    private void ᜀ(sprᵯ doc, string fieldName, string id)
    {
        // A field without merge data in ᜈ() is ignored.
        if (!doc.ᜈ().ContainsKey(fieldName))
            return;

        sprḺ mergeData = doc.ᜈ()[fieldName];
        // Resolves whether the field sits in a header or footer, or else which object owns its
        // body.
        WelriTec.DocumentObject paragraph = ᜀ(doc);
        // A header or footer found directly or as the owner's owner stores the data with the
        // header or footer and the id.
        if (paragraph is WelriTec.HeaderFooter)
        {
            WelriTec.HeaderFooter hf = paragraph as WelriTec.HeaderFooter;
            ᜀ(id, hf, mergeData);
        }
        else if (paragraph.Owner != null && paragraph.Owner is WelriTec.HeaderFooter)
        {
            var hf = (paragraph.Owner as WelriTec.HeaderFooter);
            ᜀ(id, hf, mergeData);
        }
        else if (paragraph is WelriTec.Fields.Footnote)
        {
            // Footnotes are split by FootnoteType into ᝂ() or ᝁ().
            if ((paragraph as WelriTec.Fields.Footnote).FootnoteType == WelriTec.Documents.FootnoteType.Footnote)
                ᝂ().Add(id, mergeData);
            else
                ᝁ().Add(id, mergeData);
        }
        else if (paragraph is WelriTec.Fields.Comment)
        {
            ᝀ().Add(id, mergeData);
        }
        else
        {
            // Any other location goes to ᝤ(). Each Add throws if the id is already stored in that
            // dictionary.
            ᝤ().Add(id, mergeData);
        }

        // The data's ᜆ() result decides which flag is raised, oaq or oai. Neither flag is cleared
        // here.
        if (mergeData.ᜆ())
            oaq = true;
        else
            oai = true;
    }

    /// <summary>
    /// Gets the header or footer that holds the specified document part, or else the owner of its body.
    /// </summary>
    /// <param name="CurrentDocumentSource">Specific document part.</param>
    private WelriTec.DocumentObject ᜀ(sprᵯ CurrentDocumentSource)
    {
        WelriTec.DocumentObject documentOwner = CurrentDocumentSource.Owner;
        WelriTec.Documents.Paragraph paragraph = null;
        if (CurrentDocumentSource.Owner is WelriTec.Fields.DocOleObject)
        {
            // An OLE object is replaced by its owning paragraph before the type checks.
            documentOwner = (CurrentDocumentSource.Owner as WelriTec.Fields.DocOleObject).OwnerParagraph;
        }
        // Only an inline content control, whose paragraph is two owners up, or a paragraph sets
        // paragraph. The next line reads paragraph.Owner either way.
        if (documentOwner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.SDTInlineContent)
        {
            paragraph = documentOwner.Owner.Owner as WelriTec.Documents.Paragraph;
        }
        else if (documentOwner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
        {
            paragraph = documentOwner as WelriTec.Documents.Paragraph;
        }

        WelriTec.TableCell tableCell = paragraph.Owner as WelriTec.TableCell;
        WelriTec.DocumentObject textBody;
        // For a paragraph in a cell, the body is the text body that owns the cell's table, one
        // table level up, so the owner check below sees that body's owner.
        if (tableCell != null)
            textBody = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
        else
            textBody = paragraph.Owner;

        WelriTec.DocumentObject bodyOwner = textBody.Owner;
        WelriTec.HeaderFooter headerFooter;
        // For a text box anchored in a paragraph, the header or footer is the text body holding
        // that anchor paragraph. Otherwise it is the body itself, when that body is a
        // HeaderFooter.
        if (bodyOwner is WelriTec.Fields.TextBox && (bodyOwner as WelriTec.Fields.TextBox).OwnerParagraph != null)
            headerFooter = (bodyOwner as WelriTec.Fields.TextBox).OwnerParagraph.OwnerTextBody as WelriTec.HeaderFooter;
        else
            headerFooter = textBody as WelriTec.HeaderFooter;

        if (headerFooter != null)
        {
            return headerFooter;
        }
        // With no header or footer found, the body's owner is returned.
        return bodyOwner;
    }

    /// <summary>
    /// Stores the field value for the specified header or footer.
    /// </summary>
    /// <param name="fieldName">Name of the field.</param>
    /// <param name="HeaderFooterSource">Header or footer that holds the field.</param>
    /// <param name="fieldValue">Value of the field.</param>
    private void ᜀ(string fieldName, WelriTec.HeaderFooter HeaderFooterSource, DictionaryEntry fieldValue)
    {
        Dictionary<string, DictionaryEntry> TargetFooterHeader;
        // A null id stores nothing.
        string id = ᜀ(HeaderFooterSource);
        if (id != null)
        {
            // The inner dictionary is created on first use for each header or footer id. Adding
            // the same field name twice under one id throws.
            if (!odp().ContainsKey(id))
            {
                TargetFooterHeader = new Dictionary<string, DictionaryEntry>();
                odp().Add(id, TargetFooterHeader);
            }
            else
                TargetFooterHeader = odp()[id];
            TargetFooterHeader.Add(fieldName, fieldValue);
        }
    }

    /// <summary>
    /// Copies the XML of the specified part into a new stream and collects its merge fields.
    /// </summary>
    /// <param name="documentSource">Stream of the part.</param>
    /// <param name="mergedFields">Collected merge fields.</param>
    /// <returns>Result stream.</returns>
    private System.IO.Stream ᜀ(Stream documentSource, ref List<string> mergedFields)
    {
        documentSource.Position = 0L;
        XmlReader sourceReader = adi.ᜀ(documentSource);
        // The source length only sets the initial capacity, and the MemoryStream grows as needed.
        MemoryStream documentStream = new MemoryStream((int)documentSource.Length);
        XmlWriter targetWriter = adi.ᜀ(documentStream, Encoding.UTF8);
        do
        {
            switch (sourceReader.NodeType)
            {
                case XmlNodeType.Element:

                    // Unlike the replay path, prefix and namespace are copied unchanged.
                    targetWriter.WriteStartElement(sourceReader.Prefix, sourceReader.LocalName, sourceReader.NamespaceURI);
                    // Attributes are written by ᜃ, which may also append entries to mergedFields.
                    ᜃ(sourceReader, targetWriter, ref mergedFields);

                    // Returns to the element after the attribute handlers so IsEmptyElement is
                    // read from the element. Empty elements produce no EndElement node.
                    sourceReader.MoveToElement();
                    //If current node is empty then write a end element.
                    if (sourceReader.IsEmptyElement)
                    {
                        targetWriter.WriteEndElement();
                    }

                    break;
                case XmlNodeType.SignificantWhitespace:
                    targetWriter.WriteWhitespace(sourceReader.Value);
                    break;
                case XmlNodeType.Text:
                    targetWriter.WriteString(sourceReader.Value);
                    break;
                case XmlNodeType.EndElement:
                    targetWriter.WriteEndElement();
                    break;

            }
        }
        while (sourceReader.Read());
        // Flushing pushes buffered output into the MemoryStream. The writer is not disposed, so
        // the stream stays open and is returned positioned at its end.
        targetWriter.Flush();
        documentStream.Flush();
        return documentStream;
    }

    /// <summary>
    /// Copy attribute of node, or hand the node to the handler of its kind.
    /// </summary>
    /// <param name="sourceReader"></param>
    /// <param name="targetWriter"></param>
    /// <param name="mergedFields"></param>
    private void ᜃ(XmlReader sourceReader, XmlWriter targetWriter, ref List<string> mergedFields)
    {
        // Dispatches on the element's local name, and the first match wins. A matched handler
        // writes the attributes itself, so the copying loop below is skipped for it.
        if (sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19)
            || sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19)
            || sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19)
            || sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19)
            || sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19)
            || sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19)
            || sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19))
        {
            ᜂ(sourceReader, targetWriter, ref mergedFields);
            return;
        }
        if (sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19))
        {
            ᜁ(sourceReader, targetWriter, ref mergedFields);
            return;
        }
        if (sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19))
        {
            ᜀ(sourceReader, targetWriter, ref mergedFields);
            return;
        }
        if (sourceReader.LocalName == WelriTec.Collections.ColumnCollection.b("", 19))
        {
            // This handler receives no list, so elements of this kind add no merge fields.
            ᜀ(sourceReader, targetWriter);
            return;
        }

        // By default every attribute, namespace declarations included, is copied by index with its
        // prefix, namespace and value. The reader is left on the last attribute, which is why
        // callers move back to the element.
        int atrIndex = 0;
        while (atrIndex < sourceReader.AttributeCount)
        {
            sourceReader.MoveToAttribute(atrIndex);
            targetWriter.WriteAttributeString(sourceReader.Prefix, sourceReader.LocalName, sourceReader.NamespaceURI, sourceReader.Value);
            atrIndex++;
        }
    }
}
