/*
 * Positions the viewer's pages in a single column or in pairs, keeps the content size and the
 * owner's vertical scroll range in step with that arrangement, and paints only the pages that fall
 * in the viewport. Layout methods write each page's Bounds without zoom, and hit-testing,
 * visibility and the scroll maximum multiply those bounds by the zoom factor. PaintPages scales
 * the Graphics and asks GetVisiblePageIndices for the pages in view. That method starts from the
 * page FindPageIndexAt returns, and each listed page then draws itself. Painting and hit-testing
 * read Bounds that a layout method assigns, and the layout methods index the last page, so they
 * expect at least one page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Spire.PdfViewer.Forms;

/// <summary>
/// Lays out and paints the pages of a document in the document viewer
/// </summary>
[ToolboxItem(false)]
internal class PdfPageLayout : ControlBase
{


    #region fields

    const int facingVerticalClearance = 4;

    /// <summary>
    /// Used as horizontal padding: PagesMaxWidth adds it to the widest page's width.
    /// </summary>
    const int singleVerticalClearance = 4;

    /// <summary>
    /// Also the gap between consecutive rows; hit-testing and visibility scale it by zoom, while
    /// the vertical scroll maximum adds it unscaled.
    /// </summary>
    const int clearance = 8; /* Gap between top/bottom pages and window edge */

    /// <summary>
    /// The right page of a pair starts this far past the left page's right edge, and the two-page
    /// content width counts it once.
    /// </summary>
    const int horizontalClearance = 16;  /* horizontal gap betweem two pages in two-column layout */

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Read by GetVisiblePageIndices to decide whether pages are paired; assigned by LayoutPages
    /// and PaintPages.
    /// </summary>
    private PageLayoutMode _layoutMode;

    /// <summary>
    /// Pages in document order; layout writes each page's Bounds. Most methods use this field
    /// directly, so they do not get the lazy creation that the Pages getter performs.
    /// </summary>
    private List<PdfPageBasic> _pageList;
    /// <summary>
    /// Copied from the base size by RefreshLayout and UpdateScrollBars but not by LayoutPages;
    /// PaintPages passes the width to every page's Draw.
    /// </summary>
    private int _contentWidth;
    private int _contentHeight;

    private PdfDocumentViewer _owner;

    /// <summary>
    /// Set to the unzoomed content height after a layout refresh, not to the window height.
    /// </summary>
    internal int viewportHeight;

    internal bool isRelayoutNeeded = false;
    private bool _isLocked;

    private bool _renderPageInForeColor=true;

    private ZoomState _zoomState = new ZoomState();

    private RenderQueue _renderQueue = new RenderQueue();

    private Dictionary<int, Bitmap> _cacheImageDic=new Dictionary<int, Bitmap>();
    /// <summary>
    /// Holds the zoom from the last paint, visibility query or SetZoom; PaintPages compares the new
    /// zoom with it to tell each page whether the zoom changed.
    /// </summary>
    private float _scale = 1; //temp zoom factor
    #endregion


    #region constructor

    public PdfPageLayout()
    {
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }

    #endregion


    #region method

    //Hit-test what page we got
    internal int FindPageIndexAt(double pointY, double scale)
    {
        // Negative positions, and positions that match no page, fall through to page 0.
        if (pointY >= 0)
        {
            for (int i = 0; i < _pageList.Count; i++)
            {
                // The top is pulled up by 10 units and the check below lowers it by another
                // clearance, so a point in the gap above a page counts as that page. At scale 1 a
                // page with Top 116 and Bottom 216 claims Y from 98 to 216.
                int pageTop = (int)((_pageList[i].Bounds.Top - 10) * scale); // inclusive
                int pageBottom = (int)(_pageList[i].Bounds.Bottom * scale); // inclusive
                // Pages are tested in order, so where ranges overlap the earlier page wins: Y 100
                // matches page 0 (Top 8, Bottom 108) before page 1 is checked.
                if (pointY >= pageTop - clearance * scale && pointY <= pageBottom)
                    return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Get the indices of the pages that appear in the viewport
    /// </summary>
    /// <param name="pointY">top of the viewport</param>
    /// <param name="zoom">zoom factor</param>
    /// <param name="layoutMode">page layout mode</param>
    /// <returns></returns>
    internal List<int> GetVisiblePageIndices(float pointY, float zoom, PageLayoutMode layoutMode)
    {
        // The result holds the first visible page (and its partner when paired), then pages below,
        // then pages above, so it is not sorted.
        List<int> index = new List<int>();

        int page = FindPageIndexAt(pointY, zoom);
        int bottom;

        if (page < 0)
            page = 0;

        // Storing the zoom here means a later PaintPages at the same zoom sees it as unchanged.
        _scale = zoom;
        index.Add(page);

        // Pairing follows the mode stored by the last layout or paint, while the discontinuous
        // check below uses the argument.
        bool twoColumn = _layoutMode == PageLayoutMode.TwoPageContinuous || _layoutMode == PageLayoutMode.TwoPageDiscontinuous;
        if (twoColumn && page + 1 < _pageList.Count)
            index.Add(page + 1);

        // Discontinuous modes show only the current page or pair.
        if (layoutMode == PageLayoutMode.SinglePageDiscontinuous || layoutMode == PageLayoutMode.TwoPageDiscontinuous)
            return index;

        Rectangle viewportBounds = _owner.ClientRectangle;
        bottom = viewportBounds.Height;
        int pageTop = (int)(Pages[page].Bounds.Top * _scale);

        int scrollPos;

        // scrollPos is how far the viewport top sits below the first page's top, so the page's
        // scaled height minus scrollPos is the part still visible.
        scrollPos = (int)(pointY + clearance - pageTop);
        // bottom becomes the viewport space left after the first row. For a viewport of 600, a
        // page with Top 8 and Height 800, zoom 1 and pointY 308, scrollPos is 308 and bottom is
        // 600 - 800 + 308 = 108.
        if (twoColumn && page + 1 < _pageList.Count)
        {
            int rowHeight = Math.Max(_pageList[page].Height, _pageList[page + 1].Height);
            bottom = (int)(bottom - rowHeight * _scale + scrollPos);
        }
        else
        {
            bottom = (int)(bottom - Pages[page].Height * _scale + scrollPos);
        }

        // The first row already fills the viewport.
        if (bottom <= 0)
            return index;

        //pages below the first visible page
        int offset = 0;
        // Each page or pair is added before its height is counted, so the one that overshoots the
        // remaining space is still included.
        int next = twoColumn ? page + 2 : page + 1;
        while (next <= Pages.Count - 1)
        {
            index.Add(next);
            if (twoColumn && next + 1 < _pageList.Count)
            {
                index.Add(next + 1);
                // A paired row adds its taller page's scaled height without the row gap; a single
                // page adds its height plus the gap, both scaled.
                offset += Math.Max((int)(_pageList[next].Bounds.Height * _scale), (int)(_pageList[next + 1].Bounds.Height * _scale));
            }
            else
            {
                offset += (int)(Pages[next].Height * _scale + clearance * _scale);
            }
            if (offset > bottom)
                break;
            next += twoColumn ? 2 : 1;
        }

        //pages above the first visible page
        int previous = page - 1;
        // The upward walk continues from the offset already used below, so when the first page is
        // not page 0 the page just above it is added before the offset is checked.
        while (previous >= 0)
        {
            index.Add(previous);
            if (twoColumn && previous - 1 >= 0)
            {
                index.Add(previous - 1);
                offset += Math.Max((int)(_pageList[previous].Bounds.Height * _scale), (int)(_pageList[previous - 1].Bounds.Height * _scale));
            }
            else
            {
                offset += (int)(Pages[previous].Height * _scale + clearance * _scale);
            }
            if (offset > bottom)
                break;
            previous -= twoColumn ? 2 : 1;
        }

        return index;
    }

    /// <summary>
    /// Returns the widest page width plus 4; with no pages it returns 4.
    /// </summary>
    private int PagesMaxWidth()
    {
        int maxWidth = 0;
        for (int i = 0; i < _pageList.Count; i++)
        {
            maxWidth = Math.Max(_pageList[i].Width, maxWidth);
        }
        return maxWidth + singleVerticalClearance;
    }
    /// <summary>
    /// Arrange the pages in _pageList
    /// </summary>
    internal void ArrangePagesVertically()
    {
        // Heights 100 and 200 give bounds from Y 8 to 108 and from 116 to 316, both at X 0.
        int offsetY = clearance;
        Rectangle rect;
        for (int i = 0; i < _pageList.Count; i++)
        {
            // Uses each page's Width and Height rather than its old Bounds, so any two-page X
            // position is reset to 0.
            rect = new Rectangle(0, offsetY, _pageList[i].Width, _pageList[i].Height);
            _pageList[i].Bounds = rect;
            offsetY += _pageList[i].Bounds.Height + clearance;

        }
    }
    /// <summary>
    /// Update the content size and the vertical scroll range
    /// </summary>
    /// <param name="factor">zoom factor</param>
    public void UpdateScrollBars(float factor)
    {
        // Always rearranges as a single column, whatever the current layout mode.
        ArrangePagesVertically();
        _contentWidth = PagesMaxWidth();
        // Needs at least one page; with the bounds above the content height is 316 + 8 = 324.
        _contentHeight = _pageList[_pageList.Count - 1].Bounds.Bottom + clearance;
        base.ContentWidth = _contentWidth;
        base.ContentHeight = _contentHeight;


        if (_owner != null)
        {
            int width = _owner.Width;
            // The horizontal scroll is refreshed only when the zoomed content is wider than the
            // owner.
            if (base.ContentWidth * factor > width)
            {
                _owner.UpdateHorizontalScroll();
            }
            int verticalMax;
            Rectangle rect = _pageList[_pageList.Count - 1].Bounds;
            // Bottom is zoomed but the gap is not: Bottom 316 at factor 2 gives 640.
            verticalMax = (int)(rect.Bottom * factor + clearance);
            _owner.SetScrollRange(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, 0, verticalMax);
        }
        viewportHeight = base.ContentHeight;
    }
    public new void PaintPages(PaintEventArgs e, float viewportY, float viewportHeight, float zoom, PageLayoutMode layoutMode)
    {
        if (_pageList.Count == 0)
            return;
        bool first;

        // True when zoom differs from the scale left by the previous paint, SetZoom or visibility
        // query; every drawn page receives this flag.
        first = !(_scale == zoom);
        _scale = zoom;
        _layoutMode = layoutMode;
        Graphics g = e.Graphics;
        // Saving first lets Restore undo the scale transform, so later drawing on the same
        // Graphics is unscaled.
        GraphicsState state = g.Save();
        e.Graphics.ScaleTransform(zoom, zoom); //work out what to scale scroll position by
        List<int> tempIndex = this.GetVisiblePageIndices(viewportY, zoom, _layoutMode); //find what pages currently appear in view
        foreach (int index in tempIndex)
        {
            
            _pageList[index].Draw(e.Graphics, viewportY, zoom, first, _contentWidth);
        }
        g.Restore(state);
    }
    /// <summary>
    /// Recalculate the content size from the page bounds
    /// </summary>
    public void RefreshLayout()
    {
        // Same single-column arrangement as UpdateScrollBars but leaves the owner's scroll bars
        // alone and copies the base size into the local fields; needs at least one page.
        ArrangePagesVertically();
        base.ContentWidth = PagesMaxWidth();
        base.ContentHeight = _pageList[_pageList.Count - 1].Bounds.Bottom + clearance;
        viewportHeight = base.ContentHeight;
        _contentHeight = base.ContentHeight;
        _contentWidth = base.ContentWidth;
    }
    internal void LayoutPages(PageLayoutMode layoutMode, float zoomFactor)
    {
        _layoutMode = layoutMode;
        switch (_layoutMode)
        {
            case PageLayoutMode.SinglePageContinuous:
            case PageLayoutMode.SinglePageDiscontinuous:
                ArrangePagesVertically();
                base.ContentWidth = PagesMaxWidth();
                // The single-column height here has no trailing gap, unlike the other layout
                // paths.
                base.ContentHeight = _pageList[_pageList.Count - 1].Bounds.Bottom;
                break;
            case PageLayoutMode.TwoPageContinuous:
            case PageLayoutMode.TwoPageDiscontinuous:
                int count = _pageList.Count;
                int offsetY = clearance;
                // Pages pair as (0,1), (2,3) and so on, and each row's Y grows by its taller page
                // plus the gap: heights 800 and 600 put the second row at 8 + 800 + 8 = 816. A
                // lone page skips both this loop and the odd-page step, keeping its bounds.
                for (int i = 0; i < count - 1; i += 2)
                {
                    PdfPageBasic left = _pageList[i];
                    PdfPageBasic right = _pageList[i + 1];
                    // The left page keeps its existing X, and the right page's X comes from the
                    // left page's Bounds as they were before this row is written.
                    Rectangle leftRect = new Rectangle(left.Bounds.Left, offsetY, left.Width, left.Height);
                    Rectangle rightRect = new Rectangle(left.Bounds.Left + left.Bounds.Width + horizontalClearance, offsetY, right.Width, right.Height);
                    _pageList[i].Bounds = leftRect;
                    _pageList[i + 1].Bounds = rightRect;
                    offsetY += Math.Max(left.Height, right.Height) + clearance;
                }
                // An odd last page goes into a new row below the previous row's bottom. It keeps
                // its old x and size, which come from an earlier single-column arrangement or
                // default bounds.
                if (_pageList.Count % 2 == 1 && _pageList.Count > 1)
                {
                    int top = offsetY;
                    PdfPageBasic lastPage = _pageList[_pageList.Count - 1];
                    lastPage.Bounds = new Rectangle(lastPage.Bounds.Left, top, lastPage.Bounds.Width, lastPage.Bounds.Height);
                }
                // Two widest-page widths, each already padded by 4, plus the pair gap and 20 more:
                // widths of 600 give 604 * 2 + 16 + 20 = 1244.
                base.ContentWidth = PagesMaxWidth() * 2 + horizontalClearance + 20;
                base.ContentHeight = _pageList[_pageList.Count - 1].Bounds.Bottom + clearance;
                break;
        }
        // Only the base size changes in this method; this class's ContentWidth and ContentHeight
        // keep their previous values.
        if (_owner != null)
        {
            int width = _owner.Width;
            if (base.ContentWidth * zoomFactor > width)
            {
                _owner.UpdateHorizontalScroll();
            }
            int height;
            // Same vertical range as UpdateScrollBars: the zoomed last bottom plus an unscaled
            // gap.
            height = (int)(_pageList[_pageList.Count - 1].Bounds.Bottom * zoomFactor + clearance);
            _owner.SetScrollRange(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, 0, height);
        }
    }
    #endregion
    /// <summary>
    /// Changes only the stored scale, with no relayout or repaint, but the next PaintPages compares
    /// its zoom against it.
    /// </summary>
    public void SetZoom(double zoom)
    {
        _scale = (float)zoom;
    }

    #region property
    /// <summary>
    /// Hides the base property and reads only the local field, so it can differ from
    /// base.ContentWidth after LayoutPages.
    /// </summary>
    public new int ContentWidth
    {
        get { return _contentWidth; }
        set { _contentWidth = value; }
    }

    public new int ContentHeight
    {
        get { return _contentHeight; }
        set { _contentHeight = value; }
    }
    /// <summary>
    /// Creates an empty list on first read when none is set; the setter may store null or another
    /// list.
    /// </summary>
    public List<PdfPageBasic> Pages
    {
        get
        {
            if (_pageList == null)
                _pageList = new List<PdfPageBasic>();
            return _pageList;
        }
        set { _pageList = value; }
    }


    /// <summary>
    /// The owner whose size, scroll range and focus these methods use; continuous-mode visibility
    /// reads its client height, so it must be set there.
    /// </summary>
    [Browsable(false)]
    internal PdfDocumentViewer DocumentViewer
    {
        get
        {
            return _owner;
        }
        set
        {
            _owner = value;
        }
    }

    [Browsable(false)]
    public bool IsLocked
    {
        get { return this._isLocked; }
        set { this._isLocked = value; }
    }

    #endregion
    /// <summary>
    /// Focus the viewer when a loaded document is clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>

    protected void FocusViewerOnClick(object sender, MouseEventArgs e)
    {
        // Focus moves only when an owner exists, has a document loaded and is not already focused.
        if (_owner != null)
        {
            if (_owner.IsDocumentLoaded)
            {
                if (!_owner.Focused)
                {
                    _owner.Focus();
                }
            }
        }
    }
    #region IDisposable Members
    internal void RefreshAllPages()
    {
        // A null list is skipped; each page's Refresh does the work.
        if (_pageList == null)
            return;
        if (_pageList.Count > 0)
        {
            foreach (PdfPageBasic page in _pageList)
            {
                page.Refresh();
            }
        }
    }
    internal void ClearPages(bool unloading)
    {
        // When not unloading, the pages are kept and only refreshed.
        if (!unloading)
        {
            RefreshAllPages();
            return;
        }
        if (_pageList == null)
            return;
        else
        {
            // After disposal the list is set to null, and the Pages getter will create a fresh
            // empty one; an empty list is left as it is.
            if (_pageList.Count > 0)
            {
                foreach (PdfPageBasic list in _pageList)
                {
                    list.Dispose(unloading);
                }
                _pageList.Clear();
                _pageList = null;
            }
        }
    }
    #endregion
}
