/*
 * A WinForms control that lays document pages out in one vertical column at a zoom factor, paints
 * only the pages around the current scroll offset, and covers link and bookmark areas with small
 * clickable labels. Callers fill Pages, set the zoom with SetZoom, then call Initialize, which
 * assigns each page's bounds and sizes the control to fit them. SetScrollPosition stores the
 * offset that the next OnPaint uses, through GetPageIndexAtPosition, to choose which pages to
 * draw. Bookmark clicks and search highlights raise GotoPagePosition with a zoomed target point.
 * Five window messages are also sent on to the parent, along with the cursor position relative to
 * the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using WelriTec.Documents.Rendering;
using WelriTec;
using System.Drawing.Imaging;


namespace Spire.DorveLioer.Forms
{
    [ToolboxItem(false)]
    internal class VirtualizingPagePanel : UserControl
    {
        #region Constants

        /// <summary>
        /// The shadow margin is added to the widest page width in ComputeWidth, so the control is 4
        /// units wider than its widest page before zoom.
        /// </summary>
        const int c_ShadowHeight = 4;
        const int c_ShadowWidth = 4;
        /// <summary>
        /// Unzoomed gap used in page hit-testing and in the bottom margin; it matches the 8-unit
        /// spacing that ComputePageBounds places between pages.
        /// </summary>
        const int c_gapBetweenPages = 8;

        #endregion

        #region Public methods

        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        internal event GotoPageHandler GotoPagePosition;

        #endregion

        #region Member variables

        /// <summary>
        /// True while the control is centred, or after it was last centred; OnPaint uses it so that
        /// the first paint after the control becomes wider than its parent snaps Left to 0 instead
        /// of following the horizontal scroll.
        /// </summary>
        bool m_isLeftSet = true;
        private System.ComponentModel.IContainer components = null;
        const double m_PageSpacing = 8;
        bool m_IsDrawing = false;
        /// <summary>
        /// Scale applied to every unzoomed page coordinate; changing it has no effect on the
        /// control size until Initialize runs again.
        /// </summary>
        internal float m_zoomFactor = 1.0f;
        double m_MaxPageHeight = 0;
        double m_MaxPageWidth = 0;
        Dictionary<Int32, Bitmap> m_bitmapBuffers = new Dictionary<int, Bitmap>();
        List<Page> m_pages;
        int m_windowHeight;
        int m_actualHeight;
        int m_actualWidth;
        int m_vScrollPosition;
        Cursor m_ArrowCursor;
        Cursor m_HyperlinksCursor;

        #endregion

        #region  Properties

        /// <summary>
        /// Created lazily, so callers can add pages before anything else has touched the list.
        /// </summary>
        internal List<Page> Pages
        {
            get
            {
                if (m_pages == null)
                {
                    m_pages = new List<Page>();
                }
                return m_pages;
            }
        }

        internal int PageMaxHeight
        {
            get { return (int)m_MaxPageHeight; }
        }

        internal int PageMaxWidth
        {
            get { return (int)m_MaxPageWidth; }
        }

        public int ActualHeight
        {
            get { return m_actualHeight; }
        }

        public int ActualWidth
        {
            get { return m_actualWidth; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Both cursors are built from resource byte arrays and are later assigned to the hyperlink
        /// and bookmark labels.
        /// </summary>
        public VirtualizingPagePanel()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            m_ArrowCursor = new Cursor(new System.IO.MemoryStream(Spire.DorveLioer.Properties.Resource_Forms.ArrowCursor));
            m_HyperlinksCursor = new Cursor(new System.IO.MemoryStream(Spire.DorveLioer.Properties.Resource_Forms.HyperlinksHandCursor));
        }

        /// <summary>
        /// Raises GotoPagePosition only when a handler is attached; with no subscribers, bookmark
        /// clicks and search hits move nothing.
        /// </summary>
        internal void OnGotoPagePosition(GotoPageEventArgs args)
        {
            if (GotoPagePosition != null)
            {
                GotoPagePosition(this, args);
            }
        }

        /// <summary>
        /// get the max width of pages.
        /// </summary>
        /// <returns></returns>
        double ComputeWidth()
        {
            // Reads Bounds, so ComputePageBounds has to run first; for example, widths 600 and 612
            // give 612 + 4 = 616.
            double width = 0;
            for (int i = 0; i < m_pages.Count; i++)
            {
                width = Math.Max(m_pages[i].Bounds.Width, width);
            }
            return width + c_ShadowWidth;
        }

        /// <summary>
        /// Computes the position of page within the document.
        /// </summary>
        void ComputePageBounds()
        {
            // The first page starts one spacing below the top, and each later page starts after
            // the previous page's Bounds height plus the spacing. For example, two pages of height
            // 100 get Y = 8 and Y = 116.
            float offset = (float)m_PageSpacing;
            int len = m_pages.Count;
            for (int k = 0; k < len; k++)
            {
                RectangleF newBounds = new RectangleF(0, offset, m_pages[k].Width, m_pages[k].Height);
                offset += m_pages[k].Bounds.Height + (float)m_PageSpacing;
                m_pages[k].Bounds = newBounds;
            }
        }

        /// <summary>
        /// OnPaint the virtualize pages.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Any exception raised while painting is only written to debug output, so a failure
            // leaves the control partly drawn and does not propagate.
            try
            {
                m_IsDrawing = true;
                // The parent's height is the visible viewport height that decides how many
                // following pages get drawn.
                double scrollViewerActualHeight = Parent.Height;
                int pageIndex = GetPageIndexAtPosition(m_vScrollPosition);
                Graphics g = e.Graphics;
                // The parent is cast to DocDocumentViewer, so this control only paints when it is
                // hosted directly in that viewer; otherwise the cast throws and the catch above
                // swallows it.
                int horizontalValue = ((DocDocumentViewer)this.Parent).HorizontalScroll.Value;
                int parentWidth = this.Parent.Width;

                // When the parent is at least as wide, the control is centred; for example, a
                // parent of 1000 and a control of 800 give Left = 100.
                if (parentWidth >= this.Width)
                {
                    this.Left = (parentWidth - this.Width) / 2;
                    m_isLeftSet = true;
                }
                else if (m_isLeftSet)
                {
                    // The first paint after the control becomes wider than its parent resets Left
                    // to 0. Later paints follow the parent's horizontal scroll value instead.
                    this.Left = 0;
                    m_isLeftSet = false;
                }
                else
                {
                    this.Left = -horizontalValue;
                }
                System.Diagnostics.Debug.WriteLine("Parent:" + parentWidth + " Width:" + this.Width + " zoomFactor:" + m_zoomFactor
                    + " left:" + this.Left + " ActualWidth:" + ActualWidth + "horizontal:" + horizontalValue);

                //draw previous page
                if (pageIndex - 1 >= 0)
                {
                    // Pages are drawn in full at their own Bounds on this control's surface. Only
                    // the range drawn is limited: one page before the page at the scroll offset,
                    // that page itself, and enough pages after it to fill the viewport.
                    m_pages[pageIndex - 1].PagesMaxWidth = ActualWidth;
                    m_pages[pageIndex - 1].Draw(g, m_zoomFactor, false, ActualWidth, (pageIndex - 1) == 0);
                    AddHyperLinks(m_pages[pageIndex - 1].HyperLinks, pageIndex - 1, m_pages[pageIndex - 1].Bounds.Y);
                    AddBookmark(m_pages[pageIndex - 1].Bookmarkhyperlink, pageIndex - 1, m_pages[pageIndex - 1].Bounds.Y);
                }

                //draw currentPage
                m_pages[pageIndex].PagesMaxWidth = ActualWidth;
                m_pages[pageIndex].Draw(g, m_zoomFactor, false, ActualWidth, pageIndex == 0);
                AddHyperLinks(m_pages[pageIndex].HyperLinks, pageIndex, m_pages[pageIndex].Bounds.Y);
                AddBookmark(m_pages[pageIndex].Bookmarkhyperlink, pageIndex, m_pages[pageIndex].Bounds.Y);

                double m_pageHeight = 0;
                //next page draw
                if ((pageIndex + 1) < m_pages.Count)
                {
                    // Following pages are drawn until 90% of their summed zoomed height exceeds
                    // the viewport. For example, with a viewport of 700, zoom 1 and pages 500
                    // high, the sum after one page gives 450, which is not over 700, and after two
                    // pages gives 900, so the loop stops after drawing two following pages.
                    for (int i = (pageIndex + 1); i < m_pages.Count; i++)
                    {
                        m_pages[i].PagesMaxWidth = ActualWidth;
                        m_pages[i].Draw(g, m_zoomFactor, false, ActualWidth, false);
                        AddHyperLinks(m_pages[i].HyperLinks, i, m_pages[i].Bounds.Y);
                        AddBookmark(m_pages[i].Bookmarkhyperlink, i, m_pages[i].Bounds.Y);
                        m_pageHeight += m_pages[i].ActualHeight;
                        System.Diagnostics.Debug.WriteLine("m_pageHeight:" + m_pageHeight + " scrollViewerActualHeight:" + scrollViewerActualHeight + " Num:" + i);
                        if (m_pageHeight * m_zoomFactor * 0.9 > scrollViewerActualHeight)
                            break;
                    }
                }
                m_IsDrawing = false;
                base.OnPaint(e);
            }
            catch (Exception ex)
            { System.Diagnostics.Debug.WriteLine(ex.Message); }
        }

        /// <summary>
        /// Each of the five listed messages is sent to the parent with the message code as wParam
        /// and the cursor position from GetParam as lParam. The control then still handles the
        /// message itself through base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0200:
                    SendMessage(this.Parent.Handle, 0x0200, m.Msg, GetParam()); break;
                case 0x0201:
                    SendMessage(this.Parent.Handle, 0x0201, m.Msg, GetParam()); break;
                case 0x0202:
                    SendMessage(this.Parent.Handle, 0x0202, m.Msg, GetParam()); break;
                case 0x0204:
                    SendMessage(this.Parent.Handle, 0x0204, m.Msg, GetParam()); break;
                case 0x0205:
                    SendMessage(this.Parent.Handle, 0x0205, m.Msg, GetParam()); break;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Packs the cursor position, relative to the parent's client area on screen, with y in the
        /// high 16 bits and x in the low 16 bits. For example, x = 10 and y = 20 give (20 &lt;&lt;
        /// 16) + 10 = 1310730. It returns 0 whenever the cursor is outside that area.
        /// </summary>
        private int GetParam()
        {
            Rectangle rect = this.Parent.RectangleToScreen(this.Parent.ClientRectangle);
            if (!rect.Contains(Cursor.Position))
                return 0;
            short x = (short)(Cursor.Position.X - rect.X);
            short y = (short)(Cursor.Position.Y - rect.Y);
            int param = y << 16;
            param += x;
            return param;
        }
        /// <summary>
        /// Set mouse scroll location.
        /// </summary>
        /// <param name="position"></param>
        internal void SetScrollPosition(int position)
        {
            // Only stores the offset; the control repaints at the next paint it receives, and this
            // method does not request one.
            m_vScrollPosition = position;
        }

        /// <summary>
        /// Offsets of 8 or less, a null page list, or no matching page all return 0. Otherwise it
        /// returns the first page whose zoomed range, from (Top - 8) to Bottom, contains the
        /// offset. For example, at zoom 2 a page with Top 116 and Bottom 216 covers 216 to 432, so
        /// offset 300 returns that page. Offset 216 also falls at the end of the previous page's
        /// range and resolves to the earlier page.
        /// </summary>
        internal int GetPageIndexAtPosition(double offset)
        {
            //add 8 for calculate the accurate of the page position.
            if (offset > c_gapBetweenPages)
            {
                if (m_pages != null)
                {
                    for (int i = 0; i < m_pages.Count; i++)
                    {
                        double top = (m_pages[i].Bounds.Top - c_gapBetweenPages) * m_zoomFactor;
                        double bottom = m_pages[i].Bounds.Bottom * m_zoomFactor;
                        if (offset >= top && offset <= bottom)
                        {
                            return i;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Float overload that applies the same rule as the double overload above, with the range
        /// computed in float.
        /// </summary>
        internal int GetPageIndexAtPosition(float offset)
        {
            //add 8 for calculate the accurate of the page position.
            if (offset > c_gapBetweenPages)
            {
                if (m_pages != null)
                {
                    for (int i = 0; i < m_pages.Count; i++)
                    {
                        float top = (float)(m_pages[i].Bounds.Top - c_gapBetweenPages) * this.m_zoomFactor;
                        float bottom = (float)(m_pages[i].Bounds.Bottom * m_zoomFactor);
                        if (offset >= top && offset <= bottom)
                        {
                            return i;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Initialize the page location.
        /// </summary>
        public void Initialize()
        {
            // Requires at least one page, because the height is taken from the last page's Bottom.
            ComputePageBounds();
            m_MaxPageWidth = ComputeWidth() * m_zoomFactor;            
            // For example, a last page with Bottom 216 at zoom 1.5 gives a height of (216 + 8) *
            // 1.5 = 336.
            m_MaxPageHeight = (m_pages[m_pages.Count - 1].Bounds.Bottom + c_gapBetweenPages) * m_zoomFactor;
            
            this.Width = (int)m_MaxPageWidth;
            this.Height = (int)m_MaxPageHeight;

            m_windowHeight = this.Height;
            m_actualHeight = this.Height;
            m_actualWidth = this.Width;
        }

        /// <summary>
        /// Set current page Zoom
        /// </summary>
        /// <param name="sx"></param>
        internal void SetZoom(double sx)
        {
            // Only stores the factor; Initialize must run again before the control size and page
            // hit-testing match the new zoom.
            m_zoomFactor = (float)sx;
        }

        /// <summary>
        /// Each rectangle is scaled by 4/3 and then by the zoom, and the page's zoomed top is
        /// added. For example, a link at Y 30 on a page at Y 116 at zoom 1 gets Top 40 + 116 = 156.
        /// </summary>
        void AddHyperLinks(List<Dictionary<string, RectangleF>> hyperlink, int pageIndex, float Position)
        {

            if (hyperlink.Count > 0)
            {
                for (int i = 0; i < hyperlink.Count; i++)
                {
                    Dictionary<string, RectangleF> dictionary = hyperlink[i];
                    foreach (KeyValuePair<string, RectangleF> kv in dictionary)
                    {
                        // The label name depends only on the page index and the list position. As
                        // a result, every key in one dictionary shares a name: the first key
                        // creates the label, and later keys only move and resize that same label.
                        string linkname = "hyperlink_" + pageIndex.ToString() + "_" + i.ToString();
                        Control[] c = this.Controls.Find(linkname, true);
                        if (c.Length == 0)
                        {
                            HyperlinksLabel linklabel = new HyperlinksLabel();
                            linklabel.Top = (int)((kv.Value.Y * 4f / 3f) * m_zoomFactor + Position * m_zoomFactor);
                            linklabel.Left = (int)(kv.Value.X * 4f / 3f * m_zoomFactor);
                            linklabel.Width = (int)(kv.Value.Width * 4f / 3f * m_zoomFactor);
                            linklabel.Height = (int)(kv.Value.Height * 4f / 3f * m_zoomFactor);
                            linklabel.Cursor = m_HyperlinksCursor;
                            linklabel.BackColor = Color.FromArgb(25, 255, 255, 255);
                            linklabel.Name = linkname;
                            linklabel.LinkData = kv.Key;
                            linklabel.BringToFront();
                            linklabel.Click += new EventHandler(linkLabel_Click);
                            this.Controls.Add(linklabel);
                        }
                        else
                        {
                            // Labels that already exist are repositioned on every paint, which
                            // keeps them aligned after the zoom changes.
                            c[0].Top = (int)((kv.Value.Y * 4f / 3f) * m_zoomFactor + Position * m_zoomFactor);
                            c[0].Left = (int)(kv.Value.X * 4f / 3f * m_zoomFactor);
                            c[0].Width = (int)(kv.Value.Width * 4f / 3f * m_zoomFactor);
                            c[0].Height = (int)(kv.Value.Height * 4f / 3f * m_zoomFactor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The label follows its own link data through GoToLinks; the panel itself does not raise
        /// GotoPagePosition here.
        /// </summary>
        void linkLabel_Click(object sender, EventArgs e)
        {
            HyperlinksLabel lb = (HyperlinksLabel)sender;
            lb.GoToLinks();
        }

        /// <summary>
        /// Page numbers in bookmark data are one-based, so an entry is used only when its
        /// SourcePageNumber equals the zero-based pageIndex plus 1.
        /// </summary>
        void AddBookmark(List<Dictionary<string, BookmarkHyperlink>> bookMark, int pageIndex, double Position)
        {
            if (bookMark.Count > 0)
            {
                for (int i = 0; i < bookMark.Count; i++)
                {
                    Dictionary<string, BookmarkHyperlink> dictionary = bookMark[i];
                    foreach (KeyValuePair<string, BookmarkHyperlink> kv in dictionary)
                    {
                        if (kv.Value.SourcePageNumber == (pageIndex + 1))
                        {
                            string bookmarkname = "bookmark_" + pageIndex.ToString() + "_" + i.ToString();
                            Control[] c = this.Controls.Find(bookmarkname, true);
                            if (c.Length == 0)
                            {
                                // A label is created only for bookmarks that have a non-empty
                                // target area, while labels that already exist are repositioned
                                // whatever their target.
                                if (!kv.Value.TargetBounds.IsEmpty)
                                {
                                    BookMarkLabel LinkLabel = new BookMarkLabel();
                                    LinkLabel.Top = (int)((kv.Value.SourceBounds.Y * 4f / 3f) * m_zoomFactor + Position * m_zoomFactor);
                                    LinkLabel.Left = (int)(kv.Value.SourceBounds.X * 4f / 3f * m_zoomFactor);
                                    LinkLabel.Width = (int)(kv.Value.SourceBounds.Width * 4f / 3f * m_zoomFactor);
                                    LinkLabel.Height = (int)(kv.Value.SourceBounds.Height * 4f / 3f * m_zoomFactor);
                                    LinkLabel.Cursor = m_ArrowCursor;
                                    LinkLabel.BackColor = Color.FromArgb(25, 255, 255, 255);
                                    LinkLabel.TargetPageNumber = kv.Value.TargetPageNumber;
                                    LinkLabel.TargetLocation = new PointF((float)kv.Value.TargetBounds.X, (float)kv.Value.TargetBounds.Y);
                                    LinkLabel.Name = bookmarkname;
                                    LinkLabel.BringToFront();
                                    LinkLabel.Click += new EventHandler(bookmarkLabel_Click);
                                    this.Controls.Add(LinkLabel);
                                }
                            }
                            else
                            {
                                c[0].Top = (int)((kv.Value.SourceBounds.Y * 4f / 3f) * m_zoomFactor + Position * m_zoomFactor);
                                c[0].Left = (int)(kv.Value.SourceBounds.X * 4f / 3f * m_zoomFactor);
                                c[0].Width = (int)(kv.Value.SourceBounds.Width * 4f / 3f * m_zoomFactor);
                                c[0].Height = (int)(kv.Value.SourceBounds.Height * 4f / 3f * m_zoomFactor);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// TargetPageNumber is one-based and is used to look up the page's top. The target point is
        /// converted from points with Unit.FromPoint(...).Presentation, added to that top, and then
        /// multiplied by the zoom, giving a scroll position in this control's zoomed coordinates.
        /// </summary>
        void bookmarkLabel_Click(object sender, EventArgs e)
        {
            int index = ((BookMarkLabel)sender).TargetPageNumber;
            var belocation = new PointF((float)Unit.FromPoint(((BookMarkLabel)sender).TargetLocation.X).Presentation, (float)Unit.FromPoint(((BookMarkLabel)sender).TargetLocation.Y).Presentation);
            PointF targetPointF = new PointF(belocation.X * m_zoomFactor, (Pages[index - 1].Bounds.Top + belocation.Y) * m_zoomFactor);
            GotoPageEventArgs gotopageargs = new GotoPageEventArgs();
            gotopageargs.ScrollPosition = targetPointF;
            OnGotoPagePosition(gotopageargs);
        }

        /// <summary>
        /// Set find string offset.
        /// </summary>
        /// <param name="pageNum">Page number</param>
        /// <param name="border">Border</param>
        internal void SetFindStringOffset(int pageNum, RectangleF border)
        {
            // pageNum is one-based; the page's zoomed top is added to the highlight label's top
            // below.
            double strTop = Pages[pageNum - 1].Bounds.Top * m_zoomFactor;

            string name = "lblFindPos";
            PointF Location = new PointF((float)Unit.FromPoint(border.X).Presentation, (float)Unit.FromPoint(border.Y).Presentation);
            PointF targetPointF = new PointF(Location.X * m_zoomFactor, (Pages[pageNum - 1].Bounds.Top + Location.Y) * m_zoomFactor);

            //Remove the previous highlight label
            Control[] c = this.Controls.Find(name, true);
            // Only one search highlight exists at a time, because the label with the fixed name is
            // removed before a new one is added.
            if (c.Length > 0)
            {
                this.Controls.Remove(c[0]);
            }

            // The highlight is a semi-transparent yellow label whose size and offset use the same
            // 4/3-then-zoom scaling as the link labels.
            Label label = new Label();
            label.BackColor = Color.FromArgb(80, 255, 255, 0);
            label.Name = name;
            label.Top = (int)(border.Y * 4f / 3f * m_zoomFactor) + (int)strTop;
            label.Left = (int)(border.X * 4f / 3f * m_zoomFactor);
            label.Width = (int)(border.Width * 4f / 3f * m_zoomFactor);
            label.Height = (int)(border.Height * 4f / 3f * m_zoomFactor);
            this.Controls.Add(label);

            // Scrolls to the match through the same event that bookmark clicks use; the target
            // point is converted with Unit.FromPoint rather than the 4/3 factor used for the
            // label's own position.
            GotoPageEventArgs gotopageargs = new GotoPageEventArgs();
            gotopageargs.ScrollPosition = targetPointF;
            OnGotoPagePosition(gotopageargs);
        }

        # endregion
    }
}
