/*
 * Loads private and embedded fonts into the layouter's font cache, then renders laid-out pages
 * through a FontResolver onto Graphics surfaces. LoadFonts keys each cached font by its lowercased
 * name plus a style suffix. For each page, the render methods give a fresh FontResolver the
 * document, the three settings objects and (except RenderPage) that cache, call the page's
 * DrawPage, and pull back page-number positions, bookmark positions, picture bounds and render
 * state. RenderAllPages and RenderPageRange call ResetState2 after their page loop, the latter
 * only when fullDocMode is false.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;

internal partial class DocumentLayouter : LayoutBase, IDisposable
{
    /// <summary>
    /// Fills the font cache in two passes: font files listed in the document's PrivateFontPaths,
    /// then, only when the document is a Document, the embedded items of each entry in its
    /// FontInfoList. Both passes write through StoreFontResource, so an embedded font whose key
    /// matches a private font's key replaces it.
    /// </summary>
    internal void LoadFonts()
    {
        #region 设置字体

        FontRegistry.Enabled = true;

        foreach (PrivateFontPath pfp in this.GetDocument().PrivateFontPaths)
        {
            // A missing file is skipped before PrivateFontCollection.AddFontFile is called on it.
            if (!File.Exists(pfp.FontPath))
                continue;
            PrivateFontCollection pfc = new PrivateFontCollection();
            pfc.AddFontFile(pfp.FontPath);
            // A collection that yielded no font families is skipped, so every cached CachedFont
            // holds at least one family.
            if (pfc.Families.Length <= 0)
                continue;
            // The file has already been loaded into pfc at this point, but an entry with no
            // FontName is not cached or tracked.
            if(string.IsNullOrEmpty(pfp.FontName))
                continue;

            CachedFont fontInfo = new CachedFont();
            fontInfo.SetFontPath(pfp.FontPath);
            fontInfo.SetFontCollection(pfc);
            // The key is the lowercased name plus GetFontStyleName's suffix. For example, a
            // FontName of "Arial" with Bold and Italic gives "arialBI", and with Regular gives
            // "arial".
            this.StoreFontResource(pfp.FontName.ToLower() + this.GetFontStyleName(pfp.FontStyle), fontInfo);
            this.TrackResourceName(pfp.FontPath);
        }

        if (this.document is Document)
        {
            DocumentContext6 fonts = (this.document as Document).FontInfoList;
            foreach (Font2 fontBefore in fonts)
            {
                // A font with no embedded items is skipped, as is each null item inside the array.
                EmbeddedItem[] items = fontBefore.GetEmbeddedItems();
                if (items == null)
                    continue;

                foreach (EmbeddedItem item in items)
                {
                    if (item == null)
                        continue;

                    PrivateFontCollection pfc = new PrivateFontCollection();
                    item.LoadInto(pfc);
                    if (pfc.Families.Length <= 0)
                        continue;

                    string str = string.Empty;
                    // Regular items use the bare lowercased font name as their key. Other styles
                    // append "B" and the lowercased style name, so these keys need not match the
                    // suffixes that GetFontStyleName builds for private fonts.
                    if (item.GetFontStyle() != FontStyle.Regular)
                        str = "B" + FontStyleHelper.ToStyleName(item.GetFontStyle()).ToLower();

                    CachedFont fontInfo = new CachedFont();
                    fontInfo.SetFontCollection(pfc);
                    // The cached font keeps its own MemoryStream over the item's bytes next to the
                    // loaded collection, and the same bytes are also registered with the resource
                    // tracker below.
                    fontInfo.SetFontStream((Stream)new MemoryStream(item.GetData()));
                    this.StoreFontResource(fontBefore.GetFontName().ToLower() + str, fontInfo);
                    this.TrackResourceData(item.GetData());
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Adds a font to the font list
    /// </summary>
    /// <param name="name">The name of the font</param>
    /// <param name="fi">The font info</param>
    private void StoreFontResource(string name, CachedFont fi)
    {
        if (string.IsNullOrEmpty(name))
            return;

        // Null or empty names are ignored. A name that is already cached is overwritten, so the
        // last font stored under a key wins.
        if (!this.GetFontCache().ContainsKey(name))
        {
            this.GetFontCache().Add(name, fi);
        }
        else
            this.GetFontCache()[name] = fi;
    }

    /// <summary>
    /// Adds a font file to the resource
    /// </summary>
    private void TrackResourceName(string path)
    {

        // Null or empty paths are not passed to the resource tracker.
        if (string.IsNullOrEmpty(path))
            return;

        this.GetResourceTracker().AddFontFile(path);
    }

    /// <summary>
    /// Adds the font data to the resource
    /// </summary>
    private void TrackResourceData(byte[] data)
    {

        if (data == null)
            return;
        this.GetResourceTracker().AddFontData(data);
    }

    /// <summary>
    /// Gets the string of the font style
    /// </summary>
    private string GetFontStyleName(FontStyle fs)
    {
        // Only Bold and Italic are examined, and both together take precedence. For example,
        // Bold|Underline gives "B", and Underline or Strikeout alone gives an empty suffix.
        if ((fs & FontStyle.Bold) == FontStyle.Bold
            && (fs & FontStyle.Italic) == FontStyle.Italic)
            return "BI";
        else if ((fs & FontStyle.Bold) == FontStyle.Bold)
            return "B";
        else if ((fs & FontStyle.Italic) == FontStyle.Italic)
            return "I";
        else
            return string.Empty;
    }

    /// <summary>
    /// 把文档保存为图片，返回图片流对象集合
    /// </summary>
    /// <param name="nSratrPage">开始页码</param>
    /// <param name="nEndPage">页数</param>
    /// <param name="imagetype">图片类型</param>
    /// <param name="memData">内存流对象</param>
    /// <param name="IsPixelFormatIndexed">是否图像色彩模式</param>
    /// <returns>Image[]图片流集合</returns>
    public Image[] RenderPageImages(int nSratrPage, int nEndPage, ImageType imagetype, MemoryStream memData, bool IsPixelFormatIndexed)
    {
        // Delegates to RenderPageRange with needGetData true and fullDocMode false, so ResetState2
        // runs after the pages are drawn.
        return this.RenderPageRange(nSratrPage, nEndPage, imagetype, memData, IsPixelFormatIndexed, true, false);
    }

    /// <summary>
    /// Rasterizes the document.
    /// </summary>
    /// <param name="imgType">Type of the image.</param>
    internal void RenderAllPages(ImageType imgType)
    {
        #region 构造全文档的分页排版

        // These start empty and are replaced by each drawn page's results. A page is saved with
        // the positions from its own DrawPage call.
        List<Dictionary<string, RectangleF>> lsPageNoPos = new List<Dictionary<string, RectangleF>>();
        List<Dictionary<string, BookmarkEntry>> lsHyPos = new List<Dictionary<string, BookmarkEntry>>();
        #endregion

        int total = this.Pages.Count;
        SizeF[] sizes = this.GetPageSizes();
        // SetCurrentPage receives the one-based page number, while Pages and sizes are indexed
        // from zero.
        for (int i = 0; i < total; ++i)
        {
            this.SetCurrentPage(i + 1);
            this.Pages[i].ApplyLineNumbering();

            float w = this.Pages[i].PageSetup().PageSize.Width;
            float h = this.Pages[i].PageSetup().PageSize.Height;

            // Only Metafile output is drawn and saved. For any other ImageType the loop only sets
            // the current page and applies line numbering, so no PageLayout is recorded for those
            // pages.
            if (imgType != ImageType.Metafile)
                continue;

            MemoryStream mem = new MemoryStream();
            Image image = this.CreatePageImageDefaultUnit(this.Pages[i].PageSetup(), imgType, mem, this.Dpi);
            Graphics g = Graphics.FromImage(image);
            try
            {
                #region 生成图片的数据

                g.PageUnit = GraphicsUnit.Point;
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                // The white fill is sized in points, because PageUnit was just set to Point, and
                // the float width and height are truncated. For example, 595.3 × 841.9 fills 595 ×
                // 841.
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)w, (int)h));

                FontResolver dsec = new FontResolver(g, GraphicsUnit.Point, new SizeF(w, h));
                try
                {
                    dsec.SetRasterMode(true);
                    dsec.SetPageNumber(i + 1);
                    dsec.ApplySettings(this.GetRenderSettings());
                    dsec.ApplySettings(this.GetTextSettings());
                    dsec.ApplySettings(this.GetImageSettings());

                    dsec.SetDocument(this.GetDocument());
                    dsec.SetFontCache(this.GetFontCache());

                    //执行打印文档操作
                    this.Pages[i].DrawPage(dsec);
                    // Cancellation is checked only after DrawPage returns, and the page's results
                    // below are still collected afterwards.
                    if (this.IsCancelled)
                        dsec.Cancel();

                    #region 收集返回的分页结果
                    lsPageNoPos = dsec.GetPageNumberPositions();
                    lsHyPos = dsec.GetBookmarkPositions();
                    this.ApplyPictureBounds(dsec.GetPictureBounds());
                    this.AddBookmarkPositions(dsec.GetBookmarkPositions());
                    this.MergeRenderState(dsec.GetRenderState());
                    #endregion
                }
                finally
                {
                    dsec.Dispose();
                }

                #endregion
            }
            finally
            {
                g.Dispose();
            }

            // Runs after both Graphics and FontResolver are disposed, passing the finished image
            // and that page's collected positions.
            this.SavePageImages(i, sizes, image, lsPageNoPos, lsHyPos, total, this.Pages);
        }
        #region 计算兼容
        this.ResetState2();
        #endregion

    }

    /// <summary>
    /// Runs four clean-up steps in a fixed order after a render pass. It is called from
    /// RenderAllPages, from RenderPageRange when fullDocMode is false, and from RefreshState.
    /// </summary>
    internal void ResetState2()
    {
        this.ExtractEmbeddedTextboxes();
        this.RemoveAddedIfFieldParagraphs();
        this.CompleteLayoutPages();
        this.ClearHeaderFooters();
    }



    /// <summary>
    /// Compatible
    /// </summary>
    internal void RenderEachPage()
    {
        // Records a PageLayout for every page with no image and no position data, without drawing
        // anything.
        int total = this.Pages.Count;

        SizeF[] sizes = this.GetPageSizes();
        for (int i = 0; i < total; ++i)
        {
            this.SetCurrentPage(i + 1);
            float w = this.Pages[i].PageSetup().PageSize.Width;
            float h = this.Pages[i].PageSetup().PageSize.Height;

            this.SavePageImages(i, sizes, null, null, null, total, this.Pages);
        }
    }

    /// <summary>
    /// Rasterizes the page.
    /// </summary>
    /// <param name="doc">The page layout.</param>
    /// <param name="g">The target Graphics.</param>
    /// <param name="pageIndex">The page number.</param>
    internal void RenderPage(DocumentLayout doc, Graphics g, int pageIndex)
    {
        // Unlike the other render paths, this does not set PageUnit or pass the font cache to the
        // resolver, and it draws in direct-draw mode onto the caller's Graphics.
        List<Dictionary<string, RectangleF>> lsPageNoPos = new List<Dictionary<string, RectangleF>>();
        List<Dictionary<string, BookmarkEntry>> lsHyPos = new List<Dictionary<string, BookmarkEntry>>();

        float w = doc.PageSetup().PageSize.Width;
        float h = doc.PageSetup().PageSize.Height;

        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)w, (int)h));

        FontResolver dsec = new FontResolver(g, GraphicsUnit.Point, doc.PageSetup().PageSize);
        try
        {
            dsec.SetRasterMode(true);
            dsec.SetDirectDraw(true);
            // pageIndex is passed through unchanged, whereas the loop-based methods pass i + 1.
            dsec.SetPageNumber(pageIndex);
            dsec.ApplySettings(this.GetRenderSettings());
            dsec.ApplySettings(this.GetTextSettings());
            dsec.ApplySettings(this.GetImageSettings());
            dsec.SetDocument(this.GetDocument());

            doc.DrawPage(dsec);
            if (this.IsCancelled)
                dsec.Cancel();

            #region 收集返回的分页结果
            lsPageNoPos = dsec.GetPageNumberPositions();
            lsHyPos = dsec.GetBookmarkPositions();
            this.ApplyPictureBounds(dsec.GetPictureBounds());
            this.AddBookmarkPositions(dsec.GetBookmarkPositions());
            this.MergeRenderState(dsec.GetRenderState());
            #endregion
        }
        finally
        {
            dsec.Dispose();
        }
    }


    internal void RefreshState()
    {
        this.ResetState2();
    }

    /// <summary>
    /// Gets the size of pages.
    /// </summary>
    private SizeF[] GetPageSizes()
    {
        int total = this.Pages.Count;
        // The array has one PageSize per entry in Pages, in page order, and is shared by every
        // PageLayout recorded in a pass.
        SizeF[] sizes = new SizeF[total];
        for (int i = 0; i < total; ++i)
            sizes[i] = this.Pages[i].PageSetup().PageSize;
        return sizes;
    }



    /// <summary>
    /// 当文档光栅化时，保存相关的额外信息
    /// </summary>
    private void SavePageImages(int nPage, SizeF[] sizes, System.Drawing.Image img, List<Dictionary<string, RectangleF>> lsPageNoPos, List<Dictionary<string, BookmarkEntry>> lsHyPos, int nTotalPage, ListItemCollection lsPage)
    {
        #region 保存相关信息

        // When the document is not a Document, nothing is recorded.
        if (this.document is Document)
        {
            PageLayout ppri = new PageLayout();

            // PageNumber receives the zero-based index and ColumnCount receives the total page
            // count, which is the value the rest of this class reads back through these
            // properties.
            ppri.PageNumber = nPage;
            ppri.PageSizes = sizes;
            ppri.Thumbnail = img;
            ppri.Layers = lsHyPos;
            ppri.PageNumberPositions = lsPageNoPos;
            ppri.ColumnCount = nTotalPage;
            ppri.Options = lsPage;

            (this.document as Document).AddPageLayout(ppri);
        }
        #endregion
    }

    /// <summary>
    /// Rasterizes the specified range of pages to images.
    /// </summary>
    /// <param name="imgType">Type of the image.</param>
    internal Image[] RenderPageRange(int nStartPage, int nEndPage, ImageType imgType, MemoryStream ms, bool indexedImage, bool needGetData, bool fullDocMode)
    {
        int pageCount = this.Pages.Count;

        #region 当起始页码和页数超界时的处理

        // A start past the page count or below zero returns null instead of an array.
        if (pageCount < nStartPage)
            return null;

        if (nStartPage < 0)
            return null;

        // An end count that would run past the last page is clamped. For example, with 5 pages,
        // start 2 and count 10 gives nEndPage 3 and num 5.
        if (pageCount < nStartPage + nEndPage)
            nEndPage = pageCount - nStartPage;

        // num is an exclusive upper index and the length of the returned array. A count of -1
        // means all pages: with 5 pages and start 2, the clamp above leaves nEndPage at -1, so num
        // is 5.
        int num = nEndPage == -1 ? pageCount : nStartPage + nEndPage;
        #endregion

        // Only slots from nStartPage to num - 1 are filled, so lower slots stay null. For example,
        // with start 2 and 5 pages, images[0] and images[1] are null.
        Image[] images = new Image[num];

        for (int i = nStartPage; i < num; ++i)
        {
            this.Pages[i].ApplyLineNumbering();

            #region 取得图像数据流
            Image image = this.CreatePageImageDefaultUnit(this.Pages[i].PageSetup(), imgType, ms, this.Dpi);
            this.SetCurrentPage(i + 1);
            #endregion

            #region 生成图片的数据
            Graphics g = Graphics.FromImage(image);
            try
            {
                g.PageUnit = GraphicsUnit.Point;
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)this.Pages[i].PageSetup().PageSize.Width, (int)this.Pages[i].PageSetup().PageSize.Height));

                FontResolver dsec = new FontResolver(g, GraphicsUnit.Point, this.Pages[i].PageSetup().PageSize);
                try
                {
                    // Indexed-image mode is only ever switched on here. When the flag is false the
                    // resolver keeps its default.
                    if (indexedImage)
                        dsec.SetIndexedImage(true);
                    dsec.ApplySettings(this.GetRenderSettings());
                    dsec.ApplySettings(this.GetTextSettings());
                    dsec.ApplySettings(this.GetImageSettings());
                    dsec.SetPageNumber(i + 1);
                    dsec.SetDocument(this.GetDocument());
                    dsec.SetFontCache(this.GetFontCache());
                    dsec.SetFooterState(this.GetFooterState());
                    dsec.SetHeaderState(this.GetHeaderState());
                    this.Pages[i].DrawPage(dsec);
                    if (this.IsCancelled)
                        dsec.Cancel();

                    #region 收集返回的分页结果
                    // Each page image is also queued with its page-number and bookmark positions
                    // in the render item list, in page order.
                    this.quariRiaput.GetRenderItems().Add(new RenderItem(image, dsec.GetPageNumberPositions(), dsec.GetBookmarkPositions()));
                    this.AddBookmarkPositions(dsec.GetBookmarkPositions());
                    this.ApplyPictureBounds(dsec.GetPictureBounds());
                    this.MergeRenderState(dsec.GetRenderState());
                    #endregion
                }
                finally
                {
                    dsec.Dispose();
                }
            }
            finally
            {
                g.Dispose();
            }
            #endregion
            images[i] = image;
        }

        // fullDocMode lets a caller render several ranges and then clean up once itself.
        if (!fullDocMode)
        {
            #region 兼容计算
            this.ResetState2();
            #endregion
        }

        return images;
    }

    /// <summary>
    /// Creates an image of the same size with text drawn on it.
    /// </summary>
    private Image DrawPlaceholder(Image orginal)
    {
        // The new bitmap copies only the original's pixel size. The original's contents are not
        // drawn onto it, and the three strings are drawn in red at fixed offsets.
        Bitmap rDst = new Bitmap(orginal.Width, orginal.Height);

        Graphics g = Graphics.FromImage(rDst);
        try
        {
            g.DrawString("", new Font("", 16, FontStyle.Bold), Brushes.Red, new PointF(10, 10));
            g.DrawString("", new Font("", 10), Brushes.Red, new PointF(10, 35));
            g.DrawString("", new Font("", 10), Brushes.Red, new PointF(10, 48));
        }
        finally
        {
            g.Dispose();
        }

        return rDst;
    }
}
