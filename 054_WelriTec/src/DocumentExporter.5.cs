/*
 * Writes document package parts: the main part, with optional event and VBA entries, and one part
 * for each header or footer entry. Each part is built in its own MemoryStream through a writer
 * from CreateWriter and then handed to the archive. Header entries go through WriteWatermark,
 * which inserts the watermark into a paragraph found or created by GetWatermarkParagraph, writes
 * the body regions, and then removes the watermark again. Footer entries go to WriteHeaderFooter.
 * The writer and namespaceMap fields are replaced at the start of each part, so after a call they
 * refer only to the last part written.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System.IO;

internal partial class DocumentExporter : IDisposable
{

    private void WriteMainPart()
    {
        // Replaces the shared namespaceMap, so any later lookup in it uses this part's namespaces
        // until another part swaps it again.
        namespaceMap = document.DocxNameSpace.ᜃ()[BookmarkStart.b("", 13)];
        MemoryStream stream = new MemoryStream();
        // The writer field is reassigned here and the earlier writer is dropped, so writing for
        // this part must finish before another part method runs.
        writer = CreateWriter(stream);
        writer.ᜂ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, namespaceMap[BookmarkStart.b("", 13)]);
        writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), (string)null, BookmarkStart.b("", 13));

        // The events block is emitted only when DocEvents holds at least one name, and each name
        // is written once in the collection's order.
        if (document.DocEvents.Count > 0)
        {
            writer.ᜂ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
            foreach (string eventName in document.DocEvents)
            {
                writer.ᜂ(BookmarkStart.b("", 13), eventName, namespaceMap[BookmarkStart.b("", 13)]);
                writer.ᜁ();
            }
            writer.ᜁ();
        }

        if (document.VbaData.Count > 0)
        {
            writer.ᜂ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
            // Each VBA item writes four values: FirstValue upper-cased, FirstValue unchanged,
            // SecondValue and ThirdValue. For example, a FirstValue of "module1" yields "MODULE1"
            // followed by "module1".
            foreach (var item in document.VbaData)
            {
                writer.ᜂ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)]);
                writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], item.FirstValue().ToUpper());
                writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], item.FirstValue());
                writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], item.SecondValue());
                writer.ᜀ(BookmarkStart.b("", 13), BookmarkStart.b("", 13), namespaceMap[BookmarkStart.b("", 13)], item.ThirdValue());
                writer.ᜁ();
            }
            writer.ᜁ();
        }

        writer.ᜁ();
        writer.ᜅ();
        // The stream is passed to the archive only after the closing writer calls, with false and
        // FileAttributes.Archive as the remaining arguments.
        archive.ᜁ(BookmarkStart.b("", 13), stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Walks the six types in a fixed order, even-page, then first-page, then odd-page, with the
    /// footer before the header in each pair. Each type is written only if the map holds it.
    /// </summary>
    private void WriteHeadersFooters()
    {
        this.WriteHeaderFooterPart(HeaderFooterType.FooterEven, document);
        this.WriteHeaderFooterPart(HeaderFooterType.HeaderEven, document);
        this.WriteHeaderFooterPart(HeaderFooterType.FooterFirstPage, document);
        this.WriteHeaderFooterPart(HeaderFooterType.HeaderFirstPage, document);
        this.WriteHeaderFooterPart(HeaderFooterType.FooterOdd, document);
        this.WriteHeaderFooterPart(HeaderFooterType.HeaderOdd, document);
    }

    private void WriteHeaderFooterPart(HeaderFooterType type, Document doc)
    {
        // Returns without writing when the map is empty or has no entry for this type, so absent
        // types produce no part.
        if (this.HeaderFooterMap().Count == 0)
        {
            return;
        }
        if (!this.HeaderFooterMap().ContainsKey(type))
        {
            return;
        }

        Dictionary<string, HeaderFooter> entries = this.HeaderFooterMap()[type];
        HeaderFooter headerFooter = null;
        string partName;
        string relationName;
        // Each key yields one part. Header types are routed to WriteWatermark and footer types to
        // WriteHeaderFooter.
        foreach (string key in entries.Keys)
        {
            headerFooter = entries[key];
            if (type == HeaderFooterType.HeaderEven
                || type == HeaderFooterType.HeaderFirstPage
                || type == HeaderFooterType.HeaderOdd)
            {
                // The part and relation names wrap the key in a constant prefix and suffix after
                // string.Replace strips every occurrence of a constant substring from the key, not
                // just the first.
                partName = BookmarkStart.b("", 15) + key.Replace(BookmarkStart.b("", 15), "") + BookmarkStart.b("", 15);
                relationName = BookmarkStart.b("", 15) + key.Replace(BookmarkStart.b("", 15), "") + BookmarkStart.b("", 15);
                this.WriteWatermark(headerFooter, key, partName, relationName);
            }
            else
            {
                partName = BookmarkStart.b("", 15) + key.Replace(BookmarkStart.b("", 15), "") + BookmarkStart.b("", 15);
                relationName = BookmarkStart.b("", 15) + key.Replace(BookmarkStart.b("", 15), "") + BookmarkStart.b("", 15);
                this.WriteHeaderFooter(headerFooter, key, partName, relationName);
            }
        }
    }

    private void WriteWatermark(HeaderFooter headerFooter, string key, string partName, string relationName)
    {
        // Clears the pending-watermark flag before this header part is written.
        this.watermarkPending = false;
        this.namespaceMap = document.DocxNameSpace.ᜃ()[BookmarkStart.b("", 11)];
        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.ᜂ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        writer.ᜀ(BookmarkStart.b("", 11), BookmarkStart.b("", 11), (string)null, namespaceMap[BookmarkStart.b("", 11)]);
        // Resets currentParagraph so that a paragraph left from an earlier part is never used for
        // the removal step below.
        this.currentParagraph = null;

        // The watermark is inserted into the content before WriteBodyRegions runs, so it is
        // written as part of the header's regions.
        if (headerFooter.Watermark.Type != WatermarkType.NoWatermark)
        {
            this.currentParagraph = GetWatermarkParagraph(headerFooter, headerFooter.Type);
        }
        this.WriteBodyRegions(headerFooter.Items, true);
        writer.ᜁ();
        writer.ᜅ();

        // A picture watermark also sets containsBitmap and records its image under the key of this
        // header entry.
        if (headerFooter.Watermark.Type == WatermarkType.PictureWatermark)
        {
            this.containsBitmap = true;
            string imageKey = string.Empty;
            // Scans every entry of every type for this exact HeaderFooter instance. The last match
            // wins, and imageKey stays string.Empty if there is no match.
            foreach (HeaderFooterType type in this.HeaderFooterMap().Keys)
            {
                Dictionary<string, HeaderFooter> entries = this.HeaderFooterMap()[type];
                foreach (string entryKey in entries.Keys)
                {
                    if (entries[entryKey] == headerFooter)
                    {
                        imageKey = entryKey;
                    }
                }
            }

            PictureWatermark watermark = headerFooter.Watermark as PictureWatermark;
            this.TrackPictureKind(watermark.WordPicture);
            Dictionary<string, EmbeddedImage> images;
            // A new dictionary is registered for an unseen key. Otherwise the existing one is
            // taken from imageRelationsByPart. Dictionary.Add throws if this.Suffix is already
            // present in it.
            if (!NestedStates().ContainsKey(imageKey))
            {
                images = new Dictionary<string, EmbeddedImage>();
                images.Add(this.Suffix, watermark.WordPicture.ImageRecord);
                NestedStates().Add(imageKey, images);
            }
            else
            {
                images = imageRelationsByPart[imageKey];
                images.Add(this.Suffix, watermark.WordPicture.ImageRecord);
            }
        }

        // Removes the watermark that GetWatermarkParagraph inserted, leaving the document model as
        // it was before export. This runs only when a paragraph was chosen.
        if (this.currentParagraph != null)
        {
            this.currentParagraph.ChildObjects.Remove(headerFooter.Watermark);
            this.currentParagraph = null;
        }

        // The part is handed to the archive under partName, then WriteNamedPart is called with the
        // key and the relation name.
        archive.ᜁ(partName, stream, false, FileAttributes.Archive);
        this.WriteNamedPart(key, relationName);
    }

    /// <summary>
    /// Returns null for footer types. For header types it picks or creates a paragraph and inserts
    /// the watermark at index 0 of its items, so the watermark comes before any existing content.
    /// </summary>
    private Paragraph GetWatermarkParagraph(HeaderFooter headerFooter, HeaderFooterType type)
    {
        if (type != HeaderFooterType.HeaderEven
            && type != HeaderFooterType.HeaderOdd
            && type != HeaderFooterType.HeaderFirstPage)
        {
            return null;
        }

        Paragraph paragraph = null;
        BodyRegionCollection items = headerFooter.Items;
        // An empty header gets a fresh paragraph as its only item.
        if (items.Count == 0)
        {
            paragraph = new Paragraph(items.Owner.Document);
            items.Insert(0, paragraph);
        }
        else
        {
            Paragraph firstParagraph = null;
            if (headerFooter.Paragraphs.Count > 0)
            {
                firstParagraph = headerFooter.Paragraphs[0];
            }

            BodyRegion first;
            // Uses the header's first paragraph unless there is none or the first item is a
            // structured tag. For example, with items [Table, P] the watermark goes into P, but
            // with items [Table] alone it falls to the table lookup.
            if (firstParagraph == null || items[0] is StructureDocumentTag)
            {
                first = items[0];
            }
            else
            {
                first = firstParagraph;
            }

            if (first is Table || first is StructureDocumentTag)
            {
                if (first is Table)
                {
                    paragraph = this.FindTableParagraph(first as Table);
                }
                else
                {
                    paragraph = this.FindTagParagraph(first as StructureDocumentTag);
                }

                // When no paragraph is found inside the table or tag, a new paragraph is inserted
                // at position 0 of the owning section's header of this type, which is indexed by
                // the type's integer value.
                if (paragraph == null)
                {
                    Section section = items.Owner.OwnerBase as Section;
                    paragraph = new Paragraph(section.Document);
                    section.HeadersFooters[(int)type].Items.Insert(0, paragraph);
                }
            }
            else
            {
                paragraph = first as Paragraph;
            }
        }

        paragraph.Items.Insert(0, headerFooter.Watermark);
        return paragraph;
    }

    /// <summary>
    /// Looks only at the tag's first child. A paragraph is returned directly, a table is searched
    /// with FindTableParagraph, and an empty tag or any other child gives null, which leads the
    /// caller to create a new paragraph.
    /// </summary>
    private Paragraph FindTagParagraph(StructureDocumentTag tag)
    {
        if (tag.ChildObjects.Count == 0)
        {
            return null;
        }
        if (tag.ChildObjects[0] is Paragraph)
        {
            return tag.ChildObjects[0] as Paragraph;
        }
        if (tag.ChildObjects[0] is Table)
        {
            return this.FindTableParagraph(tag.ChildObjects[0] as Table);
        }
        return null;
    }

}
