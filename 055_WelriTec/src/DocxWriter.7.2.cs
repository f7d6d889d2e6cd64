/*
 * Builds the footnotes or endnotes part of the output package, with the flag true selecting
 * endnotes and false footnotes. WriteNotesPart points the shared xmlWriter field at a fresh
 * MemoryStream and picks the matching note dictionary. If one exists, it writes the opening root
 * element and two fixed notes through WriteSeparatorNotes. It then copies any stored raw note XML
 * through WriteNoteReferences and CopyNoteXml, and writes each dictionary note through WriteNote.
 * Finally it closes the root, flushes, and adds the stream to the archive. The root stays open
 * across all of these calls, so they must run in this order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Fields;

internal partial class DocxWriter : IDisposable
{
    #region Private Methods

    private void WriteNotesPart(bool updateTextBodyTypeAttribute)
    {
        int stringKey = 15;

        // The stream is kept in memory until the whole part is written, then handed to
        // archive.AddItem.
        MemoryStream stream = new MemoryStream();

        string partName = string.Empty;
        string noteName = string.Empty;

        // Reassigning the shared xmlWriter field makes every helper below write into this part's
        // stream.
        xmlWriter = CreateXmlWriter(stream);

        Dictionary<int, Footnote> cachedFootnotes = null;

        if (updateTextBodyTypeAttribute)
        {
            if (endnotesById != null)
            {
                cachedFootnotes = endnotesById;
            }
        }
        else if (footnotesById != null)
        {
            cachedFootnotes = footnotesById;
        }

        // When the chosen dictionary is null, no root or notes are written here, yet the element
        // is still closed and the part is still added.
        if (cachedFootnotes != null)
        {
            if (updateTextBodyTypeAttribute)
            {
                partName = BookmarkStart.b("", stringKey);
                noteName = BookmarkStart.b("", stringKey);
            }
            else
            {
                partName = BookmarkStart.b("", stringKey);
                noteName = BookmarkStart.b("", stringKey);
            }

            WriteSeparatorNotes(partName, noteName);

            // The check passes if either raw list has items, but WriteNoteReferences copies only
            // the list selected by the flag.
            if (document.FootnoteNodes2010.Count > 0 || document.EndnoteNodes2010.Count > 0)
            {
                WriteNoteReferences(updateTextBodyTypeAttribute);
            }

            // Each dictionary key becomes the id attribute written for its note.
            foreach (int key in cachedFootnotes.Keys)
            {
                WriteNote(cachedFootnotes[key], updateTextBodyTypeAttribute, key);
            }
        }

        // Closes the root element that WriteSeparatorNotes opened and left open.
        xmlWriter.WriteEndElement();
        // Flushing before AddItem ensures the buffered XML has reached the stream.
        xmlWriter.Flush();

        if (updateTextBodyTypeAttribute)
        {
            archive.AddItem(BookmarkStart.b("", stringKey), stream, false, FileAttributes.Archive);
        }
        else
        {
            archive.AddItem(BookmarkStart.b("", stringKey), stream, false, FileAttributes.Archive);
        }
    }

    /// <summary>
    /// The raw stream list and the id list are paired by position. Streams past the end of the id
    /// list are skipped, so 3 streams with 2 ids copy only the first two.
    /// </summary>
    private void WriteNoteReferences(bool updateTextBodyTypeAttribute)
    {
        if (updateTextBodyTypeAttribute)
        {
            for (int i = 0; i < document.EndnoteNodes2010.Count; i++)
            {
                if (i >= endnoteIds.Count)
                {
                    continue;
                }

                Stream endNodes2010 = document.EndnoteNodes2010[i];
                int index = endnoteIds[i];

                CopyNoteXml(endNodes2010, index.ToString());
            }
            return;
        }

        for (int i = 0; i < document.FootnoteNodes2010.Count; i++)
        {
            if (i >= footnoteIds.Count)
            {
                continue;
            }

            Stream footnoteNodes2010 = document.FootnoteNodes2010[i];
            int index = footnoteIds[i];

            CopyNoteXml(footnoteNodes2010, index.ToString());
        }
    }

    /// <summary>
    /// Replays the reader's nodes onto xmlWriter, replacing the value of one attribute with
    /// footCounter.
    /// </summary>
    private void CopyNoteXml(Stream footnote, string footCounter)
    {
        // Rewinding lets the same stored stream be read again from the start.
        footnote.Position = 0;

        XmlReader reader = XmlReaderHelper.Create(footnote);

        int bookmark = 2;

        // A do-while handles the reader's current node before the first Read advances it.
        do
        {
            XmlNodeType nodeType = reader.NodeType;

            string localName;

            switch (nodeType)
            {
                case XmlNodeType.Element:
                    xmlWriter.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);

                    // Attributes are copied only for elements with this local name. Elements with
                    // any other name are written without attributes.
                    if (reader.LocalName == BookmarkStart.b("", bookmark)
                        || reader.LocalName == BookmarkStart.b("", bookmark))
                    {
                        int attributeCount = 0;

                        while (attributeCount < reader.AttributeCount)
                        {
                            reader.MoveToAttribute(attributeCount);

                            localName = reader.LocalName;

                            if (localName == BookmarkStart.b("", bookmark))
                            {
                                // A non-empty matching attribute is rewritten with footCounter,
                                // and an empty or null one is left out entirely.
                                if (reader.Value != null && reader.Value.Length > 0)
                                {
                                    xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI,
                                        footCounter);
                                }
                            }
                            else
                            {
                                xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI,
                                    reader.Value);
                            }

                            attributeCount++;
                        }
                    }

                    // A self-closing element produces no EndElement node, so it must be closed
                    // here. Otherwise later nodes would nest inside it.
                    if (reader.IsEmptyElement)
                        xmlWriter.WriteEndElement();

                    break;
                case XmlNodeType.Text:
                    xmlWriter.WriteString(reader.Value);
                    break;
                case XmlNodeType.SignificantWhitespace:
                    xmlWriter.WriteWhitespace(reader.Value);
                    break;
                // Node types not handled here, such as comments or non-significant whitespace, are
                // dropped.
                case XmlNodeType.EndElement:
                    xmlWriter.WriteEndElement();
                    break;
            }
        } while (reader.Read());
    }

    /// <summary>
    /// Opens the part's root element with ten attributes and leaves it open for the caller to
    /// close.
    /// </summary>
    private void WriteSeparatorNotes(string partName, string noteName)
    {
        int key = 13;

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), partName, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, BookmarkStart.b("", key));

        // Writes the first fixed note with two attributes and three nested empty children, closed
        // by the four WriteEndElement calls below.
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), noteName, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        // Writes a second note with the same shape and the same key-based names.
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), noteName, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// counter is the dictionary key and becomes the note's attribute value.
    /// </summary>
    private void WriteNote(Footnote foot, bool updateTextBodyTypeAttribute, int counter)
    {

        if (updateTextBodyTypeAttribute == true)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
        }
        else
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
        }

        xmlWriter.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8),
            counter.ToString());

        // Each body region is written through WriteBodyRegion with false for its flag.
        foreach (BodyRegion region in foot.TextBody.Items)
        {
            WriteBodyRegion(region, false);
        }

        // Closes the note element, so the next note or the root close starts at the right depth.
        xmlWriter.WriteEndElement();

    }
    #endregion
}
