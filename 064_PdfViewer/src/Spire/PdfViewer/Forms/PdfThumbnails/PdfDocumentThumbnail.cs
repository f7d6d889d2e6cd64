/*
 * Shows a vertical, scrollable strip of page thumbnails for the PdfDocumentViewer it is attached
 * to, and keeps that strip in step with the viewer's current page. RebuildThumbnails lays out one
 * rectangle per page from the page sizes and the zoom percentage, and stores the rectangles and
 * matching ThumbnailItem objects in two lists indexed by zero-based page number. OnPaint asks
 * GetVisibleThumbnailIndices which of these are in view, and DrawPages renders each missing image
 * once through the viewer before drawing it. Clicks map back to a page and call GoToPage, while
 * the viewer's PdfLoaded and PageNumberChanged events drive rebuilding and scrolling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
namespace Spire.PdfViewer.Forms.PdfThumbnails
{
    public class PdfDocumentThumbnail : UserControl
    {
        /// <summary>
        /// Gap in pixels between thumbnails and above the first one; also the margin kept above a
        /// page when scrolling to it.
        /// </summary>
        const int PAGE_SPACING = 8;
        /// <summary>
        /// Pixels added below each rendered page inside its bounds for the label; DrawPages
        /// subtracts them again before rendering.
        /// </summary>
        const int LABEL_HEIGHT = 18;
        PdfDocumentViewer m_viewer;
        String lastFile;
        /// <summary>
        /// Layout rectangles in scroll coordinates, one per page in page order; index i is page i+1
        /// in the viewer.
        /// </summary>
        List<Rectangle> thumbnaisBounds;
        /// <summary>
        /// Items parallel to thumbnaisBounds, each holding the page's bounds, cached image and
        /// selection state.
        /// </summary>
        List<ThumbnailItem> thumbnailsInformation;
        /// <summary>
        /// True only while OnMouseClick calls GoToPage, so the PageNumberChanged handler does not
        /// scroll the strip in response to a click.
        /// </summary>
        bool isPageClick;
        bool[] RenderingStatus;
        /// <summary>
        /// Zero-based page index, unlike the viewer's one-based CurrentPageNumber.
        /// </summary>
        int currentSelectedPage;
        bool isFirstLoad = false;
        private IContainer components;

        public int ZoomPercent
        {
            get { return zoomPercent; }
            set
            {
                // Design-time changes and unchanged values are ignored; a negative value is stored
                // as its magnitude.
                if (this.DesignMode || value == zoomPercent)
                    return;

                zoomPercent = Math.Abs(value);
                if (thumbnaisBounds != null)
                {
                    // After relayout the strip is scrolled to the top of the selected thumbnail so
                    // the selection stays in view at the new size.
                    RebuildThumbnails();

                    this.VerticalScroll.Value = thumbnaisBounds[currentSelectedPage].Top;
                    this.VerticalScroll.Value = thumbnaisBounds[currentSelectedPage].Top;
                }
            }
        }

        internal List<Rectangle> ThumbnaisBounds
        {
            get { return thumbnaisBounds; }
        }

        /// <summary>
        /// Percentage of the page's own size used for each thumbnail; it starts at the value of
        /// PAGE_SPACING, 8, so a 600-pixel-wide page is drawn 48 pixels wide.
        /// </summary>
        private int zoomPercent = PAGE_SPACING;

        /// <summary>
        /// get or set the PdfDocumentViewer that is assoicated with this document thumbnil
        /// </summary>
        public PdfDocumentViewer Viewer
        {
            get { return m_viewer; }
            set
            {
                if (m_viewer == value)
                    return;

                // Handlers are detached from the old viewer first so it no longer drives this
                // control.
                if (m_viewer != null)
                {
                    m_viewer.PdfLoaded -= new DocumentOpenedEventHandler(m_viewer_DocumentLoaded);
                    m_viewer.PageNumberChanged -= new PageNumberChangedEventHandler(m_viewer_PageNumberChanged);
                }
                m_viewer = value;
                if (m_viewer == null)
                {
                    // Setting the viewer to null disposes this control.
                    this.Dispose();
                    return;
                }

                // The viewer gets a back reference to this control before its events are
                // subscribed and the layout is built.
                m_viewer.Thumbnails = this;
                m_viewer.PdfLoaded += new DocumentOpenedEventHandler(m_viewer_DocumentLoaded);
                m_viewer.PageNumberChanged += new PageNumberChangedEventHandler(m_viewer_PageNumberChanged);
                RebuildThumbnails();
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentThumbnail"/> class.
        /// </summary>
        public PdfDocumentThumbnail()
        {
            InitializeComponent();
            if (thumbnailsInformation == null)
                thumbnailsInformation = new List<ThumbnailItem>();
            m_viewer = null;
           
        }
        internal PdfDocumentThumbnail(PdfDocumentViewer viewer)
        {
            InitializeComponent();

            // The Viewer setter already subscribes events and rebuilds; RebuildThumbnails creates
            // thumbnailsInformation itself when it is still null.
            this.Viewer = viewer;
            if (thumbnailsInformation == null)
                thumbnailsInformation = new List<ThumbnailItem>();
            RebuildThumbnails();
        }
        protected void m_viewer_DocumentLoaded(object sender, EventArgs e)
        {
            // A newly loaded document resets the selection to its first page before layout.
            currentSelectedPage = 0;
            RebuildThumbnails();
        }
        protected void m_viewer_PageNumberChanged(object sender, EventArgs e)
        {
            ScrollToCurrentPage(false);
        }

        /// <summary>
        /// Scrolls the strip so the thumbnail of the viewer's current page sits one PAGE_SPACING
        /// below the top edge.
        /// </summary>
        internal void ScrollToCurrentPage(bool renderNow)
        {
            if (this.m_viewer == null)
                return;

            if (thumbnaisBounds == null)
                return;

            // Unless renderNow is set, nothing happens when the selection already matches the
            // viewer's page or when the change came from a thumbnail click.
            if (!renderNow)
            {
                if (currentSelectedPage == m_viewer.CurrentPageNumber - 1)
                    return;

                if (isPageClick)
                    return;
            }

            currentSelectedPage = m_viewer.CurrentPageNumber - 1;
            // A current page number of zero or less maps to the first thumbnail.
            if (this.m_viewer.CurrentPageNumber - 1 < 0)
                currentSelectedPage = 0;

            Rectangle scrollTo = thumbnaisBounds[currentSelectedPage];
            int newScrollPosition = scrollTo.Top - PAGE_SPACING;

            // The target is clamped to the scroll bar's range because assigning an out-of-range
            // Value throws.
            if (newScrollPosition > this.VerticalScroll.Maximum)
                newScrollPosition = this.VerticalScroll.Maximum;
            if (newScrollPosition < this.VerticalScroll.Minimum)
                newScrollPosition = this.VerticalScroll.Minimum;
            // Scroll to top of this page
            VerticalScroll.Value = newScrollPosition;
            Invalidate();
            VerticalScroll.Value = newScrollPosition;
        }


        /// <summary>
        /// Recomputes every thumbnail rectangle from the page sizes and zoomPercent, resets the
        /// cached items and resizes the scroll area; it does nothing until the viewer has a loaded
        /// document with at least one page.
        /// </summary>
        internal void RebuildThumbnails()
        {
            if (m_viewer == null)
            {
                return;
            }

            if (!m_viewer.IsDocumentLoaded)
                return;

            if (m_viewer.PageCount <= 0)
                return;

            lastFile = m_viewer.FileName;

            // Clear existing bound information list
            if (thumbnaisBounds != null)
                thumbnaisBounds.Clear();
            else
                thumbnaisBounds = new List<Rectangle>();

            // Both lists are cleared, so every ThumbnailItem is recreated and its image is
            // rendered again on the next paint.
            if (thumbnailsInformation != null)
                thumbnailsInformation.Clear();
            else
                thumbnailsInformation = new List<ThumbnailItem>();

            // Start layout at top of device client area
            int top = PAGE_SPACING;
            int width = 0;
            int maxWidth = 0;
            int height = 0;

            // A first pass finds the widest scaled page so all thumbnails share one left edge.
            for (int i = 0; i < m_viewer.PageCount; i++)
            {
                width = m_viewer.Pages[i].GetWidth() * zoomPercent / 100;
                if (maxWidth < width)
                    maxWidth = width;
            }

            // Center the thumbnails when the client area is wider than they are
            int left = 0;
            Size clientSize = this.ClientSize;
            // Integer division: with a 100-pixel client width and a widest thumbnail of 48, left
            // is 26; a narrower client keeps left at 0.
            if (clientSize.Width > maxWidth)
                left = (this.ClientSize.Width - maxWidth) / 2;

            for (int i = 0; i < m_viewer.PageCount; i++)
            {
                width = m_viewer.Pages[i].GetWidth() * zoomPercent / 100;
                height = m_viewer.Pages[i].GetHeight() * zoomPercent / 100;

                // Example at zoom 8: a 600 by 800 page gives width 48 and height 64, so the bounds
                // are 48 by 82 with the label, and the next page starts at 8 + 82 + 8 = 98.
                Rectangle bounds = new Rectangle(left, top, width, height + LABEL_HEIGHT);

                thumbnaisBounds.Add(bounds);
                ThumbnailItem item = new ThumbnailItem(i, bounds);
                thumbnailsInformation.Add(item);


                top += bounds.Height + PAGE_SPACING;
            }

            // Update scroll bar settings
            AutoScrollMinSize = new Size(maxWidth, thumbnaisBounds[thumbnaisBounds.Count - 1].Bottom);
            AutoScroll = true;

            // When the strip is already scrolled or the viewer is on page 1, the position is kept
            // and only a repaint is requested; otherwise it jumps to the current page as
            // ScrollToCurrentPage does.
            if (this.VerticalScroll.Value != 0 || m_viewer.CurrentPageNumber == 1)
            {
                Invalidate();
                return;
            }

            currentSelectedPage = m_viewer.CurrentPageNumber - 1;
            int newScrollPosition = thumbnaisBounds[currentSelectedPage].Top - PAGE_SPACING;
            if (newScrollPosition > this.VerticalScroll.Maximum)
                newScrollPosition = this.VerticalScroll.Maximum;
            if (newScrollPosition < this.VerticalScroll.Minimum)
                newScrollPosition = this.VerticalScroll.Minimum;

            VerticalScroll.Value = newScrollPosition;
            Invalidate();
            VerticalScroll.Value = newScrollPosition;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            // Work out visible region after scrolling
            Matrix m = new Matrix();
            // AutoScrollPosition holds negative offsets, so translating by it maps layout
            // coordinates from thumbnaisBounds into client coordinates.
            m.Translate(this.AutoScrollPosition.X, this.AutoScrollPosition.Y, MatrixOrder.Append);
            g.Transform = m;
            m.Dispose();

            DrawPages(g);
        }
        /// <summary>
        /// Draws the pages.
        /// </summary>
        /// <param name="graph">The graph.</param>
        private void DrawPages(Graphics graph)
        {
            if (m_viewer == null)
                return;

            if (m_viewer.PageCount <= 0)
                return;

            if (!m_viewer.IsDocumentLoaded)
                return;

            int scrollValue = this.VerticalScroll.Value;

            List<int> visiblePages = GetVisibleThumbnailIndices(scrollValue);

            if (visiblePages.Count <= 0)
                return;

            for (int p = 0; p < visiblePages.Count; p++)
            {
                int index = visiblePages[p];
                ThumbnailItem item = thumbnailsInformation[index];
                // Images are rendered lazily, only for visible thumbnails and once per layout; the
                // render size excludes the label strip.
                if (item.GetImage() == null)
                {                   
                    Rectangle bounds = thumbnaisBounds[index];
                    int width = bounds.Width;
                    int height = bounds.Height - PdfDocumentThumbnail.LABEL_HEIGHT;
                    Image tmpImage = m_viewer.RenderThumbnail(index, width, height);
                    item.SetImage(tmpImage);
                }
                // Selection state is reapplied on every paint from currentSelectedPage.
                if (index == currentSelectedPage)
                    item.SetSelected(true);
                else
                    item.SetSelected(false);
                item.Draw(graph);
            }
        }
        /// <summary>
        /// Gets the visible pages.
        /// </summary>
        /// <param name="scrollOffset">The scroll offset.</param>
        /// <returns></returns>
        internal List<int> GetVisibleThumbnailIndices(int scrollOffset)
        {
            // Collects, in page order, the indices of thumbnails overlapping the viewport for the
            // given vertical scroll offset.
            List<int> PageIndexes = new List<int>();

            // Without a vertical scroll bar the whole strip fits, so every index is returned.
            if (!this.VerticalScroll.Visible)
            {
                for (int i = 0; i < thumbnaisBounds.Count; i++)
                    PageIndexes.Add(i);
                return PageIndexes;
            }

            // Get visible page bounds
            int visibleHeight = this.ClientSize.Height;
            int top = -1;

            // Dig down to first visible page
            for (int i = 0; i < thumbnaisBounds.Count; i++)
            {
                // The first page whose span, from PAGE_SPACING above its top to its bottom,
                // contains the offset is taken as the top visible page.
                if (scrollOffset < thumbnaisBounds[i].Top - PAGE_SPACING || scrollOffset > thumbnaisBounds[i].Bottom)
                    continue;

                top = i;
                break;
            }

            PageIndexes.Add(top);
            // The remaining height is then spent on following pages; with a 200-pixel client and
            // 82-pixel thumbnails from page 0: 200 - 90 = 110, page 1 leaves 28, page 2 leaves
            // -54, and page 3 is added after the loop, giving indices 0 to 3.
            visibleHeight -= thumbnaisBounds[top].Height + PAGE_SPACING;

            // Add subsequent visible pages
            int index = top + 1;
            while (visibleHeight > 0 && index <= thumbnailsInformation.Count - 1)
            {
                PageIndexes.Add(index);
                visibleHeight -= thumbnaisBounds[index].Height;
                index++;
            }

            // One extra page past the loop is included so a partly visible thumbnail at the bottom
            // is also drawn.
            if (index < thumbnaisBounds.Count)
                PageIndexes.Add(index);

            return PageIndexes;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (this.DesignMode)
                return;

            if (m_viewer == null)
                return;

            if (!m_viewer.IsDocumentLoaded)
                return;

            if (e.Button == MouseButtons.Left)
            {
                int x = e.X;
                int y = e.Y;

                // Mouse coordinates are client-relative; adding the scroll values converts them to
                // the layout coordinates used in thumbnaisBounds.
                x += this.HorizontalScroll.Value;
                y += this.VerticalScroll.Value;

                int pageIndex = -1;
                for (int i = 0; i < ThumbnaisBounds.Count; i++)
                {
                    int top = ThumbnaisBounds[i].Top;
                    int bottom = ThumbnaisBounds[i].Bottom;
                    int left = ThumbnaisBounds[i].Left;
                    int right = ThumbnaisBounds[i].Right;
                    // Edges count as hits; a click between thumbnails leaves pageIndex at -1 and
                    // is ignored.
                    if (y < top || y > bottom || x < left || x > right)
                        continue;

                    pageIndex = i;
                    break;
                }
                if (pageIndex != -1)
                {
                    // The flag is set around GoToPage so a PageNumberChanged raised during the
                    // call is ignored by ScrollToCurrentPage.
                    isPageClick = true;
                    m_viewer.GoToPage(pageIndex + 1);

                    ThumbnailItem previousItem = thumbnailsInformation[currentSelectedPage];
                    previousItem.SetSelected(false);
                    ThumbnailItem clickedItem = thumbnailsInformation[pageIndex];
                    clickedItem.SetSelected(true);
                    // Only the previously selected and the clicked items are redrawn, straight
                    // onto a Graphics translated by the scroll position as in OnPaint, instead of
                    // repainting the whole control.
                    Graphics graphics = this.CreateGraphics();
                    
                    graphics.TranslateTransform(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);   
                    previousItem.Draw(graphics);
                    clickedItem.Draw(graphics);
                    graphics.Dispose();

                    // currentSelectedPage is updated only after the redraw because its old value
                    // is needed to find the previous item.
                    currentSelectedPage = pageIndex;
                    isPageClick = false;
                }
            }   
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A resize can change the centering offset, so the layout is rebuilt, then the top of
            // the selected thumbnail is scrolled to, capped at the scroll maximum.
            RebuildThumbnails();
            if (thumbnaisBounds != null)
            {
                this.VerticalScroll.Value = Math.Min(thumbnaisBounds[currentSelectedPage].Top, this.VerticalScroll.Maximum);
                this.VerticalScroll.Value = Math.Min(thumbnaisBounds[currentSelectedPage].Top, this.VerticalScroll.Maximum);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and disposed only on explicit disposal.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets a 20 by 20 starting size and a light gray background while layout is suspended.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.SuspendLayout();
            this.Height = 20;
            this.Width = 20;
            this.BackColor = Color.FromArgb(255, 192, 192, 192);
            this.ResumeLayout(false);
        }
    }
}
