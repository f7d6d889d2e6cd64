/*
 * Reads XML markup for structured document tags (block and inline), character formatting and
 * embedded external documents into the document model. The tag and format readers share one
 * pattern: advance to the next element, return at once if it is empty, then walk forward until a
 * node with the same local name appears, handing recognised children to the matching reader.
 * ReadDocumentContent maps a relationship id to a package path, gets the part's stream through
 * ResolveStream, and loads it as a separate Document chosen by file extension. It then clones that
 * document's body items into the target collection or into the shared document's last section.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using String = System.String;

internal partial class sprἭ : IDisposable
{
    /// <summary>
    /// Chooses the structure document that owns the item by its runtime type; any other type,
    /// including a null item, falls through to the last section of the current document.
    /// </summary>
    private IStructureDocument GetStructureDocument(IDocumentObject item)
    {
        if (item is HeaderFooter)
        {
            return (item as HeaderFooter).aok();
        }
        else if (item is StructureDocumentTag)
        {
            return (item as StructureDocumentTag).SDTContent.aok();
        }
        else if (item is Comment)
        {
            return (item as Comment).Body.aok();
        }
        else if (item is Footnote)
        {
            return (item as Footnote).TextBody.aok();
        }
        else
        {
            return document.LastSection.ᜀ();
        }
    }

    private void ReadStructureTagInline(XmlReader reader, StructureDocumentTagInline tag)
    {
        String elementName = default(String), name = default(String);
        // Skips non-element nodes so the reader rests on the tag's opening element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // An empty element has no children and no end tag, so there is nothing to read.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The loop below ends at the first later node with this local name, normally the closing
        // tag.
        elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            // Children of an unrecognised element are not skipped as a unit: the Read below steps
            // into them, so a recognised name nested inside is still dispatched.
            if ((name = reader.LocalName) != null)
            {
                if (name == BookmarkStart.b("", 14))
                {
                    ReadSdtProperties(reader, tag.SDTProperties);
                }
                else if (name == BookmarkStart.b("", 14))
                {
                    ReadInlineContent(reader, tag.SDTContent);
                }
                else if (name == BookmarkStart.b("", 14))
                {
                    ReadCharacterFormat(reader, tag.BreakCharacterFormat);
                }
            }

            // Each child reader leaves the reader on its own last node, and this Read moves past
            // it.
            reader.Read();
        }
    }

    private void ReadInlineContent(XmlReader reader, SDTInlineContent content)
    {
        fkf(reader, content.Items);
    }

    private void ReadStructureTag(XmlReader reader, StructureDocumentTag tag)
    {
        String elementName = default(String), name = default(String);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // Same walk as ReadStructureTagInline, except the content child is parsed through
        // ReadStructureTagBody into the tag itself.
        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            if ((name = reader.LocalName) != null)
            {
                if (name == BookmarkStart.b("", 14))
                {
                    ReadSdtProperties(reader, tag.SDTProperties);
                }
                else if (name == BookmarkStart.b("", 14))
                {
                    ReadStructureTagBody(reader, tag);
                }
                else if (name == BookmarkStart.b("", 14))
                {
                    ReadCharacterFormat(reader, tag.BreakCharacterFormat);
                }
            }

            reader.Read();
        }
    }

    private void ReadDocumentContent(XmlReader reader, DocumentObjectCollection collection)
    {
        Stream memory = default(Stream);
        String partPath = default(String), elementName = default(String), relationId = default(String), extension = default(String);
        Document loaded;
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        memory = null;
        partPath = string.Empty;
        elementName = reader.LocalName;
        // Only this element carries a relationship id; for any other element partPath stays empty
        // and memory stays null, so the method returns once the element is consumed.
        if (reader.LocalName == BookmarkStart.b("", 19))
        {
            relationId = reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]);
            // An id that is not a key in the ᜢ() map is used as the path itself; otherwise the
            // entry's Value supplies the path.
            if (!ᜢ().ContainsKey(relationId))
            {
                partPath = relationId;
                memory = ResolveStream(relationId);
            }
            else
            {
                DictionaryEntry entry = ᜢ()[relationId];
                partPath = entry.Value.ToString();
                memory = ResolveStream(partPath);
            }
        }

        // The element is consumed up to its same-named end node before the missing-part check, so
        // the caller's reader advances even when nothing is loaded.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.LocalName != elementName)
            {
                reader.Read();
            }
        }

        if (memory == null)
        {
            return;
        }

        // The extension is the text after the last dot, lowercased, so "sub/part.DOCX" gives
        // "docx"; with no dot, LastIndexOf returns -1 and the whole path is compared. An extension
        // matching no branch leaves the new document unloaded.
        extension = partPath.Substring(partPath.LastIndexOf('.') + 1).ToLower();
        // Rewinds the stream so loading starts from its first byte.
        memory.Position = 0;
        loaded = new Document();

        if (extension == BookmarkStart.b("", 19))
        {
            loaded.LoadFromStream(memory, FileFormat.Docx);
        }
        else if (extension == BookmarkStart.b("", 19))
        {
            loaded.LoadFromStream(memory, FileFormat.Doc);
        }
        else if (extension == BookmarkStart.b("", 19))
        {
            loaded.LoadFromStream(memory, FileFormat.Rtf);
        }
        else if (extension == BookmarkStart.b("", 19) || extension == BookmarkStart.b("", 19))
        {
            loaded.LoadFromStream(memory, FileFormat.Html);
        }

        if (loaded.Sections.Count > 0)
        {
            // The static flag stays on only while the source items are cloned.
            Document.IsCloneParagraphCheckFormat = true;
            foreach (Section section in loaded.Sections)
            {
                foreach (DocumentObject child in section.Body.Items)
                {
                    // A paragraph headed for a ParagraphItemCollection is flattened into its
                    // inline items. Children for any target that is not a BodyRegionCollection go
                    // to the current document's last section body instead of the collection.
                    if (collection is ParagraphItemCollection && child is Paragraph)
                    {
                        foreach (DocumentObject paragraphItem in (child as Paragraph).Items)
                        {
                            collection.Add(paragraphItem.Clone());
                        }
                    }
                    else if (!(collection is BodyRegionCollection))
                    {
                        document.LastSection.Body.Items.Add(child.Clone());
                    }
                    else
                    {
                        collection.Add(child.Clone());
                    }
                }
            }
            Document.IsCloneParagraphCheckFormat = false;
        }

        // Only clones were kept, so the loaded document and its stream are released here.
        loaded.Close();
        loaded = null;
        memory.Dispose();
    }

    private Stream ResolveStream(string path)
    {
        String folder, fileName;
        // When the path contains this marker, it is split at its last '/': "word/sub.docx" gives
        // folder "word/" and name "sub.docx".
        if (path.Contains(BookmarkStart.b("", 4)))
        {
            folder = path.Substring(0, path.LastIndexOf('/') + 1);
            fileName = path.Substring(path.LastIndexOf('/') + 1);
            PackagePart part = FindPart(folder, fileName);
            if (part == null)
            {
                return null;
            }

            return part.ᜆ();
        }

        // Other paths are looked up as a file name under a fixed folder; a part that is not found
        // yields null.
        PackagePart rootPart = FindPart(BookmarkStart.b("", 4), path);
        if (rootPart == null)
        {
            return null;
        }

        return rootPart.ᜆ();
    }

    private void ReadCharacterFormat(XmlReader reader, CharacterFormat format)
    {
        String elementName = default(String), name = default(String);
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // Unlike the tag readers, this walk also stops at end of input, and whitespace is skipped
        // after every step.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                if ((name = reader.LocalName) != null && name == BookmarkStart.b("", 19))
                {
                    ReadRunProperties(reader, format);
                }

                reader.Read();
            }

            SkipWhitespace(reader);
        }
    }

    private void ReadStructureTagBody(XmlReader reader, StructureDocumentTag tag)
    {
        ParseElement(reader, (IDocumentObject)tag);
    }
}
