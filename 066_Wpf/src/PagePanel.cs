/*
 * Lays out a list of PageView pages and draws the ones near the current scroll position. Arrange,
 * Resized and UpdatePageLayout assign each page's Bounds in unscaled units, either stacked or
 * paired side by side, and then size the element by the scale. The scroll offset and scale come in
 * through the Resize overloads and ChangeScale. Invalidate_Visual then triggers OnRender, which
 * asks VisiblePageIndexList which pages to draw and draws them under a scale transform. Page
 * bounds, currentScale and the layout mode are shared state, so a layout pass must run before
 * rendering or index lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using Spire.PdfViewer.Wpf;

[System.ComponentModel.ToolboxItem(false)]
internal class PagePanel : FrameworkElement
{
    private const int LeftInterval = 4;
    private const int RightInterval = 4;
    private const int YInterval = 8;
    private const int X_Interval = 16;
    private const double gap = 10;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Set by UpdateLayoutMode and Resized; VisiblePageIndexList reads it to decide whether pages
    /// are paired.
    /// </summary>
    PageLayoutMode PageLayoutMode;
    private List<PageView> pages;
    private double contentHeight;
    private double contentWidth;
    /// <summary>
    /// Vertical scroll offset in scaled units, set by Resize(double) and passed to
    /// VisiblePageIndexList on every render.
    /// </summary>
    private double viewLocation;
    private PdfDocumentViewer viewer;

    public PagePanel()
    {
        this.VerticalAlignment = VerticalAlignment.Top;
        this.CacheMode = new BitmapCache() { RenderAtScale = 1, EnableClearType = true, SnapsToDevicePixels = true };
        this.VisualCacheMode = new BitmapCache() { RenderAtScale = 1, EnableClearType = true, SnapsToDevicePixels = true };
    }
    private bool isLoaded = true;
    private ResizeHandler handler = new ResizeHandler();
    /// <summary>
    /// Scale shared by rendering and index lookups; Resize(float), ChangeScale and
    /// VisiblePageIndexList all overwrite it.
    /// </summary>
    internal double currentScale = 1;

    public double ContentHeight
    {
        get { return this.contentHeight; }
        set { this.contentHeight = value; }
    }
    public double ContentWidth
    {
        get { return this.contentWidth; }
        set { this.contentWidth = value; }
    }
    /// <summary>
    /// The list is created on first access, and most methods read the field directly, so this
    /// getter has to have run before them.
    /// </summary>
    public List<PageView> Pages
    {
        get
        {
            if (this.pages == null)
            {
                this.pages = new List<PageView>();
            }
            return this.pages;
        }
    }

    protected override void OnRender(DrawingContext dc)
    {
        if (this.pages.Count == 0)
        {
            return;
        }
        dc.PushTransform(new ScaleTransform(currentScale, currentScale));
        int index = 0;
        List<int> list = this.VisiblePageIndexList(this.viewLocation, this.currentScale, this.PageLayoutMode);
        for (int i = 0; i < list.Count; i++)
        {
            index = list[i];
            this.pages[index].ResizePageSize(this.Width);
            // The list starts with the page found at the scroll offset, so only that page is drawn
            // with the flag set to true.
            if (i != 0)
            {
                this.pages[index].DrawPageContent(dc, currentScale, false);
            }
            else
            {
                this.pages[index].DrawPageContent(dc, currentScale, true);
            }
        }
        DrawTrialMessage(dc);
    }
    /// <summary>
    /// Overload choice depends on the argument type: a double sets the scroll offset, while a float
    /// (see the next overload) sets the scale.
    /// </summary>
    internal void Resize(double x)
    {
        viewLocation = x;
    }
    internal void Resize(float x)
    {
        currentScale = x;
    }
    internal void UpdateLayoutMode(PageLayoutMode mode)
    {
        this.PageLayoutMode = mode;
    }
    /// <summary>
    /// Offsets up to 10, and NaN, map to page 0. Each page's hit range starts 10 units above its
    /// top to cover the gap. For example, a page with Top 10 and Bottom 810 at scale 1.5 matches
    /// offsets from 0 to 1215. If no page matches, the result is 0.
    /// </summary>
    internal int GetIndex(double offset)
    {
        if (!(offset > 10))
        {
            return 0;
        }
        for (int index = 0; index < this.pages.Count; index++)
        {
            double top = (this.pages[index].Bounds.Top - 10) * this.currentScale;
            double bottom = this.pages[index].Bounds.Bottom * this.currentScale;
            if (offset >= top && offset <= bottom)
            {
                return index;
            }
        }
        return 0;
    }
    /// <summary>
    /// Works like the overload above, but it takes the scale explicitly, truncates the scaled
    /// bounds to int, and accepts any non-negative offset.
    /// </summary>
    internal int GetIndex(double y_offset, double scaleFactor)
    {
        if (!(y_offset >= 0))
        {
            return 0;
        }
        for (int index = 0; index < this.pages.Count; index++)
        {
            int top = (int)((this.pages[index].Bounds.Top - 10) * scaleFactor);
            int bottom = (int)(this.pages[index].Bounds.Bottom * scaleFactor);
            if (y_offset >= top && y_offset <= bottom)
            {
                return index;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns indexes in this order: the page at y (plus its partner in two-page mode), then the
    /// following pages, then the preceding pages. Discontinuous modes return only the first page or
    /// pair.
    /// </summary>
    internal List<int> VisiblePageIndexList(double y, double scaleFactor, PageLayoutMode pageLayoutMode)
    {
        List<int> indexs = new List<int>();
        int index = GetIndex(y, scaleFactor);
        if (index < 0)
        {
            index = 0;
        }
        // Side effect: the scale passed in becomes the panel's current scale.
        this.currentScale = scaleFactor;
        indexs.Add(index);
        // Pairing follows the stored mode, while the discontinuous early return below follows the
        // parameter.
        bool twoPage = this.PageLayoutMode == PageLayoutMode.TwoPageContinuous
            || this.PageLayoutMode == PageLayoutMode.TwoPageDiscontinuous;
        if (twoPage && index + 1 < this.pages.Count)
        {
            indexs.Add(index + 1);
        }
        if (pageLayoutMode == PageLayoutMode.SinglePageDiscontinuous
            || pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous)
        {
            return indexs;
        }

        // This cast requires the panel's parent to be a FrameworkElement.
        double viewportHeight = ((FrameworkElement)this.Parent).ActualHeight;
        // actY is how far the view has scrolled past the first page's top, plus 8. For example,
        // with a viewport of 600, a page height of 800, scale 1, Top 10 and y 500, actY is 498 and
        // available is 298, so further pages are added. With y 10, available is -192 and no
        // further pages are added.
        double actY = y + 8 - (this.Pages[index].Bounds.Top * currentScale);
        double available;
        if (twoPage && index + 1 < this.pages.Count)
        {
            double maxY = Math.Max(this.pages[index].Height, this.pages[index + 1].Height);
            available = (int)(viewportHeight - maxY * currentScale + actY);
        }
        else
        {
            available = (int)(viewportHeight - this.Pages[index].Height * currentScale + actY);
        }

        int dHeight = 0;
        if (available > 0)
        {
            // Each page is added before the height check, so the page that crosses the limit is
            // still included.
            int next = twoPage ? index + 2 : index + 1;
            while (next <= this.Pages.Count - 1)
            {
                indexs.Add(next);
                if (twoPage && next + 1 < this.pages.Count)
                {
                    indexs.Add(next + 1);
                    dHeight += Math.Max((int)(this.pages[next].Bounds.Height * currentScale), (int)(this.pages[next + 1].Bounds.Height * currentScale));
                }
                else
                {
                    dHeight += (int)(this.Pages[next].Height * currentScale + 8 * currentScale);
                }
                if (dHeight > available)
                {
                    break;
                }
                next += twoPage ? 2 : 1;
            }

            // dHeight carries over from the forward loop. If that loop already exceeded available,
            // exactly one preceding page or pair is added before the break.
            int previous = index - 1;
            while (previous >= 0)
            {
                indexs.Add(previous);
                if (twoPage && previous - 1 >= 0)
                {
                    indexs.Add(previous - 1);
                    dHeight += Math.Max((int)(this.pages[previous].Bounds.Height * currentScale), (int)(this.pages[previous - 1].Bounds.Height * currentScale));
                }
                else
                {
                    dHeight += (int)(this.Pages[previous].Height * currentScale + 8 * currentScale);
                }
                if (dHeight > available)
                {
                    break;
                }
                previous -= twoPage ? 2 : 1;
            }
        }
        return indexs;
    }

    /// <summary>
    /// In single-page modes, Arrange stacks the pages. In two-page modes, rows are built from the
    /// pages' existing Left positions, with the right page placed 16 units after the left one. In
    /// both cases the element size is the unscaled extent multiplied by the scale, and the page
    /// list must not be empty.
    /// </summary>
    internal void Resized(PageLayoutMode mode, float scale)
    {
        PageLayoutMode = mode;
        switch (PageLayoutMode)
        {
            case PageLayoutMode.SinglePageContinuous:
            case PageLayoutMode.SinglePageDiscontinuous:
                Arrange();
                Width = GetMaxWidth() * scale;
                this.Height = this.pages[this.pages.Count - 1].Bounds.Bottom * scale;
                break;
            case PageLayoutMode.TwoPageContinuous:
            case PageLayoutMode.TwoPageDiscontinuous:
                int count = this.pages.Count;
                double gap = 10;
                double interval = 16;
                // Each row's top is the running gap, which grows by the taller page plus 10. For
                // example, a first row with heights 800 and 600 starts at 10, and the next row
                // starts at 820.
                for (int i = 0; i < count - 1; i += 2)
                {
                    PageView left = this.pages[i];
                    PageView right = this.pages[i + 1];
                    Rect rectA = new Rect(left.Bounds.Left, gap, left.Width, left.Height);
                    Rect rectB = new Rect(left.Bounds.Left + left.Bounds.Width + interval, gap, right.Width, right.Height);
                    this.pages[i].Bounds = rectA;
                    this.pages[i + 1].Bounds = rectB;
                    double maxHeight = Math.Max(left.Height, right.Height);
                    gap += maxHeight + 10;
                }
                // With an odd count above one, the last page keeps its Left and size and moves
                // below the final row. A single page is left untouched.
                if (this.pages.Count % 2 == 1 && this.pages.Count > 1)
                {
                    double y = gap;
                    PageView two = this.pages[this.pages.Count - 1];
                    two.Bounds = new Rect(two.Bounds.Left, y, two.Bounds.Width, two.Bounds.Height);
                }
                // The width allows room for two of the widest pages plus the 16-unit interval, all
                // scaled.
                this.Width = this.GetMaxWidth() * scale + interval * scale + GetMaxWidth() * scale;
                Rect last = this.pages[this.pages.Count - 1].Bounds;
                Height = (last.Bottom + 10) * scale;
                break;
        }
    }
    /// <summary>
    /// Draws red 12-point text at (2, 10) only when the parent is a PdfDocumentViewer whose
    /// WriteWarning is set.
    /// </summary>
    internal void DrawTrialMessage(DrawingContext dc)
    {
        if (this.Parent is PdfDocumentViewer)
        {
            var viewer = this.Parent as PdfDocumentViewer;
            if (viewer.WriteWarning)
            {
                var typeFace = new Typeface(
                  new FontFamily(PdfPagePonit.b(string.Empty, 16)),
                  FontStyles.Normal,
                  FontWeights.Normal,
                  FontStretches.Normal);
                var culture = CultureInfo.InvariantCulture;
                var brush = new SolidColorBrush(Colors.Red);
                var fontSize = 12;
                var text = new FormattedText(PdfPagePonit.b(string.Empty, 16), culture, System.Windows.FlowDirection.LeftToRight, typeFace, fontSize, brush);
                Point pos = new Point(2, 10);
                dc.DrawText(text, pos);
            }
        }
    }
    /// <summary>
    /// Returns the widest page plus 4, or just 4 when there are no pages.
    /// </summary>
    private double GetMaxWidth()
    {
        double maxWidth = 0;
        for (int i = 0; i < this.pages.Count; ++i)
        {
            maxWidth = Math.Max(Pages[i].Width, maxWidth);
        }

        return maxWidth + 4;
    }

    /// <summary>
    /// Stacks the pages at x 0, with the first top at 10.
    /// </summary>
    private void Arrange()
    {
        double gap = 10;
        for (int i = 0; i < this.pages.Count; ++i)
        {
            Rect bounds = new Rect
                (0, gap, (this.pages[i].Width), (this.pages[i].Height));

            // The offset advances by the height held in Bounds before this pass overwrites it,
            // plus 10. If the bounds already match, heights 800 and 600 give tops at 10 and 820.
            gap += (this.pages[i].Bounds.Height + 10);
            this.pages[i].Bounds = bounds;
        }
    }

    public void UpdatePageLayout()
    {
        Arrange();
        Width = GetMaxWidth();
        Height = this.pages[this.pages.Count - 1].Bounds.Bottom + YInterval;
        this.contentHeight = Height;
        this.contentWidth = Width;
    }

    /// <summary>
    /// Content size stays unscaled while the element size is scaled. For example, with a widest
    /// page of 600, a last bottom of 1630 and scale 1.5, the content size is 604 by 1638 and the
    /// element size is 906 by 2457.
    /// </summary>
    public void UpdatePageLayout(float scale)
    {
        this.Arrange();
        this.contentWidth = this.GetMaxWidth();
        this.contentHeight = this.pages[this.pages.Count - 1].Bounds.Bottom + YInterval;
        this.Width = this.contentWidth * ((double)scale);
        this.Height = (this.contentHeight * ((double)scale));
    }

    /// <summary>
    /// The value passes through float before it is stored, and nothing is redrawn until
    /// Invalidate_Visual is called.
    /// </summary>
    public void ChangeScale(double scale)
    {
        this.currentScale = ((float)scale);
    }

    /// <summary>
    /// Queues a new OnRender pass, which draws with the scale and offset currently stored.
    /// </summary>
    public void Invalidate_Visual()
    {
        this.InvalidateVisual();
    }
}
