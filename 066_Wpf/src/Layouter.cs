/*
 * Lays out PDF pages as rectangles held in the Rectangles list and draws only the pages visible at
 * the current vertical offset and zoom. Structure stacks pages top-down with 10-unit gaps.
 * SetHeight, SetHeightWithZoom and SetLayoutMode rebuild those positions and size the element, and
 * SetLayoutMode pairs pages side by side in two-page modes. Callers set the offset, zoom and mode,
 * then Refresh invalidates the visual. OnRender asks GetVisible for page indices, which also
 * stores the zoom it is given, and draws them under a scale transform. Rectangle coordinates are
 * unzoomed and are multiplied by ActualZoom whenever they are compared with offsets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Spire.PdfViewer.Wpf;

[ToolboxItem(false)]
internal class Layouter : FrameworkElement
{
    #region Statement

    private const int PDF_MARGIN_LEFT = 4;
    private const int PDF_MARGIN_RIGHT = 4;
    private const int PAGE_MARGINS = 8;
    private const int HORIZONTALGAP = 16;
    private const double ZOOM_MAX = 10;

    private IContainer components;

    private PdfDocumentViewer documentViewer;

    /// <summary>
    /// Aligns the element to the top and assigns bitmap caches at scale 1 with ClearType and
    /// device-pixel snapping.
    /// </summary>
    public Layouter()
    {
        this.VerticalAlignment = VerticalAlignment.Top;
        CacheMode = new BitmapCache
        {
            RenderAtScale = 1d,
            EnableClearType = true,
            SnapsToDevicePixels = true
        };
        VisualCacheMode = new BitmapCache
        {
            RenderAtScale = 1d,
            EnableClearType = true,
            SnapsToDevicePixels = true
        };
    }
    #endregion

    /// <summary>
    /// Current scale factor, overwritten by both SetZoomRate overloads and by every GetVisible
    /// call.
    /// </summary>
    internal double ActualZoom = 1.0d;

    /// <summary>
    /// Scroll position in zoomed units, set through SetVerticalOffset and read by OnRender.
    /// </summary>
    private double verticalOffset;

    /// <summary>
    /// Does nothing without pages. Otherwise it draws each visible page, passing true only for the
    /// first entry GetVisible returns, which is the page under the offset.
    /// </summary>
    protected override void OnRender(DrawingContext dc)
    {
        if (rectangles.Count == 0)
        {
            return;
        }
        // Lets unzoomed page rectangles appear at zoomed size. It is not popped here, so it also
        // stays in effect for the text drawn by DrawWarnning.
        dc.PushTransform(new ScaleTransform(ActualZoom, ActualZoom));
        // Passing ActualZoom back in leaves the stored zoom unchanged when GetVisible writes it.
        List<int> list = GetVisible(verticalOffset, ActualZoom, pageLayoutMode);
        for (int i = 0; i < list.Count; i++)
        {
            int num = list[i];
            // Each visible page takes the element's current Width as its maximum width before
            // drawing.
            rectangles[num].SetMaxWidth(Width);
            if (i != 0)
            {
                rectangles[num].Draw(dc, ActualZoom, false);
            }
            else
            {
                rectangles[num].Draw(dc, ActualZoom, true);
            }
        }
        DrawWarnning(dc);
    }

    /// <summary>
    /// Draws a small red text mark at (2, 10) only when the parent is a PdfDocumentViewer whose
    /// WriteWarning is true.
    /// </summary>
    internal void DrawWarnning(DrawingContext dc)
    {
        if (!(Parent is PdfDocumentViewer))
        {
            return;
        }
        if ((Parent as PdfDocumentViewer).WriteWarning == false)
        {
            return;
        }
        Typeface typeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, new FontStretch());
        CultureInfo cultureInfo = CultureInfo.InvariantCulture;
        Brush foreground = new SolidColorBrush(Colors.Red);
        double emSize = 12;
        var ft = new FormattedText("-", cultureInfo, FlowDirection.LeftToRight, typeface, emSize, foreground);
        Point point = new Point(2, 10);
        dc.DrawText(ft, point);
    }

    /// <summary>
    /// Places every page at x = 0, starting at y = 10, with the page's max width and height. The
    /// next top advances by the height the rectangle held before this pass, because SetRect runs
    /// after the advance. For example, stored heights 100 and 200 give tops 10 and 120.
    /// </summary>
    private void Structure()
    {
        double num = 10;
        for (int i = 0; i < rectangles.Count; i++)
        {
            Rect rect = new Rect(0, num, rectangles[i].GetMaxWidth(), rectangles[i].GetHeight());
            num += rectangles[i].GetRect().Height + 10;
            rectangles[i].SetRect(rect);
        }
    }

    /// <summary>
    /// Returns the first page whose zoomed band, from 10 units above its top down to its bottom,
    /// contains the offset. Offsets of 10 or less, and offsets in no band, give 0. At zoom 2, a
    /// rect with top 120 and bottom 320 covers offsets 220 to 640.
    /// </summary>
    internal int GetPDFIndex(double _offset)
    {
        if (!(_offset > 10))
        {
            return 0;
        }
        for (int i = 0; i < rectangles.Count; i++)
        {
            double num = (rectangles[i].GetRect().Top - 10) * ActualZoom;
            double num2 = rectangles[i].GetRect().Bottom * ActualZoom;
            if (_offset >= num && _offset <= num2)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Lists the page under the offset and its right-hand partner in two-page modes. In continuous
    /// modes it then adds following and then preceding pages until their summed zoomed height
    /// exceeds the viewport height left over.
    /// </summary>
    internal List<int> GetVisible(double _offset, double zoomRate, PageLayoutMode layoutMode)
    {
        List<int> list = new List<int>();
        int pageIndex = GetPDFIndex(_offset, zoomRate);
        if (pageIndex < 0)
        {
            pageIndex = 0;
        }
        this.ActualZoom = zoomRate;
        list.Add(pageIndex);
        // Pairing reads the stored pageLayoutMode, while the discontinuous early return below
        // reads the layoutMode argument.
        bool twoPage = pageLayoutMode == PageLayoutMode.TwoPageContinuous || pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous;
        if (twoPage && pageIndex + 1 < rectangles.Count)
        {
            list.Add(pageIndex + 1);
        }
        if (layoutMode == PageLayoutMode.SinglePageDiscontinuous || layoutMode == PageLayoutMode.TwoPageDiscontinuous)
        {
            return list;
        }

        // Starts from the parent's visible height, so the parent must be a FrameworkElement.
        double num = ((FrameworkElement)Parent).ActualHeight;
        double pageTop = Rectangles[pageIndex].GetRect().Top * this.ActualZoom;
        // How far the viewport top has scrolled past the current page's top, plus 8.
        double num2 = _offset + 8 - pageTop;
        if (twoPage && pageIndex + 1 < rectangles.Count)
        {
            double rowHeight = Math.Max(rectangles[pageIndex].GetHeight(), rectangles[pageIndex + 1].GetHeight());
            // Leftover height is the viewport height minus the current row's zoomed height plus
            // the overshoot, truncated. For example, viewport 800, row 300 at zoom 1 and 50
            // scrolled past the top give 800 - 300 + 58 = 558.
            num = (int)(num - rowHeight * this.ActualZoom + num2);
        }
        else
        {
            num = (int)(num - Rectangles[pageIndex].GetHeight() * this.ActualZoom + num2);
        }

        // Zoomed height added so far. It is shared by both loops and never reset between them.
        int num5 = 0;
        int step = twoPage ? 2 : 1;
        // When the current row already fills the viewport, no neighbours are added.
        if (num > 0)
        {
            // Steps by one page or one pair. The page is added before the budget test, so the page
            // that crosses the leftover height is still listed.
            for (int next = pageIndex + step; next <= Rectangles.Count - 1; next += step)
            {
                list.Add(next);
                if (twoPage && next + 1 < rectangles.Count)
                {
                    list.Add(next + 1);
                    int num7 = (int)(rectangles[next].GetRect().Height * this.ActualZoom);
                    int num9 = (int)(rectangles[next + 1].GetRect().Height * this.ActualZoom);
                    num5 += Math.Max(num7, num9);
                }
                else
                {
                    num5 += (int)(Rectangles[next].GetHeight() * this.ActualZoom + 8 * this.ActualZoom);
                }
                if (num5 > num)
                {
                    break;
                }
            }

            // Because the test follows the add, at least one preceding page is listed whenever one
            // exists, even if the forward walk already spent the budget.
            for (int previous = pageIndex - 1; previous >= 0; previous -= step)
            {
                list.Add(previous);
                if (twoPage && previous - 1 >= 0)
                {
                    list.Add(previous - 1);
                    int num7 = (int)(rectangles[previous].GetRect().Height * this.ActualZoom);
                    int num9 = (int)(rectangles[previous - 1].GetRect().Height * this.ActualZoom);
                    num5 += Math.Max(num7, num9);
                }
                else
                {
                    num5 += (int)(Rectangles[previous].GetHeight() * this.ActualZoom + 8 * this.ActualZoom);
                }
                if (num5 > num)
                {
                    break;
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the widest page max width plus 4, which callers use as the unzoomed element width.
    /// </summary>
    private double GetDocHeight()
    {
        double num = 0;
        for (int i = 0; i < rectangles.Count; i++)
        {
            num = Math.Max(Rectangles[i].GetMaxWidth(), num);
        }
        return num + 4;
    }

    internal void SetVerticalOffset(double _offset)
    {
        verticalOffset = _offset;
    }

    internal void SetZoomRate(float _rate)
    {
        ActualZoom = _rate;
    }

    /// <summary>
    /// Changes only the stored mode. Unlike SetLayoutMode, it leaves page positions unchanged.
    /// </summary>
    internal void SetPageLayout(PageLayoutMode _mode)
    {
        pageLayoutMode = _mode;
    }

    /// <summary>
    /// Only invalidates. OnRender redraws with whatever offset, zoom and mode were set beforehand.
    /// </summary>
    public void Refresh()
    {
        InvalidateVisual();
    }

    /// <summary>
    /// Lays pages out at zoom 1, sizes the element to the last page's bottom plus 8, and records
    /// that size as MaxWidth and MaxHeight. It needs at least one page because it indexes the last
    /// rectangle.
    /// </summary>
    public void SetHeight()
    {
        Structure();
        Width = GetDocHeight();
        Height = rectangles[rectangles.Count - 1].GetRect().Bottom + 8;
        oldMaxHeight = Height;
        oldMaxWidth = Width;
    }

    /// <summary>
    /// Records the same unzoomed size but scales the element. For example, 600 by 2000 at rate 1.5
    /// becomes 900 by 3000.
    /// </summary>
    public void SetHeightWithZoom(float _rate)
    {
        Structure();
        oldMaxWidth = GetDocHeight();
        oldMaxHeight = rectangles[rectangles.Count - 1].GetRect().Bottom + 8;
        Width = oldMaxWidth * _rate;
        Height = oldMaxHeight * _rate;
    }

    /// <summary>
    /// Narrows the value to float before storing it.
    /// </summary>
    public void SetZoomRate(double _d)
    {
        ActualZoom = (float)_d;
    }

    /// <summary>
    /// Stores the mode, repositions pages for it and sizes the element by _rate. It needs at least
    /// one page.
    /// </summary>
    internal void SetLayoutMode(PageLayoutMode _mode, float _rate)
    {
        pageLayoutMode = _mode;
        switch (pageLayoutMode)
        {
            case PageLayoutMode.SinglePageContinuous:
            case PageLayoutMode.SinglePageDiscontinuous:
                {
                    // Height is the last page's bottom scaled, without the 8-unit padding
                    // SetHeight adds.
                    Structure();
                    Width = GetDocHeight() * _rate;
                    Rect rect = rectangles[rectangles.Count - 1].GetRect();
                    Height = rect.Bottom * _rate;
                    break;
                }
            case PageLayoutMode.TwoPageContinuous:
            case PageLayoutMode.TwoPageDiscontinuous:
                {
                    int count = rectangles.Count;
                    double num = 10;
                    double num2 = 16;
                    // Pairs pages (0,1), (2,3) and so on. The right page starts at the left page's
                    // left plus its width plus a 16-unit gap, and both share the row top. The next
                    // row begins after the taller page plus 10, so a first row at top 10 with a
                    // tallest height of 300 puts the next row at 320.
                    for (int i = 0; i < count - 1; i += 2)
                    {
                        PageRectangle item2 = rectangles[i];
                        PageRectangle item3 = rectangles[i + 1];
                        Rect rect6 = item2.GetRect();
                        Rect item4 = new Rect(rect6.Left, num, item2.GetMaxWidth(), item2.GetHeight());
                        Rect rect7 = item2.GetRect();
                        double left2 = rect7.Left;
                        Rect rect8 = item2.GetRect();
                        Rect item5 = new Rect(left2 + rect8.Width + num2, num, item3.GetMaxWidth(), item3.GetHeight());
                        rectangles[i].SetRect(item4);
                        rectangles[i + 1].SetRect(item5);
                        double num4 = Math.Max(item2.GetHeight(), item3.GetHeight());
                        num = num + (num4 + 10);
                    }
                    // With an odd count, the unpaired last page keeps its left, width and height
                    // and moves to the next row top.
                    if (rectangles.Count % 2 == 1)
                    {
                        double top = num;
                        PageRectangle item = rectangles[rectangles.Count - 1];
                        Rect rect2 = item.GetRect();
                        double left = rect2.Left;
                        Rect rect3 = item.GetRect();
                        double width = rect3.Width;
                        Rect rect4 = item.GetRect();
                        item.SetRect(new Rect(left, top, width, rect4.Height));
                    }
                    // Fits two columns of GetDocHeight plus the 16 gap, all scaled. A value of 604
                    // at rate 1 gives 1224.
                    Width = GetDocHeight() * _rate + 16f * _rate + GetDocHeight() * _rate;
                    Rect rect5 = rectangles[rectangles.Count - 1].GetRect();
                    Height = (rect5.Bottom + 10) * _rate;
                    break;
                }
        }
    }

    /// <summary>
    /// Used by GetVisible. It searches any non-negative offset, truncates band bounds to int and
    /// returns 0 when no band matches.
    /// </summary>
    internal int GetPDFIndex(double _offset, double _rate)
    {
        if (!(_offset >= 0))
        {
            return 0;
        }
        for (int i = 0; i < rectangles.Count; i++)
        {
            Rect rect2 = rectangles[i].GetRect();
            int num2 = (int)((rect2.Top - 10) * _rate);
            Rect rect3 = this.rectangles[i].GetRect();
            int num3 = (int)(rect3.Bottom * _rate);
            if (_offset >= num2 && _offset <= num3)
            {
                return i;
            }
        }
        return 0;
    }

    private bool isInit = true;

    private PageLayoutMode pageLayoutMode = PageLayoutMode.SinglePageContinuous;

    private PageVisual pagobvoVia = new PageVisual();

    /// <summary>
    /// Null until Rectangles is first read.
    /// </summary>
    private List<PageRectangle> rectangles = null;

    private double oldMaxHeight = 0;

    private double oldMaxWidth = 0;

    /// <summary>
    /// Hides the FrameworkElement property of the same name with a plain field holding the unzoomed
    /// height recorded by SetHeight or SetHeightWithZoom.
    /// </summary>
    public double MaxHeight
    {
        get
        {
            return oldMaxHeight;
        }
        set
        {
            oldMaxHeight = value;
        }
    }
    public double MaxWidth
    {
        get
        {
            return oldMaxWidth;
        }
        set
        {
            oldMaxWidth = value;
        }
    }
    /// <summary>
    /// Creates the list on first read, so callers always get a non-null list to add pages to.
    /// </summary>
    public List<PageRectangle> Rectangles
    {
        get
        {
            rectangles = rectangles ?? new List<PageRectangle>();
            return rectangles;
        }
    }
}
