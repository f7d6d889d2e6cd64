/*
 * Lays out page items either as one vertical stack or as side-by-side pairs, stores the content
 * extent through SetOffsetY and SetOffsetX, and paints only the pages that fall inside the
 * viewer's height at the current zoom. A layout call (UpdateLayout, RefreshLayout or
 * SetLayoutMode) must run before painting, because GetPageIndexAt and GetVisiblePages read the
 * bounds that layout stores on each page. PaintPages scales the graphics by the zoom, gets page
 * indexes from GetVisiblePages, and passes each page the scroll offset and a flag that says
 * whether the zoom differs from the last one seen. When a viewer is attached, it receives the
 * scroll range after each relayout and takes focus on mouse down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Spire.PdfViewer.Forms;

[ToolboxItem(false)]
internal class PdfPagesPanel : PaintSurface
{
    /// <summary>
    /// Added once to the widest page width in GetMaxPageWidth.
    /// </summary>
    private const int PageMarginX = 4;
    private const int PageMarginY = 4;
    /// <summary>
    /// Vertical gap between stacked pages or rows, and also the top of the first page or row.
    /// </summary>
    private const int PageSpacing = 8;
    /// <summary>
    /// Horizontal gap between the left and right page of a pair.
    /// </summary>
    private const int TwoPageSpacing = 16;

    private bool allowRedraw = true;
    private System.ComponentModel.IContainer components = null;
    private CopyBuffer copyBuffer = new CopyBuffer();
    private ViewerStatusBar statusBar = new ViewerStatusBar();
    private PageLayoutMode layoutMode;
    private List<PageItem> pages = null;
    private int contentHeight;
    private int contentWidth;
    /// <summary>
    /// UpdateLayout and RefreshLayout set this to the same value as ContentHeight.
    /// </summary>
    internal int scrollOffset = 0;
    private Dictionary<int, Bitmap> pageCache = new Dictionary<int, Bitmap>();
    private PdfDocumentViewer viewer;
    /// <summary>
    /// Last zoom seen; PaintPages compares the incoming zoom with it to tell pages whether the zoom
    /// changed, and GetVisiblePages, PaintPages and SetZoom all overwrite it.
    /// </summary>
    private float currentZoom = 1f;
    internal bool isLayoutDirty = false;
    private bool isSuspended = false;

    public PdfPagesPanel()
    {
    }

    /// <summary>
    /// Returns the first page whose band, from (Top - 10) * zoom - 8 * zoom down to Bottom * zoom,
    /// contains offsetY. Bands of neighbouring pages overlap, so the earlier page wins: with pages
    /// at y 8 to 808 and 816 to 1416 at zoom 1, offset 800 lies in both bands and returns 0.
    /// Negative or NaN offsets, and offsets past every band, also return 0.
    /// </summary>
    internal int GetPageIndexAt(double offsetY, double zoom)
    {
        int index;
        int top;
        int bottom;

        if (!(offsetY >= 0))
        {
            return 0;
        }

        for (index = 0; index < pages.Count; index++)
        {
            top = (int)((pages[index].GetBounds().Top - 10) * zoom);
            bottom = (int)(pages[index].GetBounds().Bottom * zoom);

            if ((offsetY <= bottom) && (offsetY >= (top - 8 * zoom)))
            {
                return index;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the indexes to paint, in this order: the page at offsetY (plus its partner in
    /// two-page modes), then pages below it, then pages above it in descending order. Rows are
    /// added until their summed zoomed heights exceed the space left in the viewer. Two-page
    /// handling follows the layoutMode field, while the early return for discontinuous modes
    /// follows the mode argument.
    /// </summary>
    internal List<int> GetVisiblePages(float offsetY, float zoom, PageLayoutMode mode)
    {
        List<int> visiblePages;
        int firstPage;
        int remainingHeight;
        int usedHeight;
        int index;
        bool twoPage;

        visiblePages = new List<int>();
        firstPage = GetPageIndexAt(offsetY, zoom);

        if (firstPage < 0)
        {
            firstPage = 0;
        }

        currentZoom = zoom;
        visiblePages.Add(firstPage);
        // Read from the field, which PaintPages sets from its mode argument before calling here.
        twoPage = (layoutMode == PageLayoutMode.TwoPageContinuous)
                || (layoutMode == PageLayoutMode.TwoPageDiscontinuous);

        if (twoPage && (firstPage + 1 < pages.Count))
        {
            visiblePages.Add(firstPage + 1);
        }

        if ((mode == PageLayoutMode.SinglePageDiscontinuous)
                || (mode == PageLayoutMode.TwoPageDiscontinuous))
        {
            return visiblePages;
        }

        // Space left after the first row: the viewer's client height minus the row's zoomed
        // height, plus offsetY + 8 minus the row's zoomed top. With a client height of 600, an
        // 800-high page at zoom 1 and offsetY equal to its top of 8, this gives 600 - 800 + 8 =
        // -192, so only the first row is returned.
        remainingHeight = viewer.ClientRectangle.Height;
        int pageTop;
        pageTop = (int)(Pages[firstPage].GetBounds().Top * currentZoom);
        int hiddenHeight;
        hiddenHeight = (int)(offsetY + 8f - pageTop);

        if (twoPage && (firstPage + 1 < pages.Count))
        {
            int rowHeight;
            rowHeight = Math.Max(pages[firstPage].GetHeight(), pages[firstPage + 1].GetHeight());
            remainingHeight = (int)(remainingHeight - rowHeight * currentZoom + hiddenHeight);
        }
        else
        {
            remainingHeight = (int)(remainingHeight - Pages[firstPage].GetHeight() * currentZoom + hiddenHeight);
        }

        // Both loops below share this total, so pages above the first one are added only with
        // whatever budget the pages below left unused.
        usedHeight = 0;

        if (twoPage)
        {
            index = firstPage + 2;
        }
        else
        {
            index = firstPage + 1;
        }

        if (remainingHeight <= 0)
        {
            return visiblePages;
        }

        while (index <= Pages.Count - 1)
        {
            visiblePages.Add(index);

            if (twoPage && (index + 1 < pages.Count))
            {
                visiblePages.Add(index + 1);
                // A pair counts its taller zoomed height with no spacing, while a single page also
                // adds 8 times the zoom for the gap.
                usedHeight += Math.Max((int)(pages[index].GetBounds().Height * currentZoom),
                    (int)(pages[index + 1].GetBounds().Height * currentZoom));
            }
            else
            {
                usedHeight += (int)(Pages[index].GetHeight() * currentZoom + 8f * currentZoom);
            }

            if (usedHeight > remainingHeight)
            {
                break;
            }

            if (twoPage)
            {
                index += 2;
            }
            else
            {
                index++;
            }
        }

        // Walks upward from the page before the first one; in two-page mode each step adds index
        // and index - 1 and then moves back two.
        index = firstPage - 1;

        while (index >= 0)
        {
            visiblePages.Add(index);

            // The partner is taken when index - 1 is 0 or above, so page 0 is added as the
            // partner of page 1.
            if (twoPage && (index - 1 >= 0))
            {
                visiblePages.Add(index - 1);
                usedHeight += Math.Max((int)(pages[index].GetBounds().Height * currentZoom),
                    (int)(pages[index - 1].GetBounds().Height * currentZoom));
            }
            else
            {
                usedHeight += (int)(Pages[index].GetHeight() * currentZoom + 8f * currentZoom);
            }

            if (usedHeight > remainingHeight)
            {
                break;
            }

            if (twoPage)
            {
                index -= 2;
            }
            else
            {
                index--;
            }
        }

        return visiblePages;
    }

    /// <summary>
    /// Width of the widest page plus PageMarginX; an empty list gives 4.
    /// </summary>
    private int GetMaxPageWidth()
    {
        int maxWidth = 0;
        int index = 0;

        for (; index < pages.Count; )
        {
            maxWidth = Math.Max(Pages[index].GetWidth(), maxWidth);
            index++;
        }

        return maxWidth + PageMarginX;
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }

    /// <summary>
    /// Stacks every page at x 0, starting at y 8 with 8 between pages: heights 800 and 600 give
    /// bounds from 8 to 808 and from 816 to 1416.
    /// </summary>
    internal void LayoutSinglePages()
    {
        int top;
        int index;

        top = PageSpacing;
        index = 0;

        while (index < pages.Count)
        {
            Rectangle bounds = new Rectangle(0, top, pages[index].GetWidth(), pages[index].GetHeight());
            pages[index].SetBounds(bounds);
            // Reads back the stored bounds, so each top depends on what SetBounds kept for the
            // page before it.
            top += pages[index].GetBounds().Height + PageSpacing;
            index++;
        }
    }

    /// <summary>
    /// Draws nothing for an empty list. The graphics state is saved before scaling and restored
    /// after all visible pages paint, so the zoom transform does not carry over to later drawing on
    /// the same Graphics.
    /// </summary>
    public void PaintPages(PaintEventArgs e, float offsetY, float offsetX, float zoom, PageLayoutMode mode, bool highQuality)
    {
        bool zoomChanged;
        Graphics graphics;
        GraphicsState state;

        if (pages.Count == 0)
        {
            return;
        }

        // Compared before currentZoom is overwritten here and again inside GetVisiblePages.
        zoomChanged = currentZoom != zoom;
        currentZoom = zoom;
        // Stored before GetVisiblePages runs so that its two-page check matches this call's mode.
        layoutMode = mode;
        graphics = e.Graphics;
        state = graphics.Save();
        e.Graphics.ScaleTransform(zoom, zoom);
        List<int> visiblePages;
        visiblePages = GetVisiblePages(offsetY, zoom, mode);

        foreach (int pageIndex in visiblePages)
        {
            pages[pageIndex].Paint(e.Graphics, offsetY, zoom, zoomChanged, contentWidth, highQuality);
        }

        graphics.Restore(state);
    }

    /// <summary>
    /// Relays out as a single column and stores the widest width, and the last bottom plus 8, as
    /// the content size. It reads the last page, so the list must hold at least one page.
    /// </summary>
    public void UpdateLayout()
    {
        LayoutSinglePages();
        SetOffsetY(GetMaxPageWidth());
        SetOffsetX(pages[pages.Count - 1].GetBounds().Bottom + PageSpacing);
        scrollOffset = GetOffsetX();
        contentHeight = GetOffsetX();
        contentWidth = GetOffsetY();
    }

    /// <summary>
    /// Does the same single-column relayout as UpdateLayout, then updates the viewer: the vertical
    /// range runs from 0 to the last page's zoomed bottom plus 8, so a bottom of 1416 at zoom 1.5
    /// gives 2132.
    /// </summary>
    public void RefreshLayout(float zoom)
    {
        int viewerWidth;

        LayoutSinglePages();
        contentWidth = GetMaxPageWidth();
        contentHeight = pages[pages.Count - 1].GetBounds().Bottom + PageSpacing;
        SetOffsetY(contentWidth);
        SetOffsetX(contentHeight);

        if (viewer != null)
        {
            viewerWidth = viewer.Width;

            // Scroll bars are refreshed only when the zoomed content is wider than the viewer.
            if (GetOffsetY() * zoom > viewerWidth)
            {
                viewer.UpdateScrollBars2();
            }

            int scrollHeight;
            scrollHeight = (int)(pages[pages.Count - 1].GetBounds().Bottom * zoom + 8f);
            viewer.ApplyScrollRange(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, 0, scrollHeight);
        }

        scrollOffset = GetOffsetX();
    }

    /// <summary>
    /// Only stores the zoom, so a later PaintPages with the same value reports no zoom change.
    /// </summary>
    public void SetZoom(double zoom)
    {
        this.currentZoom = (float)zoom;
    }

    public int ContentHeight
    {
        get
        {
            return contentHeight;
        }
        set
        {
            contentHeight = value;
        }
    }

    public int ContentWidth
    {
        get
        {
            return contentWidth;
        }
        set
        {
            contentWidth = value;
        }
    }

    /// <summary>
    /// Created empty on first read, including after ReleasePages(true) has set it to null.
    /// </summary>
    public List<PageItem> Pages
    {
        get
        {
            if (pages == null)
            {
                pages = new List<PageItem>();
            }

            return pages;
        }
        set
        {
            pages = value;
        }
    }

    internal PdfDocumentViewer Viewer
    {
        get
        {
            return viewer;
        }
        set
        {
            viewer = value;
        }
    }

    public bool IsSuspended
    {
        get
        {
            return isSuspended;
        }
        set
        {
            isSuspended = value;
        }
    }

    /// <summary>
    /// Does nothing when no viewer is attached; when a viewer is attached but has no loaded
    /// document, it returns before moving focus.
    /// </summary>
    protected void OnPageMouseDown(object sender, MouseEventArgs e)
    {
        if (viewer != null)
        {
            if (!viewer.IsDocumentLoaded)
            {
                return;
            }

            if (!viewer.Focused)
            {
                viewer.Focus();
            }
        }
    }

    /// <summary>
    /// Stores the mode, lays out the pages for it, records the content size and, when a viewer is
    /// attached, refreshes its scroll bars and vertical range as RefreshLayout does. Both branches
    /// read the last page, so at least one page is required.
    /// </summary>
    internal void SetLayoutMode(PageLayoutMode mode, float zoom)
    {
        layoutMode = mode;
        switch (layoutMode)
        {
            case PageLayoutMode.SinglePageContinuous:
            case PageLayoutMode.SinglePageDiscontinuous:
                {
                    LayoutSinglePages();
                    SetOffsetY(GetMaxPageWidth());
                    // Unlike UpdateLayout, this stores the last bottom without the trailing
                    // spacing.
                    SetOffsetX(pages[pages.Count - 1].GetBounds().Bottom);
                }
                break;
            case PageLayoutMode.TwoPageContinuous:
            case PageLayoutMode.TwoPageDiscontinuous:
                {
                    int pageCount;
                    int top;
                    int spacing;
                    int index;
                    int rowHeight;
                    pageCount = pages.Count;
                    top = PageSpacing;
                    spacing = TwoPageSpacing;
                    index = 0;

                    // Places pairs (0,1), (2,3) and so on in rows; the loop stops when no partner
                    // remains, leaving an odd last page for the step below. A lone page is left
                    // where it was.
                    while (true)
                    {
                        if (index >= pageCount - 1)
                        {
                            break;
                        }

                        PageItem leftPage;
                        PageItem rightPage;
                        leftPage = pages[index];
                        rightPage = pages[index + 1];
                        // The left page keeps its current x, so this layout depends on the x that
                        // an earlier layout gave it.
                        Rectangle leftBounds = new Rectangle(leftPage.GetBounds().Left, top, leftPage.GetWidth(), leftPage.GetHeight());
                        int rightLeft;
                        // Computed before SetBounds runs, so the right page's x uses the left
                        // page's width from before this call.
                        rightLeft = leftPage.GetBounds().Left + leftPage.GetBounds().Width + spacing;
                        Rectangle rightBounds = new Rectangle(rightLeft, top, rightPage.GetWidth(), rightPage.GetHeight());
                        pages[index].SetBounds(leftBounds);
                        pages[index + 1].SetBounds(rightBounds);
                        rowHeight = Math.Max(leftPage.GetHeight(), rightPage.GetHeight());
                        // The next row starts below the taller page plus 8: heights 800 and 600
                        // starting at 8 put the next row at 816.
                        top = top + rowHeight + PageSpacing;
                        index = index + 2;
                    }

                    // The unpaired last page goes 8 below the taller page of the previous row and
                    // keeps its own x, width and height.
                    if ((pages.Count % 2 == 1) && (pages.Count > 1))
                    {
                        PageItem previousPage;
                        PageItem lastPage;
                        int lastTop;
                        previousPage = pages[pages.Count - 2];
                        lastTop = Math.Max(previousPage.GetBounds().Bottom + PageSpacing, top);
                        lastPage = pages[pages.Count - 1];
                        Rectangle lastBounds;
                        lastBounds = lastPage.GetBounds();
                        lastPage.SetBounds(new System.Drawing.Rectangle(lastBounds.Left, lastTop, lastBounds.Width, lastBounds.Height));
                    }

                    // Leaves room for two of the widest pages, the 16 gap and 20 more: a widest
                    // page of 612 gives 616 * 2 + 36 = 1268.
                    SetOffsetY(GetMaxPageWidth() * 2 + spacing + 20);
                    SetOffsetX(pages[pages.Count - 1].GetBounds().Bottom + PageSpacing);
                }

                break;
        }

        if (viewer != null)
        {
            int viewerWidth;
            viewerWidth = viewer.Width;

            // Scroll bars are refreshed only when the zoomed width exceeds the viewer's width.
            if (GetOffsetY() * zoom > viewerWidth)
            {
                viewer.UpdateScrollBars2();
            }

            PageItem lastItem;
            int scrollHeight;
            lastItem = pages[pages.Count - 1];
            scrollHeight = (int)(lastItem.GetBounds().Bottom * zoom + 8f);
            viewer.ApplyScrollRange(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, 0, scrollHeight);
        }
    }

    /// <summary>
    /// Calls Release on each page but keeps the list and its items.
    /// </summary>
    internal void ReleasePageResources()
    {
        if ((pages != null) && (pages.Count > 0))
        {
            foreach (PageItem page in pages)
            {
                page.Release();
            }
        }
    }

    /// <summary>
    /// When disposing is false, it only releases page resources. When true, it calls Release(true)
    /// on each page, then clears and drops the list so that Pages builds a new empty one. An empty
    /// list is kept as it is.
    /// </summary>
    internal void ReleasePages(bool disposing)
    {
        if (!disposing)
        {
            ReleasePageResources();
            return;
        }

        if ((pages != null) && (pages.Count > 0))
        {
            foreach (PageItem page in pages)
            {
                page.Release(disposing);
            }

            pages.Clear();
            pages = null;
        }
    }
}
