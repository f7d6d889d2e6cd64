/*
 * Exports a page range of a PdfDocumentBase to a stream, choosing one of three paths from the
 * document's convert options and its page count. Each path builds a MetadataRecord from the
 * document information and wraps it in a PdfAssembler. It then prepares the font cache by running
 * bik on every page and storing written font bytes, adds one element per page in the range, and
 * writes the assembler's result to the output. The PS path adds page objects taken directly from
 * the document, while the two bitmap paths re-render each page stream through PageRenderer into a
 * Canvas4 sized in points. ExportRange can switch the thread culture to invariant for the whole
 * run and restores it afterwards.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;

internal class PdfExporter
{
    /// <summary>
    /// Documents with at most this many pages take ConvertToMemoryBmp, which holds every page
    /// stream of the range at once: a 60-page document goes there and a 61-page one goes to
    /// ConvertToMemoryBmp2.
    /// </summary>
    private const int PageCountLimit = 60;

    /// <summary>
    /// Set by ExportRange only on the two bitmap paths; a PS-mode export leaves it as it was.
    /// </summary>
    private PdfDocumentBase sourceDocument;

    private int imageQuality = 80;

    internal void SetQuality(int quality)
    {
        this.imageQuality = quality;
    }

    /// <summary>
    /// Export a page range of the PDF document to the output stream
    /// </summary>
    /// <param name="doc">PdfDocument object</param>
    /// <param name="outStream">output stream</param>
    /// <param name="startPageNumber">Start Page Number</param>
    /// <param name="endPageNumber">End Page Number</param>
    internal void ExportRange(PdfDocumentBase doc, Stream outStream, int startPageNumber, int endPageNumber)
    {
        // Stays null unless the invariant-culture option is on, in which case the finally block
        // writes the saved culture back.
        CultureInfo oldCulture = null;
        if (doc.ConvertOptions.UseInvariantCulture)
        {
            oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }
        try
        {
        // PS mode is tested before the page-count limit, so it is chosen whatever the document
        // size.
        if (doc.ConvertOptions.UsePsMode)
        {
            ConvertToMemoryPs(doc, outStream, startPageNumber, endPageNumber);
        }
        else
        {
            this.sourceDocument = doc;
            if (doc.Pages.Count <= PageCountLimit)
            {
                this.ConvertToMemoryBmp(doc, outStream, startPageNumber, endPageNumber);
            }
            else
            {
                this.ConvertToMemoryBmp2(doc, outStream, startPageNumber, endPageNumber);
            }
        }
        }
        finally
        {
        // Restores the culture saved above, also when an export step throws.
        if (doc.ConvertOptions.UseInvariantCulture)
        {
            Thread.CurrentThread.CurrentCulture = oldCulture;
        }
        }
    }

    /// <summary>
    /// Exports the whole document: for five pages the range is 0 to 4, both ends included; an empty
    /// document gives 0 to -1, so no page loop runs.
    /// </summary>
    public void Export(PdfDocumentBase doc, Stream outStream)
    {
        this.ExportRange(doc, outStream, 0, doc.Pages.Count - 1);
    }

    private PdfAssembler XCreateOutputDocument(MetadataRecord document)
    {
        // A newly constructed ExportOptions2 with no further settings is used for each output
        // document.
        var options = new ExportOptions2();
        var output = new PdfAssembler(document, options);
        return output;
    }

    private MetadataRecord GetInputDocument(PdfDocumentInformation doc)
    {
        var record = new MetadataRecord();

        // If one setter throws, the empty catch skips the fields after it and the partly filled
        // record is still returned, so a metadata error does not stop the export.
        try
        {
            record.atsa(doc.Author);
            record.atrw(doc.CreationDate);
            record.atse(doc.Creator);
            record.atsf(doc.Keywords);
            record.atsc(doc.Subject);
            record.atry(doc.Title);
        }
        catch
        {
        }
        return record;
    }

    /// <summary>
    /// Export PDF to outStream, rendering one page stream at a time.
    /// </summary>
    /// <param name="doc">The input PDF</param>
    /// <param name="outStream">Output stream</param>
    private void ConvertToMemoryBmp2(PdfDocumentBase doc, Stream outStream, int startIndex, int endIndex)
    {
        var count = doc.Pages.Count;
        var document = GetInputDocument(doc.DocumentInformation);
        var output = XCreateOutputDocument(document);
        var streamCollection = new List<Stream>();

        var cache = doc.DocumentFontCache;
        // bik runs for every page of the document, not only the requested range, between xcs and
        // the font pass below.
        cache.xcs();
        for (var i = 0; i < count; i++)
        {
            doc.bik(i);
        }
        foreach (var font in cache.xcn().Values)
        {
            // Only fonts whose lookup is non-null are written; the result is cast to TrueTypeFont,
            // so any other type there would throw InvalidCastException.
            if (cache.__nef2d127de37b942baad06145(font) != null)
            {
                var installedFont = (TrueTypeFont)cache.__nef2d127de37b942baad06145(font);
                using (var tmpPage = new MemoryStream())
                {
                    var fontSubSetter = ContentWriter.aeun((ContentStream4)installedFont, tmpPage);
                    fontSubSetter.aeun();

                    // The bytes copied out of the temporary stream are stored under the same font
                    // key before the using block disposes that stream.
                    cache.xcq(font, tmpPage.ToArray(), true);
                }
            }
        }
        cache.xcp();

        //create streams
        var convertor = new PdfUnitConvertor();
        // Both indexes start at startIndex and advance together, so each iteration renders and
        // sizes the same page.
        var pageInAllIndex = startIndex;
        var tmpPageIndex = startIndex;
        while (tmpPageIndex <= endIndex)
        {
            // Each page stream is created, filled and consumed within one iteration, unlike
            // ConvertToMemoryBmp, which fills all streams before rendering any.
            var memStream = new MemoryStream();
            doc.bik((Stream)memStream, tmpPageIndex);
            // Rewinds so PageContext3 reads the page content from the start instead of from where
            // bik stopped writing.
            memStream.Position = 0;

            // Size is read through pageInAllIndex, which starts at startIndex, so the size comes
            // from the page being rendered.
            var width = convertor.ConvertFromPixels(doc.Pages[pageInAllIndex].RenderPage.zve().Width, PdfGraphicsUnit.Point);
            var height = convertor.ConvertFromPixels(doc.Pages[pageInAllIndex].RenderPage.zve().Height, PdfGraphicsUnit.Point);
            var pageSize = new SizeF(width, height);
            // import page
            var pageContext = new PageContext3(memStream);
            // Passes the cache prepared above, so the font bytes stored by xcq are in place before
            // this page is rendered.
            pageContext.aivi(doc.DocumentFontCache);
            var renderOptions = new RenderOptions4();
            renderOptions.atcd(true);
            var renderer = new PageRenderer(pageContext, renderOptions);
            var template = renderer.lva(pageSize, false);
            // The renderer is disposed right after lva returns; only the returned template is used
            // afterwards.
            renderer.Dispose();
            //create new page
            var page = new Canvas4(pageSize.Width, pageSize.Height);
            page.__n454f63ac30c8322997ef025e((ChartElement)template);
            output.wmk((ChartElement)page);
            pageInAllIndex++;
            tmpPageIndex++;
        }
        // The finishing call runs once after all pages are added, and only then is the result
        // written to outStream.
        output.__n535fa30d7e25dd8a49f15367();
        output.wml().vkc(outStream);
        streamCollection.Clear();
        // Unlike ConvertToMemoryBmp, this path disposes the document's font cache and the object
        // returned by RenderContextPool.trn() once output is written.
        cache.Dispose();
        RenderContextPool.trn().Dispose();
    }

    /// <summary>
    /// Export PDF to outStream, collecting all page streams first.
    /// </summary>
    /// <param name="doc">The input PDF</param>
    /// <param name="outStream">Output stream</param>
    private void ConvertToMemoryBmp(PdfDocumentBase doc, Stream outStream, int startIndex, int endIndex)
    {
        var count = doc.Pages.Count;
        var document = GetInputDocument(doc.DocumentInformation);
        var output = XCreateOutputDocument(document);
        var streamCollection = new List<Stream>();

        var cache = doc.DocumentFontCache;
        cache.xcs();
        for (var i = 0; i < count; i++)
        {
            doc.bik(i);
        }
        foreach (var font in cache.xcn().Values)
        {
            if (cache.__nef2d127de37b942baad06145(font) != null)
            {
                var installedFont = (TrueTypeFont)cache.__nef2d127de37b942baad06145(font);
                using (var tmpPage = new MemoryStream())
                {
                    var fontSubSetter = ContentWriter.aeun((ContentStream4)installedFont, tmpPage);
                    fontSubSetter.aeun();

                    cache.xcq(font, tmpPage.ToArray(), true);
                }
            }
        }
        cache.xcp();

        // For startIndex 2 and endIndex 4, pages 2, 3 and 4 are written to streams that sit at
        // list positions 0, 1 and 2.
        for (var i = startIndex; i <= endIndex; i++)
        {
            //create memory stream
            var memoryStream = new MemoryStream();
            doc.bik((Stream)memoryStream, i);
            memoryStream.Position = 0;
            streamCollection.Add(memoryStream);
        }

        //create streams
        var convertor = new PdfUnitConvertor();
        var pageInAllIndex = startIndex;
        // tmpPageIndex walks list positions from 0 while pageInAllIndex walks document pages from
        // startIndex, so position 0 pairs with page 2 in the example above.
        var tmpPageIndex = 0;
        while (tmpPageIndex < streamCollection.Count)
        {
            // pageInAllIndex starts at startIndex like the streams, so sizes are taken from the
            // pages in the range.
            var width = convertor.ConvertFromPixels(doc.Pages[pageInAllIndex].RenderPage.zve().Width, PdfGraphicsUnit.Point);
            var height = convertor.ConvertFromPixels(doc.Pages[pageInAllIndex].RenderPage.zve().Height, PdfGraphicsUnit.Point);
            var pageSize = new SizeF(width, height);
            // import page
            var pageContext = new PageContext3(streamCollection[tmpPageIndex]);
            pageContext.aivi(doc.DocumentFontCache);
            var renderOptions = new RenderOptions4();
            renderOptions.atcd(true);
            var renderer = new PageRenderer(pageContext, renderOptions);
            var template = renderer.lva(pageSize, false);
            renderer.Dispose();
            //create new page
            var page = new Canvas4(pageSize.Width, pageSize.Height);
            page.__n454f63ac30c8322997ef025e((ChartElement)template);
            output.wmk((ChartElement)page);

            pageInAllIndex++;
            tmpPageIndex++;
        }
        output.__n535fa30d7e25dd8a49f15367();
        output.wml().vkc(outStream);
        streamCollection.Clear();
    }

    /// <summary>
    /// Export PDF to outStream in PS mode.
    /// </summary>
    /// <param name="doc">The input PDF</param>
    /// <param name="outStream">Output stream</param>
    private void ConvertToMemoryPs(PdfDocumentBase doc, Stream outStream, int startIndex, int endIndex)
    {
        var count = doc.Pages.Count;
        var document = GetInputDocument(doc.DocumentInformation);
        var output = XCreateOutputDocument(document);

        // Same cache preparation as the bitmap paths, done here through LoadPdfPages before any
        // page is added.
        LoadPdfPages(doc, count);
        // Called once before the page loop, ahead of the first page element.
        output.wmk(true);

        var index = startIndex;
        while (index <= endIndex)
        {
            // Pages come straight from doc.bim and are cast to ChartElement, with no stream
            // re-rendering or size conversion.
            output.wmk((ChartElement)doc.bim(index));
            index++;
        }

        output.__n535fa30d7e25dd8a49f15367();
        output.wml().vkc(outStream);
    }

    /// <summary>
    /// Runs xcs, bik on every page, the per-font write and store through xcq, then xcp, in that
    /// order, on the document's font cache.
    /// </summary>
    private void LoadPdfPages(PdfDocumentBase doc, int count)
    {
        var cache = doc.DocumentFontCache;
        cache.xcs();
        for (var i = 0; i < count; i++)
        {
            doc.bik(i);
        }
        foreach (var font in cache.xcn().Values)
        {
            if (cache.__nef2d127de37b942baad06145(font) != null)
            {
                var installedFont = (TrueTypeFont)cache.__nef2d127de37b942baad06145(font);
                using (var tmpPage = new MemoryStream())
                {
                    var fontSubSetter = ContentWriter.aeun((ContentStream4)installedFont, tmpPage);
                    fontSubSetter.aeun();

                    cache.xcq(font, tmpPage.ToArray(), true);
                }
            }
        }
        cache.xcp();
    }
}
