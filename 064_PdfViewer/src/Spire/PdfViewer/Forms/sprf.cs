/*
 * Lays out a list of entries as rectangles for a PDF viewer control and paints the ones that fall
 * in the visible area. Layout methods stack entries vertically or in side-by-side pairs, then push
 * the content size and a vertical scroll range to the attached PdfDocumentViewer. At paint time
 * the caller supplies scroll offset, zoom and layout mode, which are stored before the visible
 * indices are chosen from the stored rectangles. Each chosen entry then draws itself under a zoom
 * transform, so painting reflects whatever rectangles the most recent layout pass wrote.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Spire.PdfViewer.Win32Utilities;

namespace Spire.PdfViewer.Forms
{
	[ToolboxItem(false)]
	internal class sprḟ : sprὭ
	{
		/// <summary>
		/// Added once to the largest entry width when content width is computed.
		/// </summary>
		private const int PageMarginX = 4;

		private const int PageMarginY = 4;

		/// <summary>
		/// Space above the first row and between stacked rows.
		/// </summary>
		private const int PageSpacing = 8;

		/// <summary>
		/// Horizontal gap between the left and right entry of a paired row.
		/// </summary>
		private const int PageGap = 16;

		private IContainer components;

		/// <summary>
		/// Read by the visible-index query to decide whether entries come in pairs.
		/// </summary>
		private PageLayoutMode pageLayout;

		private int contentHeight;

		private int contentWidth;

		internal int ᜍ;

		private PdfDocumentViewer viewer;

		internal bool ᜐ;

		private bool isActive;

		private bool redrawRequired = true;

		private sprឪ renderHelper = new sprឪ();

		private sprb layoutHelper = new sprb();

		private Dictionary<int, Bitmap> pageImageCache = new Dictionary<int, Bitmap>();

		/// <summary>
		/// Zoom from the last paint or direct set; painting compares against it to report whether
		/// the zoom changed.
		/// </summary>
		private float zoomFactor = 1f;

		public sprḟ()
		{
		}

		/// <summary>
		/// Returns the first entry whose scaled band contains offset; the band starts 10 units
		/// above the top, widened by another 8 zoomed units. Example: top 58, bottom 200, zoom 2
		/// accepts offsets 80 through 400. A negative offset or no match gives 0.
		/// </summary>
		internal int ᜀ(double offset, double zoom)
		{
			if (offset >= 0.0)
			{
				for (int i = 0; i < ai.Count; i++)
				{
					Rectangle topBounds = ai[i].ᜃ();
					int top = (int)((double)(topBounds.Top - 10) * zoom);
					Rectangle bottomBounds = ai[i].ᜃ();
					int bottom = (int)((double)bottomBounds.Bottom * zoom);
					if (offset >= (double)top - 8.0 * zoom && offset <= (double)bottom)
					{
						return i;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Collects indices to draw: the entry at offset and its partner when paired, then, in
		/// continuous modes, later entries until their summed scaled heights exceed the space left
		/// on screen, then earlier entries against the same running total.
		/// </summary>
		internal List<int> ᜀ(float offset, float zoom, PageLayoutMode layoutMode)
		{
			List<int> list = new List<int>();
			int firstPage = ᜀ((double)offset, (double)zoom);
			if (firstPage < 0)
			{
				firstPage = 0;
			}
			zoomFactor = zoom;
			list.Add(firstPage);
			// Pairing comes from the stored field, not layoutMode, so it relies on the paint
			// method assigning that field first.
			bool twoPages = pageLayout == PageLayoutMode.TwoPageContinuous || pageLayout == PageLayoutMode.TwoPageDiscontinuous;
			if (twoPages && firstPage + 1 < ai.Count)
			{
				list.Add(firstPage + 1);
			}
			if (layoutMode == PageLayoutMode.SinglePageDiscontinuous || layoutMode == PageLayoutMode.TwoPageDiscontinuous)
			{
				return list;
			}
			int remaining = viewer.ClientRectangle.Height;
			Rectangle firstBounds = ᜇ()[firstPage].ᜃ();
			int pageTop = (int)((float)firstBounds.Top * zoomFactor);
			// Space left is client height minus the first row's scaled height plus the part of
			// that row scrolled past the top. Example: client 600, zoom 1, top 8, height 400,
			// offset 100 gives hidden 100 and remaining 300.
			int hiddenPart = (int)(offset + 8f - (float)pageTop);
			if (twoPages && firstPage + 1 < ai.Count)
			{
				int rowHeight = Math.Max(ai[firstPage].ᜌ(), ai[firstPage + 1].ᜌ());
				remaining = (int)((float)remaining - (float)rowHeight * zoomFactor + (float)hiddenPart);
			}
			else
			{
				remaining = (int)((float)remaining - (float)ᜇ()[firstPage].ᜌ() * zoomFactor + (float)hiddenPart);
			}
			int covered = 0;
			int step = twoPages ? 2 : 1;
			if (remaining > 0)
			{
				for (int next = firstPage + step; next <= ᜇ().Count - 1; next += step)
				{
					list.Add(next);
					// A pair adds its taller scaled height with no spacing; a single entry adds
					// its scaled height plus 8 scaled.
					if (twoPages && next + 1 < ai.Count)
					{
						list.Add(next + 1);
						int leftHeight = (int)((float)ai[next].ᜃ().Height * zoomFactor);
						int rightHeight = (int)((float)ai[next + 1].ᜃ().Height * zoomFactor);
						covered += Math.Max(leftHeight, rightHeight);
					}
					else
					{
						covered += (int)((float)ᜇ()[next].ᜌ() * zoomFactor + 8f * zoomFactor);
					}
					if (covered > remaining)
					{
						break;
					}
				}
			}
			// The backward pass runs only when space was left, and covered carries over from the
			// forward pass.
			if (remaining <= 0)
			{
				return list;
			}
			for (int previous = firstPage - 1; previous >= 0; previous -= step)
			{
				list.Add(previous);
				// Uses previous - 1 >= 0, so page 0 is added as the left partner of page 1.
				if (twoPages && previous - 1 >= 0)
				{
					list.Add(previous - 1);
					int rightHeight = (int)((float)ai[previous].ᜃ().Height * zoomFactor);
					int leftHeight = (int)((float)ai[previous - 1].ᜃ().Height * zoomFactor);
					covered += Math.Max(rightHeight, leftHeight);
				}
				else
				{
					covered += (int)((float)ᜇ()[previous].ᜌ() * zoomFactor + 8f * zoomFactor);
				}
				if (covered > remaining)
				{
					break;
				}
			}
			return list;
		}

		/// <summary>
		/// Largest ᜁ() value over the entries plus PageMarginX; an empty list gives 4.
		/// </summary>
		private int GetMaxPageWidth()
		{
			int maxWidth = 0;
			for (int i = 0; i < ai.Count; i++)
			{
				maxWidth = Math.Max(ᜇ()[i].ᜁ(), maxWidth);
			}
			return maxWidth + PageMarginX;
		}

		private void InitializeComponent()
		{
			components = new Container();
		}

		/// <summary>
		/// Stacks entries at x 0 from top 8, each next top being the previous bottom plus 8, so
		/// heights 100 and 120 give tops 8 and 116. The step reads back the rectangle it just set.
		/// </summary>
		internal void ᜆ()
		{
			int top = PageSpacing;
			for (int i = 0; i < ai.Count; i++)
			{
				Rectangle bounds = new Rectangle(0, top, ai[i].ᜁ(), ai[i].ᜌ());
				ai[i].ᜀ(bounds);
				top += ai[i].ᜃ().Height + PageSpacing;
			}
		}

		public void ᜀ(PaintEventArgs paintArgs, float verticalOffset, float horizontalOffset, float zoom, PageLayoutMode layoutMode, bool highQuality)
		{
			if (ai.Count == 0)
			{
				return;
			}
			// Computed before zoomFactor is overwritten so entries learn whether the zoom differs
			// from the last paint.
			bool zoomChanged = zoomFactor != zoom;
			zoomFactor = zoom;
			pageLayout = layoutMode;
			Graphics graphics = paintArgs.Graphics;
			// Saving and restoring keeps the zoom scale from leaking into later drawing on the
			// same Graphics.
			GraphicsState gstate = graphics.Save();
			paintArgs.Graphics.ScaleTransform(zoom, zoom);
			foreach (int item in ᜀ(verticalOffset, zoom, layoutMode))
			{
				ai[item].ᜀ(paintArgs.Graphics, verticalOffset, zoom, zoomChanged, contentWidth, highQuality);
			}
			graphics.Restore(gstate);
		}

		/// <summary>
		/// Restacks vertically and sets sizes from the result; it indexes the last entry, so the
		/// list must not be empty.
		/// </summary>
		public void ᜈ()
		{
			ᜆ();
			ᜃ(GetMaxPageWidth());
			ᜂ(ai[ai.Count - 1].ᜃ().Bottom + 8);
			ᜍ = ᜊ();
			contentHeight = ᜊ();
			contentWidth = ᜋ();
		}

		/// <summary>
		/// Content height is last bottom plus 8 unscaled, while the scroll maximum adds 8 after
		/// scaling: bottom 1000 at zoom 1.5 gives 1508.
		/// </summary>
		public void ᜀ(float zoom)
		{
			ᜆ();
			contentWidth = GetMaxPageWidth();
			Rectangle lastBounds = ai[ai.Count - 1].ᜃ();
			contentHeight = lastBounds.Bottom + 8;
			ᜃ(contentWidth);
			ᜂ(contentHeight);
			if (viewer != null)
			{
				if (ᜋ() * zoom > viewer.Width)
				{
					viewer.ᜐ();
				}
				Rectangle bottomBounds = ai[ai.Count - 1].ᜃ();
				int scrollMaximum = (int)((float)bottomBounds.Bottom * zoom + 8f);
				viewer.ᜀ(ScrollBarType.Vertical, 0, scrollMaximum);
			}
			ᜍ = ᜊ();
		}

		/// <summary>
		/// Only records the zoom; no layout or scroll range is recomputed.
		/// </summary>
		public void ᜀ(double zoom)
		{
			zoomFactor = (float)zoom;
		}

		public int ᜃ()
		{
			return contentHeight;
		}

		public void ᜁ(int value)
		{
			contentHeight = value;
		}

		public int ᜂ()
		{
			return contentWidth;
		}

		public void ᜀ(int value)
		{
			contentWidth = value;
		}

		/// <summary>
		/// Creates the list on demand, so this accessor never returns null, even after disposal
		/// dropped it.
		/// </summary>
		public List<__nc21bd57d893080a55abd670e> ᜇ()
		{
			if (ai == null)
			{
				ai = new List<__nc21bd57d893080a55abd670e>();
			}
			return ai;
		}

		public void ᜀ(List<__nc21bd57d893080a55abd670e> value)
		{
			ai = value;
		}

		internal PdfDocumentViewer ᜅ()
		{
			return viewer;
		}

		internal void ᜀ(PdfDocumentViewer value)
		{
			viewer = value;
		}

		public bool ᜉ()
		{
			return isActive;
		}

		public void ᜁ(bool value)
		{
			isActive = value;
		}

		/// <summary>
		/// Gives the viewer focus on a mouse event once a document is loaded.
		/// </summary>
		protected void ᜀ(object sender, MouseEventArgs e)
		{
			if (viewer != null && viewer.IsDocumentLoaded && !viewer.Focused)
			{
				viewer.Focus();
			}
		}

		internal void ᜀ(PageLayoutMode layoutMode, float zoom)
		{
			pageLayout = layoutMode;
			switch (pageLayout)
			{
			case PageLayoutMode.SinglePageContinuous:
			case PageLayoutMode.SinglePageDiscontinuous:
			{
				ᜆ();
				ᜃ(GetMaxPageWidth());
				Rectangle lastBounds = ai[ai.Count - 1].ᜃ();
				// Single-page height is the last bottom without the trailing 8 the other paths
				// add.
				ᜂ(lastBounds.Bottom);
				break;
			}
			case PageLayoutMode.TwoPageContinuous:
			case PageLayoutMode.TwoPageDiscontinuous:
			{
				int count = ai.Count;
				int top = PageSpacing;
				int gap = PageGap;
				// The left entry keeps its old X; the right goes after the left's old width plus
				// 16, so left at 0 with width 600 puts the right at 616. Rows advance by the
				// taller entry plus 8. A lone entry is left unmoved.
				for (int i = 0; i < count - 1; i += 2)
				{
					__nc21bd57d893080a55abd670e leftPage = ai[i];
					__nc21bd57d893080a55abd670e rightPage = ai[i + 1];
					Rectangle leftOld = leftPage.ᜃ();
					Rectangle leftBounds = new Rectangle(leftOld.Left, top, leftPage.ᜁ(), leftPage.ᜌ());
					Rectangle rightBounds = new Rectangle(leftOld.Left + leftOld.Width + gap, top, rightPage.ᜁ(), rightPage.ᜌ());
					ai[i].ᜀ(leftBounds);
					ai[i + 1].ᜀ(rightBounds);
					int rowHeight = Math.Max(leftPage.ᜌ(), rightPage.ᜌ());
					top += rowHeight + PageSpacing;
				}
				// A trailing odd page gets its own row 8 below the previous row's bottom, keeping
				// its old X and size.
				if (ai.Count % 2 == 1 && ai.Count > 1)
				{
					int lastTop = top;
					__nc21bd57d893080a55abd670e lastPage = ai[ai.Count - 1];
					Rectangle lastOld = lastPage.ᜃ();
					lastPage.ᜀ(new Rectangle(lastOld.Left, lastTop, lastOld.Width, lastOld.Height));
				}
				// Room for two widest entries, the gap and 20 more.
				ᜃ(GetMaxPageWidth() * 2 + gap + 20);
				Rectangle lastBounds = ai[ai.Count - 1].ᜃ();
				ᜂ(lastBounds.Bottom + 8);
				break;
			}
			}
			if (viewer != null)
			{
				if (ᜋ() * zoom > viewer.Width)
				{
					viewer.ᜐ();
				}
				Rectangle bottomBounds = ai[ai.Count - 1].ᜃ();
				int scrollMaximum = (int)((float)bottomBounds.Bottom * zoom + 8f);
				viewer.ᜀ(ScrollBarType.Vertical, 0, scrollMaximum);
			}
		}

		/// <summary>
		/// Calls ᜉ() on each entry; nothing happens for a null or empty list.
		/// </summary>
		internal void ᜄ()
		{
			if (ai == null || ai.Count <= 0)
			{
				return;
			}
			foreach (__nc21bd57d893080a55abd670e item in ai)
			{
				item.ᜉ();
			}
		}

		/// <summary>
		/// With false, only runs ᜄ(); with true, passes disposal to each entry, then clears and
		/// drops the list, after which ᜇ() starts a new empty one.
		/// </summary>
		internal void ᜀ(bool disposing)
		{
			if (!disposing)
			{
				ᜄ();
				return;
			}
			if (ai == null || ai.Count <= 0)
			{
				return;
			}
			foreach (__nc21bd57d893080a55abd670e item in ai)
			{
				item.ᜀ(disposing);
			}
			ai.Clear();
			ai = null;
		}
	}
}
