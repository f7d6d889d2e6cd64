/*
 * Copies XML fragments, either into the shared writer or into a new memory stream, and assigns new
 * generated names to id attributes on the way, so that a paragraph item's embedded parts can be
 * registered under those new names. RewriteXml sends each node to the writer and changes namespace
 * URIs through namespaceMap. ExtractParts reads the item's original values, rewrites the same
 * stream with RewriteXmlCollectingValues to collect new names in document order, then pairs the
 * two lists by index. It registers each pair as an image part through RegisterPart or as a typed
 * part. RegisterPart uses ResolveOwnerObject to pick which collection receives an image entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Fields.OMath;
using WelriTec.Interface;

internal partial class DocumentFieldWriter : IDisposable
{
    #region Methods
    private void RewriteXml(Stream stream, bool hasChildTextBox)
    {
        // Rewinds to the start because the stream may already have been read, for example by
        // ReadXmlValues.
        stream.Position = 0;
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        XmlNodeType nodeType;

        string strLocalName;
        // The check runs on the node where CreateXmlReader leaves the reader, before the loop
        // reads on; on a match nothing is written.
        if (hasChildTextBox && xmlReader.LocalName == BookmarkStart.b("", 12))
            return;

        // A do-while writes the current node before the first Read, so the node the helper
        // positioned on is not lost.
        do
        {
            nodeType = xmlReader.NodeType;
            switch (nodeType)
            {
                //Append the element into xml text by the node name of element.
                case XmlNodeType.Element:
                    // A prefix found in namespaceMap is written with the mapped URI instead of the
                    // one in the source.
                    if (namespaceMap.ContainsKey(xmlReader.Prefix))
                        writer.StartFullElement(xmlReader.Prefix, xmlReader.LocalName, namespaceMap[xmlReader.Prefix]);
                    else
                        writer.StartFullElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);

                    strLocalName = xmlReader.LocalName;
                    if (xmlReader.HasAttributes)
                    {
                        while (xmlReader.MoveToNextAttribute())
                        {
                            // Attributes with this prefix are dropped from the output.
                            if (xmlReader.Prefix == BookmarkStart.b("", 12))
                                continue;
                            if (namespaceMap.ContainsKey(xmlReader.Prefix))
                                writer.WriteFullAttribute(xmlReader.Prefix, xmlReader.LocalName, namespaceMap[xmlReader.Prefix], xmlReader.Value);
                            else if (strLocalName.Equals(BookmarkStart.b("", 12)) && xmlReader.LocalName.Equals(BookmarkStart.b("", 12)))
                                writer.WriteFullAttribute(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, ResolveNamespaceValue(xmlReader.Value));
                            else
                                writer.WriteFullAttribute(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
                        }
                    }
                    // Moves back from the attributes so that IsEmptyElement describes the element;
                    // an empty element has no EndElement node, so it is closed here.
                    xmlReader.MoveToElement();
                    if (xmlReader.IsEmptyElement)
                        writer.EndElement();
                    break;
                //Append the text of element into xml text by the text string of text.
                case XmlNodeType.Text:
                    writer.AddText(xmlReader.Value);
                    break;
                //Append the white space into xml text by the text string of white space.
                case XmlNodeType.SignificantWhitespace:
                    writer.AddWhitespace(xmlReader.Value);
                    break;
                // Node types with no case here, such as comments, CDATA and insignificant
                // whitespace, are not written.
                case XmlNodeType.EndElement:
                    writer.EndElement();
                    break;
            }
        }
        while (xmlReader.Read());
    }

    /// <summary>
    /// Null or empty input gives an empty string, and a value with no matching suffix is returned
    /// unchanged.
    /// </summary>
    private string ResolveNamespaceValue(string value)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;
        if (value.EndsWith(BookmarkStart.b("", 0)))
            return namespaceMap[BookmarkStart.b("", 0)];
        if (value.EndsWith(BookmarkStart.b("", 0)))
            return namespaceMap[BookmarkStart.b("", 0)];
        return value;
    }

    private Stream ExtractParts(XmlParagraphItem item, bool useFallback)
    {
        // RewriteXmlCollectingValues fills this list with the generated names in the order it
        // meets the replaced attributes.
        List<string> _IDs = new List<string>();
        List<string> values;
        if (useFallback)
            values = ReadXmlValues(item.GetFallbackStream());
        else
            values = ReadXmlValues(item.GetContentStream());

        Stream stream;
        if (useFallback)
            stream = RewriteXmlCollectingValues(item.GetFallbackStream(), ref _IDs);
        else
            stream = RewriteXmlCollectingValues(item.GetContentStream(), ref _IDs);

        // Pairs the lists by position: with values ["a","b"] and _IDs ["n1","n2"], part "a" is
        // registered under "n1". Both passes must therefore visit the same attributes in the same
        // order, and indexing _IDs throws if it is shorter.
        int count = values.Count;
        for (int i = 0; i < count; i++)
        {
            string key = values[i];
            string newKey = _IDs[i];
            // Image entries are handled only by RegisterPart and skip the typed handling below.
            if (item.GetImageEntries().ContainsKey(key))
            {
                RegisterPart(item, key, newKey);
                continue;
            }

            DictionaryEntry entry = item.GetPartEntries()[key];
            string entryType = entry.Key.ToString();
            AddToTypedCollection(item, newKey, entry);
            // The entry type decides the side effect: one group goes to RecordNamedValue, another
            // sets hasEmbeddedOle and parses the item's content stream even when useFallback is
            // set, and any other type sets hasHeaders.
            if (entryType == BookmarkStart.b("", 5) || entryType == BookmarkStart.b("", 5))
            {
                RecordNamedValue(entryType, entry.Value.ToString());
            }
            else if (entryType == BookmarkStart.b("", 5) || entryType == BookmarkStart.b("", 5))
            {
                hasEmbeddedOle = true;
                ParseStream(item.GetContentStream());
            }
            else
            {
                hasHeaders = true;
            }
        }

        // The memory stream is returned positioned at its end, so a reader must rewind it, as
        // RewriteXml does.
        return stream;
    }

    private void RegisterPart(XmlParagraphItem item, string key, string newKey)
    {
        if (!item.GetImageEntries().ContainsKey(key))
            return;

        ImageEntry entry = item.GetImageEntries()[key];
        // Routes by owner: a header/footer owner directly or one level up, then footnote versus
        // endnote, then comment, with everything else going to the body collection.
        DocumentObject owner = ResolveOwnerObject(item);
        if (owner is HeaderFooter)
        {
            RegisterHeaderFooter(newKey, owner as HeaderFooter, entry);
        }
        else if (owner.Owner != null && owner.Owner is HeaderFooter)
        {
            RegisterHeaderFooter(newKey, owner.Owner as HeaderFooter, entry);
        }
        else if (owner is Footnote)
        {
            if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
                GetFootnoteParts().Add(newKey, entry);
            else
                GetEndnoteParts().Add(newKey, entry);
        }
        else if (owner is Comment)
        {
            EnsureFontEntries().Add(newKey, entry);
        }
        else
        {
            GetBodyParts().Add(newKey, entry);
        }

        // A linked entry sets hasFootnoteParts and returns; any other entry sets HasWatermark.
        if (entry.IsLinked())
        {
            hasFootnoteParts = true;
            return;
        }
        HasWatermark = true;
    }

    /// <summary>
    /// Walks up from the item. An OLE object is replaced by its paragraph, inline content-control
    /// content by the paragraph two levels up, and a table cell by its table's text body. The owner
    /// must resolve to a Paragraph.
    /// </summary>
    private DocumentObject ResolveOwnerObject(XmlParagraphItem item)
    {
        DocumentObject owner = item.Owner;
        Paragraph paragraph = null;
        if (item.Owner is DocOleObject)
            owner = (item.Owner as DocOleObject).OwnerParagraph;

        if (owner.DocumentObjectType == DocumentObjectType.SDTInlineContent)
            paragraph = owner.Owner.Owner as Paragraph;
        else if (owner.DocumentObjectType == DocumentObjectType.Paragraph)
            paragraph = owner as Paragraph;

        TableCell cell = paragraph.Owner as TableCell;
        DocumentObject body;
        if (cell != null)
            body = cell.OwnerRow.OwnerTable.OwnerTextBody;
        else
            body = paragraph.Owner;

        DocumentObject container = body.Owner;
        HeaderFooter headerfooter;
        // A text box anchored in a paragraph counts as belonging to that paragraph's
        // header/footer, if the paragraph has one.
        if (container is TextBox && (container as TextBox).OwnerParagraph != null)
            headerfooter = (container as TextBox).OwnerParagraph.OwnerTextBody as HeaderFooter;
        else
            headerfooter = body as HeaderFooter;

        if (headerfooter != null)
            return headerfooter;
        return container;
    }

    /// <summary>
    /// Keeps one inner dictionary per header/footer key. If no key is found, nothing is added, and
    /// Dictionary.Add throws if the same key is added twice.
    /// </summary>
    private void AddHeaderFooterEntry(string key, HeaderFooter headerfooter, DictionaryEntry entry)
    {
        string headerFooterKey = FindHeaderFooterKey(headerfooter);
        if (headerFooterKey == null)
            return;

        Dictionary<string, DictionaryEntry> entries;
        if (GetHeaderFooterEntries().ContainsKey(headerFooterKey))
        {
            entries = GetHeaderFooterEntries()[headerFooterKey];
        }
        else
        {
            entries = new Dictionary<string, DictionaryEntry>();
            GetHeaderFooterEntries().Add(headerFooterKey, entries);
        }
        entries.Add(key, entry);
    }

    private Stream RewriteXmlCollectingValues(Stream stream, ref List<string> _IDs)
    {
        stream.Position = 0;
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
        // The source length only sets the initial capacity; the cast to int limits it to int
        // range.
        MemoryStream memoryStream = new MemoryStream((int)stream.Length);
        XmlWriter xmlWriter = DocumentIoHelpers.CreateXmlWriter(memoryStream, System.Text.Encoding.UTF8);
        XmlNodeType nodeType;
        do
        {
            nodeType = xmlReader.NodeType;
            switch (nodeType)
            {
                case XmlNodeType.Element:
                    xmlWriter.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                    // CopyElement writes the attributes and may replace their values with
                    // generated names.
                    CopyElement(xmlReader, xmlWriter, ref _IDs);
                    xmlReader.MoveToElement();
                    if (xmlReader.IsEmptyElement)
                        xmlWriter.WriteEndElement();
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
        while (xmlReader.Read());

        // Flushing pushes the buffered XML into memoryStream before it is returned.
        xmlWriter.Flush();
        memoryStream.Flush();
        return memoryStream;
    }

    private void CopyElement(XmlReader xmlReader, XmlWriter xmlWriter, ref List<string> _IDs)
    {
        int i = 0;
        // The element's local name chooses the attribute-copy strategy; only some branches add
        // generated names to _IDs.
        switch (xmlReader.LocalName)
        {
            case "bookmarkStart":
            case "del":
            case "ins":
            case "tbl":
            case "pPr":
            case "rPr":
            case "cellIns":
                CopyAttributes(xmlReader, xmlWriter, ref _IDs);
                break;
            case "cellDel":
                CopyAttributesRecordingValues(xmlReader, xmlWriter, ref _IDs);
                break;
            case "cellMerge":
                CopyAttributesWithGeneratedValues(xmlReader, xmlWriter, ref _IDs);
                break;
            case "trPr":
                CopyAttributesWithCounter(xmlReader, xmlWriter);
                break;
            default:
                // The default branch copies every attribute by index with its value unchanged.
                while (i < xmlReader.AttributeCount)
                {
                    xmlReader.MoveToAttribute(i);
                    xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
                    i++;
                }
                break;
        }
    }

    /// <summary>
    /// Replaces non-empty values of "id" and one other attribute name with names from
    /// NextGeneratedName, and appends each new name to _IDs. Empty values are copied unchanged and
    /// not recorded, so _IDs gains one entry per non-empty match.
    /// </summary>
    private void CopyAttributes(XmlReader xmlReader, XmlWriter xmlWriter, ref List<string> _IDs)
    {
        int i = 0;
        string attr = null;
        string attrValue = null;
        while (i < xmlReader.AttributeCount)
        {
            xmlReader.MoveToAttribute(i);
            attr = xmlReader.LocalName;
            if (attr != null && (attr == "id" || attr == BookmarkStart.b("", 3))
                && xmlReader.Value != null && xmlReader.Value.Length > 0)
            {
                attrValue = NextGeneratedName();
                xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, attrValue);
                _IDs.Add(attrValue);
            }
            else
            {
                xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
            }
            i++;
        }
    }
    #endregion
}
