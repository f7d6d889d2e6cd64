/*
 * Switches the viewer between single-page and two-page continuous layouts, moves between pages as
 * the view scrolls, rotates pages and runs a hand (drag) tool. Each layout switch sets
 * pageLayoutMode, passes the new mode and zoomScale to PageCache, and when leaving the other page
 * mode also recomputes the scroll bars and returns to the page that was current. The two scroll
 * handlers compare the scroll position with the current page's zoomed bounds, then either call
 * GoToPage or set the vertical scroll bar. IsModeChanging marks hand-tool mode: while it is set,
 * mouse down starts a drag and mouse up ends it; otherwise a left click goes back or forward a
 * page, depending on which half of the control was clicked.
 */
using LanvoDex;
using Spire.PdfViewer.Drawing;
using Spire.PdfViewer.Forms.PdfThumbnails;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
#pragma warning disable 0618

namespace Spire.PdfViewer.Forms
{
	public partial class PdfDocumentViewer : ScrollableControl, IPdfDocumentViewer
	{
        /// <summary>
        /// Documents with fewer than two pages keep their layout. Coming from a single-page mode,
        /// the cache is laid out again, scroll bars are rebuilt and the view returns to the page
        /// that was current; coming from two-page discontinuous, only a repaint is needed.
        /// </summary>
        private void UpdateLayout()
        {
            if (Pages.Length < 2)
            {
                return;
            }
            PageLayoutMode previousMode = pageLayoutMode;
            pageLayoutMode = PageLayoutMode.TwoPageContinuous;
            // Read before SetLayoutMode, because the relayout moves every page's position.
            int pageNumber = currentPage;
            if (previousMode == PageLayoutMode.SinglePageDiscontinuous || previousMode == PageLayoutMode.SinglePageContinuous)
            {
                PageCache.SetLayoutMode(PageLayoutMode.TwoPageContinuous, zoomScale);
                UpdateScrollBars2();
                ScrollToPage(pageNumber);
            }
            else if (previousMode == PageLayoutMode.TwoPageDiscontinuous)
            {
                PageCache.SetLayoutMode(PageLayoutMode.TwoPageContinuous, zoomScale);
                this.Invalidate();
            }
            pageLayoutMode = PageLayoutMode.TwoPageContinuous;
        }
        /// <summary>
        /// Runs only for documents of two or more pages while IsSwitchingView is set, and not at
        /// scroll position zero; during a hand-tool drag lastScrollY is added to the position.
        /// </summary>
        private void ScrollToCurrentPage(bool hScrollNeeded, bool vScrollNeeded)
        {
            if (Pages.Length < 2)
            {
                return;
            }
            if (!IsSwitchingView)
            {
                return;
            }
            int scrollY = (int) offsetX;
            if (IsModeChanging && isDragging)
            {
                scrollY = ((int) offsetX) + lastScrollY;
            }
            if (scrollY == 0)
            {
                return;
            }
            scrollY += 8;
            int pageIndex = CurrentPageNumber - 1;
            // Keeps the index inside the page list, e.g. a CurrentPageNumber of 12 in a 10-page
            // document gives index 9.
            if (pageIndex > (Pages.Length - 1))
            {
                pageIndex = Pages.Length - 1;
            }
            PageCache.Pages[pageIndex].GetBounds();
            List<PageItem> pages = PageCache.Pages;
            pages[(pageIndex - 2) < 0 ? 0 : (pageIndex - 1)].GetBounds();
            int clientHeight = this.Parent.ClientRectangle.Height;
            Rectangle bounds = PageCache.Pages[pageIndex].GetBounds();
            // The scroll value at which the page's bottom edge meets the bottom of the parent's
            // client area, e.g. bottom 1000 at zoom 1.5 with an 800-pixel client height gives 700.
            double bottomLimit = (bounds.Bottom * zoomScale) - clientHeight;
            // A page shorter than the client area is tested only against its top edge; a taller
            // page is tested only against bottomLimit.
            bool fitsInView = clientHeight > (PageCache.Pages[pageIndex].GetHeight() * zoomScale);
            bool scrolledPastBottom = !fitsInView && bottomLimit < scrollY;
            bool scrolledPastTop = false;
            if (fitsInView && scrollY > (PageCache.Pages[pageIndex].GetBounds().Top * zoomScale))
            {
                scrolledPastTop = true;
            }

            // Horizontal handling acts only in two-page discontinuous mode and moves by a spread:
            // an even index (left page) moves forward two pages and an odd index moves forward
            // one, so the next spread starts at its left page. For example, index 4 of 10 pages
            // goes to page 7; nothing happens if the target would pass PageCount.
            if (hScrollNeeded)
            {
                if (pageLayoutMode != PageLayoutMode.TwoPageDiscontinuous)
                {
                    return;
                }
                if (!scrolledPastTop && !scrolledPastBottom)
                {
                    return;
                }
                if ((pageIndex % 2) == 0)
                {
                    if ((pageIndex + 2) < PageCount)
                    {
                        GoToPage(CurrentPageNumber + 2);
                    }
                }
                else if ((pageIndex + 1) < PageCount)
                {
                    GoToPage(CurrentPageNumber + 1);
                }
                return;
            }

            if (scrolledPastTop)
            {
                // pageIndex + 1 is the current page number, so this navigates to the current page
                // again.
                GoToPage(pageIndex + 1);
                return;
            }
            if (scrolledPastBottom)
            {
                // Sets the scroll bar just above the bottom limit, so the page's bottom edge stays
                // at the bottom of the view.
                this.SetScrollBarValue(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, (float) bottomLimit - 1f);
                return;
            }
            // Otherwise the previous page's bottom is aligned with the bottom of the client area;
            // the index is clamped at 0 for the first page.
            int previousIndex = (CurrentPageNumber - 2) < 0 ? 0 : (CurrentPageNumber - 2);
            Rectangle previousBounds = PageCache.Pages[previousIndex].GetBounds();
            int previousBottom = (int) ((previousBounds.Bottom * zoomScale) - clientHeight);
            this.SetScrollBarValue(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, previousBottom);
        }
        /// <summary>
        /// Leaving a two-page mode captures the current page, lays the cache out again, rebuilds
        /// scroll bars and returns to that page; leaving single-page discontinuous only updates the
        /// cache.
        /// </summary>
        private void SwitchToSinglePageContinuous()
        {
            PageLayoutMode previousMode = pageLayoutMode;
            pageLayoutMode = PageLayoutMode.SinglePageContinuous;
            if (previousMode == PageLayoutMode.TwoPageDiscontinuous || previousMode == PageLayoutMode.TwoPageContinuous)
            {
                int pageNumber = currentPage;
                PageCache.SetLayoutMode(pageLayoutMode, zoomScale);
                pageLayoutMode = PageLayoutMode.SinglePageContinuous;
                UpdateScrollBars2();
                ScrollToPage(pageNumber);
            }
            else if (previousMode == PageLayoutMode.SinglePageDiscontinuous)
            {
                PageCache.SetLayoutMode(pageLayoutMode, zoomScale);
            }
            pageLayoutMode = PageLayoutMode.SinglePageContinuous;
        }
        /// <summary>
        /// Single-page counterpart of ScrollToCurrentPage: it runs only while IsSwitchingView is
        /// set and not at position zero, with no page-count guard and no added offset.
        /// </summary>
        private void ScrollToPageAnchor(bool hScrollNeeded, bool vScrollNeeded)
        {
            if (!IsSwitchingView)
            {
                return;
            }
            int scrollY;
            if (IsModeChanging && isDragging)
            {
                scrollY = ((int) offsetX) + lastScrollY;
            }
            else
            {
                scrollY = (int) offsetX;
            }
            if (scrollY == 0)
            {
                return;
            }
            int pageIndex = CurrentPageNumber - 1;
            PageCache.Pages[pageIndex].GetBounds();
            PageCache.Pages[(pageIndex - 1) < 0 ? 0 : (pageIndex - 1)].GetBounds();
            int clientHeight = this.Parent.ClientRectangle.Height;
            Rectangle bounds = PageCache.Pages[pageIndex].GetBounds();
            double bottomLimit = (bounds.Bottom * zoomScale) - clientHeight;
            bool fitsInView = clientHeight > (PageCache.Pages[pageIndex].GetHeight() * zoomScale);
            bool scrolledPastBottom = !fitsInView && bottomLimit < scrollY;
            bool scrolledPastTop = false;
            if (fitsInView && scrollY > (PageCache.Pages[pageIndex].GetBounds().Top * zoomScale))
            {
                scrolledPastTop = true;
            }

            if (hScrollNeeded)
            {
                int targetPage;
                // pageIndex + 2 is the next page's number; on the last page it stays on the
                // current page, e.g. page 10 of 10 gives 11 > 10, so the target is 10.
                if ((pageIndex + 2) > Pages.Length)
                {
                    targetPage = CurrentPageNumber;
                }
                else
                {
                    targetPage = pageIndex + 2;
                }
                if (scrolledPastTop || scrolledPastBottom)
                {
                    GoToPage(targetPage);
                }
                return;
            }

            if (scrolledPastTop)
            {
                GoToPage(pageIndex + 1);
                return;
            }
            if (scrolledPastBottom)
            {
                // Sets the scroll bar one unit past the bottom limit of the current page.
                int maxValue = ((int) bottomLimit) + 1;
                this.SetScrollBarValue(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, maxValue);
                return;
            }
            // Once the currentPage field matches CurrentPageNumber, nothing more is done;
            // otherwise the view aligns that page's bottom with the client area's bottom.
            if (currentPage == CurrentPageNumber)
            {
                return;
            }
            Rectangle currentBounds = PageCache.Pages[CurrentPageNumber - 1].GetBounds();
            int currentBottom = (int) ((currentBounds.Bottom * zoomScale) - clientHeight);
            this.SetScrollBarValue(Spire.PdfViewer.Win32Utilities.ScrollBarType.Vertical, currentBottom);
        }
        /// <summary>
        /// Created once on first request and bound to this viewer; later calls return the same
        /// instance.
        /// </summary>
        public PdfDocumentThumbnail GetThumbnailControl()
        {
            if (Thumbnails == null)
            {
                Thumbnails = new PdfDocumentThumbnail(this);
            }
            return Thumbnails;
        }
		internal void RotatePages(RotateAngle rotateAngle, int ratio, int horizontalScrollBarValue)
		{
            // Adds the angles as enum values modulo 4, e.g. a current value of 3 plus 2 gives 1.
            int num2 = (((int)rotation) + (int)rotateAngle) % 4;
            rotation = (RotateAngle)num2;
            List<PageItem> list = new List<PageItem>();
            // Builds a new PageItem for every document page and lays the whole set out again,
            // using the given ratio and horizontal scroll value.
            for (int i = 0; i < document.PDFStandard.Pages.Count; i++)
            {
                PageItem pageCopy = new PageItem(document.PDFStandard.Pages[i]);
                pageCopy.ClonePage(document.PDFStandard.Pages[i], false);
                list.Add(pageCopy);
            }
            this.LayoutPagesRotated(list.ToArray(), ratio, horizontalScrollBarValue, rotateAngle);
            // Repaints and returns to currentPage only when a non-empty document is loaded and
            // IsSwitchingView is set.
            if (documentLoaded && document.PDFStandard.Pages.Count > 0 && IsSwitchingView)
            {
                this.Invalidate();
                ScrollToPage(currentPage);
            }
        }
		/// <summary>
		/// Does nothing without a loaded document. It sets the flag the mouse handlers use for
		/// hand-tool mode and takes its cursor from bytes in the embedded resources.
		/// </summary>
		public void EnableHandTool()
		{
            if (!documentLoaded)
            {
                return;
            }
            this.IsModeChanging = true;
            MemoryStream stream = new MemoryStream((byte[])resources.GetObject(PdfViewerToolbar.DecryptString("", 1)));
            Cursor cursor = new Cursor(stream);
            this.Cursor = cursor;
        }
		/// <summary>
		/// Does nothing unless hand mode is active; it clears the drag state as well, so a drag in
		/// progress ends.
		/// </summary>
		public void EscapeHandTool()
		{
            if (this.IsModeChanging)
            {
                this.IsModeChanging = false;
                this.isDragging = false;
                this.Cursor = Cursors.Default;
            }
        }
		/// <summary>
		/// The panel handlers pass events to the shared handlers, so both panels behave the same
		/// way.
		/// </summary>
		protected void m_continuousPagePanel_MouseDown(object sender, MouseEventArgs e)
		{
            OnMouseDown(sender, e);
        }
		protected void m_continuousPagePanel_MouseUp(object sender, MouseEventArgs e)
		{
            OnMouseUp(sender, e);
        }
		protected void m_continuousPagePanel_MouseMove(object sender, MouseEventArgs e)
		{
            OnMouseMove(sender, e);
        }
		protected void m_singlePagePanel_MouseUp(object sender, MouseEventArgs e)
		{
            OnMouseUp(sender, e);
        }
		/// <summary>
		/// In hand mode the move is handled as a drag move; otherwise the pointer is placed in the
		/// upper or lower half of the control, the same split OnMouseDown uses.
		/// </summary>
		protected void m_singlePagePanel_MouseMove(object sender, MouseEventArgs e)
		{
            int num = 17;
            if (this.IsModeChanging)
            {
                OnMouseMove(sender, e);
                return;
            }
            int height = this.Height;
            int y = e.Y;
            // Y is taken relative to the vertical scroll offset; with a Height of 600, the
            // boundary is 300.
            int i = y - this.VerticalScroll.Value;
            if (i <= (height / 2))
            {
                MemoryStream stream2 = new MemoryStream((byte[])this.resources.GetObject(PdfViewerToolbar.DecryptString("", num)));
                new Cursor(stream2);
            }
            else
            {
                MemoryStream stream = new MemoryStream((byte[])this.resources.GetObject(PdfViewerToolbar.DecryptString("", num)));
                new Cursor(stream);
            }
        }
		protected void OnMouseDown(object sender, MouseEventArgs e)
		{
            int num = 7;
            Control control = sender as Control;
            // In hand mode a left press on a loaded document starts a drag instead of changing
            // pages.
            if (this.IsModeChanging)
            {
                if (!this.documentLoaded)
                {
                    return;
                }
                MouseButtons button = e.Button;
                if (button != MouseButtons.Left)
                {
                    return;
                }
                MemoryStream stream = new MemoryStream((byte[])this.resources.GetObject(PdfViewerToolbar.DecryptString("", num)));
                control.Cursor = new Cursor(stream);
                this.isDragging = true;
                // Stored in screen coordinates, so later moves can be measured against it
                // whichever control receives them.
                Point point = control.PointToScreen(e.Location);
                this.dragStartPoint = point;
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // Click-to-page works only when IsSwitchingView is clear; a press in the upper half
            // goes back a page and one in the lower half goes forward.
            if (this.IsSwitchingView)
            {
                return;
            }
            int height = this.Height;
            int y = e.Y;
            int num2 = y - this.VerticalScroll.Value;
            if (num2 <= (height / 2))
            {
                this.GoToPreviousPage();
                return;
            }
            GoToNextPage();
        }
		protected void OnMouseUp(object sender, MouseEventArgs e)
		{
            MemoryStream stream;
            int index = 9;
            // Acts only in hand mode with a loaded document. It ends the drag, restores the hand
            // cursor and resets dragStartPoint to the origin.
            if (!this.IsModeChanging)
            {
                return;
            }
            if (!this.documentLoaded)
            {
                return;
            }
            stream = new MemoryStream((byte[])this.resources.GetObject(PdfViewerToolbar.DecryptString("", index)));
            this.Cursor = new Cursor(stream);
            stream.Position = 0L;
            this.isDragging = false;
            this.dragStartPoint = new Point(0, 0);
            new MemoryStream((byte[])this.resources.GetObject(PdfViewerToolbar.DecryptString("", index)));
            this.isDragging = false;
            this.dragStartPoint = new Point(0, 0);
        }

	}
}
