/*
 * Rewrites the XML of a shape paragraph's part and collects the images and entries that part
 * refers to. RebuildPart reads the referenced names from the paragraph's payload or source stream.
 * RewriteStream then copies that same XML into a new UTF-8 memory stream, with CopyElement and
 * CopyAttributes swapping certain id values for fresh names from NextIdName and appending each new
 * name to a list. RebuildPart pairs old and new names by position, sending images through
 * RouteEntry and FindOwnerContainer to a collection picked by their container and registering the
 * other entries. FilterXml separately streams a part into the class's shared writer, remapping
 * namespaces through namespaceMap.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Copies the XML in stream into the shared writer node by node, dropping declarations,
    /// comments, CDATA and ordinary whitespace. When namespaceMap has an entry for a prefix,
    /// elements and attributes with that prefix get the mapped namespace instead of their own.
    /// </summary>
    private void FilterXml(Stream stream, bool isReadComment)
    {
        // Rewinds so reading starts at the beginning even if the stream was read before, which
        // requires a seekable stream.
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.CreateReader(stream);
        if (isReadComment && reader.LocalName == WelriTec.BookmarkStart.b("", 1))
        {
            return;
        }

        // Holds the local name of the element being written, so the attribute loop can tell which
        // element an attribute belongs to.
        string endElementName = string.Empty;
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    if (namespaceMap.ContainsKey(reader.Prefix))
                        writer.WriteStartElement(reader.Prefix, reader.LocalName, namespaceMap[reader.Prefix]);
                    else
                        writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);

                    endElementName = reader.LocalName;

                    if (reader.HasAttributes)
                    {
                        // Attributes with one given prefix are dropped, mapped prefixes get the
                        // mapped namespace, one attribute on one element has its value passed
                        // through ResolveValue, and everything else is copied unchanged.
                        while (reader.MoveToNextAttribute())
                        {
                            if (reader.Prefix == WelriTec.BookmarkStart.b("", 1))
                            {
                                continue;
                            }

                            if (namespaceMap.ContainsKey(reader.Prefix))
                            {
                                writer.WriteAttribute(reader.Prefix, reader.LocalName, namespaceMap[reader.Prefix], reader.Value);
                                continue;
                            }

                            if (endElementName.Equals(WelriTec.BookmarkStart.b("", 1))
                                && reader.LocalName.Equals(WelriTec.BookmarkStart.b("", 1)))
                            {
                                writer.WriteAttribute(reader.Prefix, reader.LocalName, reader.NamespaceURI, ResolveValue(reader.Value));
                                continue;
                            }

                            writer.WriteAttribute(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                        }
                    }
                    
                    // The attribute loop leaves the reader on an attribute; moving back makes
                    // IsEmptyElement report the element's flag. An empty element produces no
                    // EndElement node, so it is closed here or the writer's nesting would fall out
                    // of step.
                    reader.MoveToElement();
                    if (reader.IsEmptyElement)
                    {
                        writer.WriteEndElement();
                    }
                    break;

                case XmlNodeType.XmlDeclaration:
                    break;

                case XmlNodeType.Comment:
                    break;

                case XmlNodeType.CDATA:
                    break;

                // Only significant whitespace survives, so the source's indentation is not
                // reproduced.
                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;

                case XmlNodeType.Whitespace:
                    break;

                case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;

                case XmlNodeType.EndElement:
                    writer.WriteEndElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns an empty string for null or empty input. A value ending with the given suffix is
    /// replaced by the namespace stored in namespaceMap under that key, and any other value is
    /// returned as it is.
    /// </summary>
    private string ResolveValue(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }
        else if (value.EndsWith(WelriTec.BookmarkStart.b("", 15)))
        {
            return namespaceMap[WelriTec.BookmarkStart.b("", 15)];
        }
        else if (value.EndsWith(WelriTec.BookmarkStart.b("", 15)))
        {
            return namespaceMap[WelriTec.BookmarkStart.b("", 15)];
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// Uses the payload when isReadComment is true and the source stream otherwise. It reads the
    /// names first and then rewrites the same stream, which works because RewriteStream rewinds to
    /// position 0 before reading. The rewritten stream is returned.
    /// </summary>
    private Stream RebuildPart(ShapeParagraph shapeParagraph, bool isReadComment)
    {
        List<string> newColumnNames = new List<string>();
        List<string> columnNames;
        Stream docStream;
        if (isReadComment)
        {
            columnNames = ReadBookmarkNames(shapeParagraph.Payload());
            docStream = RewriteStream(shapeParagraph.Payload(), ref newColumnNames);
        }
        else
        {
            columnNames = ReadBookmarkNames(shapeParagraph.SourceStream());
            docStream = RewriteStream(shapeParagraph.SourceStream(), ref newColumnNames);
        }

        // Pairs columnNames[i] with newColumnNames[i], so RewriteStream must produce one new name
        // for each name ReadBookmarkNames returned, in the same order, or the index runs past
        // newColumnNames.
        int i = 0;
        int count = columnNames.Count;
        while (i < count)
        {
            string columnName = columnNames[i];
            string newColumnName = newColumnNames[i];
            // Names found in Relationships are images and are handled by RouteEntry; all other
            // names are looked up in Entries.
            if (shapeParagraph.Relationships().ContainsKey(columnName))
            {
                RouteEntry(shapeParagraph, columnName, newColumnName);
                i++;
                continue;
            }

            // The entry's key acts as a prefix that decides which of the three branches below runs
            // after the entry is registered under its new name.
            System.Collections.DictionaryEntry de = shapeParagraph.Entries()[columnName];
            string prefix = de.Key.ToString();
            RegisterParagraphEntry((ParagraphBase)shapeParagraph, newColumnName, de);
            // The first pair of prefixes records the value through CollectPrefixedValue, the
            // second pair sets hasEmbeddedField and reads an element attribute, and any other
            // prefix sets hasNested.
            if (prefix == WelriTec.BookmarkStart.b("", 9) || prefix == WelriTec.BookmarkStart.b("", 9))
            {
                CollectPrefixedValue(prefix, de.Value.ToString());
            }
            else if (prefix == WelriTec.BookmarkStart.b("", 9) || prefix == WelriTec.BookmarkStart.b("", 9))
            {
                hasEmbeddedField = true;
                ReadElementAttribute(shapeParagraph.SourceStream());
            }
            else
            {
                hasNested = true;
            }

            i++;
        }

        return docStream;
    }

    /// <summary>
    /// Adds the image under its new name to a collection chosen by the container FindOwnerContainer
    /// returns. A header/footer, or a container owned by one, goes to RegisterHeaderFooterImage. A
    /// footnote of type Footnote goes to Sources, any other footnote type to Backups, a comment to
    /// NamedStates, and anything else to Templates.
    /// </summary>
    private void RouteEntry(ShapeParagraph shapeParagraph, string columnName, string newColumnName)
    {
        if (!shapeParagraph.Relationships().ContainsKey(columnName))
        {
            return;
        }

        EmbeddedImage image = shapeParagraph.Relationships()[columnName];
        WelriTec.DocumentObject topDocumentObject = FindOwnerContainer(shapeParagraph);

        if (topDocumentObject is WelriTec.HeaderFooter)
        {
            WelriTec.HeaderFooter headerFooter = topDocumentObject as WelriTec.HeaderFooter;
            RegisterHeaderFooterImage(newColumnName, headerFooter, image);
        }
        else if (topDocumentObject.Owner != null && topDocumentObject.Owner is WelriTec.HeaderFooter)
        {
            WelriTec.HeaderFooter headerFooter = topDocumentObject.Owner as WelriTec.HeaderFooter;
            RegisterHeaderFooterImage(newColumnName, headerFooter, image);
        }
        else if (topDocumentObject is WelriTec.Fields.Footnote)
        {
            if ((topDocumentObject as WelriTec.Fields.Footnote).FootnoteType == WelriTec.FootnoteType.Footnote)
            {
                Sources().Add(newColumnName, image);
            }
            else
            {
                Backups().Add(newColumnName, image);
            }
        }
        else if (topDocumentObject is WelriTec.Fields.Comment)
        {
            NamedStates().Add(newColumnName, image);
        }
        else
        {
            Templates().Add(newColumnName, image);
        }

        // Each routed image sets exactly one of the two flags, and nothing here clears either
        // flag.
        if (image.get_IsMetafile())
        {
            containsMetaFile = true;
            return;
        }

        containsBitmap = true;
    }

    /// <summary>
    /// Walks up from the shape's owner to the container that decides where its image is stored. For
    /// an OLE object it starts at the owning paragraph, and for inline content-control content it
    /// goes two owners up to reach the paragraph. It then takes that paragraph's text body, or the
    /// text body holding the table when the paragraph sits in a cell. The result is a header/footer
    /// when one is found, and the body's owner otherwise.
    /// </summary>
    private WelriTec.DocumentObject FindOwnerContainer(ShapeParagraph docSprName)
    {
        WelriTec.DocumentObject firstObject = docSprName.Owner;
        WelriTec.Documents.Paragraph para = null;
        if (docSprName.Owner is WelriTec.Fields.DocOleObject)
        {
            firstObject = (docSprName.Owner as WelriTec.Fields.DocOleObject).OwnerParagraph;
        }

        // Only these two object types yield a paragraph, and the lines below need one.
        if (firstObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.SDTInlineContent)
        {
            para = firstObject.Owner.Owner as WelriTec.Documents.Paragraph;
        }
        else if (firstObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
        {
            para = firstObject as WelriTec.Documents.Paragraph;
        }

        WelriTec.TableCell cell = para.Owner as WelriTec.TableCell;
        WelriTec.DocumentObject body;
        if (cell != null)
        {
            body = cell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        else
        {
            body = para.Owner;
        }

        WelriTec.DocumentObject parentEntity = body.Owner;
        WelriTec.HeaderFooter headerFooter;
        // A text box anchored in a paragraph whose text body is a header/footer counts as that
        // header/footer, so its images are grouped with header/footer images.
        if (parentEntity is WelriTec.Fields.TextBox && (parentEntity as WelriTec.Fields.TextBox).OwnerParagraph != null)
        {
            headerFooter = (parentEntity as WelriTec.Fields.TextBox).OwnerParagraph.OwnerTextBody as WelriTec.HeaderFooter;
        }
        else
        {
            headerFooter = body as WelriTec.HeaderFooter;
        }

        if (headerFooter == null)
        {
            return parentEntity;
        }

        return headerFooter;
    }

    /// <summary>
    /// Finds the key for headerFooter and does nothing when that key is null. Otherwise it files
    /// the item in NestedEntries under that key, creating the inner dictionary the first time the
    /// key is used.
    /// </summary>
    private void AddEntryToHeader(string category, WelriTec.HeaderFooter headerFooter, System.Collections.DictionaryEntry item)
    {
        string entryCategory = FindHeaderFooterKey(headerFooter);
        if (entryCategory == null)
        {
            return;
        }

        Dictionary<string, System.Collections.DictionaryEntry> entries = null;
        if (NestedEntries().ContainsKey(entryCategory))
        {
            entries = NestedEntries()[entryCategory];
        }
        else
        {
            entries = new Dictionary<string, System.Collections.DictionaryEntry>();
            NestedEntries().Add(entryCategory, entries);
        }
        // Dictionary.Add throws ArgumentException if category is already present in this
        // header/footer's group.
        entries.Add(category, item);
    }

    /// <summary>
    /// Copies stream into a new UTF-8 MemoryStream with the same node filtering as FilterXml but no
    /// namespace remapping. Attributes go through CopyElement, which appends replacement names to
    /// coumnName. The buffer is presized to the source length, and the returned stream is left
    /// positioned at its end, so callers must rewind before reading it.
    /// </summary>
    private Stream RewriteStream(Stream stream, ref List<string> coumnName)
    {
        stream.Position = 0;
        XmlReader reader = XmlReaderFactory.CreateReader(stream);
        var newStream = new MemoryStream((int)stream.Length);
        var writer = XmlReaderFactory.CreateWriter(newStream, Encoding.UTF8);

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:

                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    CopyElement(reader, writer, ref coumnName);
                    reader.MoveToElement();
                    if (reader.IsEmptyElement)
                    {
                        writer.WriteEndElement();
                    }
                    break;

                case XmlNodeType.XmlDeclaration:
                    break;

                case XmlNodeType.Comment:
                    break;

                case XmlNodeType.CDATA:
                    break;

                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;

                case XmlNodeType.Whitespace:
                    break;

                case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;
                
                case XmlNodeType.EndElement:
                    writer.WriteEndElement();
                    break;
            }
        }

        // Pushes any buffered writer output into newStream before it is returned; the writer
        // itself is not closed.
        writer.Flush();

        newStream.Flush();

        return newStream;
    }

    /// <summary>
    /// Chooses how to copy the current element's attributes by its local name. One group of names
    /// goes to CopyAttributes with id replacement, and two names have their own capturing variants.
    /// One name uses an overload that does not receive the list, and every other element has its
    /// attributes copied verbatim.
    /// </summary>
    private void CopyElement(XmlReader reader, XmlWriter writer, ref List<string> columnNames)
    {
        if (reader.LocalName == WelriTec.BookmarkStart.b("", 1) ||
                reader.LocalName == WelriTec.BookmarkStart.b("", 1) || 
                reader.LocalName == WelriTec.BookmarkStart.b("", 1) || 
                reader.LocalName == WelriTec.BookmarkStart.b("", 1) ||
                reader.LocalName == WelriTec.BookmarkStart.b("", 1) ||
                reader.LocalName == WelriTec.BookmarkStart.b("", 1) ||
                reader.LocalName == WelriTec.BookmarkStart.b("", 1))
        {
            CopyAttributes(reader, writer, ref columnNames);
            return;
        }
        if (reader.LocalName == WelriTec.BookmarkStart.b("", 1))
        {
            CopyAttributesWithIdCapture(reader, writer, ref columnNames);
            return;
        }
        if (reader.LocalName == WelriTec.BookmarkStart.b("", 1))
        {
            CopyAttributesAndCollectIds(reader, writer, ref columnNames);
            return;
        }
        if (reader.LocalName == WelriTec.BookmarkStart.b("", 1))
        {
            CopyAttributes(reader, writer);
            return;
        }
        int i = 0;
        while (i < reader.AttributeCount)
        {
            reader.MoveToAttribute(i);
            writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            i++;
        }
    }

    /// <summary>
    /// Replaces each attribute with one of the two id names and a non-empty value with a fresh name
    /// from NextIdName, and appends that name to columnNames. Empty values are copied unchanged and
    /// add no name. Names are appended in document order, which the positional pairing in
    /// RebuildPart depends on.
    /// </summary>
    private void CopyAttributes(XmlReader reader, XmlWriter writer, ref List<string> columnNames)
    {
        string value = null;
        int i = 0;

        while (i < reader.AttributeCount)
        {
            reader.MoveToAttribute(i);

            if ((reader.LocalName == WelriTec.BookmarkStart.b("", 17) || reader.LocalName == WelriTec.BookmarkStart.b("", 17))
                && reader.Value != null && reader.Value.Length > 0)
            {
                value = NextIdName();
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, value);

                columnNames.Add(value);
            }
            else
            {
                writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }

            i++;
        }
    }
}
