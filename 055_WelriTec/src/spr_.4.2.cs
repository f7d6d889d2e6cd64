/*
 * Writes one notes part, either footnotes or endnotes, as XML into a memory buffer and then passes
 * that buffer to archive.ᜁ. WriteNotesPart chooses the dictionary from its flag. WriteTemplate
 * opens the root element and writes two fixed note elements. WriteNoteEntries then copies stored
 * note streams through CopyNotePart, and WriteNote writes each dictionary entry. Every helper
 * writes through the shared xmlWriter field, which WriteNotesPart replaces on each call, so the
 * helpers only work after that assignment.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class sprố : IDisposable
{
    /// <summary>
    /// When the selected dictionary is null, no template and no notes are written, but the closing,
    /// flushing and archive steps below still run.
    /// </summary>
    private void WriteNotesPart(bool isEndnote)
    {
        MemoryStream memoryStream = null;
        string text = null;
        string text2 = null;
        // A new buffer is created on every call, and the xmlWriter field is pointed at it so that
        // every helper below writes into this part.
        memoryStream = new MemoryStream();
        text = string.Empty;
        text2 = string.Empty;
        xmlWriter = CreateWriter(memoryStream);
        Dictionary<int, Footnote> dictionary = null;
        if (isEndnote)
        {
            if (endnotes != null)
            {
                dictionary = endnotes;
            }
        }
        else if (footnotes != null)
        {
            dictionary = footnotes;
        }
        if (dictionary != null)
        {
            if (isEndnote)
            {
                text = BookmarkStart.b("", 2);
                text2 = BookmarkStart.b("", 2);
            }
            else
            {
                text = BookmarkStart.b("", 2);
                text2 = BookmarkStart.b("", 2);
            }
            // WriteTemplate leaves the root element open, so every note written after it is nested
            // inside the root until the final WriteEndElement below.
            WriteTemplate(text, text2);
            // The stored streams are copied if either list is non-empty, whichever kind is being
            // written. For example, a footnote part with 0 footnote nodes and 3 endnote nodes
            // still calls WriteNoteEntries, whose footnote loop then runs zero times.
            if (document.FootnoteNodes2010.Count > 0 || document.EndnoteNodes2010.Count > 0)
            {
                WriteNoteEntries(isEndnote);
            }
            // Notes are written in the order the Dictionary enumerates its keys, and each key
            // becomes the note's id attribute.
            foreach (int key in dictionary.Keys)
            {
                WriteNote(dictionary[key], isEndnote, key);
            }
        }
        xmlWriter.WriteEndElement();
        // Flushing pushes any buffered output into memoryStream before the stream is handed on.
        xmlWriter.Flush();
        if (isEndnote)
        {
            archive.ᜁ(BookmarkStart.b("", 2), memoryStream, false, FileAttributes.Archive);
        }
        else
        {
            archive.ᜁ(BookmarkStart.b("", 2), memoryStream, false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// Pairs the i-th stored stream with the i-th id by position. A stream with no matching id is
    /// skipped, so 4 nodes and 2 ids copy only the first 2.
    /// </summary>
    private void WriteNoteEntries(bool isEndnote)
    {
        if (isEndnote)
        {
            for (int j = 0; j < document.EndnoteNodes2010.Count; j++)
            {
                if (j < endnoteIds.Count)
                {
                    Stream stream2 = document.EndnoteNodes2010[j];
                    int num2 = endnoteIds[j];
                    CopyNotePart(stream2, num2.ToString());
                }
            }
        }
        else
        {
            for (int i = 0; i < document.FootnoteNodes2010.Count; i++)
            {
                if (i < footnoteIds.Count)
                {
                    Stream stream = document.FootnoteNodes2010[i];
                    int num = footnoteIds[i];
                    CopyNotePart(stream, num.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Replays the stream node by node into xmlWriter. Only element, text, significant-whitespace
    /// and end-element nodes are carried over, and any other node type is dropped.
    /// </summary>
    private void CopyNotePart(Stream stream, string id)
    {
        XmlReader xmlReader = null;
        // Rewinding means a stream that has already been read is copied from its beginning.
        stream.Position = 0L;
        xmlReader = sprᮁ.ᜀ(stream);
        while (xmlReader.Read())
        {
            XmlNodeType nodeType = xmlReader.NodeType;
            switch (nodeType)
            {
                case XmlNodeType.Element:
                    {
                        xmlWriter.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
                        // Attributes are copied only for elements with this local name. All other
                        // elements are written without their attributes.
                        if (xmlReader.LocalName == BookmarkStart.b("", 13))
                        {
                            for (int num = 0; num < xmlReader.AttributeCount; num++)
                            {
                                xmlReader.MoveToAttribute(num);
                                string localName = xmlReader.LocalName;
                                // The matching attribute gets the given id in place of its value
                                // when its value is non-empty. An empty value causes the attribute
                                // to be omitted.
                                if (localName == BookmarkStart.b("", 13))
                                {
                                    if (xmlReader.Value != null && xmlReader.Value.Length > 0)
                                    {
                                        xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, id);
                                    }
                                }
                                else
                                {
                                    xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
                                }
                            }
                        }
                        // The reader reports no EndElement node for an empty element, so the
                        // element is closed here to keep the writer's nesting balanced.
                        if (xmlReader.IsEmptyElement)
                        {
                            xmlWriter.WriteEndElement();
                        }
                        break;
                    }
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
    }

    /// <summary>
    /// Writes fixed content that does not depend on the document. It opens the root element with
    /// ten attributes, then writes two complete note elements, each with two attributes and three
    /// nested elements. It returns with only the root still open.
    /// </summary>
    private void WriteTemplate(string rootName, string noteName)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), rootName, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), null, BookmarkStart.b("", 5));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), noteName, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        // These four calls close the three nested elements and then the first note element, in
        // that order.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), noteName, BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 5), BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
        // The second fixed note element is closed the same way, which leaves only the root open
        // for the caller.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Opens one note element and stamps it with the dictionary key as its id. It then writes each
    /// BodyRegion of the note's TextBody through WriteBodyRegion with false. When there are no
    /// items, the element holds only the id.
    /// </summary>
    private void WriteNote(Footnote note, bool isEndnote, int id)
    {
        if (isEndnote)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        }
        else
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        }
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), id.ToString());
        foreach (BodyRegion bodyRegion in note.TextBody.Items)
        {
            WriteBodyRegion(bodyRegion, false);
        }
        xmlWriter.WriteEndElement();
    }
}
