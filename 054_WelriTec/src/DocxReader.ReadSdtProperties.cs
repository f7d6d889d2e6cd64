/*
 * Reads structured document tags and alternative-format chunks from a WordprocessingML package.
 * The read methods share one XmlReader. Each moves the reader to the next element start, records
 * that element's local name, and reads until a node with the same name comes up again. Embedded
 * chunks are found through the Entries map and opened as package part streams. They are then
 * loaded into a temporary Document chosen by file extension, and its body items are cloned into
 * the target collection or into the last section of the document being read.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.IO;
using System.Xml;

internal partial class DocxReader : IDisposable
{
    #region Structure Tag
    /// <summary>
    /// Handles the properties, content and run-properties children of a tag and passes over any
    /// other children; an empty element returns at once.
    /// </summary>
    private void ReadSdtProperties(XmlReader reader, StructureDocumentTag sdt)
    {
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.IsEmptyElement)
            return;
        string endName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != endName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            switch (reader.LocalName)
            {
                case "sdtpr":
                    this.ParseSdtProperties(reader, sdt.SDTProperties);
                    break;
                case "sdtcontent":
                    this.ReadSdtContent(reader, sdt);
                    break;
                case "sdtrpr":
                    this.ReadCharacterFormat2(reader, sdt.BreakCharacterFormat);
                    break;
            }
            // Each handler leaves the reader inside its child, so this Read moves on before the
            // loop checks the name again.
            reader.Read();
        }
    }

    private void ReadEmbeddedContent(XmlReader reader, DocumentObjectCollection collection)
    {
        Stream stream = null;
        string partName = string.Empty;
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        string elementName = reader.LocalName;
        // Only one element name yields a stream; for any other element the stream stays null and
        // the element is just skipped.
        if (reader.LocalName == BookmarkStart.b("", 9))
        {
            string key = reader.GetAttribute(BookmarkStart.b("", 9), this.namespaceUris[BookmarkStart.b("", 9)]);
            // An attribute value that is not a key in Entries is used as the part name itself;
            // otherwise the mapped entry's value gives the part name.
            if (!this.Entries.ContainsKey(key))
            {
                partName = key;
                stream = this.OpenEmbeddedStream(key);
            }
            else
            {
                partName = this.Entries[key].Value.ToString();
                stream = this.OpenEmbeddedStream(partName);
            }
        }
        // Reading up to the node that repeats the element name leaves the reader at the element's
        // end for the caller.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.LocalName != elementName)
                reader.Read();
        }
        if (stream == null)
            return;
        // The extension is the lower-cased text after the last dot, so "a/b.X.DOC" gives "doc";
        // with no dot, LastIndexOf returns -1 and the whole name is used.
        string extension = partName.Substring(partName.LastIndexOf('.') + 1).ToLower();
        stream.Position = 0L;
        Document document = new Document();
        if (extension == BookmarkStart.b("", 9))
            document.LoadFromStream(stream, FileFormat.Docx);
        else if (extension == BookmarkStart.b("", 9))
            document.LoadFromStream(stream, FileFormat.Doc);
        else if (extension == BookmarkStart.b("", 9))
            document.LoadFromStream(stream, FileFormat.Rtf);
        else if (extension == BookmarkStart.b("", 9) || extension == BookmarkStart.b("", 9))
            document.LoadFromStream(stream, FileFormat.Html);
        if (document.Sections.Count > 0)
        {
            // This static flag is set only while items are cloned and is cleared afterwards, so it
            // affects every Document during that time.
            Document.IsCloneParagraphCheckFormat = true;
            foreach (Section section in document.Sections)
            {
                foreach (DocumentObject documentObject in section.Body.Items)
                {
                    // Paragraph item collections receive the inline items of each paragraph, which
                    // flattens the paragraphs; body region collections get whole blocks; any other
                    // collection is ignored and the clones go to the current document's last
                    // section.
                    if (collection is ParagraphItemCollection && documentObject is WelriTec.Documents.Paragraph)
                    {
                        foreach (DocumentObject current in (documentObject as WelriTec.Documents.Paragraph).Items)
                            collection.Add(current.Clone());
                    }
                    else if (collection is BodyRegionCollection)
                        collection.Add(documentObject.Clone());
                    else
                        this.document.LastSection.Body.Items.Add(documentObject.Clone());
                }
            }
            Document.IsCloneParagraphCheckFormat = false;
        }
        document.Close();
        document = null;
        stream.Dispose();
    }
    #endregion

    /// <summary>
    /// When the path contains the marker string, it is split at its last '/', so "a/b/c.x" gives
    /// folder "a/b/" and name "c.x"; otherwise the part is looked up under a fixed folder. A part
    /// that is not found gives null.
    /// </summary>
    private Stream OpenEmbeddedStream(string path)
    {
        if (path.Contains(BookmarkStart.b("", 5)))
        {
            string folder = path.Substring(0, path.LastIndexOf('/') + 1);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            AltChunkPart part = this.FindPart(folder, name);
            if (part != null)
                return part.GetStream();
            return null;
        }
        AltChunkPart rootPart = this.FindPart(BookmarkStart.b("", 5), path);
        if (rootPart != null)
            return rootPart.GetStream();
        return null;
    }

    private void ReadCharacterFormat2(XmlReader reader, CharacterFormat format)
    {
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.IsEmptyElement)
            return;
        string endName = reader.LocalName;
        reader.Read();
        this.SkipToElement(reader);
        // Only child elements with one particular name are passed to ReadCharacterFormat; unlike
        // the tag loop, this loop also stops at end of input.
        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 14))
                this.ReadCharacterFormat(reader, format);
            reader.Read();
            this.SkipToElement(reader);
        }
    }

    private void ReadSdtContent(XmlReader reader, StructureDocumentTag sdt)
    {
        // The content is parsed as an ordinary element, with the tag acting as the parent
        // container.
        this.ParseElement(reader, sdt);
    }
}
