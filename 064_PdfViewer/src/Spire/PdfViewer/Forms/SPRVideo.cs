/*
 * Lays out, sizes and paints the pages held in the inherited page list m_pagesVideo.
 * LayoutVideoPages stacks pages in one column. UpdatePageLayout places them either in one column
 * or in side-by-side pairs, and after either layout the scroll size is set from the widest page
 * and the bottom of the last page. DrawPages scales the Graphics by the zoom, asks
 * TakeVideoPageIndexRange which pages touch the viewport, and draws each of them. The zoom in
 * m_enhance and the mode in pagelayoutmode are shared between these calls, and ReleaseVideoPages
 * either empties page caches or releases and drops the pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Spire.PdfViewer.Forms
{
    [ToolboxItem(false)]
    internal class SPRVideo : SPRVideoDocument
    {
        #region constants

        private const int TOP_SPACING = 4;
        private const int BOTTOM_SPACING = 4;
        /// <summary>
        /// Gap in unscaled units between stacked pages or rows; it is also the top margin before
        /// the first page.
        /// </summary>
        private const int VERTICAL_SPACING = 8;
        /// <summary>
        /// Gap between the two pages of a pair in two-page modes.
        /// </summary>
        private const int HORIZONTAL_SPACING = 16;

        #endregion

        #region fields
        private IContainer components;

        bool m_endInit = true;
        /// <summary>
        /// Layout mode last set by DrawPages or UpdatePageLayout; TakeVideoPageIndexRange reads it
        /// to decide whether pages come in pairs.
        /// </summary>
        PageLayoutMode pagelayoutmode;
        /// <summary>
        /// Scroll extents in unscaled units; m_totalwidth is passed to each page draw.
        /// </summary>
        int m_totalheight;
        int m_totalwidth;
        internal int m_verticalScrollLargeChange;
        Forms.PdfDocumentViewer m_documentViewer;
        internal bool m_isShowMargins = false;
        bool m_jumpto = false;
        #endregion

        /// <summary>
        /// Zoom last used; DrawPages compares the new zoom against it to detect a change.
        /// </summary>
        private float m_enhance = 1f;
        private SPRVideoSettings m_settings = new SPRVideoSettings();
        private SPRVideoState m_state = new SPRVideoState();
        private Dictionary<int, Bitmap> m_cachebmp = new Dictionary<int, Bitmap>();

        public SPRVideo()
        {
        }

        #region methods
        /// <summary>
        /// Finds the first page whose scaled span contains the offset. Each page's top is moved up
        /// 10 units before scaling, and a further scaled VERTICAL_SPACING is subtracted, so an
        /// offset in the gap above a page maps to that page. Example: top 100 at enhance 2 gives
        /// 90*2=180, minus 16, so offsets from 164 to bottom*2 pick that page. Unmatched offsets
        /// give 0.
        /// </summary>
        internal int VerticalVideoOffsetToIndex(double value, double enhance)
        {
            // The negated test also sends NaN to page 0, not just negative offsets.
            if (!(value >= 0d))
            {
                return 0;
            }
            for (int index = 0; index < m_pagesVideo.Count; index++)
            {
                Rectangle bounds = m_pagesVideo[index].TakeVideoBounds();
                int top = (int)((bounds.Top - 10) * enhance);
                Rectangle pageBounds = m_pagesVideo[index].TakeVideoBounds();
                int bottom = (int)(pageBounds.Bottom * enhance);
                if (value >= top - VERTICAL_SPACING * enhance && value <= bottom)
                {
                    return index;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the indexes of pages to draw. It starts with the page at the offset (plus its
        /// partner in pair modes). In continuous modes it then adds later pages until their height
        /// passes the remaining viewport, and then earlier pages, so the list is not in page order.
        /// </summary>
        internal List<int> TakeVideoPageIndexRange(float verticalOffset, float zoomFactor, PageLayoutMode layoutMode)
        {
            List<int> indexes = new List<int>();
            int startIndex = VerticalVideoOffsetToIndex((double)verticalOffset, (double)zoomFactor);
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            // Stored so the height sums below use the same zoom.
            m_enhance = zoomFactor;
            indexes.Add(startIndex);

            // Pairing follows the stored field rather than the layoutMode argument; DrawPages sets
            // both to the same value before calling.
            bool twoPages = pagelayoutmode == PageLayoutMode.TwoPageContinuous
                || pagelayoutmode == PageLayoutMode.TwoPageDiscontinuous;

            if (twoPages && startIndex + 1 < m_pagesVideo.Count)
            {
                indexes.Add(startIndex + 1);
            }
            // Discontinuous modes show only the starting page or pair.
            if (layoutMode == PageLayoutMode.SinglePageDiscontinuous || layoutMode == PageLayoutMode.TwoPageDiscontinuous)
            {
                return indexes;
            }

            Rectangle clientRect = m_documentViewer.ClientRectangle;
            int visibleHeight = clientRect.Height;
            Rectangle startBounds = pagesVideo[startIndex].TakeVideoBounds();
            int startTop = (int)(startBounds.Top * m_enhance);
            // Scaled part of the start page above the viewport, counting the 8-unit gap. Example:
            // offset 500 with page top 240 at zoom 2 gives 500+8-480=28.
            int hiddenPart = (int)(verticalOffset + 8f - startTop);
            if (twoPages && startIndex + 1 < m_pagesVideo.Count)
            {
                int rowHeight = Math.Max(m_pagesVideo[startIndex].TakeVideoHeight(), m_pagesVideo[startIndex + 1].TakeVideoHeight());
                // Viewport height left below the start row: client height minus the scaled row
                // height, plus the hidden part. Example: client 600, row 400 at zoom 1 and hidden
                // 28 give 228.
                visibleHeight = (int)(visibleHeight - rowHeight * m_enhance + hiddenPart);
            }
            else
            {
                visibleHeight = (int)(visibleHeight - pagesVideo[startIndex].TakeVideoHeight() * m_enhance + hiddenPart);
            }

            int usedHeight = 0;
            int index = twoPages ? startIndex + 2 : startIndex + 1;
            // If the start row already fills the view, no later pages are added.
            if (visibleHeight > 0)
            {
                while (index <= pagesVideo.Count - 1)
                {
                    indexes.Add(index);
                    if (twoPages && index + 1 < m_pagesVideo.Count)
                    {
                        indexes.Add(index + 1);
                        int firstHeight = (int)(m_pagesVideo[index].TakeVideoBounds().Height * m_enhance);
                        usedHeight += Math.Max(firstHeight, (int)(m_pagesVideo[index + 1].TakeVideoBounds().Height * m_enhance));
                    }
                    else
                    {
                        // A single page adds its scaled height plus a scaled gap, while a pair
                        // above adds only the taller scaled bounds height.
                        usedHeight += (int)(pagesVideo[index].TakeVideoHeight() * m_enhance + 8f * m_enhance);
                    }
                    // The page that crosses the limit is already added, so a partly visible page
                    // still draws.
                    if (usedHeight > visibleHeight)
                    {
                        break;
                    }
                    index += twoPages ? 2 : 1;
                }
            }

            if (visibleHeight <= 0)
            {
                return indexes;
            }
            // Walks back from the page before the start and adds each page before testing height.
            // usedHeight carries over from the forward pass, so when that pass stopped at the
            // limit, one earlier page or pair is still added and then the loop stops.
            int previous = startIndex - 1;
            while (previous >= 0)
            {
                indexes.Add(previous);
                // The ">= 0" test lets page 0 be added as the second page of a pair here.
                if (twoPages && previous - 1 >= 0)
                {
                    indexes.Add(previous - 1);
                    int firstHeight = (int)(m_pagesVideo[previous].TakeVideoBounds().Height * m_enhance);
                    usedHeight += Math.Max(firstHeight, (int)(m_pagesVideo[previous - 1].TakeVideoBounds().Height * m_enhance));
                }
                else
                {
                    usedHeight += (int)(pagesVideo[previous].TakeVideoHeight() * m_enhance + 8f * m_enhance);
                }
                if (usedHeight > visibleHeight)
                {
                    break;
                }
                previous -= twoPages ? 2 : 1;
            }
            return indexes;
        }

        /// <summary>
        /// Returns the widest unscaled page width plus 4, or 4 for an empty list.
        /// </summary>
        private int TakeVideoMaxPageWith()
        {
            int maxWidth = 0;
            for (int index = 0; index < m_pagesVideo.Count; index++)
            {
                maxWidth = Math.Max(pagesVideo[index].TakeVideoWidth(), maxWidth);
            }
            return maxWidth + 4;
        }

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// 布局页面
        /// </summary>
        internal void LayoutVideoPages()
        {
            // Stacks pages in one column at x 0, each VERTICAL_SPACING below the one before, at
            // unscaled sizes. Example: heights 100 and 200 give tops 8 and 116.
            int topOffset = VERTICAL_SPACING;
            foreach (var page in m_pagesVideo)
            {
                Rectangle bounds = new Rectangle(0, topOffset, page.TakeVideoWidth(), page.TakeVideoHeight());
                page.VideoPageBounds(bounds);

                // Reads the bounds back after setting them, so the next top follows the stored
                // height.
                topOffset += page.TakeVideoBounds().Height + VERTICAL_SPACING;
            }
        }

        /// <summary>
        /// Saves the Graphics state, scales by the zoom and draws each page from
        /// TakeVideoPageIndexRange. It then restores the state so the scale does not carry into
        /// later painting. It returns at once when there are no pages.
        /// </summary>
        public void DrawPages(System.Windows.Forms.PaintEventArgs e, float verticalOffset, float horizontalOffset, float zoomFactor, PageLayoutMode layoutMode, bool forceRedraw)
        {
            if (m_pagesVideo.Count == 0)
            {
                return;
            }
            // Computed before m_enhance is overwritten; pages receive it as their zoom-changed
            // flag.
            bool zoomChanged = m_enhance != zoomFactor;
            m_enhance = zoomFactor;
            pagelayoutmode = layoutMode;
            Graphics graphics = e.Graphics;
            GraphicsState state = graphics.Save();
            e.Graphics.ScaleTransform(zoomFactor, zoomFactor);
            List<int> indexes = TakeVideoPageIndexRange(verticalOffset, zoomFactor, layoutMode);
            foreach (int index in indexes)
            {
                m_pagesVideo[index].DrawVideoPage(e.Graphics, verticalOffset, zoomFactor, zoomChanged, m_totalwidth, forceRedraw);
            }
            graphics.Restore(state);
        }

        /// <summary>
        /// Re-stacks pages in one column, sets the scroll width to the widest page plus 4 and the
        /// scroll height to the last page's bottom plus 8, then caches these extents. It reads the
        /// last page, so it needs at least one page.
        /// </summary>
        public void UpdateVideoPages()
        {
            LayoutVideoPages();
            SetVideoScrollWidth(TakeVideoMaxPageWith());
            SetVideoScrollHeight(m_pagesVideo[m_pagesVideo.Count - 1].TakeVideoBounds().Bottom + 8);
            m_verticalScrollLargeChange = TakeVideoScrollHeight();
            m_totalheight = TakeVideoScrollHeight();
            m_totalwidth = TakeVideoScrollWidth();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Works like UpdateVideoPages but also updates the viewer. When the scaled scroll width is
        /// wider than the viewer, its scroll bars are refreshed, and the vertical range becomes 0
        /// to the last page's scaled bottom plus 8. Example: a bottom of 1000 at scale 1.5 gives
        /// 1508.
        /// </summary>
        public void UpdateScaleFactor(float scaleFactor)
        {
            LayoutVideoPages();
            m_totalwidth = TakeVideoMaxPageWith();
            Rectangle lastBounds = m_pagesVideo[m_pagesVideo.Count - 1].TakeVideoBounds();
            m_totalheight = lastBounds.Bottom + 8;
            SetVideoScrollWidth(m_totalwidth);
            SetVideoScrollHeight(m_totalheight);
            if (m_documentViewer != null)
            {
                int viewerWidth = m_documentViewer.Width;
                if (TakeVideoScrollWidth() * scaleFactor > viewerWidth)
                {
                    m_documentViewer.UpdateScrollBars();
                }
                Rectangle bounds = m_pagesVideo[m_pagesVideo.Count - 1].TakeVideoBounds();
                int maximum = (int)(bounds.Bottom * scaleFactor + 8f);
                m_documentViewer.UpdateScrollValue(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, 0, maximum);
            }
            m_verticalScrollLargeChange = TakeVideoScrollHeight();
        }

        public void SetScaleFactor(double enhance)
        {
            // Only stores the zoom; pages are not laid out again.
            m_enhance = (float)enhance;
        }

        public int TotalHeight
        {
            get
            {
                return m_totalheight;
            }
            set
            {
                m_totalheight = value;
            }
        }

        public int TotalWidth
        {
            get
            {
                return m_totalwidth;
            }
            set
            {
                m_totalwidth = value;
            }
        }

        public List<SPRVideoPage> pagesVideo
        {
            get
            {
                // Creates an empty list on first read when none is set; methods that read the
                // field directly do not get this.
                if (m_pagesVideo == null)
                {
                    m_pagesVideo = new List<SPRVideoPage>();
                }
                return m_pagesVideo;
            }
            set
            {
                m_pagesVideo = value;
            }
        }

        internal Forms.PdfDocumentViewer DocumentViewer
        {
            get
            {
                return m_documentViewer;
            }
            set
            {
                m_documentViewer = value;
            }
        }

        public bool JumpTo
        {
            get
            {
                return m_jumpto;
            }
            set
            {
                m_jumpto = value;
            }
        }
        #endregion

        #region mouse events
        /// <summary>
        /// Gives the viewer keyboard focus on a press, but only once a document is loaded.
        /// </summary>
        protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (m_documentViewer == null)
            {
                return;
            }
            if (!m_documentViewer.IsDocumentLoaded)
            {
                return;
            }
            if (!m_documentViewer.Focused)
            {
                m_documentViewer.Focus();
            }
        }
        #endregion

        /// <summary>
        /// Positions pages for the chosen mode at unscaled sizes and sets the scroll extents. When
        /// a viewer is attached, it then updates the viewer's scroll bars the same way
        /// UpdateScaleFactor does.
        /// </summary>
        internal void UpdatePageLayout(PageLayoutMode pagemode, float zoomfactor)
        {
            pagelayoutmode = pagemode;
            switch (pagelayoutmode)
            {
                case PageLayoutMode.SinglePageContinuous:
                case PageLayoutMode.SinglePageDiscontinuous:
                    {
                        LayoutVideoPages();
                        SetVideoScrollWidth(TakeVideoMaxPageWith());
                        Rectangle lastBounds = m_pagesVideo[m_pagesVideo.Count - 1].TakeVideoBounds();
                        // Unlike UpdateVideoPages, no 8-unit bottom margin is added here.
                        SetVideoScrollHeight(lastBounds.Bottom);
                        break;
                    }
                case PageLayoutMode.TwoPageContinuous:
                case PageLayoutMode.TwoPageDiscontinuous:
                    {
                        int pageCount = m_pagesVideo.Count;
                        int topOffset = VERTICAL_SPACING;
                        int spacing = HORIZONTAL_SPACING;
                        // Pairs pages left to right. The right page starts HORIZONTAL_SPACING
                        // after the left page's previous right edge, and rows advance by the
                        // taller page plus VERTICAL_SPACING. Example: a left page at x 0 with
                        // width 600 puts the right page at x 616.
                        for (int index = 0; index < pageCount - 1; index += 2)
                        {
                            SPRVideoPage leftPage = m_pagesVideo[index];
                            SPRVideoPage rightPage = m_pagesVideo[index + 1];
                            Rectangle leftOld = leftPage.TakeVideoBounds();
                            // The left page keeps its previous x but takes the row top and its
                            // current size.
                            Rectangle leftBounds = new Rectangle(leftOld.Left, topOffset, leftPage.TakeVideoWidth(), leftPage.TakeVideoHeight());
                            Rectangle rightBounds = new Rectangle(leftOld.Left + leftOld.Width + spacing, topOffset, rightPage.TakeVideoWidth(), rightPage.TakeVideoHeight());
                            m_pagesVideo[index].VideoPageBounds(leftBounds);
                            m_pagesVideo[index + 1].VideoPageBounds(rightBounds);
                            int rowHeight = Math.Max(leftPage.TakeVideoHeight(), rightPage.TakeVideoHeight());
                            topOffset += rowHeight + VERTICAL_SPACING;
                        }
                        // With an odd page count, the last page gets its own row below the last
                        // full pair. It keeps its previous left and size.
                        if (m_pagesVideo.Count % 2 == 1)
                        {
                            // This uses the top of the row after the last full pair, which already
                            // accounts for the taller page of that pair.
                            int top = topOffset;
                            SPRVideoPage lastPage = m_pagesVideo[m_pagesVideo.Count - 1];
                            Rectangle lastOld = lastPage.TakeVideoBounds();
                            lastPage.VideoPageBounds(new Rectangle(lastOld.Left, top, lastOld.Width, lastOld.Height));
                        }
                        // Fits two of the widest pages, the gap and 20 more units;
                        // TakeVideoMaxPageWith already adds 4 to each width.
                        SetVideoScrollWidth(TakeVideoMaxPageWith() * 2 + spacing + 20);
                        Rectangle lastBounds = m_pagesVideo[m_pagesVideo.Count - 1].TakeVideoBounds();
                        SetVideoScrollHeight(lastBounds.Bottom + 8);
                        break;
                    }
            }

            if (m_documentViewer == null)
            {
                return;
            }
            int viewerWidth = m_documentViewer.Width;
            if (TakeVideoScrollWidth() * zoomfactor > viewerWidth)
            {
                m_documentViewer.UpdateScrollBars();
            }
            Rectangle bounds = m_pagesVideo[m_pagesVideo.Count - 1].TakeVideoBounds();
            int maximum = (int)(bounds.Bottom * zoomfactor + 8f);
            m_documentViewer.UpdateScrollValue(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, 0, maximum);
        }

        /// <summary>
        /// Asks each page to clear its cache while the pages stay in the list; it does nothing on a
        /// null or empty list.
        /// </summary>
        internal void ClearVideoPagesCache()
        {
            if (m_pagesVideo == null)
            {
                return;
            }
            if (m_pagesVideo.Count <= 0)
            {
                return;
            }
            foreach (SPRVideoPage page in m_pagesVideo)
            {
                page.ClearVideoCache();
            }
        }

        /// <summary>
        /// With disposing false, only the caches are cleared. With true, each page is released,
        /// then the list is emptied and set to null, so the pagesVideo getter creates a new empty
        /// list on its next read.
        /// </summary>
        internal void ReleaseVideoPages(bool disposing)
        {
            if (!disposing)
            {
                ClearVideoPagesCache();
                return;
            }
            if (m_pagesVideo == null)
            {
                return;
            }
            if (m_pagesVideo.Count <= 0)
            {
                return;
            }
            foreach (SPRVideoPage page in m_pagesVideo)
            {
                page.ReleaseVideoPage(disposing);
            }
            m_pagesVideo.Clear();
            m_pagesVideo = null;
        }
    }
}
