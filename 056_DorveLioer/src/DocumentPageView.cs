/*
 * Lays out a vertical stack of document pages, finds which pages a scroll position shows, and
 * paints them. It also keeps child controls on the owning viewer for links, text fragments and one
 * search highlight. RefreshLayout stacks the pages and computes the scaled content size. On each
 * paint, PaintPages collects the visible page indices, shows or hides overlays by the page index
 * in their names, then places the overlays and draws each page. The zoom is kept in the shared
 * scale field, and the vertical scroll in verticalScroll, which SetPageOffset must update before
 * painting so that overlays line up with the drawn pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Spire.DorveLioer.Forms;
using Control = System.Windows.Forms.Control;

[ToolboxItem(false)]
internal class DocumentPageView
{
    #region Fields

    #region private

    /// <summary>
    /// Extra width added to the widest page when computing the content width.
    /// </summary>
    private const int SPACE = 4;

    /// <summary>
    /// STEP is the vertical gap between stacked pages and the top margin above the first page;
    /// STEP_ is the same gap as a double for the hit-test arithmetic.
    /// </summary>
    private const int SPACE_PAGES = 4;
    private const int STEP  = 8;
    private const double STEP_ = 8;
    /// <summary>
    /// Current zoom factor; PaintPages and CollectVisiblePages overwrite it with the zoom they are
    /// given, and every overlay position is multiplied by it.
    /// </summary>
    internal float scale = 1f;
    private IContainer components;
    private DocDocumentViewer owner;
    private bool visible = true;
    private List<PageRenderer> pages;
    private bool useCache;
    private PositionSelectedHandler positionSelected;
    private int lastViewportStart;
    private double totalHeight;
    private double totalWidth;
    private int extentHeight;
    private int extentWidth;
    private int viewportStart;
    private int zoomPercent;
    private int verticalScroll;
    private Cursor _textCursor;
    private Cursor _handCur;
    private Dictionary<int, Bitmap> pageCache = new Dictionary<int, Bitmap>();
    /// <summary>
    /// One-based page number of the active search highlight; -1 means there is none.
    /// </summary>
    private int searchTextPageNum = -1;


    /// <summary>
    /// Highlight rectangle in page coordinates, before the 4/3 factor and zoom are applied; an
    /// empty rectangle also means there is no highlight.
    /// </summary>
    private RectangleF searchTextRec = new RectangleF();

    #endregion

    #endregion

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    #region Constructors

    /// <summary>
    /// Both cursors are built from embedded byte resources: the text cursor goes on fragment
    /// overlays and the hand cursor on link overlays.
    /// </summary>
    public DocumentPageView()
    {
        InitializeComponent();
        _textCursor = new Cursor(new MemoryStream(Resources2.GetBytesResource10A()));
        _handCur = new Cursor(new MemoryStream(Resources2.GetBytesResource14()));
    }

    #endregion

    #region Methods

    #region private set

    internal event PositionSelectedHandler PositionSelected
    {
        // Lock-free subscription: the combined delegate is published with CompareExchange only if
        // the field still holds the value read, otherwise the loop retries with the newer value,
        // so concurrent add and remove calls do not lose handlers.
        add
        {
            PositionSelectedHandler hander;
            PositionSelectedHandler handerOrg = this.positionSelected;
            do
            {
                hander = handerOrg;
                PositionSelectedHandler handerNew = (PositionSelectedHandler)Delegate.Combine(hander, value);
                handerOrg = Interlocked.CompareExchange(ref this.positionSelected, handerNew, hander);
            }
            while (handerOrg != hander);
        }
        remove
        {
            PositionSelectedHandler hander;
            PositionSelectedHandler handerOrg = this.positionSelected;
            do
            {
                hander = handerOrg;
                PositionSelectedHandler handerNew = (PositionSelectedHandler)Delegate.Remove(hander, value);
                handerOrg = Interlocked.CompareExchange(ref this.positionSelected, handerNew, hander);
            }
            while (handerOrg != hander);
        }
    }

    /// <summary>
    /// Created lazily on first access; the private methods read the pages field directly, so it
    /// must have been created through this property before layout or painting.
    /// </summary>
    internal List<PageRenderer> Pages
    {
        get
        {
            if (this.pages == null)
            {
                this.pages = new List<PageRenderer>();
            }

            return this.pages;
        }
    }

    internal int ContentHeight
    {
        get { return (int)totalHeight; }
    }

    internal int ContentWidth
    {
        get { return (int)totalWidth; }
    }

    public int PageWidthPx
    {
        get { return extentHeight; }
    }

    public int PageHeightPx
    {
        get { return extentWidth; }
    }

    public int ZoomPercent
    {
        get { return zoomPercent; }
        set { zoomPercent = value; }
    }

    public int ViewportStart
    {
        get { return viewportStart; }
        set { viewportStart = value; }
    }

    internal DocDocumentViewer Viewer
    {
        get
        {
            return this.owner;
        }
        set
        {
            this.owner = value;
        }
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }

    #endregion

    /// <summary>
    /// Raises PositionSelected with this view as sender; with no subscribers it does nothing.
    /// </summary>
    internal void OnPositionSelected(PointHolder point)
    {
        if (positionSelected != null)
        {
            positionSelected(this, point);
        }
    }

    /// <summary>
    /// Returns the widest page's PageBounds width plus SPACE, unscaled; with no pages the result is
    /// just SPACE.
    /// </summary>
    private double GetWidth()
    {
        double totalWidth = 0;
        for (var i = 0; i < pages.Count; ++i)
        {
            RectangleF rect = pages[i].PageBounds;

            totalWidth = Math.Max(rect.Width, totalWidth);
        }
        return totalWidth + SPACE;
    }

    /// <summary>
    /// Stacks the pages top to bottom, starting 8 units down. The advance uses the page's current
    /// PageBounds height, read before it is replaced. Example: two pages of height 100 get tops 8
    /// and 116.
    /// </summary>
    void UpdatePagesLocation()
    {
        float currentTopPosition = 8;
        for (var i = 0; i < pages.Count; ++i)
        {
            RectangleF newRect = new RectangleF(0, currentTopPosition, pages[i].Width, pages[i].Height);
            currentTopPosition += pages[i].PageBounds.Height + STEP;
            pages[i].PageBounds = newRect;
        }
    }

    /// <summary>
    /// Hit-tests a scaled y against each page's band, which reaches 2*STEP above the page top: with
    /// Top 8 and zoom 1, the band starts at y = -8. The bands of neighbouring pages overlap, so the
    /// earlier page wins. A negative or NaN y, or no match, gives page 0.
    /// </summary>
    internal int FindPageAtPoint(double y, double zoom)
    {
        if (!(y >= 0))
        {
            return 0;
        }

        for (var i = 0; i < pages.Count; ++i)
        {
            int top = (int)((pages[i].PageBounds.Top - STEP) * zoom);
            int bottom = (int)(pages[i].PageBounds.Bottom * zoom);

            if (y >= top - STEP_ * zoom && y <= bottom)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the page under y first, then the following pages, then the preceding ones, so the
    /// list is not sorted. Each direction adds scaled page heights plus gaps to one shared running
    /// total until it passes the available height, then adds one extra page. Example: client height
    /// 600, first page 800 high at scale 1 with its top at 8 and y = 0 gives shift 0 and available
    /// -200, so only the first page is returned.
    /// </summary>
    internal List<int> CollectVisiblePages(float y, float zoom)
    {
        List<int> result = new List<int>();
        int firstPage = FindPageAtPoint(y, zoom);
        if (firstPage < 0)
        {
            firstPage = 0;
        }

        this.scale = zoom;
        result.Add(firstPage);

        int available = Viewer.ClientRectangle.Height;
        int pageTop = (int)(Pages[firstPage].PageBounds.Top * scale);
        int shift = (int)(y + STEP - pageTop);
        available = (int)(available - Pages[firstPage].Height * scale + shift);

        int used = 0;
        if (available <= 0)
        {
            return result;
        }

        for (int next = firstPage + 1; next <= Pages.Count - 1; next++)
        {
            result.Add(next);
            used += (int)(Pages[next].Height * scale + STEP * scale);
            if (used > available)
            {
                if (next + 1 <= Pages.Count - 1)
                {
                    result.Add(next + 1);
                }
                break;
            }
        }

        for (int previous = firstPage - 1; previous >= 0; previous--)
        {
            result.Add(previous);
            used += (int)(Pages[previous].Height * scale + STEP * scale);
            if (used > available)
            {
                if (previous - 1 >= 0)
                {
                    result.Add(previous - 1);
                }
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// scaleChanged must be computed before scale is overwritten, so that DrawPage knows the zoom
    /// differs from the last paint. Overlay visibility is updated before any page is drawn. The
    /// graphics state is saved and restored around all page drawing.
    /// </summary>
    internal void PaintPages(PaintEventArgs args, float verticalOffset, float currentViewScrollHorizontalOffset, float zoom)
    {
        if (pages.Count == 0)
        {
            return;
        }

        bool scaleChanged = scale != zoom;
        scale = zoom;
        Graphics graphics = args.Graphics;
        GraphicsState state = graphics.Save();

        List<int> visiblePages = CollectVisiblePages(verticalOffset, zoom);
        UpdateOverlayVisibility(visiblePages);

        foreach (int pageIndex in visiblePages)
        {
            pages[pageIndex].ViewportWidth = PageHeightPx;
            ShowLinks(pages[pageIndex].Links, pageIndex, currentViewScrollHorizontalOffset);
            ShowFragments(pages[pageIndex].Fragments, pageIndex, currentViewScrollHorizontalOffset);
            // The last argument tells DrawPage whether this is the first page of the document.
            pages[pageIndex].DrawPage(args.Graphics, zoom, scaleChanged, extentWidth, pageIndex == 0);
            PaintSearchHighlight(pages[pageIndex].StringPositions, pageIndex, currentViewScrollHorizontalOffset, args);
        }

        graphics.Restore(state);
    }

    /// <summary>
    /// Stores the vertical scroll that overlay placement subtracts from each page's scaled top.
    /// </summary>
    internal void SetPageOffset(int offset)
    {
        verticalScroll = offset;
    }

    /// <summary>
    /// Hit-tests y using the stored scale and a band starting STEP above each page top. A y of STEP
    /// or less, a missing page list, or no match gives page 0. FindPageAtY below does the same in
    /// float arithmetic.
    /// </summary>
    internal int FindPageForY(double y)
    {
        if (!(y > STEP_))
        {
            return 0;
        }

        if (pages == null)
        {
            return 0;
        }

        for (var i = 0; i < pages.Count; ++i)
        {
            double top = (pages[i].PageBounds.Top - STEP_) * scale;
            double bottom = pages[i].PageBounds.Bottom * scale;

            if (y >= top && y <= bottom)
            {
                return i;
            }
        }

        return 0;
    }

    internal int FindPageAtY(float y)
    {
        if (!(y > STEP_))
        {
            return 0;
        }

        if (pages == null)
        {
            return 0;
        }

        for (var i = 0; i < pages.Count; ++i)
        {
            float top = (float)(pages[i].PageBounds.Top - STEP_) * scale;
            float bottom = pages[i].PageBounds.Bottom * scale;

            if (y >= top && y <= bottom)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Needs at least one page, because the height is taken from the last page's bottom. Example:
    /// two pages of height 100 at scale 1 end at 216, so the height is (216 + 8) * 1 = 224.
    /// ZoomPercent, ViewportStart and both extents are all set from these scaled totals.
    /// </summary>
    public void RefreshLayout()
    {
        UpdatePagesLocation();
        totalWidth = GetWidth() * scale;
        totalHeight = (this.pages[pages.Count - 1].PageBounds.Bottom + STEP) * scale;
        this.ZoomPercent = (int)totalWidth;
        this.ViewportStart = (int)totalHeight;
        extentWidth = (int)totalWidth;
        extentHeight = (int)totalHeight;
        lastViewportStart = ViewportStart;
    }

    internal void SetScale(double scaleFactor)
    {
        this.scale = (float)scaleFactor;
    }

    /// <summary>
    /// Each link dictionary i on a page maps to one overlay named Match_page_i. It is created on
    /// the first paint and only moved and resized afterwards, so later entries in the same
    /// dictionary move that same control. Positions are multiplied by 4/3 and then by scale: X = 30
    /// at scale 1.5 gives 60. The horizontal scroll is subtracted from that.
    /// </summary>
    private void ShowLinks(List<Dictionary<string, RectangleF>> rectangles, int pageIndex, float currentViewScrollHorizontalOffset)
    {
        if (rectangles == null)
        {
            return;
        }
        if (rectangles.Count <= 0)
        {
            return;
        }

        Pages[pageIndex].AddAppend();
        for (int i = 0; i < rectangles.Count; ++i)
        {
            Dictionary<string, RectangleF> rectm = rectangles[i];

            foreach (KeyValuePair<string, RectangleF> kv in rectm)
            {
                string str = ("Match_" + pageIndex + "_" + i);

                // Centres the page horizontally: with client width 1000 and page width 600 at
                // scale 1, the margin is 200. It is clamped to 0 when the page is wider than the
                // client.
                float extraWidth = (Viewer.ClientSize.Width - Pages[pageIndex].PageBounds.Width * scale) / 2;

                if ((Viewer.ClientSize.Width - Pages[pageIndex].PageBounds.Width * scale) < 0)
                    extraWidth = 0;

                float extraLeft = extraWidth;

                // The page's scaled top, moved up by the current vertical scroll.
                float extraTop = Pages[pageIndex].PageBounds.Top * scale - verticalScroll;

                var lst = Viewer.Controls.Find(str, true);

                if (lst == null || lst.Length <= 0)
                {
                    var link = new TooltipImageControl(Resources2.GetBitmapResource10E());
                    Viewer.Controls.Add(link);
                    link.Click += this.OnLinkClick;

                    link.Top = (int)(kv.Value.Y * 4 / 3f * scale + extraTop);
                    link.Left = (int)(kv.Value.X * 4 / 3f * scale - currentViewScrollHorizontalOffset + extraLeft);
                    link.Width = (int)(kv.Value.Width * 4 / 3f * scale);
                    link.Height = (int)(kv.Value.Height * 4 / 3f * scale);
                    link.Cursor = _handCur;
                    link.Name = str;
                    // The link target is the dictionary key; OnLinkClick opens it through the
                    // control.
                    link.SetLinkTarget(kv.Key);
                    link.BringToFront();
                }
                else
                {
                    lst[0].Top = (int)(kv.Value.Y * 4 / 3f * scale + extraTop);
                    lst[0].Left = (int)(kv.Value.X * 4 / 3f * scale - currentViewScrollHorizontalOffset + extraLeft);
                    lst[0].Width = (int)(kv.Value.Width * 4 / 3f * scale);
                    lst[0].Height = (int)(kv.Value.Height * 4 / 3f * scale);
                }
            }
        }
    }

    void OnLinkClick(object sender, EventArgs e)
    {
        ((TooltipImageControl)sender).OpenLink();
    }

    /// <summary>
    /// Reads the page index from the middle of Page_index_n style names. Overlays with three name
    /// parts on a visible page are shown and brought to front. The search highlight always stays
    /// shown, and every other control is hidden. The progress control is skipped, and the
    /// &amp;&amp; means int.Parse runs only on three-part names.
    /// </summary>
    private void UpdateOverlayVisibility(List<int> visiblePages)
    {
        foreach (Control control in Viewer.Controls)
        {
            string[] parts = control.Name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

            if (Viewer.ProgressControl != null && ReferenceEquals(Viewer.ProgressControl, control))
            {
                continue;
            }

            if (parts.Length == 3 && visiblePages.Contains(int.Parse(parts[1])))
            {
                control.Visible = true;
                control.BringToFront();
            }
            else if (parts[0] != "SearchHighlight")
            {
                control.Visible = false;
            }
            else
            {
                control.Visible = true;
                control.BringToFront();
            }
        }
    }

    /// <summary>
    /// Copies the source rectangle (l, t, w, h) of the image into the destination rectangle at (i,
    /// j) with size width by height, on a new bitmap of that size. The caller owns the returned
    /// bitmap.
    /// </summary>
    private static Bitmap GetImage(Image image, float i, float j, float width, float height, float l, float t, float w, float h)
    {
        System.Drawing.Image img = image;
        Bitmap bmp = new Bitmap((int)(width), (int)(height));
        Graphics gs = Graphics.FromImage(bmp);
        RectangleF destClip = new RectangleF(new PointF(i, j), new SizeF(width, height));
        RectangleF srcClip = new RectangleF(new PointF(l, t), new SizeF(w, h));
        gs.DrawImage(img, destClip, srcClip, GraphicsUnit.Pixel);
        return bmp;
    }

    // TEXT SELECTION
    private void ShowFragments(List<Dictionary<string, PageFragment>> rectangles, int pageIndex, float currentViewScrollHorizontalOffset)
    {
        if (rectangles == null)
        {
            return;
        }
        if (rectangles.Count <= 0)
        {
            return;
        }

        // Uses the same Texts_page_i naming and the same placement arithmetic as ShowLinks.
        Pages[pageIndex].AddAppend();
        for (int i = 0; i < rectangles.Count; ++i)
        {
            foreach (KeyValuePair<string, PageFragment> keyValuePair in rectangles[i])
            {
                // PageNumber is one-based, so only fragments belonging to this page are placed.
                if (keyValuePair.Value.PageNumber != pageIndex + 1)
                {
                    continue;
                }

                string strKey = ("Texts_" + pageIndex + "_" + i);
                float extraWidth = (Viewer.ClientSize.Width - Pages[pageIndex].PageBounds.Width * scale) / 2;

                if ((Viewer.ClientSize.Width - Pages[pageIndex].PageBounds.Width * scale) < 0)
                    extraWidth = 0;

                float extraLeft = extraWidth;

                float extraTop = Pages[pageIndex].PageBounds.Top * scale - verticalScroll;
                Control[] controls = Viewer.Controls.Find(strKey, true);

                if (controls.Length != 0)
                {
                    Control control = controls[0];
                    control.Top = (int)(keyValuePair.Value.Bounds.Y * 4 / 3f * scale + extraTop);
                    control.Left = (int)(keyValuePair.Value.Bounds.X * 4 / 3f * scale - currentViewScrollHorizontalOffset + extraLeft);
                    control.Width = (int)(keyValuePair.Value.Bounds.Width * 4 / 3f * scale);
                    control.Height = (int)(keyValuePair.Value.Bounds.Height * 4 / 3f * scale);
                }
                else
                {
                    // New overlays are made only for fragments with a non-empty Origin; existing
                    // ones are moved regardless.
                    RectangleF origin = keyValuePair.Value.Origin;
                    if (origin.IsEmpty)
                    {
                        continue;
                    }

                    PictureOverlay bmp = new PictureOverlay(Resources2.GetBitmapResource10E());
                    bmp.Top = (int)(keyValuePair.Value.Bounds.Y * 4 / 3f * scale + extraTop);
                    bmp.Left = (int)(keyValuePair.Value.Bounds.X * 4 / 3f * scale - currentViewScrollHorizontalOffset + extraLeft);
                    bmp.Width = (int)(keyValuePair.Value.Bounds.Width * 4 / 3f * scale);
                    bmp.Height = (int)(keyValuePair.Value.Bounds.Height * 4 / 3f * scale);
                    bmp.Cursor = _textCursor;
                    // Nearly transparent white, with alpha 25 out of 255.
                    bmp.BackColor = Color.FromArgb(25, 255, 255, 255);
                    bmp.Picture = keyValuePair.Value.Image;
                    // The fragment Origin is kept on the overlay so that OnFragmentClick can turn
                    // it into a document position.
                    bmp.Offset = new PointF(keyValuePair.Value.Origin.X, keyValuePair.Value.Origin.Y);
                    bmp.Name = strKey;
                    bmp.BringToFront();
                    bmp.Click += OnFragmentClick;

                    Viewer.Controls.Add(bmp);
                }
            }
        }
    }

    /// <summary>
    /// Index is used as a one-based page number. The stored offset is converted with
    /// Measure.FromPoints(...).Presentation, the page top is added to y, and the result is scaled
    /// before PositionSelected is raised.
    /// </summary>
    void OnFragmentClick(object sender, EventArgs e)
    {
        var index = ((PictureOverlay)sender).Index;

        var location = ((PictureOverlay)sender).Offset;

        Measure ds = Measure.FromPoints(location.X);
        var origin = new PointF((float)ds.Presentation, (float)Measure.FromPoints(((PictureOverlay)sender).Offset.Y).Presentation);

        var org = new PointF(origin.X * scale, (Pages[index - 1].PageBounds.Top + origin.Y) * scale);

        PointHolder originPoint = new PointHolder();
        originPoint.Offset = org;
        OnPositionSelected(originPoint);
    }

    /// <summary>
    /// Ignores the page it is called for and uses the stored search page, so each visible page
    /// repaint repositions the one SearchHighlight control. Returns early when no highlight is
    /// active, meaning the page is -1 or the rectangle is empty.
    /// </summary>
    private void PaintSearchHighlight(List<StringPosition> positions, int pageIndex, float currentViewScrollHorizontalOffset, PaintEventArgs args)
    {
        if (searchTextPageNum < 0)
        {
            return;
        }
        if (searchTextRec.IsEmpty)
        {
            return;
        }

        pageIndex = searchTextPageNum - 1;
        string strKey = "SearchHighlight";
        RectangleF rec = this.searchTextRec;

        float extraWidth = (Viewer.ClientSize.Width - Pages[pageIndex].PageBounds.Width * scale) / 2;

        if ((Viewer.ClientSize.Width - Pages[pageIndex].PageBounds.Width * scale) < 0)
            extraWidth = 0;

        float extraLeft = extraWidth;

        float extraTop = Pages[pageIndex].PageBounds.Top * scale - verticalScroll;

        Control[] controls = Viewer.Controls.Find(strKey, true);
        if (controls.Length > 0)
        {
            controls[0].Top = (int)(rec.Y * 4 / 3f * scale + extraTop);
            controls[0].Left = (int)(rec.X * 4 / 3f * scale - currentViewScrollHorizontalOffset + extraLeft);
            controls[0].Width = (int)(rec.Width * 4 / 3f * scale);
            controls[0].Height = (int)(rec.Height * 4 / 3f * scale);
        }
        else
        {
            // A label created here keeps the default background, unlike the yellow one that
            // ShowSearchHighlight creates.
            System.Windows.Forms.Label bmp = new System.Windows.Forms.Label();
            bmp.Top = (int)(rec.Y * 4 / 3f * scale + extraTop);
            bmp.Left = (int)(rec.X * 4 / 3f * scale - currentViewScrollHorizontalOffset + extraLeft);
            bmp.Width = (int)(rec.Width * 4 / 3f * scale);
            bmp.Height = (int)(rec.Height * 4 / 3f * scale);
            bmp.BringToFront();
            bmp.Name = strKey;

            Viewer.Controls.Add(bmp);
        }
    }

    /// <summary>
    /// Clears the highlight state only; the SearchHighlight control stays in the viewer until
    /// ResetSearchHighlight removes it.
    /// </summary>
    internal void ClearSearchHighlight()
    {
        this.searchTextPageNum = -1;
        this.searchTextRec = new RectangleF();
    }

    /// <summary>
    /// pageNumber is one-based. The initial placement adds neither the centring margin nor the
    /// scroll offsets; the next PaintPages repositions the label through PaintSearchHighlight. It
    /// then raises PositionSelected with the scaled page position of the match, the same way
    /// OnFragmentClick does.
    /// </summary>
    internal void ShowSearchHighlight(int pageNumber, RectangleF rec)
    {
        string strKey = "SearchHighlight";
        this.searchTextPageNum = pageNumber;
        this.searchTextRec = rec;

        double extraTop = Pages[pageNumber - 1].PageBounds.Top * scale;

        Measure ds = Measure.FromPoints(rec.X);
        var origin = new PointF((float)ds.Presentation, (float)Measure.FromPoints(rec.Y).Presentation);

        var org = new PointF(origin.X * scale, (Pages[pageNumber - 1].PageBounds.Top + origin.Y) * scale);

        Control[] controls = Viewer.Controls.Find(strKey, true);
        if (controls.Length > 0)
        {
            controls[0].Top = (int)(rec.Y * 4 / 3f * scale + extraTop);
            controls[0].Left = (int)(rec.X * 4 / 3f * scale);
            controls[0].Width = (int)(rec.Width * 4 / 3f * scale);
            controls[0].Height = (int)(rec.Height * 4 / 3f * scale);
        }
        else
        {
            System.Windows.Forms.Label bmp = new System.Windows.Forms.Label();
            // Semi-transparent yellow, with alpha 80, so the text underneath stays visible.
            bmp.BackColor = Color.FromArgb(80, 255, 255, 0);
            bmp.Name = strKey;
            bmp.Top = (int)(rec.Y * 4 / 3f * scale + extraTop);
            bmp.Left = (int)(rec.X * 4 / 3f * scale);
            bmp.Width = (int)(rec.Width * 4 / 3f * scale);
            bmp.Height = (int)(rec.Height * 4 / 3f * scale);
            bmp.BringToFront();

            Viewer.Controls.Add(bmp);
        }

        PointHolder originPoint = new PointHolder();
        originPoint.Offset = org;
        OnPositionSelected(originPoint);
    }

    /// <summary>
    /// Clears the highlight state and removes the SearchHighlight control, so a later paint does
    /// not recreate it until ShowSearchHighlight is called again.
    /// </summary>
    internal void ResetSearchHighlight()
    {
        this.searchTextPageNum = -1;
        this.searchTextRec = new RectangleF();
        string strKey = "SearchHighlight";
        Control[] controls = Viewer.Controls.Find(strKey, true);
        if (controls.Length > 0)
        {
            Viewer.Controls.Remove(controls[0]);
        }
    }

    #endregion
}
