/*
 * Renders laid-out document blocks into page images through DocumentPainter, one page at a time.
 * Each render method walks a range of blocks and creates an image per page via CreatePageImage. It
 * prepares a Graphics with a white background and anti-aliased text, then hands it to a painter
 * seeded with the layouter's carried-over state: style maps, font sources, current line and PDF
 * parameters. In most paths the painter's sections, line breaks and current line are written back
 * after each page, so each page starts from what the previous one left. Results go either to the
 * document's layout cache or to pageLayouts entries, and some paths then call
 * DetachFloatingTextBoxes and RemoveIfFieldParagraphs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentLayouter : LayoutBase2, IDisposable
{
    /// <summary>
    /// Renders every block as a metafile page and stores each result in the document's layout
    /// cache. For any other ImageType the loop only advances the page index and nothing is drawn,
    /// but the cleanup calls after the loop still run.
    /// </summary>
    internal void RenderPages(ImageType type)
    {
        int count = blocks.Count;
        // Sizes are read once up front, so every cache entry receives the same full per-page size
        // array.
        SizeF[] sizesByPageIndex = GetPageSizes();
        for (int p = 0; p < count; p++)
        {
            List<Dictionary<string, RectangleF>> lstControlsPos = new List<Dictionary<string, RectangleF>>();
            List<Dictionary<string, LayoutFragment>> lstFragments = new List<Dictionary<string, LayoutFragment>>();
            // Page indices given to SetPageIndex and to the painter are one-based, so block 0 is
            // page 1.
            SetPageIndex(p + 1);
            float width = blocks[p].PageSetup.PageSize.Width;
            float height = blocks[p].PageSetup.PageSize.Height;
            if (type == ImageType.Metafile)
            {
                Image img;
                MemoryStream ms = new MemoryStream();
                img = CreatePageImage(blocks[p].PageSetup, type, ms, dpi);
                Graphics g = Graphics.FromImage(img);
                try
                {
                    // Drawing in points matches the page size values, so the white fill covers the
                    // page; the casts to int truncate fractional sizes, so 595.3 becomes 595.
                    g.PageUnit = GraphicsUnit.Point;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)width, (int)height));
                    using (DocumentPainter render = new DocumentPainter(g, GraphicsUnit.Point, new SizeF(width, height)))
                    {
                        render.IsDirty = true;
                        render.SetPageIndex(p + 1);
                        // The painter is seeded with the state left by the previous page, and its
                        // updated sections, lines and current line are written back below so the
                        // next page continues from where this one ended.
                        render.LoadFontFiles(GetStyleMaps());
                        render.LoadFontFiles(GetPages());
                        render.CurrentLine = GetCurrentPage();
                        render.SetPdfParameters(GetPdfParameters());
                        blocks[p].CurrentRenderer = render;
                        // Regions and Sections are captured while the painter is still alive,
                        // before the using block disposes it.
                        lstControlsPos = render.Regions;
                        lstFragments = render.Sections;
                        SetLineBreaks(render.Lines);
                        SetStyleMaps(render.Sections);
                        SetCurrentPage(render.CurrentLine);
                    }
                }
                finally
                {
                    // The Graphics is released before the image is passed on, so drawing on it is
                    // finished by the time it is cached.
                    g.Dispose();
                }
                ApplyExportOptions(p, sizesByPageIndex, img, lstControlsPos, lstFragments, count, blocks);
            }
        }
        // Cleanup runs once after all pages, not per page.
        DetachFloatingTextBoxes();
        RemoveIfFieldParagraphs();
    }

    private SizeF[] GetPageSizes()
    {
        int count = blocks.Count;
        SizeF[] arrSize = new SizeF[count];
        for (int i = 0; i < count; i++)
        {
            arrSize[i] = blocks[i].PageSetup.PageSize;
        }
        return arrSize;
    }

    /// <summary>
    /// Wraps one page's results in a PageLayoutCache and adds it to the document; when document is
    /// not a Document, nothing is stored. LineCount receives the page index, Depth the page count
    /// and Options the whole block list.
    /// </summary>
    private void ApplyExportOptions(int pageIndex, SizeF[] sizeArr, Image img, List<Dictionary<string, RectangleF>> lstControlsPos, List<Dictionary<string, LayoutFragment>> lstFragments, int pageCount, BlockList blockList)
    {
        Document doc = document as Document;
        if (doc != null)
        {
            PageLayoutCache cache = new PageLayoutCache();
            cache.LineCount = pageIndex;
            cache.ElementSizes = sizeArr;
            cache.Preview = img;
            cache.FragmentMaps = lstFragments;
            cache.BoundsMaps = lstControlsPos;
            cache.Depth = pageCount;
            cache.Options = blockList;
            doc.AddPageLayoutCache(cache);
        }
    }

    /// <summary>
    /// Renders blocks from _iIndexBegin for _nConvertedPages pages, with -1 meaning through the
    /// last block, and records each page in pageLayouts. It returns null when the start is negative
    /// or beyond the block count; a start equal to the block count renders nothing.
    /// </summary>
    internal Image[] RenderPageRange(int _iIndexBegin, int _nConvertedPages, ImageType type, MemoryStream ms, bool isMeasured, bool setHighQuality, bool keepFloatingItems)
    {
        int countdocument = blocks.Count;
        if (countdocument < _iIndexBegin)
        {
            return null;
        }
        if (_iIndexBegin < 0)
        {
            return null;
        }
        // Clamps the range to the available blocks: with 5 blocks, begin 2 and 10 pages, the page
        // count becomes 3 and end is 5.
        if (countdocument < _iIndexBegin + _nConvertedPages)
        {
            _nConvertedPages = countdocument - _iIndexBegin;
        }
        int end = (_nConvertedPages == -1) ? countdocument : _iIndexBegin + _nConvertedPages;
        // The array is indexed by absolute block index, so slots below _iIndexBegin stay null.
        Image[] imageArray = new Image[end];
        for (int images = _iIndexBegin; images < end; images++)
        {
            Image imgTemp = CreatePageImage(blocks[images].PageSetup, type, ms, dpi);
            SetPageIndex(images + 1);
            Graphics g = Graphics.FromImage(imgTemp);
            try
            {
                g.PageUnit = GraphicsUnit.Point;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)blocks[images].PageSetup.PageSize.Width, (int)blocks[images].PageSetup.PageSize.Height));
                using (DocumentPainter render = new DocumentPainter(g, GraphicsUnit.Point, blocks[images].PageSetup.PageSize))
                {
                    // The flag is only ever switched on; a fresh painter is created for each page,
                    // so it never carries over from a previous page.
                    if (isMeasured)
                    {
                        render.IsMeasured = true;
                    }
                    render.LoadFontFiles(GetStyleMaps());
                    render.LoadFontFiles(GetPages());
                    render.CurrentLine = GetCurrentPage();
                    render.SetPageIndex(images + 1);
                    render.SetPdfParameters(GetPdfParameters());
                    blocks[images].CurrentRenderer = render;
                    // Each entry keeps the page image together with the painter's region and
                    // section maps.
                    pageLayouts.Items.Add(new DisposableEntry(imgTemp, render.Regions, render.Sections));
                    SetStyleMaps(render.Sections);
                    SetLineBreaks(render.Lines);
                    SetCurrentPage(render.CurrentLine);
                }
            }
            finally
            {
                g.Dispose();
            }
            imageArray[images] = imgTemp;
        }
        // With keepFloatingItems set, the cleanup is skipped, so floating text boxes and field
        // paragraphs remain in place after this call.
        if (!keepFloatingItems)
        {
            DetachFloatingTextBoxes();
            RemoveIfFieldParagraphs();
        }
        // An array longer than three is cut to four elements: the first three slots followed by an
        // image from CreatePlaceholderImage sized like the third. For example, an array of 10
        // returns slots 0 to 2 plus the generated image, while an array of 3 or fewer is returned
        // whole.
        int tolength = (imageArray.Length > 3) ? 4 : imageArray.Length;
        if (tolength <= 3)
        {
            return imageArray;
        }
        Image[] imageArrayCopy = new Image[tolength];
        Array.Copy(imageArray, 0, imageArrayCopy, 0, tolength - 1);
        imageArrayCopy[tolength - 1] = CreatePlaceholderImage(imageArrayCopy[tolength - 2]);
        imageArray = null;
        return imageArrayCopy;
    }

    /// <summary>
    /// Creates a blank bitmap with the same pixel size as source and draws three lines of red text
    /// near its top-left corner, at vertical offsets 10, 35 and 48.
    /// </summary>
    private Image CreatePlaceholderImage(Image source)
    {
        Bitmap bitmap = new Bitmap(source.Width, source.Height);
        Graphics g = Graphics.FromImage(bitmap);
        try
        {
            g.DrawString("Powered by 永中Office", new Font("宋体", 16, FontStyle.Bold), Brushes.Red, new PointF(10, 10));
            g.DrawString("www.dradato.cn", new Font("宋体", 10), Brushes.Red, new PointF(10, 35));
            g.DrawString("发送邮件至: 451650906@qq.com", new Font("宋体", 10), Brushes.Red, new PointF(10, 48));
        }
        finally
        {
            g.Dispose();
        }
        return bitmap;
    }

    /// <summary>
    /// Builds an EmfPlusDual metafile of width by height pixels, recorded into a new memory stream.
    /// A temporary 32-bit bitmap's device context serves as its reference. It then clears the
    /// metafile to WhiteSmoke and draws the same three text lines as CreatePlaceholderImage.
    /// </summary>
    private Image CreateMetafile(int width, int height)
    {
        MemoryStream ms = new MemoryStream();
        Image imgTemp = null;
        using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppPArgb))
        {
            using (Graphics bitmapGraphics = Graphics.FromImage(bitmap))
            {
                IntPtr hdc = bitmapGraphics.GetHdc();
                RectangleF rectangle = new RectangleF(0f, 0f, width, height);
                imgTemp = new Metafile(ms, hdc, rectangle, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
            }
        }
        Graphics g = Graphics.FromImage(imgTemp);
        try
        {
            g.Clear(System.Drawing.Color.WhiteSmoke);
            g.DrawString("Powered by 永中Office", new Font("宋体", 16, FontStyle.Bold), Brushes.Red, new PointF(10, 10));
            g.DrawString("www.dradato.cn", new Font("宋体", 10), Brushes.Red, new PointF(10, 35));
            g.DrawString("发送邮件至: 451650906@qq.com", new Font("宋体", 10), Brushes.Red, new PointF(10, 48));
        }
        finally
        {
            g.Dispose();
        }
        return imgTemp;
    }

    /// <summary>
    /// Follows the same range rules as RenderPageRange, but uses the given GraphicsUnit for the
    /// page image, the Graphics and the painter. It returns the full array, with no cut to four
    /// images and no floating-item cleanup.
    /// </summary>
    internal Image[] RenderPageRangeInUnits(int _iIndexBegin, int _nConvertedPages, ImageType type, MemoryStream ms, bool isMeasured, bool setHighQuality, GraphicsUnit unit)
    {
        int countdocument = blocks.Count;
        if (countdocument < _iIndexBegin)
        {
            return null;
        }
        if (_iIndexBegin < 0)
        {
            return null;
        }
        if (countdocument < _iIndexBegin + _nConvertedPages)
        {
            _nConvertedPages = countdocument - _iIndexBegin;
        }
        int end = (_nConvertedPages == -1) ? countdocument : _iIndexBegin + _nConvertedPages;
        Image[] imageArray1 = new Image[end];
        for (int images = _iIndexBegin; images < end; images++)
        {
            Image imgTemp = CreatePageImage(blocks[images].PageSetup, type, ms, dpi, unit);
            SetPageIndex(images + 1);
            Graphics g = Graphics.FromImage(imgTemp);
            try
            {
                g.PageUnit = unit;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                // The page size is used unchanged in the chosen unit for the white fill.
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)blocks[images].PageSetup.PageSize.Width, (int)blocks[images].PageSetup.PageSize.Height));
                using (DocumentPainter render = new DocumentPainter(g, unit, blocks[images].PageSetup.PageSize))
                {
                    if (isMeasured)
                    {
                        render.IsMeasured = true;
                    }
                    render.LoadFontFiles(GetStyleMaps());
                    render.LoadFontFiles(GetPages());
                    render.CurrentLine = GetCurrentPage();
                    render.SetPageIndex(images + 1);
                    render.SetPdfParameters(GetPdfParameters());
                    blocks[images].CurrentRenderer = render;
                    pageLayouts.Items.Add(new DisposableEntry(imgTemp, render.Regions, render.Sections));
                    SetStyleMaps(render.Sections);
                    SetLineBreaks(render.Lines);
                    SetCurrentPage(render.CurrentLine);
                }
            }
            finally
            {
                g.Dispose();
            }
            imageArray1[images] = imgTemp;
        }
        return imageArray1;
    }

    /// <summary>
    /// Renders the range into pageLayouts with a painter that receives no style maps, font sources,
    /// current line or PDF parameters and writes no state back. A new stream is created per page,
    /// so the returned stream is the one from the last page; if the range is empty, the caller's
    /// stream is returned unchanged.
    /// </summary>
    internal Stream RenderPageStream(int _iIndexBegin, int _nConvertedPages, ImageType type, MemoryStream ms)
    {
        int countdocument = blocks.Count;
        if (countdocument < _iIndexBegin)
        {
            return null;
        }
        if (_iIndexBegin < 0)
        {
            return null;
        }
        if (countdocument < _iIndexBegin + _nConvertedPages)
        {
            _nConvertedPages = countdocument - _iIndexBegin;
        }
        int end = (_nConvertedPages == -1) ? countdocument : _iIndexBegin + _nConvertedPages;
        Image[] imageArray1 = new Image[end];
        for (int images = _iIndexBegin; images < end; images++)
        {
            ms = new MemoryStream();
            Image imgTemp = CreatePageImage(blocks[images].PageSetup, type, ms, dpi);
            SetPageIndex(images + 1);
            Graphics g = Graphics.FromImage(imgTemp);
            try
            {
                g.PageUnit = GraphicsUnit.Point;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, (int)blocks[images].PageSetup.PageSize.Width, (int)blocks[images].PageSetup.PageSize.Height));
                using (DocumentPainter renderer = new DocumentPainter(g, GraphicsUnit.Point, blocks[images].PageSetup.PageSize))
                {
                    blocks[images].CurrentRenderer = renderer;
                    // The section maps here come from renderer.GetStyleMaps() rather than from the
                    // Sections property used by the other range methods.
                    pageLayouts.Items.Add(new DisposableEntry(imgTemp, renderer.Regions, renderer.GetStyleMaps()));
                }
            }
            finally
            {
                g.Dispose();
            }
            imageArray1[images] = imgTemp;
        }
        return ms;
    }
}
