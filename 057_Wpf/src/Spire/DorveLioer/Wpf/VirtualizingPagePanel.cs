/*
 * Stacks document pages vertically on a WPF canvas, scales them by one shared zoom factor, and
 * draws only the pages near the current scroll offset. RefreshPageSizes places the pages and sizes
 * the panel; SetViewportOffset and SetZoomFactor store the offset and zoom that OnRender reads
 * later. OnRender draws the first visible page and the pages after it until the parent's height is
 * filled. For each drawn page it adds or moves clickable label children for the page's hyperlink
 * and bookmark rectangles, finding existing labels by name. Clicking a bookmark label, or calling
 * HighlightRegion, computes a scaled target point and passes it to the handlers added through
 * AddGotoPageHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using Spire.DorveLioer.Wpf.Graphics;

namespace Spire.DorveLioer.Wpf
{
    /// <summary>
    /// Lookless control object that implements the functionality of page panel.
    /// </summary>
    [ToolboxItem(false)]
    internal class VirtualizingPagePanel : Canvas
    {
        #region Members

        /// <summary>
        /// The margin between two pages, and the margin between the content and the window’s border
        /// </summary>
        const int Padding = 4;
        const int Spacing = 4;
        const int SidesMargin = 8;

        private const double ShadowDepth = 8.0;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The DocumentViewer that is currently being displayed.
        /// </summary>
        DocDocumentViewer documentViewer;

        /// <summary>
        /// The pages of the document
        /// </summary>
        List<Page> DocPages;

        bool IsMeasuring;

        GotoPageHandler m_GotoPage;

        /// <summary>
        /// The height of this control
        /// </summary>
        int ActualPanelHeight;

        double m_pageMaxHeight;
        double m_pageMaxWidth;
        double m_ActualHeight;
        double m_ActualWidth;

        bool m_ShowShadows = true;

        internal float zoomFactor = 1;
        double m_LeftPosition;

        Cursor defaultCursor;
        /// <summary>
        /// The cursor of highlight text
        /// </summary>
        Cursor highlightCursor;

        #endregion

        #region Events

        /// <summary>
        /// Adds a handler that is called when a link content is clicked.
        /// </summary>
        internal void AddGotoPageHandler(GotoPageHandler handler)
        {
            // Lock-free add: combine with the delegate read, then store the result only if the
            // field still holds that same delegate; if another thread changed it meanwhile,
            // CompareExchange returns the newer value and the loop retries with it, so no
            // concurrent add or remove is lost.
            GotoPageHandler gotoPageTemp = m_GotoPage;
            GotoPageHandler a, b;
            do
            {
                a = gotoPageTemp;
                b = (GotoPageHandler)Delegate.Combine(a, handler);
                gotoPageTemp = System.Threading.Interlocked.CompareExchange(ref m_GotoPage, b, a);
            } while (gotoPageTemp != a);
        }

        /// <summary>
        /// Removes a handler that is called when a link content is clicked.
        /// </summary>
        internal void RemoveGotoPageHandler(GotoPageHandler handler)
        {
            // Same compare-and-swap retry loop as the add method, using Delegate.Remove; removing
            // a handler that was never added leaves the list unchanged.
            GotoPageHandler gotoPageTemp = m_GotoPage;
            GotoPageHandler a, b;
            do
            {
                a = gotoPageTemp;
                b = (GotoPageHandler)Delegate.Remove(a, handler);
                gotoPageTemp = System.Threading.Interlocked.CompareExchange(ref m_GotoPage, b, a);
            } while (gotoPageTemp != a);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Creates the page list on first read; the layout and hit-test methods use the DocPages
        /// field directly, so a list must exist (through this getter) before they run.
        /// </summary>
        internal List<Page> Pages
        {
            get
            {
                if (DocPages == null)
                {
                    DocPages = new List<Page>();
                }
                return DocPages;
            }
        }

        /// <summary>
        /// Gets the max height of the page.
        /// </summary>
        internal int PageMaxHeight
        {
            // Truncates the zoomed height computed by RefreshPageSizes; it stays 0 until that
            // method has run.
            get { return (int)m_pageMaxHeight; }
        }
        /// <summary>
        /// Gets the max width of the page.
        /// </summary>
        internal int PageMaxWidth
        {
            get { return (int)m_pageMaxWidth; }
        }
        /// <summary>
        /// Gets the actual height of the page.
        /// </summary>
        public new double ActualHeight
        {
            // Hides FrameworkElement.ActualHeight with the value stored by RefreshPageSizes; code
            // that holds the panel as a FrameworkElement or Canvas still sees the WPF layout
            // value.
            get { return m_ActualHeight; }
        }
        /// <summary>
        /// Gets the actual width of the page.
        /// </summary>
        public new double ActualWidth
        {
            // Also hides the base property; OnRender passes this stored width to each page as
            // PagesMaxWidth.
            get { return m_ActualWidth; }
        }
        /// <summary>
        /// Gets or sets the document viewer.
        /// </summary>
        internal DocDocumentViewer DocumentViewer
        {
            get { return documentViewer; }
            set { documentViewer = value; }
        }

        #endregion

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualizingPagePanel"/> class.
        /// </summary>
        public VirtualizingPagePanel()
        {
            InitializeComponent();

            // Both cursors are built from byte arrays wrapped in memory streams; the first is used
            // for bookmark labels, the second for hyperlink labels.
            defaultCursor = new Cursor(new MemoryStream(Spire.DorveLioer.Wpf.ResourceStream.isbook));
            highlightCursor = new Cursor(new MemoryStream(Spire.DorveLioer.Wpf.ResourceStream.HelpCSharp));
            // Top alignment keeps page 0 at the top edge when the parent is taller than the panel.
            this.VerticalAlignment = VerticalAlignment.Top;
            this.Background = Brushes.White;
        }
        internal void OnGotoPage(GotoPageEventArgs e)
        {
            // No handlers registered means the scroll request is dropped silently.
            if (m_GotoPage != null)
            {
                m_GotoPage(this, e);
            }
        }


        #region IMeasure Members

        /// <summary>
        /// Calculates the max width of the measurement page.
        /// </summary>
        /// <returns></returns>
        double CalUnionWidth()
        {
            // Result is the widest page's Bounds width plus Padding; pages 600 and 800 wide give
            // 804. With no pages it is 4.
            double maxwidth = 0f;
            for (int i = 0; i < DocPages.Count; i++)
            {
                Rect rc = DocPages[i].Bounds;
                maxwidth = Math.Max(rc.Width, maxwidth);
            }

            return maxwidth + Padding;
        }

        /// <summary>
        /// Calculates the measurement area of the pages.
        /// </summary>
        void SetAllMeasure()
        {
            // Gives every page a new Bounds at x 0, starting 8 below the top with 8 between pages;
            // if each page's bounds were already 100 high, the tops come out as 8, 116, 224.
            double topPosition = SidesMargin;//The margin between the content and the window’s border
            for (int i = 0; i < DocPages.Count; i++)
            {
                Rect unitrc = new Rect(0, topPosition, DocPages[i].Width, DocPages[i].Height);
                // The step uses the page's existing Bounds height, read before the new rectangle
                // (built from Width and Height) replaces it.
                topPosition += DocPages[i].Bounds.Height + SidesMargin; //The margin between two pages
                DocPages[i].Bounds = unitrc;

            }
        }

        internal int FindPageIndexAt(double top, double zoom)
        {
            // Negative and NaN offsets both fail this test and fall back to page 0.
            if (!(top >= 0))
            {
                return 0;
            }
            int i = 0;
            while (i < DocPages.Count)
            {
                // Both edges are scaled, and the match window reaches 2 × SidesMargin above the
                // page top; with Top 116, Bottom 216 and zoom 1, any top from 100 to 216 matches.
                // Windows of neighbouring pages overlap, and the lower index wins because the scan
                // runs upward.
                int pagetop = (int)((DocPages[i].Bounds.Top - SidesMargin) * zoom);
                int pagebottom = (int)(DocPages[i].Bounds.Bottom * zoom);
                if (top >= pagetop - SidesMargin * zoom && top <= pagebottom)
                {
                    return i;
                }
                i++;
            }
            // An offset past the last page also returns 0, not the last index.
            return 0;
        }

        /// <summary>
        /// Returns the page index at the offset first, then the pages after it, then the pages
        /// before it, so the list is not in page order; it also stores zoom as the panel's
        /// zoomFactor.
        /// </summary>
        internal List<int> GetVisiblePageIndices(float top, float zoom)
        {
            double dScrollToPoint = 0;
            int nAccumulate = 0;
            //store the pages need to be drawn
            List<int> iShowPages = new List<int>();
            int iPageNumberByPagePosition = FindPageIndexAt((double)top, (double)zoom);
            if (iPageNumberByPagePosition < 0)
            {
                iPageNumberByPagePosition = 0;
            }
            this.zoomFactor = zoom;
            iShowPages.Add(iPageNumberByPagePosition);

            // Requires the parent to be a FrameworkElement; its height is the visible height to
            // fill.
            dScrollToPoint = ((FrameworkElement)Parent).ActualHeight;
            Rect ss = this.Pages[iPageNumberByPagePosition].Bounds;
            double dbPageTop = (ss.Top * this.zoomFactor);
            // Distance from the first page's scaled top, shifted by the top margin, to the offset.
            double TempPositionY = top + SidesMargin - dbPageTop;
            // Height still uncovered after the first page, truncated to int. Example: parent 600,
            // zoom 1, page 0 with Top 8 and Height 500, top 0: 600 − 500 + (0 + 8 − 8) = 100.
            dScrollToPoint = (int)(dScrollToPoint - (this.Pages[iPageNumberByPagePosition].Height * this.zoomFactor) + TempPositionY);

            // If the first page alone fills the parent, it is the only index returned.
            if (dScrollToPoint <= 0)
            {
                return iShowPages;
            }

            //store the pages after the first visible page
            int i = iPageNumberByPagePosition + 1;
            while (i <= Pages.Count - 1)
            {
                iShowPages.Add(i);
                // Each later page adds its scaled height plus the scaled margin; in the example, a
                // 500-high page 1 makes 508 > 100, so pages 1 and 2 are added and the loop ends
                // with [0, 1, 2].
                nAccumulate += (int)(Pages[i].Height * this.zoomFactor + SidesMargin * this.zoomFactor);
                if (nAccumulate > dScrollToPoint)
                {
                    // One extra page past the one that fills the view is kept when it exists.
                    if (i + 1 <= Pages.Count - 1)
                    {
                        iShowPages.Add(i + 1);
                    }
                    break;
                }
                i++;
            }

            //store the pages before the first visible page
            for (int j = iPageNumberByPagePosition - 1; j >= 0; j--)
            {
                iShowPages.Add(j);
                // The running total is not reset, so earlier pages are added only while the view
                // is still unfilled after the later pages; once it overflows, one more earlier
                // page is added, if any.
                nAccumulate += (int)(Pages[j].Height * this.zoomFactor + SidesMargin * this.zoomFactor);
                if (nAccumulate > dScrollToPoint)
                {
                    if (j - 1 >= 0)
                    {
                        iShowPages.Add(j - 1);
                    }
                    break;
                }
            }
            return iShowPages;
        }

        internal int FindChildIndex(string dsData)
        {
            // Linear search by element Name; every child must be a FrameworkElement. Returns -1
            // when no child has that name.
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (((FrameworkElement)this.Children[i]).Name == dsData)
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion

        #region Drawing support

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.Render"/> routed event, which is called when the UI is about to render the element.
        /// </summary>
        /// <param name="dc">Describes the various drawing primitives that are used to draw an element.</param>
        /// <returns></returns>
        protected override void OnRender(DrawingContext dc)
        {
            try
            {
                // The parent's height limits how many pages after the first get drawn.
                double panelHeight = ((FrameworkElement)Parent).ActualHeight;
                // The stored viewport offset picks the first page to draw; it falls back to 0 when
                // no page matches.
                int firstPage = FindPageIndexAtOffset(m_LeftPosition);
                // All page drawing below happens inside this zoom scale.
                dc.PushTransform(new ScaleTransform(zoomFactor, zoomFactor));

                // Only page 0 is rendered with the first-page flag; every later page gets false.
                bool isFirstPage = firstPage == 0;
                DocPages[firstPage].PagesMaxWidth = ActualWidth;
                DocPages[firstPage].Render(dc, zoomFactor, isFirstPage);
                // The overlay labels of each drawn page are created or moved next to its drawing,
                // with the page's unscaled top as the vertical base.
                this.HyperLinksList(DocPages[firstPage].HyperLinks, firstPage, DocPages[firstPage].Bounds.Y);
                this.BookMarkList(DocPages[firstPage].Bookmarkhyperlink, firstPage, DocPages[firstPage].Bounds.Y);
                IsMeasuring = true;

                double currentUnitHeight = 0;
                for (int i = firstPage + 1; i < DocPages.Count; i++)
                {
                    DocPages[i].PagesMaxWidth = ActualWidth;
                    DocPages[i].Render(dc, zoomFactor, false);

                    this.HyperLinksList(DocPages[i].HyperLinks, i, DocPages[i].Bounds.Y);
                    this.BookMarkList(DocPages[i].Bookmarkhyperlink, i, DocPages[i].Bounds.Y);

                    // Stops once 90% of the zoomed sum of following page heights passes the panel
                    // height. Example: panel 600, zoom 1, pages 300 high: sums 300, 600, 900 give
                    // 270, 540, 810, so three pages follow the first.
                    currentUnitHeight += DocPages[i].ActualHeight;
                    if (currentUnitHeight * zoomFactor * 0.9 > panelHeight)
                    {
                        break;
                    }
                }
                IsMeasuring = false;
            }
            catch (Exception e)
            {
                e.GetType();
            }

        }
        /// <summary>
        /// Invalidates the rendering of the element, and forces a complete new layout pass. OnRender(DrawingContext) is called after the layout cycle is completed.
        /// </summary>
        public void Redraw()
        {
            // Only schedules a new OnRender; page bounds and panel size are not recomputed here.
            this.InvalidateVisual();
        }
        #endregion

        #region Layout support

        /// <summary>
        /// Sets the vertical offset of the visible area.
        /// </summary>
        internal void SetViewportOffset(double m_PholityPosition)
        {
            // The value is not checked or clamped; OnRender reads it as a vertical offset in
            // zoomed units.
            m_LeftPosition = m_PholityPosition;
        }

        /// <summary>
        /// Gets the index of the first visible page.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This method returns 0 if the first visible page cannot be found.
        /// </remarks>
        internal int FindPageIndexAtOffset(double verticalOffset)
        {
            // Offsets up to SidesMargin (or NaN), and a page list that was never created, both map
            // to page 0.
            if (!(verticalOffset > SidesMargin) || DocPages == null)
            {
                return 0;
            }
            int n = 0;
            while (n < DocPages.Count)
            {
                // A page matches from its scaled top minus the margin to its scaled bottom. With
                // Top 116, Bottom 216 and zoom 2 that is 216 to 432; 216 also falls in page 0's
                // range 0 to 216, and page 0 wins.
                double top = (DocPages[n].Bounds.Top - SidesMargin) * zoomFactor;
                double bottom = (DocPages[n].Bounds.Bottom * zoomFactor);
                if (verticalOffset >= top && verticalOffset <= bottom)
                {
                    return n;
                }
                n++;
            }
            return 0;
        }

        /// <summary>
        /// Gets the index of the first visible page.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This method returns 0 if the first visible page cannot be found.
        /// </remarks>
        internal int FindPageIndexAtFloatOffset(float verticalOffset)
        {
            // Same test as FindPageIndexAtOffset, done in float precision with the same fallbacks
            // to 0.
            if (!(verticalOffset > SidesMargin) || DocPages == null)
            {
                return 0;
            }
            int n = 0;
            while (n < DocPages.Count)
            {
                float top = (float)(DocPages[n].Bounds.Top - SidesMargin) * zoomFactor;
                float bottom = (float)(DocPages[n].Bounds.Bottom * zoomFactor);
                if (verticalOffset >= top && verticalOffset <= bottom)
                {
                    return n;
                }
                n++;
            }

            return 0;
        }

        /// <summary>
        /// Called to re-measure a control.
        /// </summary>
        public void RefreshPageSizes()
        {
            // Order matters: the bounds must be set before the width and the last page's bottom
            // are read.
            SetAllMeasure();

            // Width and height are zoomed. Example: pages 800 wide, last bottom 216, zoom 1.5:
            // width (800 + 4) × 1.5 = 1206, height (216 + 8) × 1.5 = 336.
            m_pageMaxWidth = CalUnionWidth() * zoomFactor;
            // Requires at least one page; an empty list makes the index −1 and throws.
            m_pageMaxHeight = (DocPages[DocPages.Count - 1].Bounds.Bottom + SidesMargin) * zoomFactor;

            // Setting the WPF size lets a scrolling parent see the full zoomed extent.
            this.Width = m_pageMaxWidth;
            this.Height = m_pageMaxHeight;
            m_ActualHeight = m_pageMaxHeight;
            m_ActualWidth = m_pageMaxWidth;

            // Integer copy of the height, truncated.
            ActualPanelHeight = (int)this.Height;
            this.Background = Brushes.White;
        }

        /// <summary>
        /// Set the zoom value.
        /// </summary>
        /// <param name="iZoomValue">float.</param>
        internal void SetZoomFactor(double iZoomValue)
        {
            // Only stores the value; page sizes and drawing change after RefreshPageSizes and
            // Redraw run.
            zoomFactor = (float)iZoomValue;
        }

        private void HyperLinksList(List<Dictionary<string, Rect>> HyPerLinksList, int pagenumber, double YPosition)
        {
            if (HyPerLinksList != null)
            {
                // index counts dictionaries, not entries, so a label name comes from the page
                // number and the dictionary's position; the same name on the next render finds the
                // existing label instead of adding a duplicate.
                int index = 0;
                foreach (Dictionary<string, Rect> PageHypLinks in HyPerLinksList)
                {
                    foreach (KeyValuePair<string, Rect> hyperlink in PageHypLinks)
                    {
                        string Data = WpfFontFamily.HyperLink + pagenumber + WpfFontFamily.HyperLink + index;
                        // Existing label: only its position and size are updated for the current
                        // zoom and page top.
                        int iTop = FindChildIndex(Data);
                        if (iTop != -1)
                        {
                            ((FrameworkElement)this.Children[iTop]).Margin = new Thickness(hyperlink.Value.X * 4 / 3 * zoomFactor, (hyperlink.Value.Y * 4 / 3 + YPosition) * zoomFactor, 0, 0);
                            ((FrameworkElement)this.Children[iTop]).Width = (hyperlink.Value.Width * 4 / 3 * zoomFactor);
                            ((FrameworkElement)this.Children[iTop]).Height = (hyperlink.Value.Height * 4 / 3 * zoomFactor);
                        }
                        else
                        {
                            // Rectangle values are multiplied by 4/3, then by zoom, and the page's
                            // Y is added before zooming; X 30 at zoom 2 gives a left margin of 80.
                            HyperlinksLabel linkLabel = new HyperlinksLabel();
                            linkLabel.Margin = new Thickness(hyperlink.Value.X * 4 / 3 * zoomFactor, (hyperlink.Value.Y * 4 / 3 + YPosition) * zoomFactor, 0, 0);
                            linkLabel.Width = (hyperlink.Value.Width * 4 / 3 * zoomFactor);
                            linkLabel.Height = (hyperlink.Value.Height * 4 / 3 * zoomFactor);
                            linkLabel.Cursor = highlightCursor;
                            // A non-null, mostly transparent brush keeps the label hit-testable
                            // while the page shows through.
                            linkLabel.Background = new SolidColorBrush(Color.FromArgb(25, 255, 255, 255));
                            linkLabel.Name = Data;
                            // The dictionary key is stored as the label's link data, which is used
                            // when the label is clicked.
                            linkLabel.LinkData = hyperlink.Key;
                            linkLabel.MouseLeftButtonDown += linkLabel_MouseLeftButtonDown;
                            this.Children.Add(linkLabel);
                        }
                    }

                    index += 1;
                }

            }
        }

        private void linkLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((HyperlinksLabel)(sender)).GoToUrl();
        }

        private void BookMarkList(List<Dictionary<string, BookmarkTarget>> BookMarkLinkList, int pagenumber, double YPosition)
        {
            if (BookMarkLinkList != null)
            {
                int index = 0;
                foreach (Dictionary<string, BookmarkTarget> PageBookMarkLinks in BookMarkLinkList)
                {
                    foreach (KeyValuePair<string, BookmarkTarget> bookmarklink in PageBookMarkLinks)
                    {
                        // Only bookmarks whose page number equals this zero-based page index plus
                        // one get a label here.
                        if (bookmarklink.Value.ToPageNumber() == pagenumber + 1)
                        {
                            // Uses the same naming scheme as hyperlink labels, so matching names
                            // reuse the same child.
                            string Data = WpfFontFamily.HyperLink + pagenumber + WpfFontFamily.HyperLink + index;
                            int iTop = FindChildIndex(Data);

                            if (iTop != -1)
                            {
                                ((FrameworkElement)this.Children[iTop]).Margin = new Thickness(bookmarklink.Value.ToRect().X * 4 / 3 * zoomFactor, (bookmarklink.Value.ToRect().Y * 4 / 3 + YPosition) * zoomFactor, 0, 0);
                                ((FrameworkElement)this.Children[iTop]).Width = (bookmarklink.Value.ToRect().Width * 4 / 3 * zoomFactor);
                                ((FrameworkElement)this.Children[iTop]).Height = (bookmarklink.Value.ToRect().Height * 4 / 3 * zoomFactor);
                            }
                            else
                            {
                                System.Drawing.RectangleF pt = bookmarklink.Value.ToStrLocation();
                                // A bookmark with an empty target location gets no label and is
                                // skipped.
                                if (pt.IsEmpty)
                                {
                                    continue;
                                }
                                BookMarkLabel linkLabel = new BookMarkLabel();
                                linkLabel.Margin = new Thickness(bookmarklink.Value.ToRect().X * 4 / 3 * zoomFactor, (bookmarklink.Value.ToRect().Y * 4 / 3 + YPosition) * zoomFactor, 0, 0);
                                linkLabel.Width = (bookmarklink.Value.ToRect().Width * 4 / 3 * zoomFactor);
                                linkLabel.Height = (bookmarklink.Value.ToRect().Height * 4 / 3 * zoomFactor);
                                linkLabel.Cursor = defaultCursor;
                                linkLabel.Background = new SolidColorBrush(Color.FromArgb(25, 255, 255, 255));
                                // The target page number is read back on click as a one-based page
                                // index.
                                linkLabel.TargetPageNumber = bookmarklink.Value.ToTargetPageNumber();
                                linkLabel.TargetLocation = new Point(pt.X, pt.Y);
                                linkLabel.Name = Data;
                                linkLabel.MouseLeftButtonDown += bookmarkLabel_MouseLeftButtonDown;
                                this.Children.Add(linkLabel);
                            }
                        }

                    }

                    index += 1;
                }

            }

        }

        void bookmarkLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // TargetPageNumber is one-based, so the page lookup below subtracts 1; a value of 0 or
            // one past the page count throws.
            int pageNumber = ((BookMarkLabel)(sender)).TargetPageNumber;
            Point p1 = ((BookMarkLabel)(sender)).TargetLocation;
            Unit u1 = Unit.ToWpfPoint(p1.X);
            Point p2 = new Point(u1.Presentation, Unit.ToWpfPoint(((BookMarkLabel)(sender)).TargetLocation.Y).Presentation);
            // Target point in zoomed panel units: converted X, and the page's unscaled top plus
            // converted Y, both times zoomFactor.
            Point wpfLocation = new Point(p2.X * zoomFactor, (this.Pages[pageNumber - 1].Bounds.Top + p2.Y) * zoomFactor);

            GotoPageEventArgs arg = new GotoPageEventArgs();
            arg.ScrollPosition = wpfLocation;
            OnGotoPage(arg);
        }

        /// <summary>
        /// Highlights a region of a page and scrolls to it.
        /// </summary>
        internal void HighlightRegion(int PageNumber, Rect currentRect)
        {
            // PageNumber is one-based; this top is already zoomed, so it is added after the
            // rectangle is zoomed.
            double pagetop = Pages[PageNumber - 1].Bounds.Top * zoomFactor;

            // One highlight label, named by the bare prefix, is shared by every call; later calls
            // move it instead of adding another.
            string name = WpfFontFamily.HyperLink;
            Point curLocation, wpfLocation;
            int i = FindChildIndex(name);
            if (i != -1)
            {
                ((FrameworkElement)this.Children[i]).Margin = new Thickness(currentRect.X * 4 / 3 * zoomFactor, currentRect.Y * 4 / 3 * zoomFactor + pagetop, 0, 0);
                ((FrameworkElement)this.Children[i]).Width = (currentRect.Width * 4 / 3 * zoomFactor);
                ((FrameworkElement)this.Children[i]).Height = (currentRect.Height * 4 / 3 * zoomFactor);
            }
            else
            {
                Label lable = new Label();
                lable.BorderBrush = Brushes.Blue;
                lable.Background = new SolidColorBrush(Color.FromArgb(80, 255, 255, 0));
                lable.Name = name;
                lable.Margin = new Thickness(currentRect.X * 4 / 3 * zoomFactor, currentRect.Y * 4 / 3 * zoomFactor + pagetop, 0, 0);
                lable.Width = (currentRect.Width * 4 / 3 * zoomFactor);
                lable.Height = (currentRect.Height * 4 / 3 * zoomFactor);
                this.Children.Add(lable);
            }
            // The scroll target uses the converted rectangle corner and not the 4/3-scaled margin,
            // so it is computed separately from the label's position.
            curLocation = new Point(Unit.ToWpfPoint(currentRect.X).Presentation, Unit.ToWpfPoint(currentRect.Y).Presentation);
            double wpfLocationx = curLocation.X * zoomFactor; ;
            double wpfLocationy = (Pages[PageNumber - 1].Bounds.Top + curLocation.Y) * zoomFactor;

            wpfLocation = new Point(wpfLocationx, wpfLocationy);

            GotoPageEventArgs arg = new GotoPageEventArgs();
            arg.ScrollPosition = wpfLocation;
            // Handlers get the point and can scroll to it; with no handlers, only the highlight
            // label changes.
            OnGotoPage(arg);
        }
        #endregion
    }
}
