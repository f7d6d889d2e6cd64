/*
 * Lays out a vertical stack of document pages, works out which pages a scroll position shows,
 * draws them, and keeps clickable link and hotspot child controls of the viewer aligned with the
 * drawn pages. UpdateLayout stacks the pages and sets the content size from the current zoom.
 * DrawPages then picks the visible pages, shows or hides child controls by name, repositions or
 * creates link and hotspot controls, and has each visible page draw itself. The zoom field is
 * shared state: SetZoom, DrawPages and GetVisiblePageIndexes write it, and the hit tests, layout
 * and control placement read it. Clicking a hotspot turns its target into a scaled viewer
 * coordinate and raises PointSelected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Spire.DorveLioer.Forms;

[ToolboxItem(false)]
internal class PagobvoViaPanel
{
    const int MarginX = 0x04;
    const int MarginY = 0x04;
    const int PageGap = 0x08;
    const double PageGapValue = 8;

    System.ComponentModel.IContainer components;
    /// <summary>
    /// The pages field stays null until Pages is first read. LayoutPages, GetMaxPageWidth,
    /// DrawPages and the control updaters use the field directly, so the list must exist before
    /// they run.
    /// </summary>
    private DocDocumentViewer viewer;        private List<PageItem> pages;        private bool isUpdating = false;        private bool isEnabled = true;
    internal float zoom = 1;
    private Dictionary<int, Bitmap> pageBitmaps = new Dictionary<int, Bitmap>();        private int lastOffsetY = 0;
    private double contentHeight;        private double contentWidth;
    /// <summary>
    /// scrollTop is set only through SetScrollTop. It is subtracted from each page's scaled top
    /// when child controls are placed, so controls move with the scrolled content.
    /// </summary>
    private int scaledHeight, scaledWidth, offsetY, offsetX;        private int scrollTop;
    private Cursor hotspotCursor;
    private Cursor linkCursor;

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern int SendMessage(IntPtr A_0, int A_1, int A_2, int A_3);

    internal event PointSelectedEventHandler PointSelected;

    /// <summary>
    /// Creates the list on first read, so callers can add pages without any other setup.
    /// </summary>
    internal List<PageItem> Pages
    {
        get
        {
            if (this.pages == null)
            {
                this.pages = new List<PageItem>();
            }
            return this.pages;
        }
    }

    internal int ContentHeight
    {
        get { return (int)this.contentHeight; }
    }

    internal int ContentWidth
    {
        get { return (int)this.contentWidth; }
    }

    public int ScaledHeight
    {
        get { return this.scaledHeight; }
    }

    public int ScaledWidth
    {
        get { return this.scaledWidth; }
    }

    public int OffsetX
    {
        get { return this.offsetX; }
        set { this.offsetX = value; }
    }

    public int OffsetY
    {
        get { return this.offsetY; }
        set { this.offsetY = value; }
    }

    internal DocDocumentViewer Viewer
    {
        get { return this.viewer; }
        set { this.viewer = value; }
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }
    /// <summary>
    /// Both cursors are built from resource byte arrays wrapped in memory streams.
    /// </summary>
    public PagobvoViaPanel()
    {
        this.InitializeComponent();
        hotspotCursor = new Cursor(new System.IO.MemoryStream(AboutResources.GetHotspotCursor()));
        linkCursor = new Cursor(new System.IO.MemoryStream(AboutResources.GetLinkCursor()));
    }

    internal void RaisePointSelected(PointSelectedEventArgs A_0)
    {
        if (this.PointSelected != null)
        {
            this.PointSelected(this, A_0);
        }
    }

    /// <summary>
    /// Returns the widest page bounds plus 4 units of slack. An empty list gives 4.
    /// </summary>
    private double GetMaxPageWidth()
    {
        double a = 0.0;
        for (int i = 0; i < this.pages.Count; i++)
        {
            a = Math.Max(this.pages[i].GetBounds().Width, a);
        }
        return a + 4;
    }

    /// <summary>
    /// Stacks pages top to bottom in unscaled units, starting at 8 with an 8-unit gap between
    /// pages. For example, heights 100 and 200 give tops 8 and 116. Each step advances by the
    /// page's current bounds height, which is read before SetBounds replaces those bounds.
    /// </summary>
    private void LayoutPages()
    {
        float num = 8;
        for (int i = 0; i < this.pages.Count; i++)
        {
            RectangleF rectangle = new RectangleF(0, num, this.pages[i].GetWidth(), this.pages[i].GetHeight());
            num = num + this.pages[i].GetBounds().Height + 8;
            this.pages[i].SetBounds(rectangle);
        }
    }

    /// <summary>
    /// A_0 is a scaled vertical position and A_1 the zoom. A page matches when A_0 is between its
    /// top less 16 units, scaled, and its scaled bottom. For example, Top 8, Bottom 108 and zoom 2
    /// give a range of -16 to 216, so 100 returns page 0. A negative position, NaN, or a position
    /// past every page returns 0.
    /// </summary>
    internal int HitTestPage(double A_0, double A_1)
    {
        if (!(A_0 >= 0))
        {
            return 0;
        }
        for (int i = 0; i < this.pages.Count; i++)
        {
            int top = (int)((this.pages[i].GetBounds().Top - 8f) * A_1);
            int bottom = (int)(this.pages[i].GetBounds().Bottom * A_1);
            if (A_0 >= top - 8d * A_1 && A_0 <= bottom)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// The first index is the page under the scroll position. Further pages are added until their
    /// scaled heights plus gaps exceed the room the first page leaves, with one extra page past
    /// that point. The list is not sorted: forward pages come before earlier ones.
    /// </summary>
    internal List<int> GetVisiblePageIndexes(float A_0, float A_1)
    {
        List<int> list = new List<int>();
        int firstIndex = HitTestPage((double)A_0, (double)A_1);
        if (firstIndex < 0)
        {
            firstIndex = 0;
        }
        // Stores the zoom as a side effect, so the next hit tests use it.
        zoom = A_1;
        list.Add(firstIndex);
        Rectangle clientRectangle = Viewer.ClientRectangle;
        int remaining = clientRectangle.Height;
        int pageTop = (int)(Pages[firstIndex].GetBounds().Top * zoom);
        int offset = (int)(A_0 + 8f - pageTop);
        // remaining is the client height not covered by the first page. For example, a client
        // height of 600, zoom 1, a first page at top 8 with height 400, and A_0 = 0 give offset 0
        // and remaining 200.
        remaining = (int)(remaining - Pages[firstIndex].GetHeight() * zoom + offset);
        int usedHeight = 0;
        int nextIndex = firstIndex + 1;
        if (remaining <= 0)
        {
            return list;
        }
        while (nextIndex <= Pages.Count - 1)
        {
            list.Add(nextIndex);
            usedHeight += (int)(Pages[nextIndex].GetHeight() * zoom + 8f * zoom);
            if (usedHeight > remaining)
            {
                if (nextIndex + 1 <= Pages.Count - 1)
                {
                    list.Add(nextIndex + 1);
                }
                break;
            }
            nextIndex++;
        }

        // The backward pass keeps the usedHeight built up by the forward pass. It still adds one
        // previous page before its check, even when the forward pages already used up the room.
        int previousIndex = firstIndex - 1;
        while (previousIndex >= 0)
        {
            list.Add(previousIndex);
            usedHeight += (int)(Pages[previousIndex].GetHeight() * zoom + 8f * zoom);
            if (usedHeight > remaining)
            {
                if (previousIndex - 1 >= 0)
                {
                    list.Add(previousIndex - 1);
                }
                break;
            }
            previousIndex--;
        }
        return list;
    }

    /// <summary>
    /// A_1 is the vertical scroll offset, A_2 the horizontal offset and A_3 the zoom. Does nothing
    /// when there are no pages.
    /// </summary>
    internal void DrawPages(PaintEventArgs A_0, float A_1, float A_2, float A_3)
    {
        if (pages.Count == 0)
            return;

        // The zoom change must be compared before the field is overwritten, because pages receive
        // this flag to decide how to redraw.
        bool hasNewZoom = zoom != A_3;
        zoom = A_3;
        Graphics aGraphic = A_0.Graphics;
        // The graphics state is saved and restored so that transforms applied by page drawing do
        // not leak into later painting.
        GraphicsState state = aGraphic.Save();
        List<int> showlist = GetVisiblePageIndexes(A_1, A_3);
        // Visibility is set from the visible list before positioning, so controls of off-screen
        // pages are hidden.
        UpdateControlVisibility(showlist);
        foreach (int num in showlist)
        {
            pages[num].SetViewWidth((double)ScaledWidth);
            UpdateLinkControls(pages[num].GetLinks(), num, A_2);
            UpdateHotspotControls(pages[num].GetHotspots(), num, A_2);
            bool isFirstPage = num == 0;
            pages[num].Draw(A_0.Graphics, A_3, hasNewZoom, (float)scaledWidth, isFirstPage);
        }
        aGraphic.Restore(state);
        return;
    }

    internal void SetScrollTop(int A_0)
    {
        scrollTop = A_0;
    }

    /// <summary>
    /// Uses the stored zoom rather than a parameter. Positions at or above 8, a null list, or no
    /// match give 0. The float overload below applies the same rule.
    /// </summary>
    internal int FindPageIndex(double A_0)
    {
        if (A_0 <= 8d || this.pages == null)
        {
            return 0;
        }
        for (int i = 0; i < this.pages.Count; i++)
        {
            if (A_0 >= ((this.pages[i].GetBounds().Top - 8d) * zoom) && A_0 <= this.pages[i].GetBounds().Bottom * zoom)
            {
                return i;
            }
        }
        return 0;
    }

    internal int FindPageIndex(float A_0)
    {
        if (A_0 <= 8f || this.pages == null)
        {
            return 0;
        }
        for (int i = 0; i < this.pages.Count; i++)
        {
            if (A_0 >= ((this.pages[i].GetBounds().Top - 8f) * zoom) && A_0 <= (float)(this.pages[i].GetBounds().Bottom * zoom))
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Call this after pages are added and whenever the zoom changes. With an empty list,
    /// pages[pages.Count - 1] throws ArgumentOutOfRangeException. For example, a widest page of 600
    /// at zoom 1.5 gives a content width of 906.
    /// </summary>
    public void UpdateLayout()
    {
        LayoutPages();
        contentWidth = GetMaxPageWidth() * zoom;
        // The height runs to the last page's bottom plus the trailing 8-unit gap, then is scaled.
        contentHeight = (pages[pages.Count - 1].GetBounds().Bottom + 8) * zoom;
        OffsetX = (int)contentWidth;
        OffsetY = (int)contentHeight;
        scaledWidth = (int)contentWidth;
        scaledHeight = (int)contentHeight;
        lastOffsetY = OffsetY;
    }

    internal void SetZoom(double A_0)
    {
        this.zoom = (float)A_0;
    }

    /// <summary>
    /// Each entry maps tooltip text to a rectangle in points. A null or empty list leaves existing
    /// controls untouched.
    /// </summary>
    private void UpdateLinkControls(List<Dictionary<string, RectangleF>> A_0, int A_1, float A_2)
    {
        if (A_0 == null)
        {
            return;
        }
        if (A_0.Count <= 0)
        {
            return;
        }
        pages[A_1].ResetLinks();
        for (int hlight = 0; hlight < (A_0.Count); hlight++)
        {
            Dictionary<string, RectangleF> dictionary = A_0[hlight];
            foreach (KeyValuePair<string, RectangleF> pair in dictionary)
            {
                // The control name is built from the page index and the list position. It is the
                // key used to find an existing control and reuse it instead of adding a duplicate.
                string text5 = 1 + A_1.ToString() + 1 + hlight.ToString();
                Size clientSize = Viewer.ClientSize;
                // The horizontal centering offset applies only when the scaled page is narrower
                // than the client area. For example, a client width of 1000 and a 600-wide page at
                // zoom 1 give 200; a wider page gives 0.
                float num3 = (clientSize.Width - this.Pages[A_1].GetBounds().Width * zoom) / 2f;
                float num4;
                if ((clientSize.Width) - this.Pages[A_1].GetBounds().Width * zoom < 0)
                {
                    num4 = 0;
                }
                else
                {
                    num4 = num3;
                }
                float num5 = (float)(this.Pages[A_1].GetBounds().Top * zoom - scrollTop);
                // Find searches nested controls too, because its second argument is true.
                Control[] aControl = Viewer.Controls.Find(text5, true);
                if (aControl.Length == 0)
                {
                    TooltipImageControl linkControl = new TooltipImageControl(AboutResources.GetLinkImage());
                    this.Viewer.Controls.Add(linkControl);
                    linkControl.Click += new EventHandler(this.OnLinkControlClick);
                    // Multiplying by 4/3 converts points to pixels at 96 DPI, since 72 points make
                    // 96 pixels. The result is then scaled and shifted by the page's top and the
                    // centering offset.
                    linkControl.Top = (int)((pair.Value.Y * 4f / 3f) * zoom + num5);
                    linkControl.Left = (int)((pair.Value.X * 4f / 3f) * zoom - A_2 + num4);
                    linkControl.Width = (int)((pair.Value.Width * 4f / 3f) * zoom);
                    linkControl.Height = (int)((pair.Value.Height * 4f / 3f) * zoom);
                    linkControl.Cursor = this.linkCursor;
                    linkControl.Name = text5;
                    linkControl.SetToolTipText(pair.Key);
                    linkControl.BringToFront();
                }
                else
                {
                    aControl[0].Top = (int)((pair.Value.Y * 4f / 3f) * zoom + num5);
                    aControl[0].Left = (int)((pair.Value.X * 4f / 3f) * zoom - A_2 + num4);
                    aControl[0].Width = (int)((pair.Value.Width * 4f / 3f) * zoom);
                    aControl[0].Height = (int)((pair.Value.Height * 4f / 3f) * zoom);
                }
            }
        }
    }

    private void OnLinkControlClick(object A_0, EventArgs A_1)
    {
        ((TooltipImageControl)A_0).OpenLink();
    }

    /// <summary>
    /// A control is shown and brought to front only when its name splits on '_' into exactly three
    /// parts and the middle part is a visible page index. Every other control except the progress
    /// control is hidden. A middle part that is not an integer makes int.Parse throw
    /// FormatException.
    /// </summary>
    private void UpdateControlVisibility(List<int> A_0)
    {
        foreach (Control pageControl in Viewer.Controls)
        {
            string[] array = pageControl.Name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (Viewer.ProgressControl != null && Viewer.ProgressControl == pageControl)
            {
                continue;
            }
            if (array.Length != 3 || !(A_0.Contains(int.Parse(array[1]))))
            {
                pageControl.Visible = false;
            }
            else
            {
                pageControl.Visible = true;
                pageControl.BringToFront();
            }
        }
    }

    /// <summary>
    /// Draws the source rectangle A_5..A_8 of A_0 into the destination rectangle A_1..A_4 of a new
    /// bitmap sized A_3 by A_4. The caller receives the bitmap.
    /// </summary>
    private Bitmap CropImage(Image A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8)
    {
        Image image = A_0;
        Bitmap bitmap = new Bitmap((int)A_3, (int)A_4);
        Graphics graphics = Graphics.FromImage(bitmap);
        RectangleF dstRect = new RectangleF(new PointF(A_1, A_2), new SizeF(A_3, A_4));
        RectangleF srcRect = new RectangleF(new PointF(A_5, A_6), new SizeF(A_7, A_8));
        graphics.DrawImage(image, dstRect, srcRect, GraphicsUnit.Pixel);
        return bitmap;
    }
    private void UpdateHotspotControls(List<Dictionary<string, HotspotInfo>> A_0, int A_1, float A_2)
    {
        if (A_0 == null)
        {
            return;
        }
        if (A_0.Count <= 0)
        {
            return;
        }
        pages[A_1].ResetLinks();
        for (int hlight = 0; hlight < (A_0.Count); hlight++)
        {
            Dictionary<string, HotspotInfo> dictionary = A_0[hlight];
            foreach (KeyValuePair<string, HotspotInfo> pair in dictionary)
            {
                // Hotspot page numbers are 1-based, so only entries belonging to page A_1 + 1 are
                // placed.
                if (pair.Value.GetPageNumber() != A_1 + 1)
                {
                    continue;
                }
                string value = 1 + A_1.ToString() + 1 + hlight.ToString();
                Size clientSize = Viewer.ClientSize;
                float num3 = (clientSize.Width - this.Pages[A_1].GetBounds().Width * zoom) / 2;
                float num4;
                if ((clientSize.Width) - this.Pages[A_1].GetBounds().Width * zoom < 0)
                {
                    num4 = 0;
                }
                else
                {
                    num4 = num3;
                }
                float num5 = (this.Pages[A_1].GetBounds().Top * zoom - scrollTop);
                Control[] aControl = Viewer.Controls.Find(value, true);
                if (aControl.Length == 0)
                {
                    RectangleF targetRect = pair.Value.GetTargetRect();
                    // A hotspot with an empty target gets no control. An existing control with the
                    // same name is still repositioned in the else branch.
                    if (targetRect.IsEmpty)
                    {
                        continue;
                    }
                    HotspotControl hotspot = new HotspotControl(AboutResources.GetLinkImage());
                    hotspot.Top = (int)(((pair.Value.GetBounds().Y) * 4f / 3f) * zoom + num5);
                    hotspot.Left = (int)((pair.Value.GetBounds().X) * 4f / 3f * zoom - A_2 + num4);
                    hotspot.Width = (int)((pair.Value.GetBounds().Width) * 4f / 3f * zoom);
                    hotspot.Height = (int)((pair.Value.GetBounds().Height) * 4f / 3f * zoom);
                    hotspot.Cursor = this.hotspotCursor;
                    // An alpha of 25 makes the hotspot a faint white overlay, so the page stays
                    // visible underneath.
                    hotspot.BackColor = Color.FromArgb(25, 255, 255, 255);
                    hotspot.SetPageNumber(pair.Value.GetTargetPageNumber());
                    hotspot.SetTargetPoint(new PointF((pair.Value.GetTargetRect()).X, (pair.Value.GetTargetRect().Y)));
                    hotspot.Name = value;
                    hotspot.BringToFront();
                    hotspot.Click += new EventHandler(this.OnHotspotClick);
                    // The control is added to the viewer only after it is fully configured.
                    Viewer.Controls.Add(hotspot);
                }
                else
                {
                    aControl[0].Top = (int)(((pair.Value.GetBounds().Y) * 4f / 3f) * zoom + num5);
                    aControl[0].Left = (int)((pair.Value.GetBounds().X) * 4f / 3f * zoom - A_2 + num4);
                    aControl[0].Width = (int)((pair.Value.GetBounds().Width) * 4f / 3f * zoom);
                    aControl[0].Height = (int)((pair.Value.GetBounds().Height) * 4f / 3f * zoom);
                }
            }
        }
    }
    /// <summary>
    /// The stored target page is 1-based, hence pageIndex - 1. The target point is converted from
    /// points to pixels, offset by that page's unscaled top, and scaled by the current zoom.
    /// PointSelected handlers receive the result as the anchor.
    /// </summary>
    private void OnHotspotClick(object A_0, EventArgs A_1)
    {
        int pageIndex = ((HotspotControl)A_0).GetPageNumber();

        PointF pointLocation = ((HotspotControl)A_0).GetTargetPoint();
        PointF pointF = new PointF((float)UnitConverter.FromPoints(pointLocation.X).ToPixels(), (float)UnitConverter.FromPoints(((HotspotControl)A_0).GetTargetPoint().Y).ToPixels());
        PointF zoomLocaton = new PointF(pointF.X * zoom, (Pages[pageIndex - 1].GetBounds().Top + pointF.Y) * zoom);

        PointSelectedEventArgs selection = new PointSelectedEventArgs();
        selection.Anchor = zoomLocaton;
        RaisePointSelected(selection);
    }

    /// <summary>
    /// Does the same as a hotspot click for page A_0 (1-based), using only the rectangle's top-left
    /// corner; its width and height are ignored.
    /// </summary>
    internal void SelectPageRegion(int A_0, RectangleF A_1)
    {
        PointF aPagePoint = new PointF((float)UnitConverter.FromPoints(A_1.X).ToPixels(), (float)UnitConverter.FromPoints(A_1.Y).ToPixels());
        PointF zoomLocaton = new PointF(aPagePoint.X * zoom, (Pages[A_0 - 1].GetBounds().Top + aPagePoint.Y) * zoom);
        PointSelectedEventArgs selection = new PointSelectedEventArgs();
        selection.Anchor = zoomLocaton;
        RaisePointSelected(selection);
    }
}
