/*
 * Reads pieces of an XML stream into the object model: structure document tags, character
 * formatting and content taken from embedded documents. The element readers share one pattern:
 * they advance to the next element, note its local name, and then loop over nodes until the reader
 * reaches that name again, handing selected child elements to other reader methods.
 * ReadParagraphItems maps an id attribute to a file name, opens that file from the package through
 * OpenEmbeddedStream, loads it as a Document chosen by file extension, and clones its content into
 * the target collection or the current document.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ShapeXmlReader : IDisposable
{
    private void ReadStructureTag(XmlReader reader, StructureDocumentTag tag)
    {
        // Skipping non-element nodes first makes endName the element's own name and not that of a
        // preceding whitespace or declaration node.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // An empty element has no children and no separate end tag, so the loop below would have
        // no end name to stop on.
        if (reader.IsEmptyElement)
        {
            return;
        }
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name != null)
            {
                // Child names come from ClipboardData.b, and the first matching branch decides
                // which reader handles the child; unmatched children are stepped over.
                if (name == ClipboardData.b("", 3))
                {
                    ReadSdtProperties(reader, tag.SDTProperties);
                }
                else if (name == ClipboardData.b("", 3))
                {
                    ReadStructureTagContent(reader, tag);
                }
                else if (name == ClipboardData.b("", 3))
                {
                    ReadCharacterFormat(reader, tag.BreakCharacterFormat);
                }
            }
            reader.Read();
        }
    }

    private void ReadParagraphItems(XmlReader reader, ParagraphItemCollection items)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        Stream stream = null;
        string fileName = string.Empty;
        string endName = reader.LocalName;
        // An id is resolved only for elements with this specific name; for any other element the
        // stream stays null and the method returns after skipping the element.
        if (reader.LocalName == ClipboardData.b("", 4))
        {
            string id = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
            // An id that is not a key in the field attributes is used directly as the file name;
            // otherwise the entry's Value holds the file name.
            if (!GetFieldAttributes().ContainsKey(id))
            {
                fileName = id;
                stream = OpenEmbeddedStream(id);
            }
            else
            {
                DictionaryEntry entry = GetFieldAttributes()[id];
                fileName = entry.Value.ToString();
                stream = OpenEmbeddedStream(fileName);
            }
        }
        // The element's children are read past without being interpreted, so the caller resumes at
        // the end name.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.LocalName != endName)
            {
                reader.Read();
            }
        }
        if (stream == null)
        {
            return;
        }
        // The extension is the text after the last dot, lowercased, so "media/x.DOCX" gives
        // "docx"; with no dot, LastIndexOf returns -1 and the whole name is used.
        string extension = fileName.Substring(fileName.LastIndexOf('.') + 1).ToLower();
        // The stream is rewound so loading starts from its first byte.
        stream.Position = 0L;
        Document embedded = new Document();
        if (extension == ClipboardData.b("", 4))
        {
            embedded.LoadFromStream(stream, FileFormat.Docx);
        }
        else if (extension == ClipboardData.b("", 4))
        {
            embedded.LoadFromStream(stream, FileFormat.Doc);
        }
        else if (extension == ClipboardData.b("", 4))
        {
            embedded.LoadFromStream(stream, FileFormat.Rtf);
        }
        if (embedded.Sections.Count > 0)
        {
            // The static flag is switched on only while content is cloned and switched off
            // afterwards.
            Document.IsCloneParagraphCheckFormat = true;
            foreach (Section section in embedded.Sections)
            {
                foreach (DocumentObject item in section.Body.Items)
                {
                    // Paragraphs are flattened into their child items when a target collection is
                    // given; other objects, or everything when the collection is null, go to the
                    // last section of the current document.
                    if (items != null && item is Paragraph)
                    {
                        foreach (DocumentObject child in (item as Paragraph).Items)
                        {
                            items.Add(child.Clone());
                        }
                    }
                    else
                    {
                        document.LastSection.Body.Items.Add(item.Clone());
                    }
                }
            }
            Document.IsCloneParagraphCheckFormat = false;
        }
        embedded.Close();
        stream.Dispose();
    }

    private Stream OpenEmbeddedStream(string path)
    {
        // Paths containing this marker are split at the last slash, so "a/b/c.bin" gives directory
        // "a/b/" and name "c.bin"; other paths are looked up with the marker itself as the
        // directory.
        if (path.Contains(ClipboardData.b("", 17)))
        {
            string directory = path.Substring(0, path.LastIndexOf('/') + 1);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            ContentPart part = FindPackageStream(directory, name);
            if (part == null)
            {
                // A missing package part yields null, which ReadParagraphItems treats as nothing
                // to import.
                return null;
            }
            return part.GetDataStream();
        }
        ContentPart found = FindPackageStream(ClipboardData.b("", 17), path);
        if (found == null)
        {
            return null;
        }
        return found.GetDataStream();
    }

    private void ReadCharacterFormat(XmlReader reader, CharacterFormat format)
    {
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string endName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            // Only children with this one name are read, by ReadCharacterFormat2, into the
            // supplied format.
            if (name != null && name == ClipboardData.b("", 14))
            {
                ReadCharacterFormat2(reader, format);
            }
            reader.Read();
        }
    }

    private void ReadStructureTagContent(XmlReader reader, StructureDocumentTag tag)
    {
        ReadDocumentObject2(reader, tag);
    }
}
