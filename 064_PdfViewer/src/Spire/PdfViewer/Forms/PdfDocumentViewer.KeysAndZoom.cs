/*
 * Implements the viewer's printing, painting, keyboard scrolling, navigation-button state and
 * zoom. Each DrawPrintPage call prints the page at printPageIndex and sets HasMorePages. The
 * printPageIndex and printPageCount fields persist between calls and are cleared when the job
 * ends. PrintPageOnUiThread routes that work onto the control's thread. Key handling moves the
 * scroll bars and records the vertical position through SaveScrollPosition, which
 * ConfigureScrolling later restores. ApplyZoom turns currentZoomMode, set by SetZoom, into a zoom
 * percent taken from the control size and the current page's display size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Graphics;
using Spire.PdfViewer.Drawing;
using Spire.PdfViewer.Win32Utilities;

namespace Spire.PdfViewer.Forms
{
    public partial class PdfDocumentViewer : ScrollableControl, IPdfDocumentViewer
	{
		#region Private Methods

        /// <summary>
        /// Print one page to the printer graphics.
        /// </summary>
        internal void DrawPrintPage(object state)
        {
            // The state object carries the print event arguments for the page being requested.
            PrintPageEventArgs currentPrintArgs = state as PrintPageEventArgs;

            // A count of zero marks the start of a job, so the count is latched from PageCount on
            // the first call and cleared again once HasMorePages turns false below.
            if (printPageCount == 0)
                printPageCount = PageCount;

            if (printPageIndex < printPageCount)
            {
                //get the page
                PageItem page = this.Pages[printPageIndex];
                // A page that has no PDF page loaded yet gets the document's page at the same
                // index before it is measured and drawn.
                if (page.GetPdfPage() == null)
                    page.SetPage(document.PDFStandard.Pages[printPageIndex], true);

                //Page size in pixel.
                float pageWidthInPixel = unitConverter.ConvertToPixels(page.GetPageWidth(), PdfGraphicsUnit.Point) + 4f;
                // The source size adds 4 pixels to each dimension, and pageSpacing to the height
                // as well; the scale below maps this size onto the target.
                float pageHeightInPixel = unitConverter.ConvertToPixels(page.GetPageHeight(), PdfGraphicsUnit.Point) + 4f + pageSpacing;
                RectangleF printableArea = currentPrintArgs.PageSettings.PrintableArea;

                // The pageWidth/pageHeight fields are the target size; when unset they take the
                // first printed page's printable area and keep it for later pages, since the
                // end-of-job reset does not clear them.
                if (pageWidth <= 0f || pageHeight <= 0f)
                {
                    pageWidth = printableArea.Width;
                    pageHeight = printableArea.Height;
                }

                // The stored target stays as set; landscape swaps only this page's copy of it.
                float targetWidth = pageWidth;
                float targetHeight = pageHeight;
                // For landscape, the printable area and this page's target swap their axes so the
                // scale compares like with like.
                if (currentPrintArgs.PageSettings.Landscape)
                {
                    printableArea = new RectangleF(printableArea.Y, printableArea.X, printableArea.Height, printableArea.Width);
                    targetWidth = pageHeight;
                    targetHeight = pageWidth;
                }

                //save the current graphics
                GraphicsState _graphicsState = currentPrintArgs.Graphics.Save();

                // With a zero target the page is drawn without any translate or scale, and the
                // landscape rotation below is skipped.
                if (targetWidth != 0f && targetHeight != 0f)
                {
                    float HorizontalScale;
                    float VerticalScale;
                    // A source taller than wide maps width to width and height to height;
                    // otherwise the target width is divided by the source height and vice versa,
                    // pairing with the 270° rotation set for wider pages.
                    if (pageHeightInPixel > pageWidthInPixel)
                    {
                        HorizontalScale = targetWidth / pageWidthInPixel;
                        VerticalScale = targetHeight / pageHeightInPixel;
                    }
                    else
                    {
                        HorizontalScale = targetWidth / pageHeightInPixel;
                        VerticalScale = targetHeight / pageWidthInPixel;
                    }

                    // The smaller ratio keeps the whole page inside the target, and 0.95 leaves
                    // slack; e.g. target 800x1100, source 616x800 gives 1.2987 and 1.375, so Scale
                    // = 1.2987 × 0.95 ≈ 1.234.
                    float Scale = Math.Min(HorizontalScale, VerticalScale);
                    Scale *= 0.95f;
                    float marginLeft = 0;
                    float marginTop = 0;

                    //The every print page's margin left and top should be consider.
                    if (printAction != PrintAction.PrintToPreview)
                    {
                        // On a real printer the graphics origin sits at the hard margin, so
                        // subtracting it moves drawing back to the paper corner; in preview the
                        // origin is the paper corner, so the printable area's top-left is used
                        // instead.
                        marginLeft = -currentPrintArgs.PageSettings.HardMarginX;
                        marginTop = -currentPrintArgs.PageSettings.HardMarginY;
                    }
                    else
                    {
                        marginLeft = printableArea.Left;
                        marginTop = printableArea.Top;
                    }

                    // The rotation is set on the PageItem itself, so it stays on that page after
                    // printing.
                    if (page.GetPageWidth() > page.GetPageHeight())
                        page.SetRotation(PdfPageRotateAngle.RotateAngle270);

                    //move to the left -top corner
                    currentPrintArgs.Graphics.TranslateTransform(marginLeft / ZoomFator, marginTop / ZoomFator);
                    //scale the page
                    currentPrintArgs.Graphics.ScaleTransform(Scale, Scale);
                }

                // The page is drawn through whatever translate and scale were set above.
                new PagePainter(page.GetPdfPage(), page.GetPageSize(), currentPrintArgs.Graphics, page, true).DrawPageInPrinter();
                printPageIndex++;
                // HasMorePages stays true until the index reaches the latched count, so the print
                // loop asks for the next page.
                currentPrintArgs.HasMorePages = printPageIndex < printPageCount;
                //restore the graphics state.
                currentPrintArgs.Graphics.Restore(_graphicsState);
            }

            // At job end both counters go back to zero so the next job starts at page one and
            // re-reads PageCount.
            if (!currentPrintArgs.HasMorePages)
            {
                printPageIndex = 0;
                printPageCount = 0;
            }
        }

        /// <summary>
        /// Print the page on the thread that owns the control.
        /// </summary>
        internal void PrintPageOnUiThread(object state)
        {
            // Invoke runs DrawPrintPage synchronously on the control's thread and blocks the
            // caller until it returns, so HasMorePages is already set when this method returns.
            ObjectCallback task = new ObjectCallback(DrawPrintPage);
            this.Invoke(task, new object[] { state });
        }

        /// <summary>
        /// Paint pdf page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandlePaint(object sender, PaintEventArgs e)
        {
            // Nothing is painted until a page cache exists.
            if (PageCache == null)
                return;
            // The cache paints with the current horizontal offset, extent, zoom, layout mode and
            // border setting.
            PageCache.PaintPages(e, offsetX, horizontalExtent,
                zoomScale, pageLayoutMode, showPageBorders);
            // The completion notification is raised only after all pages have been painted.
            OnCompllatePaintPages(e);
        }

        /// <summary>
        /// Update the current page of the two page modes after horizontal scrolling.
        /// </summary>
        /// <param name="position">Horizontal scroll position.</param>
		private void UpdateVisiblePages(int position)
		{
			// Only the two-page layouts track the current page from horizontal scrolling.
			if (this.pageLayoutMode != PageLayoutMode.TwoPageDiscontinuous
                && this.pageLayoutMode != PageLayoutMode.TwoPageContinuous)
				return;

			// pageNumber is the zero-based index of the current page; an even index is the left
			// page of a pair.
			int pageNumber = this.CurrentPageNumber - 1;
			if (pageNumber % 2 == 0)
			{
				// num1 is how far the content is wider or narrower than the control; reaching it,
				// or the right page's left edge, means the view has moved to the right page.
				int num1 = Math.Abs(this.PageCache.ContentWidth - this.Width);
				// On the last page the pair before is used so that pageNumber + 1 stays valid;
				// e.g. with 5 pages and current number 5, index 4 becomes 3 and page 4's bounds
				// are checked.
				if (pageNumber + 1 >= this.Pages.Length)
					pageNumber = this.Pages.Length - 2;
				Rectangle rect = this.PageCache.Pages[pageNumber + 1].GetBounds();
				int num2 = rect.Left;
				if (position >= num1 || position >= num2)
				{
					pageNumber++;
					// The current page advances only when it is not already the last page.
					if (this.CurrentPageNumber < this.Pages.Length)
						this.currentPage++;
				}
			}
			else
			{
				// An odd index on the last page returns early, without refreshing the scroll bars.
				if (pageNumber >= this.Pages.Length - 1)
					return;
				int num3 = Math.Abs(this.PageCache.ContentWidth - this.Width);
				Rectangle rect1 = this.PageCache.Pages[pageNumber].GetBounds();
				int num4 = rect1.Left;
				// The view moves back to the left page only when the position is left of both the
				// width difference and this page's left edge.
				if (position < num3 && position < num4)
				{
					pageNumber--;
					if (pageNumber >= 0)
						this.currentPage--;
				}
			}
			this.UpdateScrollBars();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) 
		{
			// Handled keys return true; every other key goes to base.ProcessCmdKey.
			switch (keyData) 
			{
				// Page Up scrolls by one page in the multi-page view, or selects the previous page
				// in the single-page view.
				case Keys.Prior:
					{
						if (this.IsSwitchingView)
						{
							if (this.PageIndex != 1)
							{
								// The step is the current page's display height plus 8, times the
								// zoom; e.g. a height of 792 at zoom 1.5 gives (800) × 1.5 = 1200.
								int manyPageScrollHeight = (int)((this.PageCache.Pages[this.PageIndex - 1].GetDisplayHeight() + 8) * this.zoomScale);
								int verticalPostion = this.VerticalScroll.Value - manyPageScrollHeight;
								// Value is assigned twice throughout this file; keep each pair
								// together when changing a scroll position.
								this.VerticalScroll.Value = verticalPostion;
								this.VerticalScroll.Value = verticalPostion;
							}
							else
							{
								// On the first page the view goes to pageSpacing rather than to
								// zero.
								this.VerticalScroll.Value = this.pageSpacing;
								this.VerticalScroll.Value = this.pageSpacing;
							}
							this.SaveScrollPosition();
						}
						else
						{
							// currentPageIndex is clamped at zero, and SelectPage takes the
							// one-based number.
							if (this.currentPageIndex != 0)
								this.currentPageIndex--;
							this.SelectPage(this.currentPageIndex + 1);
						}
						this.UpdateScrollBars();
						return true;
					}
                case Keys.Next:
                    {
                        if (this.IsSwitchingView)
                        {
                            // On the last page Page Down neither scrolls nor saves the position.
                            if (this.PageIndex != this.PageCache.Pages.Count)
                            {
                                int manyPageScrollHeight = (int)((this.PageCache.Pages[this.PageIndex - 1].GetDisplayHeight() + 8) * this.zoomScale);
                                int verticalPostion = this.VerticalScroll.Value + manyPageScrollHeight;
                                this.VerticalScroll.Value = verticalPostion;
                                this.VerticalScroll.Value = verticalPostion;
                                this.SaveScrollPosition();
                            }
                        }
                        else
                        {
                            // The index is clamped at the last cached page.
                            if (this.currentPageIndex + 1 < this.PageCache.Pages.Count)
                                this.currentPageIndex++;
                            this.SelectPage(this.currentPageIndex + 1);
                        }
                        this.UpdateScrollBars();
                        return true;
                    }
                case Keys.End:
                    {
                        // End jumps to the vertical maximum and records it so ConfigureScrolling
                        // can restore it.
                        this.VerticalScroll.Value = this.VerticalScroll.Maximum;
                        this.VerticalScroll.Value = this.VerticalScroll.Maximum;
                        this.SaveScrollPosition();
                        this.UpdateScrollBars();
                        return true;
                    }
                case Keys.Home:
                    {
                        this.VerticalScroll.Value = 8;
                        this.VerticalScroll.Value = 8;
                        this.SaveScrollPosition();
                        this.UpdateScrollBars();
                        return true;
                    }
                case Keys.Left:
                    {
                        // Left moves by horizontalScrollStep, or to Minimum when less than one
                        // step remains; horizontal moves are never saved.
                        if (this.HorizontalScroll.Value >= this.horizontalScrollStep)
                        {
                            int horizontalPostion = this.HorizontalScroll.Value - this.horizontalScrollStep;
                            this.HorizontalScroll.Value = horizontalPostion;
                            this.HorizontalScroll.Value = horizontalPostion;
                        }
                        else
                        {
                            this.HorizontalScroll.Value = this.HorizontalScroll.Minimum;
                            this.HorizontalScroll.Value = this.HorizontalScroll.Minimum;
                        }
                        this.UpdateScrollBars();
                        return true;
                    }
                case Keys.Up:
                    {
                        // Up moves by pageColumnCount, which ConfigureScrolling takes from
                        // VerticalScroll.SmallChange, and falls back to pageSpacing near the top.
                        if (this.VerticalScroll.Value >= this.pageColumnCount)
                        {
                            int verticalPostion = this.VerticalScroll.Value - this.pageColumnCount;
                            this.VerticalScroll.Value = verticalPostion;
                            this.VerticalScroll.Value = verticalPostion;
                        }
                        else
                        {
                            this.VerticalScroll.Value = this.pageSpacing;
                            this.VerticalScroll.Value = this.pageSpacing;
                        }
                        this.SaveScrollPosition();
                        this.UpdateScrollBars();
                        return true;
                    }
                case Keys.Right:
                    {
                        // Right refreshes the scroll bars only in the stepped branch, not when
                        // clamping to Maximum.
                        if (this.HorizontalScroll.Value <= this.HorizontalScroll.Maximum - this.horizontalScrollStep)
                        {
                            int horizontalPostion = this.HorizontalScroll.Value + this.horizontalScrollStep;
                            this.HorizontalScroll.Value = horizontalPostion;
                            this.HorizontalScroll.Value = horizontalPostion;
                            this.UpdateScrollBars();
                        }
                        else
                        {
                            this.HorizontalScroll.Value = this.HorizontalScroll.Maximum;
                            this.HorizontalScroll.Value = this.HorizontalScroll.Maximum;
                        }
                        return true;
                    }
                case Keys.Down:
                    {
                        // Down moves by one vertical step, or clamps to Maximum, and always saves
                        // the result.
                        if (this.VerticalScroll.Value <= this.VerticalScroll.Maximum - this.pageColumnCount)
                        {
                            int verticalPostion = this.VerticalScroll.Value + this.pageColumnCount;
                            this.VerticalScroll.Value = verticalPostion;
                            this.VerticalScroll.Value = verticalPostion;
                        }
                        else
                        {
                            this.VerticalScroll.Value = this.VerticalScroll.Maximum;
                            this.VerticalScroll.Value = this.VerticalScroll.Maximum;
                        }
                        this.SaveScrollPosition();
                        this.UpdateScrollBars();
                        return true;
                    }
                default:
                    // Keys not handled above get the base processing.
                    return base.ProcessCmdKey(ref msg, keyData);
            }
		}

	    /// <summary>
        /// Set the vertical and horizontal scroll bar's position.
	    /// </summary>
        private void ConfigureScrolling() 
		{
            this.AutoScroll = true;
            // Both step sizes are copied from the scroll bars' SmallChange as they are at the time
            // of this call.
            horizontalScrollStep = this.HorizontalScroll.SmallChange;
            pageColumnCount = this.VerticalScroll.SmallChange;

            // The saved position is restored only if it still fits the current range, which may
            // have shrunk after a zoom or layout change.
            if (savedVerticalScroll <= this.VerticalScroll.Maximum)
            {
                this.VerticalScroll.Value = savedVerticalScroll;
                this.VerticalScroll.Value = savedVerticalScroll;
            }
		}

		// Record Scroll information
		private void SaveScrollPosition() 
		{
			// Only non-negative positions are recorded.
			if (this.VerticalScroll.Value >= 0) 
			{
                savedVerticalScroll = this.VerticalScroll.Value;
			}
		}

        /// <summary>
        /// Reset the viewer state, go to the first page and hook the top parent's SizeChanged event.
        /// </summary>
        private void InitializobvoVia(EventArgs e)
        {
            // The view state is reset to a single continuous page at 100% zoom, rotation 0, in the
            // multi-page view.
            this.documentLoaded = true;
            this.pageLayoutMode = PageLayoutMode.SinglePageContinuous;
            this.isInitializing = true;
            this.isLoaded = false;
            // UpdateForm runs before zoom, rotation and view mode are reset.
            this.UpdateForm();
            this.ZoomMode = ZoomMode.Default;
            this.rotation = RotateAngle.RotateAngle0;
            this.viewerMode = Spire.PdfViewer.Forms.PdfViewerMode.PdfViewerMode.MultiPage;
            this.pageLayoutMode = PageLayoutMode.SinglePageContinuous;
            this.zoomScale = 1.0f;
            base.AutoScroll = true;

            // The hand tool is left first when a mode change is in progress.
            if (this.IsModeChanging)
                this.EscapeHandTool();

            // The viewer goes to page 1, and both scroll bars then go back to zero.
            this.GoToPage(1);
            this.SetScrollBarValue(ScrollBarType.Vertical, 0f);
            this.SetScrollBarValue(ScrollBarType.Horizontal, 0f);

            if (this.Parent != null)
            {
                // The walk climbs to the topmost ancestor so that resizing the outer window
                // reaches this control.
                Control parent = this.Parent;
                while (parent.Parent != null)
                {
                    parent = parent.Parent;
                }

                // isLayoutPending makes the SizeChanged handler hook only once, so loading again
                // does not attach a second handler.
                if (!this.isLayoutPending)
                {
                    parent.SizeChanged += new EventHandler(parent_SizeChanged);
                    this.isLayoutPending = true;
                }
            }

            // documentOpened is raised last, after all state has been reset.
            if (this.documentOpened != null)
                this.documentOpened(this, e);
        }

        /// <summary>
        /// Update the status of some buttons in PDFViewer
        /// </summary>
		internal void UpdateNavigationButtons() 
		{
            // The first pass uses the one-based PageIndex; e.g. page 3 of 5 enables all four
            // buttons, while an index outside 1..PageCount matches no branch and leaves the
            // previous values.
            if (this.PageIndex == 1 && this.PageCount == 1)
            {
                this.CanGoToFirstPage = false;
                this.CanGoToPreviousPage = false;
                this.CanGoToNextPage = false;
                this.CanGoToLastPage = false;
            }
            else if (this.PageIndex == 1 && this.PageCount > 1)
            {
                this.CanGoToFirstPage = false;
                this.CanGoToPreviousPage = false;
                this.CanGoToNextPage = true;
                this.CanGoToLastPage = true;
            }
            else if (this.PageIndex >= 1 && this.PageIndex < this.PageCount)
            {
                this.CanGoToFirstPage = true;
                this.CanGoToPreviousPage = true;
                this.CanGoToNextPage = true;
                this.CanGoToLastPage = true;
            }
            else if (this.PageIndex == this.PageCount)
            {
                this.CanGoToFirstPage = true;
                this.CanGoToPreviousPage = true;
                this.CanGoToNextPage = false;
                this.CanGoToLastPage = false;
            }

            // In the single-page view these values are replaced from the zero-based
            // currentPageIndex and the cache's page count.
            if (!this.IsSwitchingView)
            {
                if (this.currentPageIndex == 0)
                {
                    this.CanGoToFirstPage = false;
                    this.CanGoToPreviousPage = false;
                    this.CanGoToNextPage = this.PageCache.Pages.Count > 1;
                    this.CanGoToLastPage = this.PageCache.Pages.Count > 1;
                }
                else if (this.currentPageIndex > 0 && this.currentPageIndex < this.PageCache.Pages.Count - 1)
                {
                    this.CanGoToFirstPage = true;
                    this.CanGoToPreviousPage = true;
                    this.CanGoToNextPage = true;
                    this.CanGoToLastPage = true;
                }
                else if (this.currentPageIndex == this.PageCache.Pages.Count - 1)
                {
                    this.CanGoToFirstPage = true;
                    this.CanGoToPreviousPage = true;
                    this.CanGoToNextPage = false;
                    this.CanGoToLastPage = false;
                }
            }

            // Both listeners are raised with null event arguments after the flags are final.
            if (this.navigationStateHandler != null)
                this.navigationStateHandler(this, null);
            if (this.pageNumberChangedHandler != null)
                this.pageNumberChangedHandler(this, null);
		}

        /// <summary>
        /// Apply the current zoom mode.
        /// </summary>
	    internal void ApplyZoom()
        {
            // Without a cache or pages there is no current page to measure, so the zoom stays
            // unchanged.
            if (this.PageCache == null)
                return;
            if (this.PageCache.Pages.Count == 0)
                return;

            int currentPageNumber = this.PageIndex;
            float zoomWidth = 0f;
            float zoomHeight = 0f;
            // PageIndex is one-based, hence the - 1.
            PageItem currentPage = this.PageCache.Pages[currentPageNumber - 1];
            Size sz = this.Size;
            // The ratios are the control size over the page's display size; e.g. a 900x700 control
            // and a 600x800 page give 1.5 and 0.875.
            zoomWidth = (float)sz.Width / (float)currentPage.GetDisplayWidth();
            sz = this.Size;
            zoomHeight = (float)sz.Height / (float)currentPage.GetDisplayHeight();
            // A negative ratio falls back to 1.
            if (zoomWidth < 0f)
                zoomWidth = 1f;
            if (zoomHeight < 0f)
                zoomHeight = 1f;

            if (this.currentZoomMode == ZoomMode.FitWidth)
            {
                // FitWidth uses only the width ratio, truncated to whole percent: 1.5 becomes 150.
                int num2 = (int)(zoomWidth * 100f);
                this.ApplyZoomPercent(num2);
            }

            if (this.currentZoomMode == ZoomMode.FitPage)
            {
                if (this.IsSwitchingView)
                {
                    // FitPage takes the smaller ratio so the whole page fits: 0.875 becomes 87
                    // after truncation.
                    float zoom = Math.Min(zoomWidth, zoomHeight);
                    int num1 = (int)(zoom * 100f);
                    this.ApplyZoomPercent(num1);
                }
                else
                {
                    float zoom = Math.Min(zoomWidth, zoomHeight);
                    this.ApplyZoomPercent((int)(zoom * 100f));
                    // The single-page view also pushes the new zoom to currentPageView and
                    // repaints.
                    this.currentPageView.SetZoom(this.zoomScale);
                    this.Invalidate();
                }
            }

            if (this.currentZoomMode == ZoomMode.Default)
            {
                this.ApplyZoomPercent(100);
            }

            // The handler receives the zoom percent as it stands after ApplyZoomPercent has run.
            if (this.zoomChangedHandler != null)
                this.zoomChangedHandler(this, (int)(this.zoomScale * 100f));

            // The position is saved before the scroll bars are recomputed for the new zoom.
            this.SaveScrollPosition();
            this.UpdateScrollBars();
        }

        /// <summary>
        /// Set zoom mode.
        /// </summary>
        /// <param name="mode"></param>
        public void SetZoom(ZoomMode mode)
        {
            // The mode is stored first because ApplyZoom reads currentZoomMode.
            this.currentZoomMode = mode;
            this.ApplyZoom();
        }

        #endregion
    }
}
