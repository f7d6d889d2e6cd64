/*
 * Handles the viewer's mouse, wheel, paint and native scroll-bar messages, and keeps the Win32
 * scroll bars in step with the offsets used for drawing. Drags, wheel turns and scroll messages
 * all end in SetScrollBarValue, which clamps the new position, writes it to the native bar and
 * stores it in offsetX (vertical) or horizontalExtent (horizontal). OnPaint then shifts the
 * Graphics by those two values before the page drawing runs. In the two discontinuous layout
 * modes, each vertical move is followed by a snap to a page, and its direction comes from the sign
 * of the movement.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex;
using System.Runtime.InteropServices;
using Spire.PdfViewer.Drawing;
using Spire.License;
namespace Spire.PdfViewer.Forms
{
	/// <summary>
	/// Provides a .NET Windows Forms control for displaying PDF document.
	/// </summary>
	public partial class PdfDocumentViewer: System.Windows.Forms.ScrollableControl, IPdfDocumentViewer
	{
		/// <summary>
		/// m_singlePagePanel_MouseMove event
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">MouseEventArgs e</param>
		protected void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.IsModeChanging == false && this.IsSwitchingView == false)
			{
				int iCursorHeight = this.Height;
				int yShow = e.Y;
				// The cursor comes from an embedded resource, picked by whether the pointer is in
				// the upper or lower half of the control's height.
				int iOffset = yShow - this.VerticalScroll.Value;
				if (iOffset <= iCursorHeight / 2)
				{
					System.IO.MemoryStream memoryStream = new System.IO.MemoryStream
						(((byte[])(this.resources.GetObject(PdfViewerToolbar.DecryptString("", 13)))));
					System.Windows.Forms.Cursor cursor = new System.Windows.Forms.Cursor(memoryStream);
					this.Cursor = cursor;
				}
				else
				{
					System.IO.MemoryStream memoryStream = new System.IO.MemoryStream
						(((byte[])(this.resources.GetObject(PdfViewerToolbar.DecryptString("", 13)))));
					System.Windows.Forms.Cursor cursor = new System.Windows.Forms.Cursor(memoryStream);
					this.Cursor = cursor;
				}

			}
			// Drag-scrolling runs only in mode-changing state, with a document loaded and a drag
			// in progress; the delta is taken in screen coordinates, so it stays valid while the
			// content moves under the pointer.
			if (this.IsModeChanging == true && this.documentLoaded == true && this.isDragging == true)
			{
				Control c = (Control)sender;
				System.Drawing.Point ptn = c.PointToScreen(e.Location);
				if (ptn != this.dragStartPoint)
				{
					// The delta is negated so content follows the hand: moving the pointer from Y
					// 300 up to Y 280 gives iDy 20, so the view scrolls down by 20.
					int iDy = (int) - (ptn.Y - this.dragStartPoint.Y);
					int iDx = (int) - (ptn.X - this.dragStartPoint.X);
					int yDelta = (int)(-(ptn.Y - this.dragStartPoint.Y));
					iDx = iDx + (int)this.horizontalExtent;
					// Here offsetX holds the current vertical scroll position, which
					// SetScrollBarValue writes, so yDelta becomes an absolute target rather than a
					// relative step.
					yDelta = yDelta + (int)this.offsetX;
					this.SetScrollBarValue(Win32Utilities.ScrollBarType.Vertical, yDelta);
					if (this.pageLayoutMode != PageLayoutMode.SinglePageContinuous
						&& this.pageLayoutMode != PageLayoutMode.TwoPageContinuous)
					{
						this.lastScrollY = iDy;
					}
					// A positive iDy means the view moved forward, so the snap goes toward the
					// following page.
					if (this.pageLayoutMode == PageLayoutMode.SinglePageDiscontinuous)
					{
						if (iDy > 0)
						{
							this.ScrollToPageAnchor(true, false);
						}
						else
						{
							this.ScrollToPageAnchor(false, false);
						}
					}
					if (this.pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous)
					{
						if (iDy > 0)
						{
							this.ScrollToCurrentPage(true, false);
						}
						else
						{
							this.ScrollToCurrentPage(false, false);
						}
					}
					// horizontalOffset is the horizontal scroll range; at zero there is no
					// horizontal bar, so the horizontal position is left alone.
					if (this.horizontalOffset > 0)
					{
						this.SetScrollBarValue(Win32Utilities.ScrollBarType.Horizontal, iDx);
					}
					this.UpdateScrollBars();
					this.UpdateNavigationButtons();
					// Resetting the start point makes each move event apply only the distance
					// since the previous event, not the whole drag again.
					this.dragStartPoint = ptn;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Raises the DoubleClick event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnDoubleClick(System.EventArgs e)
		{
			base.OnDoubleClick(e);
			if (!this.IsSwitchingView)
			{
				// Control.MousePosition is in screen coordinates; the half-height test sends a
				// double-click in the upper half to the previous page and otherwise to the next.
				Point ptn = Control.MousePosition;
				int iCursorHeight = this.Height;
				int yShow = ptn.Y;
				int iOffset = yShow - this.VerticalScroll.Value;
				if (iOffset <= iCursorHeight / 2)
				{
					GoToPreviousPage();
				}
				else
				{
					GoToNextPage();
				}
			}
		}

		/// <summary>
		/// Refreshes the specified pages panel.
		/// </summary>
		/// <param name="panel">The pages panel.</param>
		internal void RefreshPagePanel(PdfPagesPanel panel)
		{
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Control.Click event.
		/// <param name="e">An System.EventArgs that contains the event data.</param>  
		/// </summary>
		protected override void OnClick(System.EventArgs e)
		{
			base.OnClick(e);
			this.Focus();
		}

		/// <summary>
		/// m_singlePagePanel_Down(Object sender, MouseEventArgs e) event.
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">MouseEventArgs</param>
		protected void m_singlePagePanel_Down(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			int iCursorHeight;
			int iMouseDownY, iCursorY;
			// In mode-changing state the press is handed to OnMouseDown. Otherwise the first press
			// only arms isDoubleClickPending, and later left presses while it is set turn the page
			// by the half-height rule.
			if (this.IsModeChanging == true)
			{
				OnMouseDown(sender, e);
			}
			else if (this.isDoubleClickPending == false)
			{
				this.isDoubleClickPending = true;
			}
			else if (e.Button == MouseButtons.Left)
			{
				iCursorHeight = this.Height;
				iMouseDownY = e.Y;
				iCursorY = iMouseDownY - this.VerticalScroll.Value;
				if (iCursorY <= iCursorHeight / 2)
				{
					GoToPreviousPage();
				}
				else
				{
					GoToNextPage();
				}
			}
		}

		/// <summary>
		/// m_singlePagePanel_DoubleClick(object sender, EventArgs e) event.
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">EventArgs</param>
		protected void m_singlePagePanel_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.IsSwitchingView)
			{
				return;
			}
			// When a press has already armed the flag, the double-click turns a page; otherwise it
			// arms the flag for the next one.
			if (this.isDoubleClickPending)
			{
				Point ptn = Control.MousePosition;
				int iCursorHeight = this.Height;
				int yShow = ptn.Y;
				int iOffset = yShow - this.VerticalScroll.Value;
				if (iOffset <= iCursorHeight / 2)
				{
					GoToPreviousPage();
				}
				else
				{
					GoToNextPage();
				}
				return;
			}
			this.isDoubleClickPending = true;
		}

		/// <summary>
		/// m_singlePagePanel_Leave(object sender, EventArgs e) event.
		/// </summary>
		/// <param name="sender">Object sender</param>
		/// <param name="e">EventArgs</param>
		protected void m_singlePagePanel_Leave(object sender, System.EventArgs e)
		{
			// The pending flag is cleared only when focus has really gone, so a later press must
			// arm it again before it can turn a page.
			if (!this.Focused)
			{
				this.isDoubleClickPending = false;
			}
		}

		/// <summary>
		/// Raises the Scroll event.
		/// <param name="se">A ScrollEventArgs that contains the event data.</param>  
		/// </summary>
		protected override void OnScroll(System.Windows.Forms.ScrollEventArgs se)
		{
			base.OnScroll(se);
		}

		/// <summary>
		/// Raises the MouseWheel event.
		/// </summary>
		/// <param name="e">An MouseEventArgs that contains the event data.</param>
		protected override void  OnMouseWheel(System.Windows.Forms.MouseEventArgs e) 
		{
			base.OnMouseWheel(e);
			if (this.documentLoaded == false)
			{
				return;
			}
			// e.Delta / 2 is integer division done before the float conversion: a Delta of 120
			// gives 60, and a Delta of -120 gives -60, which moves the target to offsetX + 60.
			float DeltaTemp = e.Delta / 2;
			float y = (int)this.offsetX - DeltaTemp;
			// The scroll bar is moved before the PageCache check, so it can move even when no
			// pages are cached; SetScrollBarValue then skips the offset update.
			SetScrollBarValue(Win32Utilities.ScrollBarType.Vertical, y);
			if (this.PageCache == null)
			{
				return;
			}
			if (this.pageLayoutMode == PageLayoutMode.SinglePageDiscontinuous)
			{
				// A negative delta is a downward wheel turn, so the snap goes forward.
				if (DeltaTemp < 0.0f)
				{
					ScrollToPageAnchor(true, true);
				}
				else
				{
					ScrollToPageAnchor(false, true);
				}
			}
			if (this.pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous)
			{
				if (DeltaTemp < 0.0f)
				{
					ScrollToCurrentPage(true, true);
				}
				else
				{
					ScrollToCurrentPage(false, true);
				}
			}
		}

		/// <summary>
		/// Raises the paint event and draws the pages.
		/// </summary>
		/// <param name="e">PaintEventArgs</param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.documentLoaded == false)
			{
				return;
			}
			// Centers content narrower than the client area: content 500 wide at zoom 1.2 is 600,
			// and in an 800-wide client the shift is (800 - 600) / 2 = 100. The division is
			// integer division, done before the float cast.
			if (this.PageCache != null && this.PageCache.Pages.Count > 0)
			{
				int ChildWidth = 0;
				if (this.IsSwitchingView)
				{
					ChildWidth = (int)(PageCache.ContentWidth * zoomScale);
				}
				else
				{
					ChildWidth = (int)(SinglePagePanel.ContentWidth * zoomScale);
				}
				int ParentWidth = this.ClientSize.Width;
				if (ChildWidth > ParentWidth)
				{
					e.Graphics.TranslateTransform(0.0f, 0.0f);
				}
				else
				{
					e.Graphics.TranslateTransform((float)((ParentWidth - ChildWidth) / 2), 0);
				}
			}

			// Shifting by the negative scroll positions lets the page drawing use document
			// coordinates; this comes after the centering shift, so both add together.
			e.Graphics.TranslateTransform(-this.horizontalExtent, -this.offsetX);

			if (this.IsSwitchingView)
			{
				this.HandlePaint(this, e);
			}
			else
			{
				this.HandlePaint2(this, e);
			}
			// The scroll bars are recomputed after every paint.
			this.UpdateScrollBars();
		}

		/// <summary>
		/// Process Windows messages.
		/// </summary>
		/// <param name="m">The Windows Message to process.</param>
		protected override
			void WndProc(ref
			System.Windows.Forms.Message m)
		{
			// These are the standard Win32 message ids for vertical scroll, horizontal scroll and
			// resize.
			int WM_VSCROLL = 0x0115;
			int WM_HSCROLL = 0x0114;
			int WM_SIZE = 0x0005;
			// Until a document is loaded, every message goes to the default handling.
			if (IsDocumentLoaded == false)
			{
				base.WndProc(ref m);
				return;
			}

			int msg = m.Msg;
			// The low word of wParam holds the scroll-bar request code, such as line, page or
			// thumb-track.
			int LOWORD = (int)(long)m.WParam & 0xFFFF;
			ScrollInfo si = new ScrollInfo();
			si.structSize = (uint)Marshal.SizeOf(si);
			si.mask = Win32Utilities.Fmask.SIF_ALL;
			if (msg == WM_VSCROLL)
			{
				// In GetScrollInfo, bar 1 is the vertical bar and 0 the horizontal; for other
				// messages si stays zero-filled.
				NativeScrollMethods.GetScrollInfo(this.Handle, 1, ref si);
			}
			else if (msg == WM_HSCROLL)
			{
				NativeScrollMethods.GetScrollInfo(this.Handle, 0, ref si);
			}
			// The position before the request is kept, so the snap below can tell the direction of
			// the move.
			int nScrollValue = si.position;

			if (msg != WM_VSCROLL && msg != WM_HSCROLL)
			{
				if (msg == WM_SIZE)
				{
					// WM_SIZE only rebuilds the horizontal bar and does not reach base.WndProc.
					this.UpdateScrollBars2();
					return;
				}
				base.WndProc(ref m);
				return;
			}

			Win32Utilities.SBNotification ScrollEvent = (Win32Utilities.SBNotification)LOWORD;
			switch (ScrollEvent)
			{
				case Win32Utilities.SBNotification.SB_LINEUP:
					// A line step is a fixed 5 units in either direction.
					si.position = si.position - 5;
					break;
				case Win32Utilities.SBNotification.SB_LINEDOWN:
					si.position = si.position + 5;
					break;
				case Win32Utilities.SBNotification.SB_PAGEUP:
					int PrevPageNum = CurrentPageNumber;
					if (msg == WM_VSCROLL)
					{
						int oldpos = si.position;
						// CurrentPageNumber is 1-based, so the index is one less. A vertical page
						// step is that page's height times zoom; a horizontal page step is the
						// content width times zoom.
						int height = Pages[PrevPageNum - 1].GetBounds().Height;
						si.position = oldpos - (int)(height * zoomScale);
					}
					else
					{
						si.position = si.position - (int)(PageCache.ContentWidth * zoomScale);
					}
					break;
				case Win32Utilities.SBNotification.SB_PAGEDOWN:
					int CurPageNum = CurrentPageNumber;
					if (msg == WM_VSCROLL)
					{
						int Y = si.position;
						int _height = Pages[CurPageNum - 1].GetBounds().Height;
						si.position = Y + (int)(_height * zoomScale);
					}
					else
					{
						si.position = si.position + (int)(PageCache.ContentWidth * zoomScale);
					}
					break;
				case Win32Utilities.SBNotification.SB_THUMBPOSITION:
					break;
				case Win32Utilities.SBNotification.SB_THUMBTRACK:
					// During thumb dragging, trackPosition is used so the content follows the
					// thumb live; on SB_THUMBPOSITION the position is left unchanged.
					si.position = si.trackPosition;
					break;
				default:
					break;
			}

			if (msg == WM_HSCROLL)
			{
				this.SetScrollBarValue(Win32Utilities.ScrollBarType.Horizontal, (float)si.position);
				// Once loaded, scroll messages are handled here and never passed to base.WndProc.
				this.UpdateVisiblePages(si.position);
				return;
			}

			this.SetScrollBarValue(Win32Utilities.ScrollBarType.Vertical, (float)si.position);
			if (this.pageLayoutMode == PageLayoutMode.SinglePageDiscontinuous)
			{
				// A position larger than before means the view moved forward, so the snap goes to
				// the following page.
				if (si.position > nScrollValue)
				{
					this.ScrollToPageAnchor(true, false);
				}
				else
				{
					this.ScrollToPageAnchor(false, false);
				}
				this.UpdateScrollBars();
			}
			else if (this.pageLayoutMode == PageLayoutMode.TwoPageDiscontinuous)
			{
				if (si.position > nScrollValue)
				{
					this.ScrollToCurrentPage(true, false);
				}
				else
				{
					this.ScrollToCurrentPage(false, false);
				}
				this.UpdateScrollBars();
			}
		}

		/// <summary>
		/// Changes the value of a scroll bar based on the specified type.
		/// </summary>
		/// <param name="ScrollBar">One of the enumaration values.</param>
		/// <param name="Offset">The value to change the scroll bar by.</param>
        internal void SetScrollBarValue(Win32Utilities.ScrollBarType ScrollBar, float Offset)
        {
            ScrollInfo scrollInfo = new ScrollInfo();
            scrollInfo.structSize = (uint)Marshal.SizeOf(scrollInfo);
            // Only SIF_POS is set, so range and page size stay as they are; the final true asks
            // Windows to redraw the bar.
            scrollInfo.mask = Win32Utilities.Fmask.SIF_POS;
            switch (ScrollBar)
            {
                case Win32Utilities.ScrollBarType.Vertical:
                    if (Offset < 0.0f)
                    {
                        Offset = 0.0f;
                    }
                    // verticalScrollOffset is the upper limit, so positions stay between 0 and
                    // that value.
                    if (Offset > verticalScrollOffset)
                    {
                        Offset = verticalScrollOffset;
                    }
                    scrollInfo.position = (int)Offset;
                    NativeScrollMethods.SetScrollInfo(this.Handle, 1, ref scrollInfo, true);
                    // The native bar is already updated at this point, but offsetX changes only
                    // when pages are cached.
                    if (this.PageCache == null || this.PageCache.Pages.Count <= 0)
                        return;
                    this.offsetX = Offset;
                    this.Invalidate();
                    break;
                case Win32Utilities.ScrollBarType.Horizontal:
                    if (Offset < 0.0f)
                    {
                        Offset = 0.0f;
                    }
                    if (Offset > horizontalOffset)
                    {
                        Offset = horizontalOffset;
                    }
                    // The bar gets the truncated integer, while horizontalExtent keeps the float
                    // value that drawing uses.
                    scrollInfo.position = (int)Offset;
                    NativeScrollMethods.SetScrollInfo(this.Handle, 0, ref scrollInfo, true);
                    this.horizontalExtent = Offset;
                    this.Invalidate();
                    break;
                default:
                    break;
            }

        }

		/// <summary>
		/// Updates the range, page size and position of the horizontal scroll bar.
		/// </summary>
		internal void UpdateScrollBars2()
		{
			if (this.PageCache == null || this.PageCache.Pages.Count <= 0)
			{
				this.Invalidate();
				return;
			}

			int ChildWidth = 0;
			if (this.IsSwitchingView)
			{
				ChildWidth = (int)(PageCache.ContentWidth * zoomScale);
			}
			else if (this.currentPageView != null)
			{
				// When not switching views and currentPageView is null, ChildWidth stays 0 and the
				// bar is hidden below.
				ChildWidth = (int)(currentPageView.ContentWidth * zoomScale);
			}

			int ClientWidth = this.ClientSize.Width;
			int ParentWidth = 0;
			Control parent = this.Parent;
			if (parent != null)
			{
				ParentWidth = this.Parent.ClientSize.Width;
			}
			// ViewWidth is the smaller of the client and parent widths; with no parent it is 0, so
			// any content wider than zero shows the bar.
			int ViewWidth = ParentWidth > ClientWidth ? ClientWidth : ParentWidth;

			ScrollInfo scrollInfo = new ScrollInfo();
			scrollInfo.structSize = (uint)Marshal.SizeOf(scrollInfo);
			scrollInfo.mask = Win32Utilities.Fmask.SIF_RANGE | Win32Utilities.Fmask.SIF_PAGE | Win32Utilities.Fmask.SIF_POS;

			if (ChildWidth <= ViewWidth)
			{
				this.horizontalOffset = 0;
				this.horizontalExtent = 0.0f;
				NativeScrollMethods.ShowScrollBar(this.Handle, 0, 0);
				this.Invalidate();
				return;
			}

			// The maximum is the overflow plus the content width, with the page size set to
			// ChildWidth: content 1000 wide in a 600-wide view gives maximum 1400 and range 400.
			int maxValue = ChildWidth - ViewWidth + ChildWidth;
			scrollInfo.minimum = 0;
			scrollInfo.maximum = maxValue;
			if (this.horizontalExtent != 0.0f && this.horizontalOffset != 0)
			{
				// The old position is rescaled to the new range: position 100 in an old range of
				// 200 becomes 200 in a range of 400.
				this.horizontalExtent = this.horizontalExtent * (maxValue - ChildWidth) / this.horizontalOffset;
			}
			else
			{
				this.horizontalExtent = 0.0f;
			}
			if (this.horizontalExtent > maxValue)
			{
				this.horizontalExtent = maxValue;
			}
			scrollInfo.pageSize = (uint)ChildWidth;
			scrollInfo.position = (int)this.horizontalExtent;
			// horizontalOffset is stored as the overflow width, which is the horizontal limit
			// SetScrollBarValue clamps to.
			this.horizontalOffset = maxValue - ChildWidth;
			NativeScrollMethods.SetScrollInfo(this.Handle, 0, ref scrollInfo, true);
			this.Invalidate();
		}

    }
}
