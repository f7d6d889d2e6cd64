/*
 * Writes a PDF document to a TIFF stream by one of two routes, chosen by the document's Form3Route
 * flag. Both routes first reset the document's font cache, then fill it with serialized data for
 * each embedded font the pages used, and commit it. Only after that are pages written to a
 * TableStreamBuilder, whose stream is then copied to the caller's stream. The older route renders
 * every page to a metafile first and replays those bytes as page canvases. The newer route
 * paginates the document and passes its page nodes to the builder in one call.
 */
using LanvoDex;
using LanvoDex.General.Paper.Word.Doc;
using LanvoDex.Graphics;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal class Render2Tiff
{
    private PdfDocumentBase document;
    private int quality = 80;

    internal void SetQuality(int value)
    {
        this.quality = value;
    }

    public Render2Tiff()
    {
    }

    public void Export(PdfDocumentBase doc, Stream tiffStream)
    {
        // Kept in a field, though both routes take the document as a parameter.
        this.document = doc;
        if (doc.Form3Route)
        {
            this.Convert3Route(doc, tiffStream);
        }
        else
        {
            this.Convert2Route(doc, tiffStream);
        }
    }

    private TableStreamBuilder ConvertRenderOption(TiffDocument tprDoc, bool IsPageLevel)
    {
        OptionsHolder holder = new OptionsHolder();
        holder.Options().SetDocRecognitionMode(DocRecognitionMode.Textbox);
        holder.Options().SetLineSpace(1.5f);
        holder.Options().SetAutoRemoveWhiteRegion(false);
        holder.Options().SetUsePageSetting(true);
        // Set to true by the newer route, which writes all pages in one call, and false by the
        // metafile route, which writes one page per call.
        holder.Options().PageOptions.SetPageLevel(IsPageLevel);
        TableStreamBuilder builder = new TableStreamBuilder();
        builder.Initialize(holder);
        return builder;
    }

    /// <summary>
    /// Metadata fields are matched by name where the output has one: Author to Author, Title to
    /// Title, Subject to Subject, Keywords to Keywords, the creation date to Created.
    /// </summary>
    private TiffDocument ConvertTiffDocument(PdfDocumentInformation docInf)
    {
        TiffDocument clTprDoc = new TiffDocument();
        clTprDoc.Subject = docInf.Subject;
        clTprDoc.Created = docInf.CreationDate;
        // Comments takes Creator, and Category takes the same Keywords value as Keywords.
        clTprDoc.Comments = docInf.Creator;
        clTprDoc.Category = docInf.Keywords;
        clTprDoc.Keywords = docInf.Keywords;
        clTprDoc.Author = docInf.Author;
        clTprDoc.Title = docInf.Title;
        return clTprDoc;
    }

    private void Convert2Route(PdfDocumentBase doc, Stream tiffStream)
    {
        int pageCount = doc.Pages.Count;
        TiffDocument clTprDoc = this.ConvertTiffDocument(doc.DocumentInformation);
        TableStreamBuilder builder = this.ConvertRenderOption(clTprDoc, false);
        List<byte[]> objImagebuffer = new List<byte[]>();
        PdfDocumentFontCache cache = doc.DocumentFontCache;
        // Reset before rendering, so the font entries gathered below come only from this
        // document's pages.
        cache.ResetToDefaults();
        // Every page must be rendered and stored before any is written, because the fonts they use
        // are only known once all pages are done.
        for (int num = 0; num < pageCount; num++)
        {
            using (MemoryStream objMemoryStream = new MemoryStream())
            {
                Image image = doc.RenderPageToMetafile(objMemoryStream, num);
                // ToArray copies only the written data, so no trailing buffer space is stored.
                objImagebuffer.Add(objMemoryStream.ToArray());
                image.Dispose();
                image = null;
            }
        }
        // Each alias with a cached face is serialized into bytes and stored back under that alias.
        // The cast throws if an entry is not an EmbeddedFontFace.
        foreach (string sKey in cache.AliasNames().Values)
        {
            if (cache.GetEntryValue(sKey) != null)
            {
                EmbeddedFontFace fontFace = (EmbeddedFontFace) cache.GetEntryValue(sKey);
                MemoryStream instream = new MemoryStream();
                FontDataWriter writer = FontDataWriter.Create(fontFace, instream);
                writer.Parse();
                // ToArray still returns the written bytes after a MemoryStream is closed.
                instream.Close();
                cache.SetEntryData(sKey, instream.ToArray(), true);
            }
        }
        // Fonts are committed before replay so each MetafileReader below can load them from the
        // cache.
        cache.CommitEntries();
        PdfUnitConvertor converter = new PdfUnitConvertor();
        int pageIndex = 0;
        // The buffer list is in page order, so pageIndex pairs each metafile with its source page.
        foreach (byte[] array in objImagebuffer)
        {
            Rectangle widthBounds = doc.Pages[pageIndex].RenderPage.GetBounds();
            // Page bounds are in pixels and are turned into points for the TIFF page size.
            float width = converter.ConvertFromPixels((float) widthBounds.Width, PdfGraphicsUnit.Point);
            Rectangle heightBounds = doc.Pages[pageIndex].RenderPage.GetBounds();
            float height = converter.ConvertFromPixels((float) heightBounds.Height, PdfGraphicsUnit.Point);
            SizeF ef = new SizeF(width, height);
            MetafileReader qiDoc = new MetafileReader(array);
            qiDoc.LoadFromCache(doc.DocumentFontCache);
            TiffRender tiffFontCached = new TiffRender();
            TiffReadMethod tiffReadFactory = new TiffReadMethod(qiDoc, tiffFontCached);
            DocumentNode pageCanvas = tiffReadFactory.GetPageCanvas(ef, false);
            TiffPage tiffPage = new TiffPage(ef.Width, ef.Height);
            tiffPage.Canvas = pageCanvas;
            // A one-element list is written on each pass, so the builder receives pages one at a
            // time.
            ArrayList al = new ArrayList();
            al.Add(tiffPage);
            builder.Write(al);
            pageIndex++;
        }
        cache.CommitEntries();
        Stream dataStream = builder.GetStream();
        // Rewinds the builder's stream so the copy starts at its first byte wherever writing left
        // the position.
        dataStream.Seek(0L, SeekOrigin.Begin);
        // Copies in 4096-byte chunks until Read returns 0. The target is flushed but left open for
        // the caller.
        int count = 0x1000;
        byte[] buffer = new byte[count];
        int read = dataStream.Read(buffer, 0, buffer.Length);
        while (read > 0)
        {
            tiffStream.Write(buffer, 0, read);
            read = dataStream.Read(buffer, 0, buffer.Length);
        }
        tiffStream.Flush();
    }

    private void Convert3Route(PdfDocumentBase doc, Stream tiffStream)
    {
        int pageCount = doc.Pages.Count;
        TiffDocument clTprDoc = this.ConvertTiffDocument(doc.DocumentInformation);
        TableStreamBuilder builder = this.ConvertRenderOption(clTprDoc, true);
        ArrayList pages = new ArrayList();
        // Must run before GetPageNode, since it paginates every page and commits the fonts the
        // page nodes use.
        ConvertPaging(doc, pageCount);
        for (int num4 = 0; num4 < pageCount; num4++)
        {
            pages.Add(doc.GetPageNode(num4));
        }
        builder.Write(pages);
        Stream dataStream = builder.GetStream();
        dataStream.Seek(0L, SeekOrigin.Begin);
        int count = 0x1000;
        byte[] buffer = new byte[count];
        int read = dataStream.Read(buffer, 0, buffer.Length);
        while (read > 0)
        {
            tiffStream.Write(buffer, 0, read);
            read = dataStream.Read(buffer, 0, buffer.Length);
        }
        tiffStream.Flush();
        pages.Clear();
    }

    private static void ConvertPaging(PdfDocumentBase doc, int pagecount)
    {
        PdfDocumentFontCache cache = doc.DocumentFontCache;
        cache.ResetToDefaults();
        for (int num = 0; num < pagecount; num++)
        {
            doc.PaginateOperations(num);
        }
        foreach (string sKey in cache.AliasNames().Values)
        {
            if (cache.GetEntryValue(sKey) != null)
            {
                EmbeddedFontFace fontFace = (EmbeddedFontFace) cache.GetEntryValue(sKey);
                using (MemoryStream instream = new MemoryStream())
                {
                    FontDataWriter writer = FontDataWriter.Create(fontFace, instream);
                    writer.Parse();
                    instream.Close();
                    cache.SetEntryData(sKey, instream.ToArray(), true);
                }
            }
        }
        cache.CommitEntries();
    }
}
