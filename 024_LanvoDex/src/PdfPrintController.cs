/*
 * Prints the pages of a PDF document through a System.Drawing PrintDocument. The constructor
 * subscribes to the document's BeginPrint, QueryPageSettings, PrintPage and EndPrint events, and
 * each handler branches on the settings' page layout mode: several pages per sheet, one page per
 * sheet, or one page split across sheets. BeginPrint builds the ordered list of 1-based page
 * numbers and resets the cursor, QueryPageSettings sets orientation and paper source before each
 * sheet, and PrintPage draws one sheet and sets HasMorePages. The cursor fields, and in split mode
 * the clip list and cached metafile, carry state between PrintPage calls, so BeginPrint must run
 * before the other handlers. Sizes are moved between PDF points, display units and thousandths of
 * an inch with PrinterUnitConvert.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Print;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class PdfPrintController : IDisposable
{
    private PdfPrintSettings settings;

    private PdfDocumentBase document;

    /// <summary>
    /// Position in pageNumbers of the next page to print. CalculatePageNumbers resets it to 0, and
    /// the layout methods advance it as pages finish.
    /// </summary>
    private int currentPageIndex;

    /// <summary>
    /// 1-based page numbers in print order. Readers subtract 1 to index document.Pages.
    /// </summary>
    private int[] pageNumbers;

    /// <summary>
    /// Rendered image of the page being split in split-page mode. It is replaced when a new page
    /// starts and disposed by Dispose3.
    /// </summary>
    private Metafile currentMetafile;

    private RectangleF currentRenderPageSize;

    /// <summary>
    /// Source regions of the current split page, one per printed sheet. It is null until the first
    /// split sheet.
    /// </summary>
    private List<RectangleF> clips;

    /// <summary>
    /// Index into clips of the next region. When it equals clips.Count, the next split sheet loads
    /// a new page.
    /// </summary>
    private int currentClip;

    private RectangleF pageMargins;

    /// <summary>
    /// All four handlers are attached here, so every Print or preview of settings.PrintDocument
    /// runs through this instance and its shared cursor state.
    /// </summary>
    internal PdfPrintController(PdfPrintSettings printSettings, PdfDocumentBase pdfDocument)
    {
        this.settings = printSettings;
        this.document = pdfDocument;
        this.settings.PrintDocument.BeginPrint += new PrintEventHandler(this.OnBeginPrint);
        this.settings.PrintDocument.QueryPageSettings += new QueryPageSettingsEventHandler(this.ApplyPaperSource);
        this.settings.PrintDocument.PrintPage += new PrintPageEventHandler(this.OnPrintPage);
        this.settings.PrintDocument.EndPrint += new PrintEventHandler(this.OnEndPrint);
    }

    /// <summary>
    /// The preview control raises the same event sequence as Print, so preview also rebuilds
    /// pageNumbers in OnBeginPrint and walks the same cursor.
    /// </summary>
    internal void SetPreviewDocument(PrintPreviewControl printPreview)
    {
        printPreview.Document = this.settings.PrintDocument;
    }

    internal void Print()
    {
        PrintDocument printDocument = this.settings.PrintDocument;
        printDocument.Print();
    }

    /// <summary>
    /// The initializer for each mode only rebuilds pageNumbers and resets currentPageIndex, so a
    /// second run starts again at the first page. A mode value outside the three cases does nothing
    /// here.
    /// </summary>
    internal virtual void OnBeginPrint(object sender, PrintEventArgs e)
    {
        switch (this.settings.PageLayoutMode)
        {
            case PdfPageLayoutMode.MultiPage:
                this.InitializeMultiPageLayout();
                break;
            case PdfPageLayoutMode.SplitPage:
                this.InitializeSplitPageLayout();
                break;
            case PdfPageLayoutMode.SinglePage:
                this.InitializeSinglePageLayout();
                break;
        }
        this.settings.OnBeginPrint(sender, e);
    }

    /// <summary>
    /// Runs before each sheet. It sets orientation for the mode, then lets the settings' custom
    /// paper source handler choose for position currentPageIndex + 1 in the print order, and copies
    /// that choice back into the page settings.
    /// </summary>
    internal void ApplyPaperSource(object sender, QueryPageSettingsEventArgs e)
    {
        switch (this.settings.PageLayoutMode)
        {
            case PdfPageLayoutMode.MultiPage:
                this.InitializeMultiPageLayout(e);
                break;
            case PdfPageLayoutMode.SplitPage:
                this.InitializeSplitPageLayout(e);
                break;
            case PdfPageLayoutMode.SinglePage:
                this.InitializeSinglePageLayout(e);
                break;
        }
        PdfPaperSettingsEventArgs paperSettingsArgs = new PdfPaperSettingsEventArgs(this.currentPageIndex + 1, this.settings.PrintDocument.PrinterSettings.PaperSources, e.PageSettings.PaperSource);
        this.settings.OnCustomPaperSource(this.document, paperSettingsArgs);
        e.PageSettings.PaperSource = paperSettingsArgs.CurrentPaperSource;
        this.settings.OnQueryPageSettings(sender, e);
    }

    /// <summary>
    /// The settings callback runs before drawing, so it sees the sheet before any page content is
    /// added.
    /// </summary>
    internal virtual void OnPrintPage(object sender, PrintPageEventArgs e)
    {
        this.settings.OnPrintPage(sender, e);
        switch (this.settings.PageLayoutMode)
        {
            case PdfPageLayoutMode.MultiPage:
                this.MultiPageLayout(e);
                break;
            case PdfPageLayoutMode.SplitPage:
                this.SplitPageLayout(e);
                break;
            case PdfPageLayoutMode.SinglePage:
                this.SinglePageLayout(e);
                break;
        }
    }

    internal virtual void OnEndPrint(object sender, PrintEventArgs e)
    {
        this.settings.OnEndPrint(sender, e);
    }

    private void InitializeSinglePageLayout()
    {
        this.CalculatePageNumbers();
    }

    /// <summary>
    /// Orientation follows the page only when IsRotated1800 is true. For example, a page 842 wide
    /// by 595 tall prints landscape, and a square page prints portrait. Otherwise the incoming
    /// orientation is kept.
    /// </summary>
    private void InitializeSinglePageLayout(QueryPageSettingsEventArgs e)
    {
        RectangleF pageSize;
        if (this.settings.SinglePageLayout.IsRotated1800())
        {
            int pageIndex = this.pageNumbers[this.currentPageIndex] - 1;
            pageSize = this.GetWidthLessThanHeightRectF(this.document.Pages[pageIndex].RenderPage);
            if (pageSize.Width > pageSize.Height)
            {
                e.PageSettings.Landscape = true;
            }
            else
            {
                e.PageSettings.Landscape = false;
            }
        }
    }

    /// <summary>
    /// Prints one PDF page per sheet. One area is intersected with the printer's printable area and
    /// the other uses margins only, and GetScaledSize chooses the target rectangle from both.
    /// </summary>
    private void SinglePageLayout(PrintPageEventArgs e)
    {
        int pageIndex = this.pageNumbers[this.currentPageIndex] - 1;
        RectangleF printableArea = this.GetPrintableArea(e.PageSettings, true);
        RectangleF marginArea = this.GetPrintableArea(e.PageSettings, false);
        RectangleF pageSize = this.GetWidthLessThanHeightRectF(this.document.Pages[pageIndex].RenderPage);
        RectangleF scaledSize = this.settings.SinglePageLayout.GetScaledSize(printableArea, marginArea, pageSize);
        this.DrawPage(e, this.document.Pages[pageIndex], scaledSize);
        this.currentPageIndex = this.currentPageIndex + 1;
        e.HasMorePages = this.currentPageIndex < this.pageNumbers.Length;
    }

    private void InitializeMultiPageLayout()
    {
        this.CalculatePageNumbers();
    }

    private void InitializeMultiPageLayout(QueryPageSettingsEventArgs e)
    {
        e.PageSettings.Landscape = this.settings.Landscape;
    }

    /// <summary>
    /// Fills the slots from GetPageBounds with consecutive pages. It stops when pages run out, so
    /// the last sheet may have empty slots.
    /// </summary>
    private void MultiPageLayout(PrintPageEventArgs e)
    {
        RectangleF printableArea = this.GetPrintableArea(e.PageSettings, true);
        foreach (RectangleF pageBounds in this.settings.MultiPageLayout.GetPageBounds(printableArea))
        {
            if (this.currentPageIndex >= this.pageNumbers.Length)
            {
                break;
            }
            int pageIndex = this.pageNumbers[this.currentPageIndex] - 1;
            this.DrawPage(e, this.document.Pages[pageIndex], pageBounds);
            this.DrawMetafile(e.Graphics, this.currentPageIndex);
            this.currentPageIndex = this.currentPageIndex + 1;
        }
        e.HasMorePages = this.currentPageIndex < this.pageNumbers.Length;
    }

    private void InitializeSplitPageLayout()
    {
        this.CalculatePageNumbers();
    }

    private void InitializeSplitPageLayout(QueryPageSettingsEventArgs e)
    {
        e.PageSettings.Landscape = this.settings.Landscape;
    }

    /// <summary>
    /// Splits one page across several sheets, one clip per call. currentPageIndex advances only
    /// after the last clip, so pageIndex stays the same for all sheets of a page. With 4 clips,
    /// calls print clips 0 to 3. After the fourth call currentClip is 4, the page advances, and the
    /// next call reloads.
    /// </summary>
    private void SplitPageLayout(PrintPageEventArgs e)
    {
        int pageIndex = this.pageNumbers[this.currentPageIndex] - 1;
        if (this.clips == null || this.currentClip == this.clips.Count)
        {
            this.currentClip = 0;
            this.pageMargins = this.GetPrintableArea(e.PageSettings, true);
            // The previous page's metafile is released before the next page's metafile replaces
            // it.
            if (this.currentMetafile != null)
            {
                this.currentMetafile.Dispose();
            }
            this.currentMetafile = this.GetMetafile(pageIndex);
            this.currentRenderPageSize = this.GetWidthLessThanHeightRectF(this.document.Pages[pageIndex].RenderPage);
            this.clips = this.settings.SplitPageLayout.GetImageClips(this.currentRenderPageSize, this.pageMargins);
        }
        this.DrawMetafile(e, this.currentMetafile, this.currentRenderPageSize, this.clips[this.currentClip], this.pageMargins);
        this.currentClip = this.currentClip + 1;
        if (this.currentClip == this.clips.Count)
        {
            this.currentPageIndex = this.currentPageIndex + 1;
        }
        // More sheets remain while clips of this page are left. After the last clip, more remain
        // only if further pages are queued.
        e.HasMorePages = this.currentClip < this.clips.Count ? true : this.currentPageIndex < this.pageNumbers.Length;
    }

    /// <summary>
    /// Acts only for the first position in print order. It clears the transform, has the document
    /// write onto the graphics with a default Rectangle, and restores the saved state so later
    /// drawing keeps its transform.
    /// </summary>
    private void DrawMetafile(Graphics g, int index)
    {
        if (this.document != null && index == 0)
        {
            GraphicsState graphicsState = g.Save();
            g.Transform = new Matrix();
            this.document.WritePage(g, new Rectangle());
            g.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Keeps requested numbers that lie within 1 to Pages.Count, preserving order and duplicates.
    /// With 5 pages, {0,2,2,7} becomes {2,2}. Null, or a list with no valid numbers such as {9},
    /// falls back to every page {1..5}. A document with no pages gives an empty array.
    /// </summary>
    private void CalculatePageNumbers()
    {
        List<int> validPages = null;
        this.pageNumbers = this.settings.PrintPages;
        if (this.pageNumbers != null)
        {
            validPages = new List<int>();
            int[] requestedPages = this.pageNumbers;
            for (int i = 0; i < requestedPages.Length; i++)
            {
                int pageNumber = requestedPages[i];
                if (pageNumber >= 1 && pageNumber <= this.document.Pages.Count)
                {
                    validPages.Add(pageNumber);
                }
            }
            this.pageNumbers = validPages.ToArray();
        }
        if (this.pageNumbers == null || this.pageNumbers.Length == 0)
        {
            this.pageNumbers = new int[this.document.Pages.Count];
            for (int j = 0; j < this.pageNumbers.Length; j++)
            {
                this.pageNumbers[j] = j + 1;
            }
        }
        this.currentPageIndex = 0;
    }

    private Metafile GetMetafile(int pageIndex)
    {
        // The as-cast yields null when WritePage returns anything other than a Metafile.
        return this.document.WritePage(this.document.WriteWarning, pageIndex) as Metafile;
    }

    /// <summary>
    /// Starts from the page bounds minus the margins, in hundredths of an inch. When asked, it
    /// intersects that with the printable area, swapping the printable area's width and height for
    /// landscape.
    /// </summary>
    private RectangleF GetPrintableArea(PageSettings pageSettings, bool intersectPrintableArea)
    {
        RectangleF printableArea;
        RectangleF area = new RectangleF((float)pageSettings.Bounds.X + pageSettings.Margins.Left, (float)pageSettings.Bounds.Y + pageSettings.Margins.Top, (float)pageSettings.Bounds.Width - pageSettings.Margins.Left - pageSettings.Margins.Right, (float)((float)pageSettings.Bounds.Height - pageSettings.Margins.Top) - pageSettings.Margins.Bottom);
        if (intersectPrintableArea)
        {
            if (!pageSettings.Landscape)
            {
                printableArea = pageSettings.PrintableArea;
            }
            else
            {
                printableArea = new RectangleF(pageSettings.PrintableArea.X, pageSettings.PrintableArea.Y, pageSettings.PrintableArea.Height, pageSettings.PrintableArea.Width);
            }
            area = RectangleF.Intersect(area, printableArea);
        }
        // Each value is multiplied by 10 to thousandths of an inch, then converted to display
        // units, which returns it to hundredths. For example, 850 becomes 8500, then 850 again.
        return new RectangleF((float)PrinterUnitConvert.Convert((double)(area.X * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(area.Y * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(area.Width * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display), (float)PrinterUnitConvert.Convert((double)(area.Height * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display));
    }

    /// <summary>
    /// Converts PDF points to thousandths of an inch (×1000/72), then to display units. A 612-point
    /// width gives 8500, then 850. Width and height are returned as the page has them, without
    /// swapping.
    /// </summary>
    private RectangleF GetWidthLessThanHeightRectF(PdfPageRenderer page)
    {
        float width = (float)PrinterUnitConvert.Convert((double)(page.GetPageWidth() * 1000f / 72f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
        float height = (float)PrinterUnitConvert.Convert((double)(page.GetPageHeight() * 1000f / 72f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
        return new RectangleF(0f, 0f, width, height);
    }

    /// <summary>
    /// Fits the page into scaledSize, keeps its aspect ratio and centres it on the looser axis.
    /// Example: scaledSize 400×600 and page 850×1100 give scaleX ≈ 0.4706 and scaleY ≈ 0.5455. The
    /// scale is then 0.4706, and drawRect is (0, 41.18, 400, 517.65).
    /// </summary>
    private void DrawPage(PrintPageEventArgs e, PdfPageBase page, RectangleF scaledSize)
    {
        RectangleF drawRect;
        float scale;
        Graphics graphics = e.Graphics;
        RectangleF pageSize = this.GetWidthLessThanHeightRectF(page.RenderPage);
        float scaleX = scaledSize.Width / pageSize.Width;
        float scaleY = scaledSize.Height / pageSize.Height;
        float offset = 0f;
        if (scaleX < scaleY)
        {
            scale = scaleX;
        }
        else
        {
            scale = scaleY;
        }
        if (scaleX <= scaleY)
        {
            drawRect = new RectangleF(0f, (scaledSize.Height - pageSize.Height * scale) / 2f, scaledSize.Width, pageSize.Height * scale);
        }
        else
        {
            drawRect = new RectangleF((scaledSize.Width - pageSize.Width * scale) / 2f, 0f, pageSize.Width * scale, scaledSize.Height);
        }
        GraphicsState graphicsState = graphics.Save();
        // Drawing happens in points, so display-unit rectangles are converted to thousandths, then
        // ×72/1000. The hard margin, in hundredths of an inch, is converted ×72/100.
        graphics.PageUnit = GraphicsUnit.Point;
        RectangleF boundsInPoints = new RectangleF((float)PrinterUnitConvert.Convert((double)scaledSize.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)scaledSize.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)scaledSize.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)scaledSize.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f);
        RectangleF drawRectInPoints = new RectangleF((float)PrinterUnitConvert.Convert((double)drawRect.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)drawRect.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)drawRect.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f, (float)PrinterUnitConvert.Convert((double)drawRect.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 72f);
        float hardMarginX = -e.PageSettings.HardMarginX / 100f * 72f;
        float hardMarginY = -e.PageSettings.HardMarginY / 100f * 72f;
        // The hard margin is subtracted so that positions measured from the paper edge match a
        // graphics origin placed at the hard margin.
        graphics.TranslateTransform(hardMarginX, hardMarginY);
        graphics.TranslateTransform(boundsInPoints.X, boundsInPoints.Y);
        graphics.TranslateTransform(drawRectInPoints.X, drawRectInPoints.Y);
        // The clip is set before scaling, so it is measured in unscaled points of the drawing
        // rectangle.
        graphics.SetClip(new RectangleF(0f, 0f, drawRectInPoints.Width, drawRectInPoints.Height));
        graphics.ScaleTransform(scale, scale);
        // When the clip reaches past the visible area, offset is the height cut off at the bottom.
        // The page content is moved by that amount before drawing.
        RectangleF clipBounds = graphics.ClipBounds;
        float bottom = clipBounds.Bottom;
        RectangleF visibleClipBounds = graphics.VisibleClipBounds;
        offset = bottom - visibleClipBounds.Bottom;
        // Resources are loaded on demand when the render page has none or an empty set.
        if (page.RenderPage.GetResources() == null || page.RenderPage.GetResources().GetCount() == 0)
        {
            page.RenderPage.LoadPage(page, true);
        }
        using (ImageDrawingContext drawingContext = new ImageDrawingContext(page.RenderPage.GetResources(), page.RenderPage.GetResourceIndex(), graphics, page.RenderPage, true))
        {
            if (offset != 0f)
            {
                graphics.TranslateTransform(0f, offset);
            }
            drawingContext.DrawPageForPrintDoc();
        }
        graphics.Restore(graphicsState);
        // The border uses the restored display-unit transform, so drawRect and scaledSize need no
        // conversion. It is controlled by MultiPageLayout.HasPageBorder whatever the layout mode.
        GraphicsState borderState = graphics.Save();
        if (this.settings.MultiPageLayout.HasPageBorder())
        {
            graphics.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
            graphics.TranslateTransform(scaledSize.X, scaledSize.Y);
            graphics.DrawRectangle(Pens.Black, drawRect.X, drawRect.Y, drawRect.Width, drawRect.Height);
        }
        graphics.Restore(borderState);
        this.DrawMetafile(graphics, this.currentPageIndex);
    }

    /// <summary>
    /// x and y are the ratio of the page size at 96 dpi to the metafile's pixel size, and the clip
    /// is turned into metafile pixels. Example: an 850-unit width is 816 px, and with a 1632-px
    /// metafile x is 0.5. A clip X of 425 becomes 408 px / 0.5 = 816.
    /// </summary>
    private void DrawMetafile(PrintPageEventArgs e, Metafile metafile, RectangleF renderPageSize, RectangleF clip, RectangleF margins)
    {
        Graphics graphics = e.Graphics;
        float x = (float)PrinterUnitConvert.Convert((double)renderPageSize.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / metafile.Width;
        float y = (float)PrinterUnitConvert.Convert((double)renderPageSize.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / metafile.Height;
        float x1 = (float)PrinterUnitConvert.Convert((double)clip.X, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / x;
        float y1 = (float)PrinterUnitConvert.Convert((double)clip.Y, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / y;
        float width = (float)PrinterUnitConvert.Convert((double)clip.Width, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / x;
        float height = (float)PrinterUnitConvert.Convert((double)clip.Height, PrinterUnit.Display, PrinterUnit.ThousandthsOfAnInch) / 1000f * 96f / y;
        GraphicsState graphicsState = graphics.Save();
        // The hard margin is in hundredths of an inch, the same display units as the margins, and
        // is applied before the metafile scale.
        float hardMarginX = -e.PageSettings.HardMarginX;
        float hardMarginY = -e.PageSettings.HardMarginY;
        graphics.TranslateTransform(hardMarginX, hardMarginY);
        graphics.TranslateTransform(margins.X, margins.Y);
        // The ratio scale maps metafile pixels onto the page. The resolution scale then corrects
        // for a metafile whose resolution differs from 96 dpi.
        graphics.ScaleTransform(x, y);
        graphics.ScaleTransform(metafile.HorizontalResolution / 96, metafile.VerticalResolution / 96);
        graphics.DrawImage(metafile, 0f, 0f, new RectangleF(x1, y1, width, height), GraphicsUnit.Pixel);
        graphics.Restore(graphicsState);
    }

    /// <summary>
    /// Passes false so the finalizer never touches currentMetafile, which may already be finalized.
    /// </summary>
    ~PdfPrintController()
    {
        this.Dispose3(false);
    }

    public void Dispose()
    {
        this.Dispose3(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// isDisposed makes repeated calls return at once. The metafile is released only on the
    /// explicit Dispose path.
    /// </summary>
    protected virtual void Dispose3(bool disposing)
    {
        if (this.isDisposed)
        {
            return;
        }
        if (disposing && this.currentMetafile != null)
        {
            this.currentMetafile.Dispose();
        }
        this.isDisposed = true;
    }

    private bool isDisposed;
}
