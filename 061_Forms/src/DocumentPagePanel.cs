using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using Spire.OfficobvoVia.Forms;

/// <summary>
/// Lays out the pages of a document vertically, paints the visible ones
/// and places the hyperlink and bookmark controls over them.
/// </summary>
internal class DocumentPagePanel
{
    //Page shadow width.
    private const int XShadow = 4;
    private const int YShadow = 4;
    //Page margin between vertical direction.
    private const int PageTopMargin = 8;
    private const double YLeftMargin = 8;

    //Page border Margin of the Selected Area.
    private const int SelectMargin = 16;

    private IContainer components;
    private List<PageRenderer> mPages;

    #region "WINAPI"
    [DllImport("user32.dll")]
    private static extern int SendMessage(IntPtr hWnd, // handle to destination window
        int Msg, // message
        int wParam, // first message parameter
        int lParam // second message parameter
        );
    #endregion

    internal event StatusEventHandler ViewChanged;

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    public Color BackgroundColor
    {
        get { return backgroundColor; }
        set { backgroundColor = value; }
    }

    internal List<PageRenderer> PageItems
    {
        get
        {
            // Created on first access, so callers can add pages before any layout runs.
            if (mPages == null)
                mPages = new List<PageRenderer>();
            return mPages;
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

    public int TotalHeight
    {
        get { return this.totalHeight; }
    }

    public int TotalWidth
    {
        get { return this.totalWidth; }
    }

    public int HorizontalPosition
    {
        get { return this.horizontalPosition; }
        set { this.horizontalPosition = value; }
    }

    public int SelectedPage
    {
        get { return this.currentPage; }
    }

    public int CurrentPage
    {
        set { this.currentPage = value; }
    }

    internal DocumentViewer Viewer
    {
        get
        {
            return this.viewer;
        }
        set
        {
            this.viewer = value;
        }
    }

    /// <summary>
    /// Initializes the Device instance.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }

    ///<summary>   
    /// Initializes a new instance and creates the cursors used by the link controls.
    /// </summary>
    public DocumentPagePanel()
    {
        InitializeComponent();
        //
        //Create cursors.
        //
        arrowCursor = new Cursor(new MemoryStream(ImageResources.ArrowCursor));
        handCursor = new Cursor(new MemoryStream(ImageResources.HyperlinksHandCursor));
    }

    /// <summary>
    /// calculate the track pos that will be apply to horizontal scrollbar.
    /// </summary>
    /// <returns>the track pos</returns>
    private double GetMaximumContentWidth()
    {
        double max = 0;
        for (int i = 0; i < mPages.Count; i++)
        {
            RectangleF rect = mPages[i].PageBounds;
            max = Math.Max(rect.Width, max);
        }
        // The shadow width is added so the widest page's shadow is still inside the scrollable
        // width.
        return max + XShadow;
    }

    /// <summary>
    /// Reset the Location rect that calculate the position for every page.
    /// </summary>
    private void UpdatePageLocation()
    {
        // Default Location
        float currentHeight = PageTopMargin;
        // Pages stack top to bottom, each placed a margin below the previous one. With heights of
        // 1000, the tops are 8, 1016 and 2024. X is always 0; horizontal centring happens at paint
        // time.
        for (int index = 0; index < mPages.Count; index++)
        {
            //calculate the page location, it is the real client location on client area
            // when update scrollbar.
            RectangleF loc = new RectangleF(0, currentHeight, mPages[index].BoundsWidth, mPages[index].BoundsHeight);

            //update the next page location, the page layout is flow layout, so we should calculate every time.
            currentHeight = currentHeight + (mPages[index].PageBounds.Height + PageTopMargin);

            // The new bounds are stored only after the next top has been computed from the old
            // bounds' height.
            mPages[index].PageBounds = loc;
        }
    }

    /// <summary>
    /// Returns the index of the first page whose area contains the given scroll position.
    /// </summary>
    /// <param name="y"></param>
    internal int FindFirstVisiblePage(double y)
    {
        int page_num;
        // Positions within the top margin map to the first page, as does a list that was never
        // created.
        if (y <= YLeftMargin || mPages == null) return 0;
        else
        {
            for (page_num = 0; page_num < mPages.Count; page_num++)
            {
                // Each page's hit range starts a margin above its top, so the gap between two
                // pages counts as belonging to the lower page.
                double top = (mPages[page_num].PageBounds.Top - YLeftMargin) * this.zoom;
                double bottom = mPages[page_num].PageBounds.Bottom * this.zoom;
                if (y >= top && y <= bottom) return page_num;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the index of the page at the given position for the given zoom factor.
    /// </summary>
    /// <param name="y"></param>
    /// <param name="scale"></param>
    /// <returns></returns>
    internal int FindPageAt(double y, double scale)
    {
        int pageNumber;
        // A negative position, or one past every page, falls back to page 0.
        if (y < 0) return 0;
        else
        {
            for (pageNumber = 0; pageNumber < mPages.Count; pageNumber++)
            {
                // Top and bottom are truncated to whole pixels. The test also extends the range
                // upward by a scaled margin.
                int top = (int)((mPages[pageNumber].PageBounds.Top - PageTopMargin) * scale);
                int bottom = (int)(mPages[pageNumber].PageBounds.Bottom * scale);
                if (y >= top - YLeftMargin * scale && y <= bottom) return pageNumber;
            }
        }
        return 0;
    }

    internal int FindLastVisiblePage(float y)
    {
        int pageNumber;
        if (y <= YLeftMargin || mPages == null) return 0;
        else
        {
            for (pageNumber = 0; pageNumber < mPages.Count; pageNumber++)
            {
                float top = (float)(mPages[pageNumber].PageBounds.Top - YLeftMargin) * this.zoom;
                float bottom = (float)(mPages[pageNumber].PageBounds.Bottom * this.zoom);
                if (y >= top && y <= bottom) return pageNumber;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the indices of the pages that are visible at the given scroll position.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="scale"></param>
    /// <returns></returns>
    internal List<int> GetVisiblePageIndices(float x, float scale)
    {
        List<int> list = new List<int>();

        //First get the current page
        int firstPage = FindPageAt(x, scale);
        if (firstPage < 0)
            firstPage = 0;

        // The zoom is stored here, so later size calculations in this paint use the requested
        // scale.
        this.zoom = scale;
        list.Add(firstPage);

        //Declare get the current page Rectangle.
        Rectangle clientRect = Viewer.ClientRectangle;
        //Get the viewable with at the screen.
        int height = clientRect.Height;

        //Then we declare a floating point to get the page Location
        RectangleF pageLoc = PageItems[firstPage].PageBounds;
        int startPageTop = (int)(pageLoc.Top * zoom);
        // How far the first visible page's top lies above the viewport top, adjusted by the
        // margin. It is added back so the height left below the first page is not underestimated.
        int offset = (int)(x + PageTopMargin - startPageTop);

        //the Remaining Space maybe Scroll range in some zoom mode.
        height = (int)(height - PageItems[firstPage].BoundsHeight * zoom + offset);
        int sum = 0;

        //next page index
        int nextIndex = firstPage + 1;
        // The first page alone fills the viewport, so no other page is needed.
        if (height <= 0)
            return list;

        for (; nextIndex <= PageItems.Count - 1; nextIndex++)
        {
            list.Add(nextIndex);
            sum += (int)(PageItems[nextIndex].BoundsHeight * zoom + PageTopMargin * zoom);
            // Once the stacked heights exceed the remaining space, one more page is added as a
            // buffer against rounding at the bottom edge.
            if (sum > height)
            {
                if (nextIndex + 1 <= PageItems.Count - 1)
                    list.Add(nextIndex + 1);
                break;
            }
        }

        //previous page index
        for (int previousIndex = firstPage - 1; previousIndex >= 0; previousIndex--)
        {
            list.Add(previousIndex);
            sum += (int)(PageItems[previousIndex].BoundsHeight * zoom + PageTopMargin * zoom);
            if (sum > height)
            {
                if (previousIndex - 1 >= 0)
                    list.Add(previousIndex - 1);
                break;
            }
        }
        return list;
    }


    /// <summary>
    /// Paints the visible pages and updates their link controls.
    /// </summary>
    /// <param name="e"></param>
    /// <param name="start"></param>
    /// <param name="horizontalOffset"></param>
    /// <param name="scale"></param>
    internal void PaintPages(PaintEventArgs e, float start, float horizontalOffset, float scale)
    {
        if (mPages.Count == 0)
        {
            return;
        }
        // RenderPage is told whether the zoom changed since the last paint.
        bool ischanged = this.zoom != scale;
        this.zoom = scale;

        Graphics g = e.Graphics;
        // The graphics state is saved and restored so transforms set while rendering pages do not
        // leak into the viewer's own painting.
        GraphicsState graphicsState = g.Save();
        List<int> visiblePages = GetVisiblePageIndices(start, scale);
        // Visibility is updated before the link controls are positioned, so only links on the
        // pages painted now stay visible.
        UpdateControlsVisible(visiblePages);
        foreach (int pagenumber in visiblePages)
        {
            mPages[pagenumber].ViewWidth = TotalWidth;
            DrawText(mPages[pagenumber].PageRegions, pagenumber, horizontalOffset);
            DrawRectangle(mPages[pagenumber].PageLayers, pagenumber, horizontalOffset);
            // The last argument is true only for the first page in the document.
            mPages[pagenumber].RenderPage(e.Graphics, scale, ischanged, totalWidth, pagenumber == 0);
        }
        g.Restore(graphicsState);
    }

    internal void SetVerticalScroll(int value)
    {
        verticalScroll = value;
    }

    /// <summary>
    /// Recalculates the page locations and the scaled content size.
    /// </summary>
    public void UpdateLayout()
    {
        UpdatePageLocation();
        contentWidth = GetMaximumContentWidth() * zoom;
        // The content height runs to the last page's bottom plus one margin, then is zoomed. This
        // needs at least one page.
        contentHeight = (mPages[mPages.Count - 1].PageBounds.Bottom + PageTopMargin) * zoom;
        HorizontalPosition = (int)contentWidth;
        CurrentPage = (int)contentHeight;
        totalWidth = (int)contentWidth;
        totalHeight = (int)contentHeight;
        selectedPage = SelectedPage;
    }

    internal void SetZoom(double value)
    {
        zoom = (float)value;
    }

    #region //Draw hyperlink returned from dll
    private void DrawText(List<Dictionary<string, RectangleF>> list, int i, float paddingWidth)
    {
        if (list == null)
        {
            return;
        }
        if (list.Count <= 0)
        {
            return;
        }
        // The page's horizontal offset is refreshed before its link controls are placed.
        _ = mPages[i].HorizontalOffset;
        for (int index = 0; index < list.Count; index++)
        {
            foreach (KeyValuePair<string, RectangleF> pair in list[index])
            {
                // hyperlink in pdf page.
                // Because some page may contain more than one hyperlink,
                // we join the page index with the list index
                // and then search the control in the viewer.
                string name = "hyperlink_" + i.ToString() + "_" + index.ToString();

                //Center the page when it fits into the visible area.
                float padding;
                // When the zoomed page is narrower than the client area, it is centred and the
                // link must shift by half the spare width. For example, client width 1000 and a
                // page 600 wide at zoom 1.25 give (1000 - 750) / 2 = 125. A page wider than the
                // client area gets no padding.
                if (Viewer.ClientSize.Width - PageItems[i].PageBounds.Width * zoom < 0f)
                    padding = 0;
                else
                    padding = (Viewer.ClientSize.Width - PageItems[i].PageBounds.Width * zoom) / 2f;

                // set the final top offset
                float top = PageItems[i].PageBounds.Top * zoom - verticalScroll;

                //Get the control first
                Control[] ctl = Viewer.Controls.Find(name, true);
                //If there is no this control, we will create it.
                if (ctl.Length == 0)
                {
                    // The button carries a transparent image so the page shows through and only
                    // the cursor marks the link.
                    HyperlinkButton btn = new HyperlinkButton(ImageResources.Transparent);
                    Viewer.Controls.Add(btn);
                    btn.Click += new EventHandler(OnHyperlinkClick);
                    // The source rectangles are in points, and 4/3 turns them into pixels at 96
                    // DPI (96 / 72) before zooming. A link at Y = 72 pt becomes 96 px, and 144 px
                    // at zoom 1.5, plus the page's on-screen top.
                    btn.Top = (int)((pair.Value.Y * 4 / 3) * zoom + top);
                    btn.Left = (int)((pair.Value.X * 4 / 3) * zoom - paddingWidth + padding);
                    btn.Width = (int)((pair.Value.Width * 4 / 3) * zoom);
                    btn.Height = (int)((pair.Value.Height * 4 / 3) * zoom);
                    btn.Cursor = handCursor;
                    btn.Name = name;
                    btn.SetLink(pair.Key);
                    btn.BringToFront();
                }
                //If There is contains, reset its location.
                else
                {
                    ctl[0].Top = (int)((pair.Value.Y * 4 / 3) * zoom + top);
                    ctl[0].Left = (int)((pair.Value.X * 4 / 3) * zoom - paddingWidth + padding);
                    ctl[0].Width = (int)((pair.Value.Width * 4 / 3) * zoom);
                    ctl[0].Height = (int)((pair.Value.Height * 4 / 3) * zoom);
                }
            }
        }
    }

    private void OnHyperlinkClick(object sender, EventArgs e)
    {
        ((HyperlinkButton)sender).OpenLink();
    }

    /// <summary>
    /// to update controls so that it will only display the link controls of the visible pages
    /// </summary>
    /// <param name="visiblePages"></param>
    private void UpdateControlsVisible(List<int> visiblePages)
    {
        foreach (Control c in Viewer.Controls)
        {
            string[] strs = c.Name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            // The progress control is skipped so the link visibility pass never hides it.
            if (Viewer.ProgressControl != null && Viewer.ProgressControl == c)
                continue;
            // Any control whose name lacks the three-part form is hidden. So are link controls
            // whose page index is not in the visible list, which keeps off-screen links from
            // catching clicks.
            if (strs.Length != 3 || !visiblePages.Contains(int.Parse(strs[1])))
            {
                c.Visible = false;
                continue;
            }
            else
            {
                c.Visible = true;
                c.BringToFront();
            }
        }
    }
    #endregion

    private Bitmap CropImage(Image image, float x, float y, float width, float height, float sourceX, float sourceY, float sourceWidth, float sourceHeight)
    {
        Image img = image;
        Bitmap newImage = new Bitmap((int)width, (int)height);
        Graphics g = Graphics.FromImage(newImage);
        RectangleF location = new RectangleF(new PointF(x, y), new SizeF(width, height));
        RectangleF positon = new RectangleF(new PointF(sourceX, sourceY), new SizeF(sourceWidth, sourceHeight));
        g.DrawImage(img, location, positon, System.Drawing.GraphicsUnit.Pixel);
        return newImage;
    }

    #region //Draw bookmark link which returned from dll
    private void DrawRectangle(List<Dictionary<string, BookmarkTarget>> list, int i, float paddingWidth)
    {
        if (list == null)
        {
            return;
        }
        if (list.Count <= 0)
        {
            return;
        }
        _ = mPages[i].HorizontalOffset;
        for (int index = 0; index < list.Count; index++)
        {
            foreach (KeyValuePair<string, BookmarkTarget> pair in list[index])
            {
                //Only the links that lie on this page.
                if (pair.Value.PageNumber() != i + 1) continue;

                string name = "bookmark_" + i.ToString() + "_" + index.ToString();

                //Center the page when it fits into the visible area.
                float padding;
                if (Viewer.ClientSize.Width - PageItems[i].PageBounds.Width * zoom < 0f)
                    padding = 0;
                else
                    padding = (Viewer.ClientSize.Width - PageItems[i].PageBounds.Width * zoom) / 2f;

                // set the final top offset
                float top = PageItems[i].PageBounds.Top * zoom - verticalScroll;

                //Get the control first
                Control[] ctl = Viewer.Controls.Find(name, true);
                RectangleF bounds = pair.Value.Bounds();
                //If there is no this control, we will create it.
                if (ctl.Length == 0)
                {
                    // Links without a destination area get no control. A control that already
                    // exists is still repositioned below.
                    if (pair.Value.DestinationBounds().IsEmpty) continue;

                    ImagePanel btn = new ImagePanel(ImageResources.Transparent);
                    btn.Top = (int)((bounds.Y * 4 / 3) * zoom + top);
                    btn.Left = (int)((bounds.X * 4 / 3) * zoom - paddingWidth + padding);
                    btn.Width = (int)((bounds.Width * 4 / 3) * zoom);
                    btn.Height = (int)((bounds.Height * 4 / 3) * zoom);
                    btn.Cursor = arrowCursor;
                    // Alpha 25 gives the bookmark area a faint white tint over the page.
                    btn.BackColor = Color.FromArgb(25, 255, 255, 255);

                    btn.CurrentIndex = pair.Value.DestinationPage();
                    btn.Origin = new PointF(pair.Value.DestinationBounds().X, pair.Value.DestinationBounds().Y);

                    btn.Name = name;
                    btn.BringToFront();

                    btn.Click += new EventHandler(OnBookmarkClick);

                    Viewer.Controls.Add(btn);
                }
                //If There is contains, reset its location.
                else
                {
                    ctl[0].Top = (int)((bounds.Y * 4 / 3) * zoom + top);
                    ctl[0].Left = (int)((bounds.X * 4 / 3) * zoom - paddingWidth + padding);
                    ctl[0].Width = (int)((bounds.Width * 4 / 3) * zoom);
                    ctl[0].Height = (int)((bounds.Height * 4 / 3) * zoom);
                }
            }
        }
    }

    private void OnBookmarkClick(object sender, EventArgs e)
    {
        int pageNo = ((ImagePanel)sender).CurrentIndex;
        PointF origin = ((ImagePanel)sender).Origin;
        Dimension pointX = Dimension.FromPoints((double)origin.X);
        PointF tmpPoint = new PointF((float)pointX.ToPixels(), (float)Dimension.FromPoints((double)((ImagePanel)sender).Origin.Y).ToPixels());
        // The stored destination page is 1-based, hence pageNo - 1. The destination point is
        // converted from points to pixels, offset by the target page's top and then zoomed, so it
        // is a position in scrolled content.
        PointF pointOnScreen = new PointF(tmpPoint.X * zoom, (PageItems[pageNo - 1].PageBounds.Top + tmpPoint.Y) * zoom);
        PointHolder holder = new PointHolder();
        holder.Point = pointOnScreen;
        OnViewChanged(holder);
    }


    /// <summary>
    /// to jump to the pdf page with the location of the PointOnDocument
    /// </summary>
    /// <param name="indexPage">page index to jump to</param>
    /// <param name="relative">the poistion on a page to jump to</param>
    internal void ScrollToPage(int indexPage, RectangleF relative)
    {
        Dimension pointX = Dimension.FromPoints((double)relative.X);
        PointF tmpPoint = new PointF((float)(pointX.ToPixels()), (float)(Dimension.FromPoints((double)relative.Y).ToPixels()));
        // indexPage is 1-based, like the bookmark destination page; passing 0 would index -1.
        PointF pointOnScreen = new PointF(tmpPoint.X * zoom, (PageItems[indexPage - 1].PageBounds.Top + tmpPoint.Y) * zoom);
        PointHolder holder = new PointHolder();
        holder.Point = pointOnScreen;
        OnViewChanged(holder);
    }
    #endregion

    #region "Fields"

    private bool isImageLoaded;
    private double contentHeight;
    private double contentWidth;

    private DocumentViewer viewer;
    private PageLayoutMode layoutMode;

    private int totalHeight;
    private int totalWidth;
    private int currentPage;
    private int horizontalPosition;
    private int verticalScroll;
    private Cursor arrowCursor;
    private Cursor handCursor;
    private string title;
    private Color backgroundColor;
    internal int selectedPage;
    internal bool isPrinting;
    private bool drawShadow = true;
    internal float zoom = 1;
    private Dictionary<int, Bitmap> bookImages = new Dictionary<int, Bitmap>();


    internal void OnViewChanged(PointHolder e)
    {
        // Raised only when there is at least one subscriber; the holder carries the zoomed content
        // point to scroll to.
        if (ViewChanged != null)
            ViewChanged(this, e);
    }

    #endregion
}
