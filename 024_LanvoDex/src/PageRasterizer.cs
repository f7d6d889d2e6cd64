/*
 * Writes an inclusive page range of a PDF document into a package that a DocumentWriter3 saves to
 * the caller's stream, optionally under the invariant culture. In PS mode each page's GetPageImage
 * result goes to a writer in image mode. Otherwise each page is saved to a memory stream, rendered
 * by PageRenderer3 at its size in points and added as a PageSizeItem. Before any page is added,
 * every path resets the font cache, prepares all pages, registers font subsets and emits font
 * resources; Finish then precedes saving the package.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using LanvoDex;
using LanvoDex.Graphics;

/// <summary>
/// This class is used to save a PDF document as a multi-page
/// document to the stream.
/// </summary>
class PageRasterizer
{
    /// <summary>
    /// Threshold on the whole document's page count, not the range size: a 60-page document takes
    /// ConvertSmall, a 61-page one ConvertLarge, even when only one page is requested.
    /// </summary>
    private const int MaxDirectPageCount = 60;

    /// <summary>
    /// Set only on the non-PS path, to the document of the latest such conversion.
    /// </summary>
    private PdfDocumentBase currentDocument;

    /// <summary>
    /// set the image quality, value  1-100
    /// </summary>
    internal int ImageQuality { set { imageQuality = value; } }
    /// <summary>
    /// Default used until ImageQuality is assigned; the property has no getter.
    /// </summary>
    private int imageQuality = 80;

    /// <summary>
    /// Convert the pages of the PDF document in the given range.
    /// </summary>
    internal void Convert(PdfDocumentBase document, Stream stream, int startPage, int endPage)
    {
        // Stays default unless the invariant culture is switched in, in which case it holds the
        // caller's culture for the finally block.
        CultureInfo cultureInfo = default(CultureInfo);
        if (document.ConvertOptions.UseInvariantCulture)
        {
            cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Culture-sensitive formatting during conversion then uses the invariant culture
            // whatever the thread's culture was.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }
        try
        {
            // PS mode bypasses the page renderer and skips the page-count split.
            if (document.ConvertOptions.UsePsMode)
            {
                ConvertPsMode(document, stream, startPage, endPage);
            }
            else
            {
                currentDocument = document;
                // Compares the full document's page count with MaxDirectPageCount to choose
                // between buffering all page streams and handling one page at a time.
                if (document.Pages.Count <= MaxDirectPageCount)
                {
                    ConvertSmall(document, stream, startPage, endPage);
                }
                else
                {
                    ConvertLarge(document, stream, startPage, endPage);
                }
            }
        }
        finally
        {
            if (document.ConvertOptions.UseInvariantCulture)
            {
                // Runs even when a conversion path throws, so the thread's culture is always
                // restored after a switch.
                System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            }
        }
    }

    /// <summary>
    /// conver a pdf document to multi-page format
    /// </summary>
    /// <param name="document"></param>
    /// <param name="stream"></param>
    public void Convert(PdfDocumentBase document, Stream stream)
    {
        // Converts every page: for 5 pages the range is 0 to 4; for an empty document endPage is
        // -1 and the page loops do not run.
        Convert(document, stream, 0, document.Pages.Count - 1);
    }

    private DocumentWriter3 CreateWriter(PdfMetadata metadata)
    {
        ContentWriter5 contentWriter = new ContentWriter5();
        // The writer takes both the metadata and a fresh ContentWriter5, so each conversion gets
        // its own writer.
        DocumentWriter3 writer = new DocumentWriter3(metadata, contentWriter);
        return writer;
    }

    private PdfMetadata CreateMetadata(PdfDocumentInformation information)
    {
        PdfMetadata metadata = new PdfMetadata();
        // Any exception from these setters is swallowed; the metadata keeps whatever fields were
        // set before the failure and is still returned.
        try
        {
            metadata.SetAuthor(information.Author);
            metadata.SetCreationDate(information.CreationDate);
            metadata.SetCreator(information.Creator);
            metadata.SetKeywords(information.Keywords);
            metadata.SetSubject(information.Subject);
            metadata.SetTitle(information.Title);
        }
        catch { }

        return metadata;
    }

    private void ConvertLarge(PdfDocumentBase document, Stream stream, int startPage, int endPage)
    {
        int pageCount = document.Pages.Count;
        PdfMetadata metadata = CreateMetadata(document.DocumentInformation);
        DocumentWriter3 writer = CreateWriter(metadata);
        List<Stream> pageStreams = new List<Stream>();
        FontCache fontCache = document.DocumentFontCache;
        // The cache is reset, then every page of the document, not only those in the range, is
        // prepared before the font names are walked.
        fontCache.ResetFonts();
        int pageIndex;
        for (pageIndex = 0; pageIndex < pageCount; pageIndex++)
        {
            document.PreparePage(pageIndex);
        }
        foreach (string fontName in fontCache.GetNameMap().Values)
        {
            // Names whose font lookup returns null are skipped; any other font is cast to
            // EmbeddedFont.
            if (fontCache.GetFont(fontName) != null)
            {
                EmbeddedFont font = (EmbeddedFont)fontCache.GetFont(fontName);
                MemoryStream fontStream = new MemoryStream();
                try
                {
                    FontSubsetBuilder builder = FontSubsetBuilder.Create(font, fontStream);
                    builder.Build();
                    // The subset bytes are copied out with ToArray before the memory stream is
                    // disposed in the finally block.
                    fontCache.RegisterFontData(fontName, fontStream.ToArray(), true);
                }
                finally
                {
                    if (fontStream != null) ((IDisposable)fontStream).Dispose();
                }
            }
        }
        // Called once, only after every font's subset data is registered.
        fontCache.EmitFontResources();

        PdfUnitConvertor convertor = new PdfUnitConvertor();
        // Starts equal to page and advances with it, so each page's size comes from the same page
        // that was saved.
        int sizeIndex = startPage;
        int page = startPage;
        while (page <= endPage)
        {
            MemoryStream pageStream = new MemoryStream();
            // Each page is saved and rendered in the same iteration, so only one page stream is
            // processed at a time.
            document.SavePageAsImage(pageStream, page);// save pdf page as an image
            pageStream.Position = 0;
            // Width and height come from the page's render bounds, converted from pixels to
            // points, and set both the render size and the PageSizeItem size.
            float width = convertor.ConvertFromPixels(document.Pages[sizeIndex].RenderPage.GetBounds().Width, PdfGraphicsUnit.Point);
            float height = convertor.ConvertFromPixels(document.Pages[sizeIndex].RenderPage.GetBounds().Height, PdfGraphicsUnit.Point);
            SizeF size = new SizeF(width, height);
            PageInfo pageInfo = new PageInfo(pageStream);
            pageInfo.SetFontCache(document.DocumentFontCache);
            ClipContext clipContext = new ClipContext();
            clipContext.SetEnabled(true);
            PageRenderer3 renderer = new PageRenderer3(pageInfo, clipContext);
            // The renderer is disposed right after Render, before the element is placed on the
            // page item.
            LayoutElement2 element = renderer.Render(size, false);
            renderer.Dispose();
            PageSizeItem pageItem = new PageSizeItem(size.Width, size.Height);
            pageItem.Add3(element);
            writer.AddPage(pageItem);
            sizeIndex++;
            page++;
        }

        // Finish is called after the last page is added and before the package is saved to the
        // output stream.
        writer.Finish();
        writer.GetPackage().Save(stream);
        pageStreams.Clear();
        // Only this path disposes the document's font cache and the shared ResourceIndex instance,
        // after the package has been saved.
        fontCache.Dispose();
        ResourceIndex.GetInstance().Dispose();
    }

    /// <summary>
    /// Saves every page in the range first, then renders them in a second pass.
    /// </summary>
    private void ConvertSmall(PdfDocumentBase document, Stream stream, int startPage, int endPage)//设置从第几页开始，到第几页结束
    {
        int pageCount = document.Pages.Count;
        PdfMetadata metadata = CreateMetadata(document.DocumentInformation);// create hrader
        DocumentWriter3 writer = CreateWriter(metadata);// header and the write stream are in it.
        List<Stream> pageStreams = new List<Stream>();
        FontCache fontCache = document.DocumentFontCache;
        fontCache.ResetFonts();
        int pageIndex;
        for (pageIndex = 0; pageIndex < pageCount; pageIndex++)
        {
            document.PreparePage(pageIndex);
        }
        foreach (string fontName in fontCache.GetNameMap().Values)
        {
            if (fontCache.GetFont(fontName) != null)
            {
                EmbeddedFont font = (EmbeddedFont)fontCache.GetFont(fontName);
                MemoryStream fontStream = new MemoryStream();
                try
                {
                    FontSubsetBuilder builder = FontSubsetBuilder.Create(font, fontStream);
                    builder.Build();
                    fontCache.RegisterFontData(fontName, fontStream.ToArray(), true);
                }
                finally
                {
                    if (fontStream != null) ((IDisposable)fontStream).Dispose();
                }
            }
        }
        fontCache.EmitFontResources();

        int page = startPage;
        while (page <= endPage)
        {
            MemoryStream pageStream = new MemoryStream();
            document.SavePageAsImage(pageStream, page);// save pdf page as an image
            pageStream.Position = 0;
            // The stream is rewound before being stored, so the second pass reads each page from
            // its start.
            pageStreams.Add(pageStream);
            page++;
        }

        PdfUnitConvertor convertor = new PdfUnitConvertor();
        int sizeIndex = startPage;
        // Index 0 in pageStreams holds page startPage, so streamIndex and sizeIndex always refer
        // to the same page.
        int streamIndex = 0;
        for (; streamIndex < pageStreams.Count; )
        {
            float width = convertor.ConvertFromPixels(document.Pages[sizeIndex].RenderPage.GetBounds().Width, PdfGraphicsUnit.Point);
            float height = convertor.ConvertFromPixels(document.Pages[sizeIndex].RenderPage.GetBounds().Height, PdfGraphicsUnit.Point);
            SizeF size = new SizeF(width, height);
            PageInfo pageInfo = new PageInfo(pageStreams[streamIndex]);
            pageInfo.SetFontCache(document.DocumentFontCache);
            ClipContext clipContext = new ClipContext();
            clipContext.SetEnabled(true);
            PageRenderer3 renderer = new PageRenderer3(pageInfo, clipContext);
            LayoutElement2 element = renderer.Render(size, false);
            renderer.Dispose();
            PageSizeItem pageItem = new PageSizeItem(size.Width, size.Height);
            pageItem.Add3(element);
            writer.AddPage(pageItem);
            sizeIndex++;
            streamIndex++;
        }

        writer.Finish();
        writer.GetPackage().Save(stream);
        pageStreams.Clear();
    }

    private void ConvertPsMode(PdfDocumentBase document, Stream stream, int startPage, int endPage)
    {
        int pageCount = document.Pages.Count;
        PdfMetadata metadata = CreateMetadata(document.DocumentInformation);// create hrader
        DocumentWriter3 writer = CreateWriter(metadata);// header and the write stream are in it.
        // Runs the same reset, page preparation, subsetting and emission as the other paths before
        // any page is added.
        PrepareFonts(document, pageCount);
        // Set before the first AddPage call, so every page in this path is added in image mode.
        writer.SetImageMode(true);

        int page = startPage;
        while (page <= endPage)
        {
            // GetPageImage's result goes straight to the writer, with no size conversion or
            // PageRenderer3 step.
            writer.AddPage(document.GetPageImage(page));
            page++;
        }
        writer.Finish();
        writer.GetPackage().Save(stream);
    }

    /// <summary>
    /// Shared font preparation for PS mode, with pageCount bounding the pages prepared.
    /// </summary>
    private void PrepareFonts(PdfDocumentBase document, int pageCount)
    {
        FontCache fontCache = document.DocumentFontCache;
        fontCache.ResetFonts();
        int pageIndex;
        for (pageIndex = 0; pageIndex < pageCount; pageIndex++)
        {
            document.PreparePage(pageIndex);
        }

        foreach (string fontName in fontCache.GetNameMap().Values)
        {
            if (fontCache.GetFont(fontName) != null)
            {
                EmbeddedFont font = (EmbeddedFont)fontCache.GetFont(fontName);
                MemoryStream fontStream = new MemoryStream();
                try
                {
                    FontSubsetBuilder builder = FontSubsetBuilder.Create(font, fontStream);
                    builder.Build();
                    fontCache.RegisterFontData(fontName, fontStream.ToArray(), true);
                }
                finally
                {
                    if (fontStream != null) ((IDisposable)fontStream).Dispose();
                }
            }
        }
        fontCache.EmitFontResources();
    }
}
