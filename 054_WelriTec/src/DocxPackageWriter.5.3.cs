/*
 * Writes several parts of the package: adit.VbaProject, one XML part that carries namespace
 * declarations, document event names and VBA data entries, and one XML part per header or footer.
 * Each XML part is built the same way. namespaceMap is chosen from adit.DocxNameSpace and a fresh
 * writer over a MemoryStream replaces the shared writer field. Elements are then opened with vco,
 * given attributes with vcp and closed with vcq, and after vct the stream goes to adis.afjq under
 * its part name. Because writer, namespaceMap and lastParagraph are instance fields, one part must
 * be finished before the next one starts.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Collections.Generic;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Passes adit.VbaProject to adis.afjq unchanged under a fixed name, with the same false flag
    /// and Archive attribute that the XML parts use.
    /// </summary>
    private void WriteVbaProject()
    {
        adis.afjq(ColumnCollection.b("", 5), adit.VbaProject, false, FileAttributes.Archive);
    }

    private void WriteDocumentParts()
    {
        int num = 10;
        // The namespace set is looked up by name, so the key must exist in the dictionary returned
        // by aelb() or the indexer throws; every later namespaceMap lookup in this method is bound
        // by the same rule.
        namespaceMap = adit.DocxNameSpace.aelb()[ColumnCollection.b("", num)];
        MemoryStream memoryStream = new MemoryStream();
        // Reassigns the shared writer field, so any part still being written through the old
        // writer must be complete before this point.
        writer = CreateXmlWriter(memoryStream);
        writer.vco(ColumnCollection.b("", num), ColumnCollection.b("", num), namespaceMap[ColumnCollection.b("", num)]);
        // Each of these calls passes null in the third position and a namespace value from
        // namespaceMap in the fourth; the VBA entry calls below use the third position for a
        // namespace and the fourth for a value.
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, namespaceMap[ColumnCollection.b("", num)]);
        writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), null, ColumnCollection.b("", num));
        // The event block is written only when there is at least one event, so an empty DocEvents
        // list leaves no empty wrapper element.
        if (adit.DocEvents.Count > 0)
        {
            writer.vco(ColumnCollection.b("", num), ColumnCollection.b("", num), namespaceMap[ColumnCollection.b("", num)]);
            foreach (string current in adit.DocEvents)
            {
                // Each event string is passed where the other vco calls pass a fixed string, and
                // its element is closed at once, so it has no children or attributes.
                writer.vco(ColumnCollection.b("", num), current, namespaceMap[ColumnCollection.b("", num)]);
                writer.vcq();
            }
            writer.vcq();
        }
        if (adit.VbaData.Count > 0)
        {
            writer.vco(ColumnCollection.b("", num), ColumnCollection.b("", num), namespaceMap[ColumnCollection.b("", num)]);
            foreach (VbaDataEntry current2 in adit.VbaData)
            {
                writer.vco(ColumnCollection.b("", num), ColumnCollection.b("", num), namespaceMap[ColumnCollection.b("", num)]);
                // The same hpq() value is written twice, first in upper case and then as it
                // stands; hpr() and hps() are written unchanged.
                writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), namespaceMap[ColumnCollection.b("", num)], current2.hpq().ToUpper());
                writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), namespaceMap[ColumnCollection.b("", num)], current2.hpq());
                writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), namespaceMap[ColumnCollection.b("", num)], current2.hpr());
                writer.vcp(ColumnCollection.b("", num), ColumnCollection.b("", num), namespaceMap[ColumnCollection.b("", num)], current2.hps());
                writer.vcq();
            }
            writer.vcq();
        }
        // This vcq closes the root element opened first, balancing every vco in the method; vct
        // must follow it before the stream is saved.
        writer.vcq();
        writer.vct();
        adis.afjq(ColumnCollection.b("", num), memoryStream, false, FileAttributes.Archive);
    }
    /// <summary>
    /// Runs every header and footer type in a fixed order; each type with no entries in admi() is
    /// skipped inside WriteHeaderFooterType.
    /// </summary>
    private void WriteAllHeaderFooters()
    {
        WriteHeaderFooterType(WelriTec.Documents.HeaderFooterType.FooterEven, adit);
        WriteHeaderFooterType(WelriTec.Documents.HeaderFooterType.HeaderEven, adit);
        WriteHeaderFooterType(WelriTec.Documents.HeaderFooterType.FooterFirstPage, adit);
        WriteHeaderFooterType(WelriTec.Documents.HeaderFooterType.HeaderFirstPage, adit);
        WriteHeaderFooterType(WelriTec.Documents.HeaderFooterType.FooterOdd, adit);
        WriteHeaderFooterType(WelriTec.Documents.HeaderFooterType.HeaderOdd, adit);
    }
    private void WriteHeaderFooterType(WelriTec.Documents.HeaderFooterType type, Document document)
    {
        // Types absent from admi() produce no part, so a section without, for example, an
        // even-page footer writes nothing for it.
        if (!this.admi().ContainsKey(type))
        {
            return;
        }
        if (this.admi().Count == 0)
        {
            return;
        }
        Dictionary<string, WelriTec.HeaderFooter> dictionary = this.admi()[type];
        WelriTec.HeaderFooter headerFooter = null;
        foreach (string current in dictionary.Keys)
        {
            headerFooter = dictionary[current];
            // Every occurrence of one fixed string is stripped from the key before it is wrapped,
            // so a single key yields both the part path (text) and the relationship target
            // (text2).
            string text = ColumnCollection.b("", 4) + current.Replace(ColumnCollection.b("", 4), "") + ColumnCollection.b("", 4);
            string text2 = ColumnCollection.b("", 4) + current.Replace(ColumnCollection.b("", 4), "") + ColumnCollection.b("", 4);
            // Only the three header types go to WriteWatermark; all footer types are written by
            // WriteHeaderFooterPart and never get a watermark.
            if (type != WelriTec.Documents.HeaderFooterType.HeaderFirstPage && type != WelriTec.Documents.HeaderFooterType.HeaderOdd && type != WelriTec.Documents.HeaderFooterType.HeaderEven)
            {
                this.WriteHeaderFooterPart(headerFooter, current, text, text2);
            }
            else
            {
                this.WriteWatermark(headerFooter, current, text, text2);
            }
        }
    }
    /// <summary>
    /// Serializes one header part. A non-empty watermark is added to a paragraph before the body is
    /// written and removed afterward, so the document model ends as it was. Picture watermarks also
    /// register their image under this header's key. Finally the part is saved and WriteNamedParts
    /// is called with the id and target.
    /// </summary>
    private void WriteWatermark(WelriTec.HeaderFooter headerFooter, string id, string partPath, string target)
    {
        this.isDirty = false;
        this.namespaceMap = this.adit.DocxNameSpace.aelb()[ColumnCollection.b("", 0)];
        MemoryStream memoryStream = new MemoryStream();
        this.writer = this.CreateXmlWriter(memoryStream);
        this.writer.vco(ColumnCollection.b("", 0), ColumnCollection.b("", 0), this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        this.writer.vcp(ColumnCollection.b("", 0), ColumnCollection.b("", 0), null, this.namespaceMap[ColumnCollection.b("", 0)]);
        // lastParagraph is cleared first so that a paragraph left over from an earlier header is
        // never touched by the removal step below.
        this.lastParagraph = null;
        if (headerFooter.Watermark.Type != WelriTec.Documents.WatermarkType.NoWatermark)
        {
            this.lastParagraph = this.GetWatermarkParagraph(headerFooter, headerFooter.Type);
        }
        // The body must be written while the watermark sits in lastParagraph, or the watermark is
        // left out of the part.
        this.WriteBodyRegions(headerFooter.Items, true);
        this.writer.vcq();
        this.writer.vct();
        if (headerFooter.Watermark.Type == WelriTec.Documents.WatermarkType.PictureWatermark)
        {
            this.adjd = true;
            string key = string.Empty;
            // Finds the key by object identity across all types. If several entries hold this same
            // object, the last one wins. If none does, the key stays empty.
            foreach (WelriTec.Documents.HeaderFooterType current in this.headerFooters.Keys)
            {
                foreach (string current2 in this.headerFooters[current].Keys)
                {
                    if (this.headerFooters[current][current2] == headerFooter)
                    {
                        key = current2;
                    }
                }
            }
            this.TrackPictureType(((headerFooter.Watermark as WelriTec.PictureWatermark)).WordPicture);
            // The image goes into a per-key dictionary under imageKey; a second Add with the same
            // imageKey for the same key throws, because Dictionary.Add rejects duplicate keys.
            if (!this.EnsurePartsByFolder().ContainsKey(key))
            {
                Dictionary<string, BlipImage> dictionary = new Dictionary<string, BlipImage>();
                dictionary.Add(this.imageKey, ((headerFooter.Watermark as WelriTec.PictureWatermark)).WordPicture.ImageRecord);
                this.EnsurePartsByFolder().Add(key, dictionary);
            }
            else
            {
                Dictionary<string, BlipImage> dictionary = this.imageRelationships[key];
                dictionary.Add(this.imageKey, ((headerFooter.Watermark as WelriTec.PictureWatermark)).WordPicture.ImageRecord);
            }
        }
        // Undoes the insertion made by GetWatermarkParagraph once serialization is done, so the
        // watermark is not left among the header's children.
        if (this.lastParagraph != null)
        {
            this.lastParagraph.ChildObjects.Remove(headerFooter.Watermark);
            this.lastParagraph = null;
        }
        // The stream is saved only after vct and after the watermark has been removed.
        this.adis.afjq(partPath, memoryStream, false, FileAttributes.Archive);
        this.WriteNamedParts(id, target);
    }
    /// <summary>
    /// Picks or creates the paragraph that will carry the watermark and inserts the watermark at
    /// index 0 of its items. Non-header types return null with nothing inserted.
    /// </summary>
    private Paragraph GetWatermarkParagraph(WelriTec.HeaderFooter headerFooter, WelriTec.Documents.HeaderFooterType type)
    {
        if (type != WelriTec.Documents.HeaderFooterType.HeaderEven && type != WelriTec.Documents.HeaderFooterType.HeaderOdd && type != WelriTec.Documents.HeaderFooterType.HeaderFirstPage)
        {
            return null;
        }
        Paragraph paragraph = null;
        BodyRegionCollection bodyRegionCollection = headerFooter.Items;
        // With no items, a new paragraph becomes the header's only item.
        if (bodyRegionCollection.Count == 0)
        {
            paragraph = new Paragraph(bodyRegionCollection.Owner.Document);
            bodyRegionCollection.Insert(0, paragraph);
        }
        else
        {
            Paragraph firstParagraph = null;
            if (headerFooter.Paragraphs.Count > 0)
            {
                firstParagraph = headerFooter.Paragraphs[0];
            }
            DocumentObject documentObject;
            // A leading structure tag takes priority over the first paragraph. If Paragraphs is
            // empty and the first item is a table, the table path below is used.
            if (firstParagraph == null || bodyRegionCollection[0] is WelriTec.Documents.StructureDocumentTag)
            {
                documentObject = bodyRegionCollection[0];
            }
            else
            {
                documentObject = firstParagraph;
            }
            if (documentObject is WelriTec.Table || documentObject is WelriTec.Documents.StructureDocumentTag)
            {
                if (documentObject is WelriTec.Table)
                {
                    paragraph = this.GetTableParagraph(documentObject as WelriTec.Table);
                }
                else
                {
                    paragraph = this.FindFirstParagraph(documentObject as WelriTec.Documents.StructureDocumentTag);
                }
                // When the table or tag yields no paragraph, a new one is created and placed first
                // in the section's header collection at index (int)type. This relies on the owner
                // being a Section and on the enum value matching that index.
                if (paragraph == null)
                {
                    Section section = bodyRegionCollection.Owner.OwnerBase as Section;
                    paragraph = new Paragraph(section.Document);
                    section.HeadersFooters[(int)type].Items.Insert(0, paragraph);
                }
            }
            else
            {
                paragraph = (documentObject as WelriTec.Documents.Paragraph);
            }
        }
        // Index 0 places the watermark before any existing content of the paragraph.
        paragraph.Items.Insert(0, headerFooter.Watermark);
        return paragraph;
    }


    /// <summary>
    /// Looks only at the first child of the tag. A paragraph is returned as is, and a table is
    /// delegated to GetTableParagraph. An empty tag, or one whose first child is anything else,
    /// including a nested tag, returns null.
    /// </summary>
    private Paragraph FindFirstParagraph(WelriTec.Documents.StructureDocumentTag tag)
    {
        if (tag.ChildObjects.Count == 0)
        {
            return null;
        }
        if (tag.ChildObjects[0] is WelriTec.Documents.Paragraph)
        {
            return tag.ChildObjects[0] as WelriTec.Documents.Paragraph;
        }
        if (tag.ChildObjects[0] is WelriTec.Table)
        {
            return this.GetTableParagraph(tag.ChildObjects[0] as WelriTec.Table);
        }
        return null;
    }
}
