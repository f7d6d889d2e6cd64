/*
 * Reads structured document tags, character formats and embedded content from an XmlReader into
 * the document model, sharing the `document` and `attributeDefaults` fields. The tag readers walk
 * each element's children and hand w:sdtPr, w:sdtContent and w:rPr to their own readers, with
 * block tags and inline tags sending their content along different paths. ReadDocumentContent
 * resolves a referenced package entry through OpenResourceStream, loads it as a separate Document
 * and clones its body items into a target collection.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

partial class sprᵮ : IDisposable
{
    Document document;
    Dictionary<string, string> attributeDefaults;

    /// <summary>
    /// Picks the container by the owner's runtime type, tested in order: header/footer, structure
    /// tag, footnote, comment. Any other owner, including null (for which `is` is false), falls
    /// through to the document's last section.
    /// </summary>
    IStructureDocument ResolveStructureDocument(IDocumentObject owner)
    {
        IStructureDocument result;
        if (owner is HeaderFooter)
        {
            result = (owner as HeaderFooter).bso();
        }
        else if (owner is StructureDocumentTag)
        {
            result = (owner as StructureDocumentTag).SDTContent.bso();
        }
        else if (owner is Footnote)
        {
            result = (owner as Footnote).TextBody.bso();
        }
        else if (owner is Comment)
        {
            result = (owner as Comment).Body.bso();
        }
        else
        {
            result = document.LastSection.cab();
        }
        return result;
    }

    void ReadInlineTag(XmlReader reader, StructureDocumentTagInline tag)
    {
        // The reader may sit on whitespace or other non-element nodes, so this loop advances to
        // the tag's own element before its name is captured.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.IsEmptyElement)
            return;

        // The loop stops at the first node with this local name, normally the end tag. A nested
        // element with the same name would also stop it.
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string name = reader.LocalName;
            if (name == "w:sdtPr")
            {
                ReadSdtProperties(reader, tag.SDTProperties);
            }
            else if (name == "w:sdtContent")
            {
                ReadInlineContent(reader, tag.SDTContent);
            }
            else if (name == "w:rPr")
            {
                ReadCharacterFormat(reader, tag.BreakCharacterFormat);
            }

            // Each handler starts on its child element, and this Read moves past wherever the
            // handler left the reader.
            reader.Read();
        }
    }

    void ReadInlineContent(XmlReader reader, SDTInlineContent content)
    {
        ReadParagraphItems(reader, content.Items);
    }

    /// <summary>
    /// Walks the same way as ReadInlineTag, but w:sdtContent goes to ReadStructureTag with the
    /// whole tag instead of into a paragraph-item collection.
    /// </summary>
    void ReadBlockTag(XmlReader reader, StructureDocumentTag tag)
    {
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.IsEmptyElement)
            return;

        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string name = reader.LocalName;
            if (name == "w:sdtPr")
            {
                ReadSdtProperties(reader, tag.SDTProperties);
            }
            else if (name == "w:sdtContent")
            {
                ReadStructureTag(reader, tag);
            }
            else if (name == "w:rPr")
            {
                ReadCharacterFormat(reader, tag.BreakCharacterFormat);
            }

            reader.Read();
        }
    }

    void ReadDocumentContent(XmlReader reader, DocumentObjectCollection items)
    {
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        Stream stream = null;
        string fileName = string.Empty;
        string elementName = reader.LocalName;

        if (reader.LocalName == ColumnCollection.ᜃ())
        {
            // The default is looked up with the indexer before GetAttribute runs, so the key must
            // already exist in attributeDefaults or a KeyNotFoundException is thrown.
            string target = reader.GetAttribute(ColumnCollection.ᜁ(), attributeDefaults[ColumnCollection.ᜁ()]);
            if (EntryMap().ContainsKey(target))
            {
                DictionaryEntry entry = EntryMap()[target];
                fileName = entry.Value.ToString();
                stream = OpenResourceStream(fileName);
            }
            else
            {
                fileName = target;
                stream = OpenResourceStream(target);
            }
        }

        // Skips the element's body whether or not a stream was found, leaving the reader on a node
        // with the same local name.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.LocalName != elementName)
                reader.Read();
        }

        if (stream == null)
            return;

        // The extension is the text after the last dot, lowercased, so "part.DOCX" gives "docx". A
        // name with no dot gives the whole name, because LastIndexOf returns -1 and Substring(0)
        // is taken.
        string extension = fileName.Substring(fileName.LastIndexOf('.') + 1).ToLower();
        stream.Position = 0;
        Document source = new Document();

        if (extension == ColumnCollection.ᜂ())
        {
            source.LoadFromStream(stream, FileFormat.Docx);
        }
        else if (extension == ColumnCollection.ᜀ())
        {
            source.LoadFromStream(stream, FileFormat.Doc);
        }
        else if (extension == ColumnCollection.ᜁ())
        {
            source.LoadFromStream(stream, FileFormat.Rtf);
        }

        if (source.Sections.Count > 0)
        {
            // This is a static flag, so it is switched on only for the cloning loop and reset
            // right after it.
            Document.IsCloneParagraphCheckFormat = true;
            foreach (Section section in source.Sections)
            {
                foreach (DocumentObject item in section.Body.Items)
                {
                    // A paragraph going into a paragraph-item collection is flattened into clones
                    // of its children, and a body-region collection takes each item cloned. Any
                    // other case, including a non-paragraph meant for a paragraph-item collection,
                    // is appended to the last section's body instead.
                    if (items is ParagraphItemCollection && item is Paragraph)
                    {
                        foreach (DocumentObject child in (item as Paragraph).Items)
                        {
                            items.Add(child.Clone());
                        }
                        continue;
                    }
                    if (items is BodyRegionCollection)
                    {
                        items.Add(item.Clone());
                        continue;
                    }
                    document.LastSection.Body.Items.Add(item.Clone());
                }
            }
            Document.IsCloneParagraphCheckFormat = false;
        }

        source.Close();
        stream.Dispose();
    }

    /// <summary>
    /// When the path contains ColumnCollection.ᜄ(), it is split at the last '/': "a/b/c.rtf" gives
    /// directory "a/b/" (slash kept) and name "c.rtf", and a path with no '/' gives an empty
    /// directory. Other paths are looked up whole under ColumnCollection.ᜄ(). Returns null when
    /// GetPackageStream finds nothing.
    /// </summary>
    Stream OpenResourceStream(String path)
    {
        if (path.Contains(ColumnCollection.ᜄ()))
        {
            String directory = path.Substring(0, path.LastIndexOf('/') + 1);
            String fileName = path.Substring(path.LastIndexOf('/') + 1);
            sprᩜ entry = GetPackageStream(directory, fileName);
            if (entry != null)
                return entry.ᜆ();
            else return null;
        }

        sprᩜ part = GetPackageStream(ColumnCollection.ᜄ(), path);
        if (part != null)
            return part.ᜆ();
        else return null;
    }

    void ReadCharacterFormat(XmlReader reader, CharacterFormat format)
    {
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.IsEmptyElement)
            return;

        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        // The EOF test ends the scan on truncated input. Only children whose local name matches
        // ColumnCollection.ᜋ() are passed to ReadRunProperties, and the rest are skipped.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ColumnCollection.ᜋ())
            {
                ReadRunProperties(reader, format);
            }

            reader.Read();
            SkipToElement(reader);
        }
    }

    void ReadStructureTag(XmlReader reader, StructureDocumentTag tag)
    {
        ReadElement2(reader, tag);
    }
}
