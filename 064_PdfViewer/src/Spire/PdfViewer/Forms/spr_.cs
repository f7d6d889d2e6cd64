/*
 * Lays out document pages held in the inherited list al, either stacked in one column or paired
 * side by side, and tells the viewer how far the content scrolls. A layout method (ᜆ, ᜈ, or one of
 * the ᜀ overloads taking a zoom) must run before painting, because painting and page lookup read
 * the rectangles it stores on each entry. At paint time the scroll offset is mapped to a page, the
 * list of visible pages is built from it, and each is drawn under a zoom transform. The last zoom
 * and layout mode are kept between calls and steer the next paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Spire.PdfViewer;
using Spire.PdfViewer.Win32Utilities;
namespace Spire.PdfViewer.Forms {
	[ToolboxItem(false)]
	internal class sprḢ : sprὭ {
		#region Constants
		private const int PaddingX = 4;
		private const int PaddingY = 4;
		private const int PageSpacing = 8;
		private const int ColumnSpacing = 16;
		#endregion

		#region Data
		private IContainer components = null;
		private PageLayoutMode layoutMode;
		private int contentHeight, contentWidth;
		internal int ᜍ = 0;
		private PdfDocumentViewer viewer;
		internal bool ᜐ;
		private bool option = false;
		private bool defaultFlag = true;
		private sprឪ pageHelper = new sprឪ();
		private sprb layoutHelper = new sprb();
		private Dictionary<int, Bitmap> pageBitmaps = new Dictionary<int, Bitmap>();
		/// <summary>
		/// Last zoom seen; the paint method compares against it to tell entries whether the zoom
		/// has changed since the previous paint.
		/// </summary>
		private float zoomFactor = 1f;
		#endregion
		#region Construct and destruct
		public sprḢ() {
		}
		#endregion
		private void InitializeComponent() {
			this.components = new Container();
		}
		/// <summary>
		/// Returns the first page whose zoomed band contains the position, or 0 if none does.
		/// Example: zoom 2, Top 8, Bottom 108 gives a band from (8-10)*2-16 = -20 to 216, so
		/// position 100 maps to that page.
		/// </summary>
		internal int ᜀ(double position, double zoom) {
			if (position < 0) {
				return 0;
			}
			for (int pageIndex = 0; pageIndex < this.al.Count; pageIndex++) {
				int top = (int)((this.al[pageIndex].ᜃ().Top - 10) * zoom);
				int bottomMax = (int)(this.al[pageIndex].ᜃ().Bottom * zoom);
				if (position >= top - 8 * zoom && position <= bottomMax) {
					return pageIndex;
				}
			}
			return 0;
		}
		/// <summary>
		/// Stacks every page in one column at x 0, starting 8 units down with 8 units between
		/// pages; heights 100 then 200 give tops 8 and 116.
		/// </summary>
		internal void ᜆ() {
			int y = 8;
			for (int i = 0; i < this.al.Count; ++i) {
				this.al[i].ᜀ(new Rectangle(0, y, this.al[i].ᜁ(), this.al[i].ᜌ()));
				y += this.al[i].ᜃ().Height + 8;
			}
		}
		public void ᜀ(PaintEventArgs e, float scrollOffset, float secondaryOffset,
			float zoom, PageLayoutMode mode, bool renderOption) {
			// Nothing is drawn for an empty list; the state save and restore keep the zoom scaling
			// from leaking into later drawing on the same Graphics.
			if (this.al.Count == 0) return;

			// Checked before zoomFactor is overwritten, so it reflects whether this zoom differs
			// from the previous paint.
			bool changed = this.zoomFactor != zoom;
			this.zoomFactor = zoom;
			this.layoutMode = mode;
            Graphics g = e.Graphics;
            GraphicsState gs = g.Save();
            e.Graphics.ScaleTransform(zoom, zoom);
            {
			    List<int> temp = this.ᜀ(scrollOffset, zoom, mode);
                foreach (int pageIndex in temp)
                {
                    this.al[pageIndex].ᜀ(e.Graphics, scrollOffset, zoom, changed, this.contentWidth, renderOption);
                }
            }
            g.Restore(gs);
		}
		/// <summary>
		/// Reads the last entry, so it needs at least one page in al.
		/// </summary>
		public void ᜈ() {
			ᜆ();
			ᜃ(GetMaxPageWidth());
			ᜂ(al[al.Count - 1].ᜃ().Bottom + 8);
			this.ᜍ = ᜊ();
			this.contentHeight = ᜊ();
			this.contentWidth = ᜋ();
		}

		public void ᜀ(float zoom) {
			this.ᜆ();
			this.contentWidth = this.GetMaxPageWidth();
			// The extra 8 leaves the same gap below the last page as above the first.
			this.contentHeight = this.al[this.al.Count - 1].ᜃ().Bottom + 8;
			this.ᜃ(this.contentWidth);
			this.ᜂ(this.contentHeight);
			if (this.viewer != null) {
				int viewWidth = this.viewer.Width;
				if (this.ᜋ() * zoom > viewWidth) {
					this.viewer.ᜐ();
				}
				// Only the page bottom is scaled; the trailing 8 is added after zooming.
				int viewHeight = (int)(this.al[this.al.Count - 1].ᜃ().Bottom * zoom + 8f);
				this.viewer.ᜀ(ScrollBarType.Vertical, 0, viewHeight);
			}
			this.ᜍ = this.ᜊ();
		}
		/// <summary>
		/// Stores the zoom without re-laying out, so a later paint at this same zoom passes the
		/// changed flag as false.
		/// </summary>
		public void ᜀ(double zoom)
			{
				this.zoomFactor = (float)zoom;
			}
		#region prop
		public int ᜃ() { return this.contentHeight; }
		public void ᜁ(int value) { this.contentHeight = value; }
		public int ᜂ() { return this.contentWidth; }
		public void ᜀ(int value) { this.contentWidth = value; }
		/// <summary>
		/// Lazily creates the list, which also restores it after ᜀ(true) has set it to null.
		/// </summary>
		public List<sprḣ> ᜇ() { if (al == null) { this.al = new List<sprḣ>(); } return this.al; }
		public void ᜀ(List<sprḣ> value) { this.al = value; }
		internal PdfDocumentViewer ᜅ() { return this.viewer; }
		internal void ᜀ(PdfDocumentViewer value) { this.viewer = value; }
		public bool ᜉ() { return this.option; }
		public void ᜁ(bool value) { this.option = value; }
		#endregion

		/// <summary>
		/// Gives keyboard focus to the viewer on mouse input, but only once a document is loaded.
		/// </summary>
		protected void ᜀ(object sender, MouseEventArgs e) {
			if (viewer != null && !this.viewer.Focused && this.viewer.IsDocumentLoaded)
			{
				this.viewer.Focus();
			}
		}
		internal void ᜀ(PageLayoutMode mode, float zoom) {
			int X = 16;
			int y = 8;
			int pageIndex = 0;
			this.layoutMode = mode;
			switch (this.layoutMode) {
				case PageLayoutMode.SinglePageContinuous:
				case PageLayoutMode.SinglePageDiscontinuous:
					this.ᜆ();
					this.ᜃ(this.GetMaxPageWidth());
					// Unlike ᜀ(float), no 8-unit bottom margin is added in this mode.
					this.ᜂ(this.al[this.al.Count - 1].ᜃ().Bottom);
					break;
				case PageLayoutMode.TwoPageContinuous:
				case PageLayoutMode.TwoPageDiscontinuous:
					int pagesCount = this.al.Count;
					y = 8;
					X = 16;
					pageIndex = 0;
					// Pairs are placed side by side: the left page keeps its current Left, and the
					// right page starts 16 units past the left page's right edge. Each row
					// advances by the taller page plus 8, so heights 100 and 120 at y 8 move the
					// next row to 136.
					while (pageIndex < pagesCount - 1) {
						sprḣ leftPage = this.al[pageIndex];
						sprḣ rightPage = this.al[pageIndex + 1];
						Rectangle leftRectangle = new Rectangle(leftPage.ᜃ().Left, y, leftPage.ᜁ(), leftPage.ᜌ());
						Rectangle rightRectangle = new Rectangle(leftPage.ᜃ().Left + leftPage.ᜃ().Width + X, y, rightPage.ᜁ(), rightPage.ᜌ());
						this.al[pageIndex].ᜀ(leftRectangle);
						this.al[pageIndex + 1].ᜀ(rightRectangle);

						int pageMaxHeight = Math.Max(leftPage.ᜌ(), rightPage.ᜌ());
						y += pageMaxHeight + 8;
						pageIndex += 2;
					}
					// An odd trailing page goes alone below the last full row. Its top is the
					// next row position, below the taller page of that row.
					if (this.al.Count % 2 == 1 && this.al.Count > 1) {
						sprḣ lastPage = this.al[this.al.Count - 1];
						int lastTop = y;
						lastPage.ᜀ(new Rectangle(lastPage.ᜃ().Left, lastTop, lastPage.ᜃ().Width, lastPage.ᜃ().Height));
					}
					// Reserves room for two of the widest pages, the 16-unit gap and 20 more
					// units.
					this.ᜃ(this.GetMaxPageWidth() * 2 + X + 20);
					this.ᜂ(this.al[this.al.Count - 1].ᜃ().Bottom + 8);
					break;
			}

			if (viewer != null)
			{
				int viewWidth = this.viewer.Width;
				if (this.ᜋ() * zoom > viewWidth) {
					this.viewer.ᜐ();
				}
				int viewHeight = (int)(this.al[this.al.Count - 1].ᜃ().Bottom * zoom + 8f);
				this.viewer.ᜀ(ScrollBarType.Vertical, 0, viewHeight);
			}
		}
		private int GetMaxPageWidth() {
			int maxWidth = 0;
			for (int i = 0; i < al.Count; ++i) {
				maxWidth = Math.Max(this.ᜇ()[i].ᜁ(), maxWidth);
			}
			// Adds 4 to the widest page; an empty list yields 4.
			return 4 + maxWidth;
		}

		internal List<int> ᜀ(float offset, float zoom, PageLayoutMode mode) {
			List<int> temp = new List<int>();
			int page = this.ᜀ((double)offset, (double)zoom);
			if (page < 0) {
				page = 0;
			}
			this.zoomFactor = zoom;
			temp.Add(page);
			bool twoPages = this.layoutMode == PageLayoutMode.TwoPageContinuous || this.layoutMode == PageLayoutMode.TwoPageDiscontinuous;
			if (twoPages && page + 1 < this.al.Count) {
				temp.Add(page + 1);
			}
			// Discontinuous modes show only the current page or pair.
			if (mode == PageLayoutMode.SinglePageDiscontinuous || mode == PageLayoutMode.TwoPageDiscontinuous) {
				return temp;
			}
            // Continuous modes read the viewer here, so it must have been set.
            Rectangle fR = this.viewer.ClientRectangle;
            int height = fR.Height;
            Rectangle sR = this.ᜇ()[page].ᜃ();
			int pageTopOffset = (int)(sR.Top * this.zoomFactor);

			// Example: zoom 1, page top 8, offset 50, viewport 600, page height 500 gives
			// offsetInPage 50 and remaining 600-500+50 = 150.
			int offsetInPage = (int)(offset + 8f - pageTopOffset);
			int remaining;
			if (twoPages && page + 1 < this.al.Count) {
				int firstRowHeight = Math.Max(this.al[page].ᜌ(), this.al[page + 1].ᜌ());
				remaining = (int)(height - firstRowHeight * this.zoomFactor + offsetInPage);
			} else {
				remaining = (int)(height - this.ᜇ()[page].ᜌ() * this.zoomFactor + offsetInPage);
			}
			if (remaining <= 0) {
				return temp;
			}
			int covered = 0;
			int step = twoPages ? 2 : 1;
			// Adds following pages or pairs until their zoomed heights exceed the space left below
			// the current one.
			for (int next = page + step; next <= this.ᜇ().Count - 1; next += step) {
				temp.Add(next);
				if (twoPages && next + 1 < this.al.Count) {
					temp.Add(next + 1);
					covered += Math.Max((int)(this.al[next].ᜃ().Height * this.zoomFactor), (int)(this.al[next + 1].ᜃ().Height * this.zoomFactor));
				} else {
					covered += (int)(this.ᜇ()[next].ᜌ() * this.zoomFactor + 8f * this.zoomFactor);
				}
				if (covered > remaining) {
					break;
				}
			}
			// Shares the covered counter with the forward walk, so if that walk already passed
			// remaining, only one earlier step is added.
			for (int previous = page - 1; previous >= 0; previous -= step) {
				temp.Add(previous);
				if (twoPages && previous - 1 >= 0) {
					temp.Add(previous - 1);
					covered += Math.Max((int)(this.al[previous].ᜃ().Height * this.zoomFactor), (int)(this.al[previous - 1].ᜃ().Height * this.zoomFactor));
				} else {
					covered += (int)(this.ᜇ()[previous].ᜌ() * this.zoomFactor + 8f * this.zoomFactor);
				}
				if (covered > remaining) {
					break;
				}
			}
            return temp;
		}

        internal void ᜄ()
        {
            if (this.al == null || this.al.Count <= 0)
            {
                return;
            }
            foreach (sprḣ page in this.al)
            {
                page.ᜉ();
            }
        }
        /// <summary>
        /// false only calls ᜉ() on each entry; true calls ᜀ(true) on each, then clears and drops
        /// the list.
        /// </summary>
        internal void ᜀ(bool release)
        {
            if (!release)
            {
                this.ᜄ();
                return;
            }
            if (this.al == null || this.al.Count <= 0)
            {
                return;
            }
            foreach (sprḣ page in this.al)
            {
                page.ᜀ(release);
            }
            this.al.Clear();
            this.al = null;
        }
	}
}
