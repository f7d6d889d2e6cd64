/*
 * Registers private fonts, both from configured font files and from fonts embedded in the
 * document, into PdfParameters.PrivateFontList. It also draws laid-out pages through a
 * FontResolver onto Graphics surfaces. Every renderer is seeded from the shared StyleDictionaries,
 * BookmarkLevels and BookmarkLevel fields, and the resolver's values are copied back after a page
 * draws, so pages are meant to render in ascending order. Finished pages are either reported to
 * the document through OnPageRendered or stored in imageRegistry. ClearRenderState then runs the
 * post-render cleanup once a batch is done.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using WelriTec;

internal partial class PageLayouter : LayoutBase, IDisposable
{
    // Methods
    internal void RegisterDocumentFonts()
    {
        // The global flag is switched on before the list is built, so private fonts are enabled
        // even when no file or embedded font is found.
        DefaultSettings.UsePrivateFonts = true;
        // Clearing first means each call rebuilds the list from scratch rather than adding to
        // entries from an earlier call.
        this.PdfParameters.PrivateFontList.Clear();
        foreach (PrivateFontPath current in this.PdfParameters.PrivateFontPaths)
        {
            // Configured paths whose file is absent are skipped silently, with no error.
            if (!File.Exists(current.FontPath))
            {
                continue;
            }
            PrivateFontCollection sourceCollection = new PrivateFontCollection();
            sourceCollection.AddFontFile(current.FontPath);
            // Only files that load at least one family and carry a non-empty name are registered.
            // The key is the lowercased name plus the style suffix; for example, "MyFont" with
            // FontStyle.Regular gets an empty suffix and the key "myfont".
            if ((sourceCollection.Families.Length > 0) && !string.IsNullOrEmpty(current.FontName))
            {
                FontDescriptor item = default(FontDescriptor);
                // The descriptor is given both the file path and the loaded collection as sources.
                item.SetSource(current.FontPath);
                item.SetSource(sourceCollection);
                this.PdfParameters.PrivateFontList.Add(current.FontName.ToLower() + this.GetFontStyleSuffix(current.FontStyle), item);
                // The path is also handed to the default settings, so the font is known there as
                // well as in PrivateFontList.
                this.RegisterFontPath(current.FontPath);
            }
        }
        // Embedded fonts can only be read from a WelriTec.Document; for any other document type,
        // only the file-based fonts above are registered.
        if (!(this.document is WelriTec.Document))
        {
            return;
        }
        ConversionContext fontInfoList = (this.document as WelriTec.Document).FontInfoList;
        foreach (FontInfo associatedDocument in fontInfoList)
        {
            // A font info with no font array, or a null entry inside the array, is skipped.
            DocumentPart2[] fonts = associatedDocument.GetFonts();
            if (fonts == null)
            {
                continue;
            }
            foreach (DocumentPart2 associatedFont in fonts)
            {
                if (associatedFont == null)
                {
                    continue;
                }
                PrivateFontCollection fontCollection = new PrivateFontCollection();
                // The font is loaded from the embedded entry rather than from disk.
                associatedFont.AddTo(fontCollection);
                if (fontCollection.Families.Length > 0)
                {
                    string str = associatedDocument.GetName().ToLower();
                    string str2 = string.Empty;
                    // A style of 0 adds no suffix. Any other style appends a separator string
                    // followed by the lowercased style name from TextNormalizer.
                    if (associatedFont.GetStyle() != 0)
                    {
                        str2 = BookmarkStart.b(string.Empty, 0x10) + TextNormalizer.GetStyleName(associatedFont.GetStyle()).ToLower();
                    }
                    string key = str + str2;
                    FontDescriptor item = default(FontDescriptor);
                    item.SetSource(fontCollection);
                    // The descriptor gets a new MemoryStream over the embedded bytes. The same
                    // bytes are then passed on to RegisterFontBytes.
                    item.SetSource(new MemoryStream(associatedFont.GetData()));
                    this.PdfParameters.PrivateFontList.Add(key, item);
                    this.RegisterFontBytes(associatedFont.GetData());
                }
            }
        }
    }

    /// <summary>
    /// A null or empty path is ignored. Otherwise the path is added to the object returned by
    /// CreateDefaultSettings.
    /// </summary>
    private void RegisterFontPath(string fontPath)
    {
        if (string.IsNullOrEmpty(fontPath))
        {
            return;
        }
        this.CreateDefaultSettings().AddFontPath(fontPath);
    }

    /// <summary>
    /// Null data is ignored. Otherwise the bytes are added to the object returned by
    /// CreateDefaultSettings.
    /// </summary>
    private void RegisterFontBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            return;
        }
        this.CreateDefaultSettings().AddFontData(bytes);
    }

    /// <summary>
    /// The combined Bold-and-Italic case is tested before the single flags. Any style without Bold
    /// or Italic, such as Underline alone, yields an empty suffix.
    /// </summary>
    private string GetFontStyleSuffix(FontStyle style)
    {
        if (((style & FontStyle.Bold) == FontStyle.Bold) && ((style & FontStyle.Italic) == FontStyle.Italic))
        {
            return BookmarkStart.b(string.Empty, 5);
        }
        if ((style & FontStyle.Bold) == FontStyle.Bold)
        {
            return BookmarkStart.b(string.Empty, 5);
        }
        if ((style & FontStyle.Italic) == FontStyle.Italic)
        {
            return BookmarkStart.b(string.Empty, 5);
        }
        return string.Empty;
    }

    /// <summary>
    /// Delegates with keepRenderState set to false, so the render state is cleared once the
    /// requested pages are drawn.
    /// </summary>
    public Image[] RenderPageImages(int startPageIndex, int pageCount, WelriTec.Documents.ImageType type, MemoryStream stream, bool usehighdelity)
    {
        return this.RenderPageImagesCore(startPageIndex, pageCount, type, stream, usehighdelity, true, false);
    }

    /// <summary>
    /// For each page, this sets CurrentLevel to the 1-based page number. The rest of the loop body,
    /// which draws the image and reports the page, runs only when type is Metafile.
    /// </summary>
    internal void RenderAllPages(WelriTec.Documents.ImageType type)
    {
        int count = this.pages.Count;
        SizeF[] sizes = this.GetPageSizes();
        for (int i = 0; i < count; i++)
        {
            // These empty lists are what would be reported if rendering did not replace them. On
            // the Metafile path they are overwritten by the resolver's results.
            List<Dictionary<string, RectangleF>> pageBounds = new List<Dictionary<string, RectangleF>>();
            List<Dictionary<string, BookmarkEntry>> chars = new List<Dictionary<string, BookmarkEntry>>();
            this.CurrentLevel = i + 1;
            float width = this.pages[i].GetPageSetup().PageSize.Width;
            float height = this.pages[i].GetPageSetup().PageSize.Height;
            if (type != WelriTec.Documents.ImageType.Metafile)
            {
                continue;
            }
            MemoryStream stream = new MemoryStream();
            Image image = this.CreatePageImage(this.pages[i].GetPageSetup(), type, stream, this.dpi);
            Graphics graphics = Graphics.FromImage(image);
            try
            {
                // Point units let the page size, which is given in points, be used directly for
                // the background fill and the resolver size.
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                // The fill rectangle truncates the width and height to whole points, for example
                // 595.3 becomes 595.
                graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)width, (int)height));
                FontResolver render = new FontResolver(graphics, GraphicsUnit.Point, new SizeF(width, height));
                try
                {
                    render.SetLayoutMode(true);
                    render.SetPageNumber(i + 1);
                    render.SetStyleDictionaries(this.StyleDictionaries);
                    render.SetBookmarkLevels(this.BookmarkLevels);
                    render.SetBookmarkLevel(this.BookmarkLevel);
                    render.SetPdfParameters(this.PdfParameters);
                    this.pages[i].Render(render);
                    // Cancellation is checked only after the page has been drawn, so an
                    // in-progress page is always finished.
                    if (this.IsCancelled)
                    {
                        render.Cancel();
                    }
                    pageBounds = render.GetTextBounds();
                    chars = render.GetStyleDictionaries();
                    // The bookmark and style state is written back so the next page continues from
                    // where this one ended.
                    this.BookmarkLevels = render.GetBookmarkLevels();
                    this.StyleDictionaries = render.GetStyleDictionaries();
                    this.BookmarkLevel = render.GetBookmarkLevel();
                }
                finally
                {
                    if (render != null)
                    {
                        render.Dispose();
                    }
                }
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
            // The page is reported to the document with its image, text bounds and style
            // dictionaries.
            this.AddPagesToDocument(i, sizes, image, pageBounds, chars, count, this.pages);
        }
        this.ClearRenderState();
    }

    /// <summary>
    /// Runs the four cleanup steps in this fixed order; ResetRendering and the batch renderers all
    /// call it.
    /// </summary>
    internal void ClearRenderState()
    {
        this.ExtractTextboxesFromParagraphs();
        this.RemoveIfFieldParagraphs();
        this.FinishPages();
        this.ClearHeaderFooters();
    }

    /// <summary>
    /// Reports every page to the document with only its index and sizes; the image, bounds and
    /// style lists are all null, and nothing is drawn.
    /// </summary>
    internal void RenderPages()
    {
        int count = this.pages.Count;
        SizeF[] sizes = this.GetPageSizes();
        for (int i = 0; i < count; i++)
        {
            this.CurrentLevel = i + 1;
            this.AddPagesToDocument(i, sizes, null, null, null, count, this.pages);
        }
    }

    /// <summary>
    /// Draws one page onto a Graphics supplied by the caller, with print mode on. It does not set
    /// PageUnit, and pageIndex is passed straight through as the page number, whereas the loops
    /// pass i + 1.
    /// </summary>
    internal void RenderPage(PageItem drawingInfo, Graphics graphics, int pageIndex)
    {
        float width = drawingInfo.GetPageSetup().PageSize.Width;
        float height = drawingInfo.GetPageSetup().PageSize.Height;
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)width, (int)height));
        FontResolver render = new FontResolver(graphics, GraphicsUnit.Point, new SizeF(width, height));
        try
        {
            render.SetLayoutMode(true);
            render.SetPrintMode(true);
            render.SetPageNumber(pageIndex);
            render.SetStyleDictionaries(this.StyleDictionaries);
            render.SetBookmarkLevels(this.BookmarkLevels);
            render.SetBookmarkLevel(this.BookmarkLevel);
            render.SetPdfParameters(this.PdfParameters);
            drawingInfo.Render(render);
            if (this.IsCancelled)
            {
                render.Cancel();
            }
            // The shared state is updated here, so consecutive RenderPage calls carry the bookmark
            // and style state forward.
            this.BookmarkLevels = render.GetBookmarkLevels();
            this.StyleDictionaries = render.GetStyleDictionaries();
            this.BookmarkLevel = render.GetBookmarkLevel();
        }
        finally
        {
            if (render != null)
            {
                render.Dispose();
            }
        }
    }

    internal void ResetRendering()
    {
        this.ClearRenderState();
    }

    /// <summary>
    /// Snapshots every page's size in page order; the array is passed whole with each RenderJob.
    /// </summary>
    private SizeF[] GetPageSizes()
    {
        int count = this.pages.Count;
        SizeF[] ts = new SizeF[count];
        for (int i = 0; i < count; i++)
        {
            ts[i] = this.pages[i].GetPageSetup().PageSize;
        }
        return ts;
    }

    /// <summary>
    /// Does nothing unless the document is a WelriTec.Document. Otherwise the arguments are packed
    /// into a RenderJob and passed to OnPageRendered.
    /// </summary>
    private void AddPagesToDocument(int pageIndex, SizeF[] pageSizes, Image img, List<Dictionary<string, RectangleF>> pageSizeCollection, List<Dictionary<string, BookmarkEntry>> charPosCollection, int pageTotalCount, PageList pageList)
    {
        if (!(this.document is WelriTec.Document))
        {
            return;
        }
        (this.document as WelriTec.Document).OnPageRendered(new RenderJob
        {
            PageIndex = pageIndex,
            PageSizes = pageSizes,
            EmbedImageSource = img,
            CharSources = charPosCollection,
            PageSizeSource = pageSizeCollection,
            TotalPagesCount = pageTotalCount,
            Pages = pageList
        });
    }

    /// <summary>
    /// Validates and clamps the page range before drawing. With 10 pages, startPageIndex 8 and
    /// pageCount 5, pageCount is clamped to 2 and endIndex becomes 10. A negative start returns
    /// null, and startPageIndex 10 yields an array with no pages drawn. The result is indexed by
    /// absolute page number, so slots before startPageIndex stay null.
    /// </summary>
    internal Image[] RenderPageImagesCore(int startPageIndex, int pageCount, WelriTec.Documents.ImageType type, MemoryStream stream, bool usehighdelity, bool reserved, bool keepRenderState)
    {
        if (this.pages.Count < startPageIndex)
        {
            return null;
        }
        if (startPageIndex < 0)
        {
            return null;
        }
        if (this.pages.Count < startPageIndex + pageCount)
        {
            pageCount = this.pages.Count - startPageIndex;
        }
        // When pageCount is -1 and is not clamped above, every page from startPageIndex to the end
        // is drawn.
        int endIndex = (pageCount == -1) ? this.pages.Count : (startPageIndex + pageCount);
        Image[] images = new Image[endIndex];
        for (int i = startPageIndex; i < endIndex; i++)
        {
            // The caller's stream and the layouter's dpi are passed on to CreatePageImage.
            Image image = this.CreatePageImage(this.pages[i].GetPageSetup(), type, stream, this.dpi);
            this.CurrentLevel = i + 1;
            Graphics graphics = Graphics.FromImage(image);
            try
            {
                graphics.PageUnit = GraphicsUnit.Point;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                SizeF pageSize = this.pages[i].GetPageSetup().PageSize;
                graphics.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)pageSize.Width, (int)this.pages[i].GetPageSetup().PageSize.Height));
                FontResolver render = new FontResolver(graphics, GraphicsUnit.Point, this.pages[i].GetPageSetup().PageSize);
                try
                {
                    // High-quality mode is switched on only on request; otherwise the resolver's
                    // default is left in place.
                    if (usehighdelity)
                    {
                        render.SetHighQuality(true);
                    }
                    render.SetStyleDictionaries(this.StyleDictionaries);
                    render.SetBookmarkLevels(this.BookmarkLevels);
                    render.SetBookmarkLevel(this.BookmarkLevel);
                    render.SetPageNumber(i + 1);
                    render.SetPdfParameters(this.PdfParameters);
                    // The wrap and keep-with-next flags are forwarded only on this path; the other
                    // render methods do not set them.
                    render.SetWrapped(this.IsWrapped);
                    render.SetKeepWithNext(this.IsKeepWithNext);
                    this.pages[i].Render(render);
                    if (this.IsCancelled)
                    {
                        render.Cancel();
                    }
                    // Each drawn page is also stored in the image registry, together with its text
                    // bounds and style dictionaries.
                    this.imageRegistry.GetPageImages().Add(new PageImageEntry(image, render.GetTextBounds(), render.GetStyleDictionaries()));
                    this.StyleDictionaries = render.GetStyleDictionaries();
                    this.BookmarkLevels = render.GetBookmarkLevels();
                    this.BookmarkLevel = render.GetBookmarkLevel();
                }
                finally
                {
                    if (render != null)
                    {
                        render.Dispose();
                    }
                }
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
            }
            images[i] = image;
        }
        // Passing true lets a caller render several ranges in sequence without losing the bookmark
        // and style state between them.
        if (!keepRenderState)
        {
            this.ClearRenderState();
        }
        return images;
    }

    /// <summary>
    /// Draws three red text lines at fixed offsets (10,10), (10,35) and (10,48) onto a new bitmap
    /// the size of the input image. The input image itself is used only for its dimensions.
    /// </summary>
    private Image DrawDraftWatermark(Image image)
    {
        Bitmap bitmap = new Bitmap(image.Width, image.Height);
        Graphics graphics = Graphics.FromImage(bitmap);
        try
        {
            graphics.DrawString(BookmarkStart.b(string.Empty, 11), new Font(BookmarkStart.b(string.Empty, 11), 16f, FontStyle.Bold), Brushes.Red, new PointF(10f, 10f));
            graphics.DrawString(BookmarkStart.b(string.Empty, 11), new Font(BookmarkStart.b(string.Empty, 11), 10f), Brushes.Red, new PointF(10f, 35f));
            graphics.DrawString(BookmarkStart.b(string.Empty, 11), new Font(BookmarkStart.b(string.Empty, 11), 10f), Brushes.Red, new PointF(10f, 48f));
            graphics.Dispose();
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        return bitmap;
    }
}
