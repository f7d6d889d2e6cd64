/*
 * Copies XML from one stream to another node by node, rewriting namespaces, selected attribute
 * values and identifiers along the way. RewriteXml copies elements, attributes, text and
 * significant whitespace straight into the shared writer field, remapping prefixes through
 * tagNames. RewriteXmlStream copies into a new UTF-8 MemoryStream instead, with CopyElement
 * choosing per element how attributes are copied and collecting newly generated identifiers into a
 * list. ExtractStream pairs those new identifiers with the old ones read from a shape's XML by
 * position, then routes each pair to image registration by container or to other collections,
 * setting flags as it goes. The identifiers produced by the rewrite must come out in the same
 * order as the values returned by ReadXmlTextValues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Copies the whole stream into this.writer; when checkRoot is set and the reader's current
    /// local name matches a given name, it returns before writing anything.
    /// </summary>
    private void RewriteXml(Stream stream, bool checkRoot)
    {
        // Rewinds first so a stream that was already read or filled is copied from its start,
        // which requires a seekable stream.
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        if (checkRoot && xmlReader.LocalName == BookmarkStart.b("", 3))
        {
            return;
        }
        while (xmlReader.Read())
        {
            switch (xmlReader.NodeType)
            {
                case XmlNodeType.Element:
                {
                    // A prefix found in tagNames is written with the namespace URI stored there
                    // rather than the one read, so the output can bind that prefix to a different
                    // namespace.
                    if (this.tagNames.ContainsKey(xmlReader.Prefix))
                    {
                        this.writer.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, this.tagNames[xmlReader.Prefix]);
                    }
                    else
                    {
                        this.writer.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                    }
                    // The element's name is saved because MoveToNextAttribute moves the reader
                    // onto each attribute, after which LocalName reports the attribute's name.
                    string localName = xmlReader.LocalName;
                    if (xmlReader.HasAttributes)
                    {
                        while (xmlReader.MoveToNextAttribute())
                        {
                            // Attributes carrying this one prefix are dropped from the output.
                            if (xmlReader.Prefix == BookmarkStart.b("", 3))
                            {
                                continue;
                            }
                            if (this.tagNames.ContainsKey(xmlReader.Prefix))
                            {
                                this.writer.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, this.tagNames[xmlReader.Prefix], xmlReader.Value);
                            }
                            else if (localName.Equals(BookmarkStart.b("", 3)) && xmlReader.LocalName.Equals(BookmarkStart.b("", 3)))
                            {
                                this.writer.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, this.ResolveValue(xmlReader.Value));
                            }
                            else
                            {
                                this.writer.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
                            }
                        }
                    }
                    // Moves back from the last attribute so IsEmptyElement describes the element;
                    // an empty element produces no EndElement node, so it must be closed here or
                    // every later end tag would close the wrong element.
                    xmlReader.MoveToElement();
                    if (xmlReader.IsEmptyElement)
                    {
                        this.writer.WriteEndElement();
                    }
                    break;
                }
                // Node types without a case, such as comments, CDATA, processing instructions and
                // insignificant whitespace, are not copied.
                case XmlNodeType.Text:
                    this.writer.WriteString(xmlReader.Value);
                    break;
                case XmlNodeType.SignificantWhitespace:
                    this.writer.WriteWhitespace(xmlReader.Value);
                    break;
                case XmlNodeType.EndElement:
                    this.writer.WriteEndElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces a value by a tagNames entry when it ends with a given suffix, checked in order; a
    /// value matching neither suffix is returned unchanged, and null or empty gives an empty
    /// string.
    /// </summary>
    private string ResolveValue(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            if (value.EndsWith(BookmarkStart.b("", 4)))
            {
                return this.tagNames[BookmarkStart.b("", 4)];
            }
            if (value.EndsWith(BookmarkStart.b("", 4)))
            {
                return this.tagNames[BookmarkStart.b("", 4)];
            }
            return value;
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads the old identifiers from Buffer or Data, as usePrimary selects, then rewrites the same
    /// stream, collecting the new identifiers into list2. The two lists are paired by index, so
    /// list2 needs at least as many items as list: with old ids [a, b] and new ids [x, y], a is
    /// handled under x and b under y.
    /// </summary>
    private Stream ExtractStream(PictureParagraph shape, bool usePrimary)
    {
        List<string> list2 = new List<string>();
        List<string> list = usePrimary ? this.ReadXmlTextValues(shape.Buffer) : this.ReadXmlTextValues(shape.Data);
        Stream stream = usePrimary ? this.RewriteXmlStream(shape.Buffer, ref list2) : this.RewriteXmlStream(shape.Data, ref list2);
        for (int i = 0; i < list.Count; i++)
        {
            string oldId = list[i];
            string newId = list2[i];
            // Identifiers known as image entries go to RegisterPart; any other identifier is
            // looked up in XmlAttributes, whose entry key gives its type.
            if (shape.Entries.ContainsKey(oldId))
            {
                this.RegisterPart(shape, oldId, newId);
                continue;
            }
            DictionaryEntry entry = shape.XmlAttributes[oldId];
            string type = entry.Key.ToString();
            // Every non-image entry is added under its new identifier before its type decides
            // which flag or registration follows.
            this.AddToCollection(shape, newId, entry);
            if (type == BookmarkStart.b("", 13) || type == BookmarkStart.b("", 13))
            {
                this.RegisterNamedEntry(type, entry.Value.ToString());
            }
            else if (type == BookmarkStart.b("", 13) || type == BookmarkStart.b("", 13))
            {
                this.hasCustomParts = true;
                // Settings are always loaded from shape.Data, whichever stream usePrimary
                // selected.
                this.LoadSettings(shape.Data);
            }
            else
            {
                this.hasFontTable = true;
            }
        }
        return stream;
    }

    /// <summary>
    /// Files the image under its new identifier in the dictionary for the container GetContainer
    /// finds: a header or footer, directly or as owner; endnotes or footnotes; comments; otherwise
    /// the body. Afterwards exactly one of hasExtraParts or hasBodyParts is set, depending on
    /// whether the image reports itself as stored.
    /// </summary>
    private void RegisterPart(PictureParagraph shape, string oldId, string newId)
    {
        ImageData cpb = null;
        if (!shape.Entries.ContainsKey(oldId))
        {
            return;
        }
        cpb = shape.Entries[oldId];
        DocumentObject documentObject = this.GetContainer(shape);
        if (documentObject is HeaderFooter)
        {
            this.RegisterHeaderFooterPicture(newId, (HeaderFooter)documentObject, cpb);
        }
        else if (documentObject.Owner != null && documentObject.Owner is HeaderFooter)
        {
            this.RegisterHeaderFooterPicture(newId, (HeaderFooter)documentObject.Owner, cpb);
        }
        else if (documentObject is Footnote)
        {
            Footnote footnote = (Footnote)documentObject;
            // Any footnote type other than Footnote is filed with the endnote images.
            if (footnote.FootnoteType != FootnoteType.Footnote)
            {
                this.GetEndnoteImages().Add(newId, cpb);
            }
            else
            {
                this.GetFootnoteImages().Add(newId, cpb);
            }
        }
        else if (documentObject is Comment)
        {
            this.GetCommentImages().Add(newId, cpb);
        }
        else
        {
            this.GetBodyImages().Add(newId, cpb);
        }
        if (cpb.IsStored())
        {
            this.hasExtraParts = true;
            return;
        }
        this.hasBodyParts = true;
    }

    /// <summary>
    /// Climbs from the shape to its paragraph, stepping through an OLE object's paragraph or, for
    /// inline content-control content, two owners up. From there it takes the text body holding the
    /// paragraph, or the table's text body when the paragraph sits in a cell. A text box anchored
    /// in a header or footer yields that header or footer; otherwise the text body itself if it is
    /// a header or footer, else the text body's owner.
    /// </summary>
    private DocumentObject GetContainer(PictureParagraph shape)
    {
        DocumentObject owner = shape.Owner;
        Paragraph paragraph = null;
        if (shape.Owner is DocOleObject)
        {
            owner = ((DocOleObject)shape.Owner).OwnerParagraph;
        }
        if (owner.DocumentObjectType == DocumentObjectType.SDTInlineContent)
        {
            paragraph = owner.Owner.Owner as Paragraph;
        }
        else if (owner.DocumentObjectType == DocumentObjectType.Paragraph)
        {
            paragraph = owner as Paragraph;
        }
        TableCell tableCell = paragraph.Owner as TableCell;
        DocumentObject textBody;
        if (tableCell == null)
        {
            textBody = paragraph.Owner;
        }
        else
        {
            textBody = tableCell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        DocumentObject docbody = textBody.Owner;
        HeaderFooter headerFooter;
        TextBox textBox = docbody as TextBox;
        if (textBox != null && textBox.OwnerParagraph != null)
        {
            headerFooter = textBox.OwnerParagraph.OwnerTextBody as HeaderFooter;
        }
        else
        {
            headerFooter = textBody as HeaderFooter;
        }
        // When no header or footer is found, the owner of the text body is returned, which
        // RegisterPart then tests for footnote or comment.
        if (headerFooter == null)
        {
            return docbody;
        }
        return headerFooter;
    }

    /// <summary>
    /// Groups entries by the header or footer's key from FindHeaderFooterKey, creating each inner
    /// dictionary on first use; a null key drops the entry, and a repeated id for the same key
    /// throws ArgumentException from Dictionary.Add.
    /// </summary>
    private void AddToHeaderFooterMap(string id, HeaderFooter headerFooter, DictionaryEntry entry)
    {
        string text = this.FindHeaderFooterKey(headerFooter);
        if (text == null)
        {
            return;
        }
        Dictionary<string, DictionaryEntry> dictionary;
        if (this.GetNestedEntries().ContainsKey(text))
        {
            dictionary = this.GetNestedEntries()[text];
        }
        else
        {
            dictionary = new Dictionary<string, DictionaryEntry>();
            this.GetNestedEntries().Add(text, dictionary);
        }
        dictionary.Add(id, entry);
    }

    /// <summary>
    /// Copies the stream into a MemoryStream sized to the input's length, appending to values every
    /// identifier generated while attributes are copied, in document order. The returned stream is
    /// left positioned after the written data, so callers must rewind it before reading.
    /// </summary>
    private Stream RewriteXmlStream(Stream stream, ref List<string> values)
    {
        stream.Position = 0L;
        XmlReader xmlReader = XmlReaderFactory.Create(stream);
        MemoryStream memoryStream = new MemoryStream((int)stream.Length);
        XmlWriter xmlWriter = XmlReaderFactory.Create(memoryStream, Encoding.UTF8);
        while (xmlReader.Read())
        {
            switch (xmlReader.NodeType)
            {
                case XmlNodeType.Element:
                    xmlWriter.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                    // CopyElement leaves the reader on an attribute, so MoveToElement is needed
                    // before IsEmptyElement can be checked.
                    this.CopyElement(xmlReader, xmlWriter, ref values);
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
        // Flushing pushes the writer's buffered output into memoryStream; the writer is not
        // closed, so no open elements are closed automatically.
        xmlWriter.Flush();
        memoryStream.Flush();
        return memoryStream;
    }

    /// <summary>
    /// Chooses an attribute copier by element local name: one group of names uses CopyAttributes,
    /// three single names use dedicated copiers, and every other element has its attributes copied
    /// verbatim.
    /// </summary>
    private void CopyElement(XmlReader reader, XmlWriter xmlWriter, ref List<string> values)
    {
        if (reader.LocalName == BookmarkStart.b("", 6)
            || reader.LocalName == BookmarkStart.b("", 6)
            || reader.LocalName == BookmarkStart.b("", 6)
            || reader.LocalName == BookmarkStart.b("", 6)
            || reader.LocalName == BookmarkStart.b("", 6)
            || reader.LocalName == BookmarkStart.b("", 6)
            || reader.LocalName == BookmarkStart.b("", 6))
        {
            this.CopyAttributes(reader, xmlWriter, ref values);
            return;
        }
        if (reader.LocalName == BookmarkStart.b("", 6))
        {
            this.CopyAttributesAndCollect(reader, xmlWriter, ref values);
            return;
        }
        if (reader.LocalName == BookmarkStart.b("", 6))
        {
            this.CopyAttributesReplacingValues(reader, xmlWriter, ref values);
            return;
        }
        if (reader.LocalName == BookmarkStart.b("", 6))
        {
            this.CopyAttributesNumbered(reader, xmlWriter);
            return;
        }
        // The verbatim path copies every attribute by index, namespace declarations included.
        for (int num = 0; num < reader.AttributeCount; num++)
        {
            reader.MoveToAttribute(num);
            xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
        }
    }

    /// <summary>
    /// For either of two attribute names with a non-empty value, writes a fresh NextIdentifier
    /// value in place of the original and appends it to values; empty matches and all other
    /// attributes are copied unchanged. For example, an element with two matching attributes, one
    /// of them empty, adds only one identifier.
    /// </summary>
    private void CopyAttributes(XmlReader reader, XmlWriter xmlWriter, ref List<string> values)
    {
        for (int i = 0; i < reader.AttributeCount; i++)
        {
            reader.MoveToAttribute(i);
            string localName = reader.LocalName;
            if ((localName == BookmarkStart.b("", 2) || localName == BookmarkStart.b("", 2))
                && reader.Value != null && reader.Value.Length > 0)
            {
                string text = this.NextIdentifier();
                xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, text);
                values.Add(text);
            }
            else
            {
                xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
            }
        }
    }
}
