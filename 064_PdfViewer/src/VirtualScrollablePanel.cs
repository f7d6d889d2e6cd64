/*
 * Lays out a list of PageItem pages for a PDF viewer, either stacked in one column or paired two
 * per row, works out which pages fall in the viewport for a scroll position and zoom, and paints
 * only those. ArrangePages and LayoutPages write each page's Bounds from its TextBounds size, and
 * PageIndexAt, GetVisiblePageIndices and DrawPages then read those Bounds, so a layout call must
 * come before hit-testing or drawing. Layout calls also pass sizes to the base panel and, when a
 * viewer is attached, set the viewer's vertical scroll range. The currentZoom field is written by
 * SetZoom, DrawPages and GetVisiblePageIndices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Spire.PdfViewer.Forms;
using Spire.PdfViewer.Win32Utilities;
using System.Drawing.Drawing2D;

[ToolboxItem(false)]
internal class VirtualScrollablePanel : ScrollablePanel
{
    private const int topMargin = 4;
    private const int bottomMargin = 4;

    private const int pageSpacing = 8;
    private const int gutterWidth = 16;

    private System.ComponentModel.IContainer components;
    private PageLayoutMode pageLayout;
    private List<PageItem> pages;
    private int scrollOffset;
    private int contentHeight;
    internal int scrollLimit;
    private PdfDocumentViewer viewer;
    internal bool needsRefresh;
    private bool isActive;

    #region method
    /// <summary>
    /// Calculate the page index where mouse is located.
    /// </summary>
    /// <param name="y">Pointer's y-coordinate in the ScrollablePanel</param>
    /// <param name="zoom">Current zoom factor</param>
    /// <returns>the page index where mouse is located</returns>
    internal int PageIndexAt(double y, double zoom)
    {
        if (y >= 0)
        {
            for (int pageIndex = 0; pageIndex < this.pages.Count; pageIndex++)
            {
                // The band starts 10 units above the page top to take in its header, and is then
                // widened by pageSpacing scaled by zoom. For example, with Top 100, Bottom 400 and
                // zoom 2, any y from 164 to 800 maps to this page.
                int startY = (int)((this.pages[pageIndex].Bounds.Top - 10) * zoom);//Header and Footer
                int endY = (int)(this.pages[pageIndex].Bounds.Bottom * zoom);

                if (y >= startY - pageSpacing * zoom &&
                    y <= endY)
                {
                    // Bands of neighbouring pages can overlap, so the lowest matching index wins.
                    return pageIndex;
                }
            }
        }

        // A negative y, or a y past every page, falls back to the first page.
        return 0;
    }

    /// <summary>
    /// Calculates the visible page indexes when scrolling the scroll bar
    /// </summary>
    /// <param name="y">Current scrollBar Position</param>
    /// <param name="zoom">Current zoom factor</param>
    /// <param name="layout">page layout mode</param>
    /// <returns>page index list</returns>
    internal List<int> GetVisiblePageIndices(float y, float zoom, PageLayoutMode layout)
    {
        List<int> pageIndexlist = new List<int>();

        // PageIndexAt never returns a negative value, so the clamp below only keeps the index
        // valid.
        int currentIndex = PageIndexAt(y, zoom);
        if (currentIndex < 0)
        {
            currentIndex = 0;
        }

        currentZoom = zoom;
        pageIndexlist.Add(currentIndex);

        // Pairing is decided by the pageLayout field, set by the last LayoutPages or DrawPages
        // call, while the early return below uses the layout argument.
        bool twoPages = pageLayout == PageLayoutMode.TwoPageContinuous || pageLayout == PageLayoutMode.TwoPageDiscontinuous;

        if (twoPages && currentIndex + 1 < this.pages.Count)
        {
            pageIndexlist.Add(currentIndex + 1);
        }

        if (layout == PageLayoutMode.SinglePageDiscontinuous || layout == PageLayoutMode.TwoPageDiscontinuous)
        {
            return pageIndexlist;
        }

        int clientHeight = this.Viewer.ClientRectangle.Height;  // current viewer Height

        int modelY = (int)(this.Pages[currentIndex].Bounds.Top * currentZoom);

        // Offset is how far the view has scrolled past the current page's top. For example, with y
        // 100 and the page Top at 8 at zoom 1, the offset is 100 + 8 - 8 = 100.
        int offset = (int)(y + pageSpacing - modelY);//Current Page Offset position

        int remainingHeight;
        if (twoPages && currentIndex + 1 < this.pages.Count)
        {
            int maxHeight = Math.Max(this.pages[currentIndex].TextBounds.Height, this.pages[currentIndex + 1].TextBounds.Height);
            // A two-page row is as tall as its taller page.
            remainingHeight = (int)(clientHeight - maxHeight * currentZoom + offset);
        }
        else
        {
            // Remaining height is the viewport height not covered by the current page. For
            // example, with clientHeight 600, page height 500, offset 100 and zoom 1, it is 600 -
            // 500 + 100 = 200, which the loops below fill with more pages.
            remainingHeight = (int)(clientHeight - this.Pages[currentIndex].TextBounds.Height * currentZoom + offset);
        }

        int usedHeight = 0;

        //Forward
        int edindex = twoPages ? currentIndex + 2 : currentIndex + 1;
        if (remainingHeight > 0)
        {
            // The step is 2 when pages are paired, so edindex always names the left page of a row.
            for (; edindex <= this.Pages.Count - 1; edindex += twoPages ? 2 : 1)
            {
                pageIndexlist.Add(edindex);

                if (twoPages && edindex + 1 < this.pages.Count)
                {
                    pageIndexlist.Add(edindex + 1);
                    // A paired row adds the scaled height of its taller page, with no spacing. A
                    // single page adds its scaled height plus pageSpacing.
                    usedHeight += Math.Max((int)(this.pages[edindex].Bounds.Height * currentZoom), (int)(this.pages[edindex + 1].Bounds.Height * currentZoom));
                }
                else
                {
                    usedHeight += (int)(this.Pages[edindex].TextBounds.Height * currentZoom + pageSpacing * currentZoom);
                }

                if (usedHeight > remainingHeight)
                {
                    break;
                }
            }
        }

        // When the current page already fills the viewport, no earlier pages are added.
        if (remainingHeight <= 0)
        {
            return pageIndexlist;
        }

        //Backward
        for (int sindex = currentIndex - 1; sindex >= 0; sindex -= twoPages ? 2 : 1)
        {
            pageIndexlist.Add(sindex);

            if (twoPages && sindex - 1 >= 0)
            {
                pageIndexlist.Add(sindex - 1);
                usedHeight += Math.Max((int)(this.pages[sindex].Bounds.Height * currentZoom), (int)(this.pages[sindex - 1].Bounds.Height * currentZoom));
            }
            else
            {
                usedHeight += (int)(this.Pages[sindex].TextBounds.Height * currentZoom + pageSpacing * currentZoom);
            }

            if (usedHeight > remainingHeight)
            {
                break;
            }
        }

        return pageIndexlist;
    }

    /// <summary>
    /// Returns the TextBounds width of the widest page plus 4. An empty list gives 4.
    /// </summary>
    private int CalTotalPagesHeight()
    {
        int height = 0;
        for (int i = 0; i < pages.Count; i++)
        {
            height = Math.Max(Pages[i].TextBounds.Width, height);

        }

        return height + 4;
    }


    public void RefreshLayout()
    {
        // ArrangePages stacks every page in one column, so this resets any two-page layout.
        ArrangePages();
        SetTotalPages(CalTotalPagesHeight());
        // Indexing the last page means the list must hold at least one page; an empty list throws
        // ArgumentOutOfRangeException.
        this.TotalPage = pages[pages.Count - 1].Bounds.Bottom + pageSpacing;

        this.scrollLimit = CalcTotalWidth();
        this.scrollOffset = CalcTotalWidth();
        this.contentHeight = CalcTotalHeight();
    }

    #endregion
    public VirtualScrollablePanel()
    {
    }
    /// <summary>
    /// calculates all page bound
    /// </summary>
    internal void ArrangePages()
    {
        // Pages are stacked at x 0, starting pageSpacing below the top with 8 between pages. For
        // example, heights 100 and 200 put the pages at y 8 and y 116, and the next top would be
        // 324.
        int height = pageSpacing;

        for (int i = 0; i < pages.Count; i++)
        {

            Rectangle rect = new Rectangle(0, height, pages[i].TextBounds.Width, pages[i].TextBounds.Height);
            pages[i].SetBounds(rect);

            height = height + (pages[i].Bounds.Height + 8);


        }

    }

    public void UpdateScrollBars(float zoom)
    {
        ArrangePages();
        // contentHeight holds the widest page width plus 4, from CalTotalPagesHeight.
        this.contentHeight = CalTotalPagesHeight();

        Rectangle rect = pages[pages.Count - 1].Bounds;
        this.scrollOffset = rect.Bottom + pageSpacing;

        SetTotalPages(this.contentHeight);
        this.TotalPage = this.scrollOffset;

        if (viewer != null)
        {
            int viewerWidth = viewer.Width;
            if (CalcTotalHeight() * zoom > viewerWidth)
            {
                viewer.ResetBoundedPanel();
            }

            // The vertical range ends 8 past the last page's scaled bottom. For example, a bottom
            // of 1000 at zoom 1.5 gives 1508.
            viewer.SetAutoScrollBarPosition(ScrollBarType.Vertical, 0,
                                     (int)(pages[pages.Count - 1].Bounds.Bottom * zoom + 8f));
        }

        this.scrollLimit = CalcTotalWidth();

    }
    /// <summary>
    /// Update the pagemodel Bounds
    /// </summary>
    /// <param name="zoom"></param>
    /// <param name="layout"></param>
    internal void LayoutPages(PageLayoutMode layout, float zoom)
    {
        // updated the current page layout
        this.pageLayout = layout;

        switch (pageLayout)
        {
            case PageLayoutMode.SinglePageContinuous:
            case PageLayoutMode.SinglePageDiscontinuous:

                this.ArrangePages();
                SetTotalPages(CalTotalPagesHeight());
                // Unlike RefreshLayout, this total has no trailing pageSpacing.
                this.TotalPage = pages[pages.Count - 1].Bounds.Bottom;
                break;

            case PageLayoutMode.TwoPageContinuous:
            case PageLayoutMode.TwoPageDiscontinuous:
                {
                    int modelCount = this.pages.Count;
                    int top = pageSpacing;// the model's top 
                    int horizontalSpacing = gutterWidth;
                    int i = 0;
                    // Stepping by 2 up to Count - 1 visits only complete pairs. An odd last page
                    // is handled after the loop.
                    for (; i < (modelCount - 1); i += 2)
                    {

                        PageItem model1 = this.pages[i];
                        PageItem model2 = this.pages[i + 1];
                        // Rectangle is a struct, so rt and rect2 hold copies of the first page's
                        // Bounds from before this pass. The left page keeps its earlier Left, and
                        // the right page sits one gutter past the earlier right edge of the left
                        // page.
                        Rectangle rt = model1.Bounds;
                        Rectangle modelBounds1 = new Rectangle(rt.Left, top, model1.TextBounds.Width, model1.TextBounds.Height);
                        Rectangle rect2 = model1.Bounds;
                        Rectangle modelBounds2 = new Rectangle(rect2.Left + rect2.Width + horizontalSpacing, top, model2.TextBounds.Width, model2.TextBounds.Height);
                        this.pages[i].SetBounds(modelBounds1);
                        this.pages[i + 1].SetBounds(modelBounds2);
                        int heightMax = Math.Max(model1.TextBounds.Height, model2.TextBounds.Height);
                        // Each row's top moves down by the taller page plus spacing. For example,
                        // heights 300 and 400 from top 8 give the next row top 416.
                        top += heightMax + pageSpacing;


                    }

                    // An odd last page goes on its own row, pageSpacing below the previous row,
                    // and keeps its earlier Left and size.
                    if (pages.Count % 2 == 1)
                    {
                        int rectheight = top;
                        PageItem lastPage = this.pages[pages.Count - 1];
                        lastPage.SetBounds(new Rectangle(lastPage.Bounds.Left, rectheight, lastPage.Bounds.Width, lastPage.Bounds.Height));
                    }

                    // The width passed is two of the widest pages plus the gutter plus 20. For
                    // example, a widest width of 600 gives 604 * 2 + 16 + 20 = 1244.
                    SetTotalPages(CalTotalPagesHeight() * 2 + horizontalSpacing + 20);
                    this.TotalPage = pages[pages.Count - 1].Bounds.Bottom + pageSpacing;
                }

                break;
        }

        if (viewer == null)
        {
            return;
        }

        int viewerWidth = viewer.Width;
        // CalcTotalHeight times the zoom is compared against the viewer's width, and
        // ResetBoundedPanel is called when it is larger.
        if (CalcTotalHeight() * zoom > viewerWidth)
        {
            viewer.ResetBoundedPanel();
        }

        viewer.SetAutoScrollBarPosition(ScrollBarType.Vertical, 0, (int)(pages[pages.Count - 1].Bounds.Bottom * zoom + 8f));

    }

    #region properties and fields
    private bool ReloadModelVisibility = true;
    private PageLayout layoutInfo = new PageLayout();
    private ScrollTracker scrollTracker = new ScrollTracker();
    private Dictionary<int, Bitmap> pageImages = new Dictionary<int, Bitmap>();
    private float currentZoom = 1f;

    public int ScrollOffset
    {
        get { return scrollOffset; }
        set { scrollOffset = value; }
    }

    public int ContentHeight
    {
        get { return contentHeight; }
        set { contentHeight = value; }
    }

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
        set { pages = value; }
    }

    internal PdfDocumentViewer Viewer
    {
        get { return viewer; }
        set { viewer = value; }
    }

    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }
    #endregion

    /// <summary>
    /// Clicks do nothing until a document is loaded, and then move keyboard focus to the viewer.
    /// </summary>
    protected void HandleMouseDown(object sender, MouseEventArgs e)
    {
        if (viewer == null)
        {
            return;
        }

        if (!this.viewer.IsDocumentLoaded)
            return;

        if (this.viewer.Focused == false)
        {
            this.viewer.Focus();
        }
    }

    /// <summary>
    /// Draws the visible pages
    /// </summary>
    /// <param name="e"></param>
    /// <param name="y"></param>
    /// <param name="zoom"></param>
    /// <param name="x"></param>
    /// <param name="layout"></param>
    /// <param name="stopTools"></param>
    public void DrawPages(PaintEventArgs e, float y, float zoom, float x, PageLayoutMode layout, bool stopTools)
    {
        if (pages.Count == 0)
        {
            return;
        }

        // The scale comes from x. redraw is true only when it differs from the last stored zoom,
        // and that flag is passed to each page's OnPaint.
        bool redraw = currentZoom != x;
        currentZoom = x;

        pageLayout = layout;

        Graphics graphics = e.Graphics;

        // Saving the graphics state and restoring it after the loop keeps the scale transform from
        // spreading to later painting on the same Graphics.
        GraphicsState state = graphics.Save();
        e.Graphics.ScaleTransform(x, x);

        // GetVisiblePageIndices also stores x as currentZoom.
        List<int> selectedIndexesList = GetVisiblePageIndices(y, x, layout);

        foreach (int i in selectedIndexesList)
        {

            this.pages[i].OnPaint(e.Graphics, y, x, redraw, contentHeight, stopTools);

        }
        graphics.Restore(state);
    }

    public void SetZoom(double zoom)
    {
        currentZoom = (float)zoom;
    }

    #region dispose

    internal void DisposePages()
    {
        if (pages == null)
        {
            return;
        }

        if (pages.Count <= 0)
        {
            return;
        }

        // Pages are disposed but stay in the list.
        foreach (PageItem pageModel in pages)
        {
            pageModel.Dispose();
        }
    }

    internal void SetPagesActive(bool active)
    {
        // Deactivating disposes every page but leaves the list in place.
        if (!active)
        {
            DisposePages();
            return;
        }

        if (pages == null || pages.Count <= 0)
        {
            return;
        }

        foreach (PageItem pageModel in pages)
        {
            pageModel.SetActive(active);
        }

        // After activation the list is cleared and the field set to null, so the next read of
        // Pages returns a new empty list.
        pages.Clear();
        pages = null;
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }
    #endregion
}
