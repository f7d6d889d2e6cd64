/*
 * Writes several parts of a word-processing package into an archive: a components part, the raw
 * VBA project data, a vbaData part with document events and property entries, and one part per
 * stored header or footer. Each part is built the same way. The method loads tagNames from the
 * document's namespace table, gives a fresh MemoryStream a new writer, writes the elements, and
 * adds the stream to the archive under a fixed or derived entry name. Every method here that
 * writes XML replaces the shared writer and tagNames fields, so one part must be finished before
 * the next begins. Picture watermarks also record their image under the key of the header or
 * footer that holds them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Set to true by SaveWatermark whenever it writes a picture watermark; nothing in this file
    /// sets it back to false.
    /// </summary>
    private bool hasBodyParts;
    private Dictionary<string, Dictionary<string, ImageData>> imageRecords { get { return imageRecordsByPart; } set { imageRecordsByPart = value; } } // .64's imageRecordsByPart (PartEntryMap), under a second name
    // The same table as DocxPackageWriter.Fields's headerFootersByType, under a second name.
    private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> headerFooters { get { return headerFootersByType; } set { headerFootersByType = value; } }
    /// <summary>
    /// Reset to false at the start of every SaveWatermark call, before any watermark handling for
    /// that part.
    /// </summary>
    private bool isPictureWatermark;
    /// <summary>
    /// Name table for the part currently being written. Each Save method reloads it from the
    /// document's namespace table, so its lookups only fit the part in progress.
    /// </summary>
    private Dictionary<string, string> tagNames;

    /// <summary>
    /// Builds the components part: a root element whose namespace comes from tagNames, then one
    /// componentEntry written by WriteXmlElement with a fresh identifier. The stream is then added
    /// as the archive entry named components.
    /// </summary>
    private void SaveCustomPart()
    {
        tagNames = document.DocxNameSpace.xke()["components"];
        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.aezt("components", this.tagNames["components"]);
        WriteXmlElement(stream, this.NextIdentifier(), "componentEntry", "component");
        writer.aezq();
        writer.aezv();
        archive.AddEntry("components", stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Stores the document's VbaProject as given under wordVbaData.xml, without a writer or tag
    /// table.
    /// </summary>
    private void SaveVbaProject()
    {
        this.archive.AddEntry("wordVbaData.xml", this.document.VbaProject, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Builds the vbaData part. The root attributes come from tagNames, one call per name. The
    /// docEvents and propData groups are written only when their collections are non-empty, so a
    /// document with neither gets just the root and its attributes.
    /// </summary>
    private void SaveDocumentEvents()
    {
        this.tagNames = this.document.DocxNameSpace.xke()["vbaData"];
        MemoryStream stream = new MemoryStream();
        this.writer = this.CreateWriter(stream);
        this.writer.aezr("vbaData", "attr", this.tagNames["xmlns"]);
        this.writer.aezq("name", "attr", null, this.tagNames["Name"]);
        this.writer.aezq("Language", "attr", null, this.tagNames["Language"]);
        this.writer.aezq("revised", "attr", null, this.tagNames["revised"]);
        this.writer.aezq("legacy", "attr", null, this.tagNames["legacy"]);
        this.writer.aezq("encrypted", "attr", null, this.tagNames["encrypted"]);
        this.writer.aezq("hash", "attr", null, this.tagNames["hash"]);
        this.writer.aezq("salt", "attr", null, this.tagNames["salt"]);
        this.writer.aezq("hashAlgorithmId", "attr", null, this.tagNames["hashAlgorithmId"]);
        this.writer.aezq("cipherAlgorithmId", "attr", null, this.tagNames["cipherAlgorithmId"]);
        this.writer.aezq("spinCount", "attr", null, this.tagNames["spinCount"]);
        this.writer.aezq("blockSize", "attr", null, this.tagNames["blockSize"]);
        this.writer.aezq("keyBits", "attr", null, this.tagNames["keyBits"]);
        // These four calls take their names from strings built at run time. The last of them
        // passes such a string as its value instead of a tagNames lookup.
        this.writer.aezq(BookmarkStart.b("", 18), BookmarkStart.b("", 18), null, this.tagNames[BookmarkStart.b("", 18)]);
        this.writer.aezq(BookmarkStart.b("", 18), BookmarkStart.b("", 18), null, this.tagNames[BookmarkStart.b("", 18)]);
        this.writer.aezq(BookmarkStart.b("", 18), BookmarkStart.b("", 18), null, this.tagNames[BookmarkStart.b("", 18)]);
        this.writer.aezq(BookmarkStart.b("", 18), BookmarkStart.b("", 18), null, BookmarkStart.b("", 18));
        if (this.document.DocEvents.Count > 0)
        {
            this.writer.aezr("docEvents", "attr", this.tagNames["xmlns"]);
            // Each event string is the second argument of its own docEvent call. An argument-less
            // aezq call follows it at once, the same pairing used after each group and after the
            // root.
            foreach (string current in this.document.DocEvents)
            {
                this.writer.aezr("docEvent", current, this.tagNames["xmlns"]);
                this.writer.aezq();
            }
            this.writer.aezq();
        }
        if (this.document.VbaData.Count > 0)
        {
            this.writer.aezr("propData", "attr", this.tagNames["xmlns"]);
            // Each entry writes its name twice, upper-cased and as given, then its encryption and
            // command group. GetName must not return null here, since ToUpper is called on its
            // result.
            foreach (VbaDataEntry entry in this.document.VbaData)
            {
                this.writer.aezr(BookmarkStart.b("", 18), BookmarkStart.b("", 18), this.tagNames[BookmarkStart.b("", 18)]);
                this.writer.aezq(BookmarkStart.b("", 18), BookmarkStart.b("", 18), this.tagNames[BookmarkStart.b("", 18)], entry.GetName().ToUpper());
                this.writer.aezq(BookmarkStart.b("", 18), BookmarkStart.b("", 18), this.tagNames[BookmarkStart.b("", 18)], entry.GetName());
                this.writer.aezq(BookmarkStart.b("", 18), BookmarkStart.b("", 18), this.tagNames[BookmarkStart.b("", 18)], entry.GetEncryption());
                this.writer.aezq(BookmarkStart.b("", 18), BookmarkStart.b("", 18), this.tagNames[BookmarkStart.b("", 18)], entry.GetCommandGroup());
                this.writer.aezq();
            }
            this.writer.aezq();
        }
        this.writer.aezq();
        this.writer.aezv();
        this.archive.AddEntry("vbaData", stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Visits the six header/footer types in a fixed order, even footers first and odd headers
    /// last. The archive entries are added in that order whatever the table's own order is.
    /// </summary>
    private void SaveHeaderFooters()
    {
        this.SaveHeaderFootersOfType(HeaderFooterType.FooterEven, this.document);
        this.SaveHeaderFootersOfType(HeaderFooterType.HeaderEven, this.document);
        this.SaveHeaderFootersOfType(HeaderFooterType.FooterFirstPage, this.document);
        this.SaveHeaderFootersOfType(HeaderFooterType.HeaderFirstPage, this.document);
        this.SaveHeaderFootersOfType(HeaderFooterType.FooterOdd, this.document);
        this.SaveHeaderFootersOfType(HeaderFooterType.HeaderOdd, this.document);
    }

    /// <summary>
    /// Writes every stored header or footer of one type, returning at once if the table is empty or
    /// has no entry for that type. The part number is the relationship key with every "rId"
    /// removed. For example, key rId7 gives /word/footer7.xml and footer7.xml on the header-type
    /// branch, and /word/header7.xml and header7.xml on the other branch.
    /// </summary>
    private void SaveHeaderFootersOfType(HeaderFooterType type, Document doc)
    {
        if (this.GetHeaderFootersByType().Count == 0)
        {
            return;
        }
        if (!this.GetHeaderFootersByType().ContainsKey(type))
        {
            return;
        }
        Dictionary<string, HeaderFooter> dictionary = this.GetHeaderFootersByType()[type];
        HeaderFooter headerFooter = null;
        foreach (string key in dictionary.Keys)
        {
            headerFooter = dictionary[key];
            // The three header types go through SaveWatermark; every other type goes through
            // WriteHeaderFooterPart.
            if (type == HeaderFooterType.HeaderEven || type == HeaderFooterType.HeaderFirstPage || type == HeaderFooterType.HeaderOdd)
            {
                string partPath = "/word/footer" + key.Replace("rId", "") + ".xml";
                string partName = "footer" + key.Replace("rId", "") + ".xml";
                this.SaveWatermark(headerFooter, key, partPath, partName);
            }
            else
            {
                string partPath = "/word/header" + key.Replace("rId", "") + ".xml";
                string partName = "header" + key.Replace("rId", "") + ".xml";
                this.WriteHeaderFooterPart(headerFooter, key, partPath, partName);
            }
        }
    }

    /// <summary>
    /// Writes one part with an hdr root whose namespace and attributes come from the tag table,
    /// followed by the body items. For picture watermarks, it then registers the image under this
    /// header's key before adding the stream to the archive and calling WriteEntryByKey.
    /// </summary>
    private void SaveWatermark(HeaderFooter headerFooter, string relationId, string partPath, string partName)
    {
        this.isPictureWatermark = false;
        this.tagNames = this.document.DocxNameSpace.xke()[BookmarkStart.b("", 1)];
        MemoryStream stream = new MemoryStream();
        this.writer = this.CreateWriter(stream);
        this.writer.aezr("hdr", "hdr", this.tagNames["hdr"]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        this.writer.aezq(BookmarkStart.b("", 1), BookmarkStart.b("", 1), null, this.tagNames[BookmarkStart.b("", 1)]);
        // currentParagraph is set only when a watermark exists, so the removal step at the end
        // runs only then. Clearing it first keeps a paragraph left over from an earlier part from
        // being changed.
        this.currentParagraph = null;
        if (headerFooter.Watermark.Type != WatermarkType.NoWatermark)
        {
            this.currentParagraph = this.GetOrCreateHeaderParagraph(headerFooter, headerFooter.Type);
        }
        this.WriteBodyRegions(headerFooter.Items, true);
        this.writer.aezq();
        this.writer.aezv();
        if (headerFooter.Watermark.Type == WatermarkType.PictureWatermark)
        {
            this.hasBodyParts = true;
            string key = string.Empty;
            // Finds this header's key by reference identity across every type, not from
            // relationId. The loop has no break, so the last match wins.
            foreach (HeaderFooterType type in this.headerFooters.Keys)
            {
                Dictionary<string, HeaderFooter> byKey = this.headerFooters[type];
                foreach (string id in byKey.Keys)
                {
                    if ((object)byKey[id] == (object)headerFooter)
                    {
                        key = id;
                    }
                }
            }
            this.MarkPictureKind((headerFooter.Watermark as PictureWatermark).WordPicture);
            // The first image for a key creates its map, and later images append to the existing
            // one. In the append branch, Dictionary.Add throws if that map already holds imageKey.
            if (!this.GetNestedParts().ContainsKey(key))
            {
                Dictionary<string, ImageData> images = new Dictionary<string, ImageData>();
                images.Add(this.imageKey, (headerFooter.Watermark as PictureWatermark).WordPicture.ImageRecord);
                this.GetNestedParts().Add(key, images);
            }
            else
            {
                Dictionary<string, ImageData> images = this.imageRecords[key];
                images.Add(this.imageKey, (headerFooter.Watermark as PictureWatermark).WordPicture.ImageRecord);
            }
        }
        // Removal comes after WriteBodyRegions and the closing writer calls, so this part's stream
        // is already written when the paragraph changes.
        if (this.currentParagraph != null)
        {
            this.currentParagraph.ChildObjects.Remove(headerFooter.Watermark);
            this.currentParagraph = null;
        }
        // The stream is added only after every writer call for this part has run.
        this.archive.AddEntry(partPath, stream, false, FileAttributes.Archive);
        this.WriteEntryByKey(relationId, partName);
    }
}
