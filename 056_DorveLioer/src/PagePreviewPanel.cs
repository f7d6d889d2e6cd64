/*
 * Stacks pages vertically with 8-unit gaps, scales the content size by a shared zoomFactor, picks
 * the pages that fall inside the document viewer's client area, and paints them. Painting a page
 * also places child controls on the viewer for its hyperlinks, internal links and one search
 * highlight. These controls are named "_page_index" or "__", and UpdateControlVisibility uses
 * those names to show or hide them. Page-space rectangles become pixels by multiplying by 4/3 and
 * then by zoomFactor. Link clicks and HighlightRegion raise PageSelected with a location in zoomed
 * content coordinates. UpdateLayout reads the last page, so it must run after Pages has been
 * filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Spire.DorveLioer.Forms;

[ToolboxItem(false)]
internal class PagePreviewPanel
{
	private IContainer components;

	private DocDocumentViewer documentViewer;

	private List<PageRenderer> pages;

	private int lastOffsetY;

	private double contentHeight;

	private double contentWidth;

	private int viewHeight;

	private int viewWidth;

	private int offsetY;

	private int offsetX;

	/// <summary>
	/// Set by SetScrollOffset and subtracted from each page's zoomed top when overlay controls are
	/// placed, so overlays move with the scrolled content.
	/// </summary>
	private int scrollOffset;

	private Cursor linkCursor;

	private Cursor hyperlinkCursor;

	/// <summary>
	/// Shared scale for layout, hit tests and overlay placement; SetZoomFactor, GetVisiblePages and
	/// PaintPages all overwrite it.
	/// </summary>
	internal float zoomFactor = 1f;

	/// <summary>
	/// One-based page number of the current search highlight; -1 means no highlight.
	/// </summary>
	private int highlightPage = -1;

	private RectangleF highlightRect = default(RectangleF);

	[DllImport("user32.dll")]
	private static extern int SendMessage(IntPtr A_0, int A_1, int A_2, int A_3);

	internal event SelectionHandler PageSelected;

	/// <summary>
	/// Created on first access, so callers never see null; FindPageIndexByY and
	/// FindPageIndexByPosition read the field directly and skip the search while it is still null.
	/// </summary>
	internal List<PageRenderer> Pages
	{
		get
		{
			if (this.pages == null)
			{
				this.pages = new List<PageRenderer>();
			}
			return this.pages;
		}
	}

	internal int ContentHeight
	{
		get
		{
			return (int)this.contentHeight;
		}
	}

	internal int ContentWidth
	{
		get
		{
			return (int)this.contentWidth;
		}
	}

	public int ViewHeight
	{
		get
		{
			return this.viewHeight;
		}
	}

	public int ViewWidth
	{
		get
		{
			return this.viewWidth;
		}
	}

	public int OffsetX
	{
		get
		{
			return this.offsetX;
		}
		set
		{
			this.offsetX = value;
		}
	}

	public int OffsetY
	{
		get
		{
			return this.offsetY;
		}
		set
		{
			this.offsetY = value;
		}
	}

	internal DocDocumentViewer DocumentViewer
	{
		get
		{
			return this.documentViewer;
		}
		set
		{
			this.documentViewer = value;
		}
	}

	private void InitializeComponent()
	{
		this.components = new Container();
	}

	public PagePreviewPanel()
	{
		this.InitializeComponent();
		// Each cursor is built from a resource byte array wrapped in a MemoryStream.
		this.linkCursor = new Cursor(new MemoryStream(Resources.LinkCursor));
		this.hyperlinkCursor = new Cursor(new MemoryStream(Resources.HyperlinkCursor));
	}

	/// <summary>
	/// With no subscribers this does nothing.
	/// </summary>
	internal void RaisePageSelected(PagePointEventArgs A_0)
	{
		if (this.PageSelected != null)
		{
			this.PageSelected(this, A_0);
		}
	}

	/// <summary>
	/// Returns the widest page width plus 4, or just 4 when there are no pages.
	/// </summary>
	private double GetMaxPageWidth()
	{
		double result = 0.0;
		for (int i = 0; i < this.Pages.Count; i++)
		{
			result = Math.Max((double)this.Pages[i].PageBounds.Width, result);
		}
		return result + 4.0;
	}

	/// <summary>
	/// Page i's top is 8 plus, for every earlier page, its PageBounds height plus 8. Each advance
	/// reads PageBounds before that page's new rectangle is assigned. For two pages of height 100,
	/// the tops are 8 and 116.
	/// </summary>
	private void LayoutPages()
	{
		float num = 8f;
		for (int i = 0; i < this.Pages.Count; i++)
		{
			RectangleF rectangleF = new RectangleF(0f, num, this.Pages[i].Width, this.Pages[i].Height);
			num += this.Pages[i].PageBounds.Height + 8f;
			this.Pages[i].PageBounds = rectangleF;
		}
	}

	/// <summary>
	/// A_0 is a scroll position and A_1 a zoom. Page i matches from (Top - 8) * zoom less another 8
	/// * zoom, down to Bottom * zoom. The first match wins, and negative or unmatched positions
	/// give 0. Example: Top 8, Bottom 108, zoom 1 gives the band -8..108, so 50 returns 0.
	/// </summary>
	internal int HitTestPage(double A_0, double A_1)
	{
		int result;
		if (A_0 >= 0.0)
		{
			for (int i = 0; i < this.Pages.Count; i++)
			{
				int num = (int)((this.Pages[i].PageBounds.Top - 8f) * A_1);
				int num2 = (int)(this.Pages[i].PageBounds.Bottom * A_1);
				if (A_0 >= (double)num - 8.0 * A_1 && A_0 <= (double)num2)
				{
					return i;
				}
			}
			result = 0;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Starts with the page at scroll position A_0, then adds neighbours until their zoomed heights
	/// plus gaps exceed the space left under that page, and adds one extra page. The backward pass
	/// keeps the same running total, so once the forward pass has overflowed it still adds the
	/// previous page and, if it exists, the one before it.
	/// </summary>
	internal List<int> GetVisiblePages(float A_0, float A_1)
	{
		List<int> list = new List<int>();
		int num = this.HitTestPage((double)A_0, (double)A_1);
		if (num < 0)
		{
			num = 0;
		}
		this.zoomFactor = A_1;
		list.Add(num);
		int height = this.DocumentViewer.ClientRectangle.Height;
		int num3 = (int)(this.Pages[num].PageBounds.Top * this.zoomFactor);
		// How far the scroll position lies inside the first page; the remaining height is the
		// client height minus the unseen part of that page.
		int num4 = (int)(A_0 + 8f - (float)num3);
		// Example: client 600, zoom 1, page height 500, top 8, A_0 0 gives num4 0 and 100 pixels
		// left. The next page (508 with its gap) overflows at once, so the result is [0, 1, 2].
		height = (int)((float)height - this.Pages[num].Height * this.zoomFactor + (float)num4);
		int num5 = 0;
		if (height <= 0)
		{
			return list;
		}
		for (int i = num + 1; i <= this.Pages.Count - 1; i++)
		{
			list.Add(i);
			num5 += (int)(this.Pages[i].Height * this.zoomFactor + 8f * this.zoomFactor);
			if (num5 > height)
			{
				if (i + 1 <= this.Pages.Count - 1)
				{
					list.Add(i + 1);
				}
				break;
			}
		}
		for (int num2 = num - 1; num2 >= 0; num2--)
		{
			list.Add(num2);
			num5 += (int)(this.Pages[num2].Height * this.zoomFactor + 8f * this.zoomFactor);
			if (num5 > height)
			{
				if (num2 - 1 >= 0)
				{
					list.Add(num2 - 1);
				}
				break;
			}
		}
		return list;
	}

	/// <summary>
	/// A_1 is the vertical scroll, A_2 the horizontal scroll and A_3 the zoom. The empty-page check
	/// matters, because GetVisiblePages indexes Pages directly.
	/// </summary>
	internal void PaintPages(PaintEventArgs A_0, float A_1, float A_2, float A_3)
	{
		if (this.Pages.Count == 0)
		{
			return;
		}
		// Compared before the assignment; GetVisiblePages also writes zoomFactor, so comparing
		// later would always report no change.
		bool change = this.zoomFactor != A_3;
		this.zoomFactor = A_3;
		Graphics g = A_0.Graphics;
		GraphicsState state = g.Save();
		List<int> list = this.GetVisiblePages(A_1, A_3);
		// Visibility is settled before overlays are moved, so controls for pages that scrolled
		// away are hidden first.
		this.UpdateControlVisibility(list);
		foreach (int num in list)
		{
			this.Pages[num].ZoomLevel = (double)this.ViewWidth;
			this.UpdateHyperlinks(this.Pages[num].PageRects, num, A_2);
			this.UpdateLinks(this.Pages[num].Matches, num, A_2);
			bool firstPage = num == 0;
			this.Pages[num].RenderPage(A_0.Graphics, A_3, change, (float)this.viewWidth, firstPage);
			// The highlight is handled after rendering each page and, whatever page is passed, it
			// repositions the single "__" highlight control.
			this.UpdateSearchHighlight(this.Pages[num].StringPositions, num, A_2, A_0);
		}
		g.Restore(state);
	}

	internal void SetScrollOffset(int A_0)
	{
		this.scrollOffset = A_0;
	}

	/// <summary>
	/// Uses the stored zoomFactor. Unlike HitTestPage, it does not widen the band by a second gap,
	/// and any position at or above 8 returns 0.
	/// </summary>
	internal int FindPageIndexByY(double A_0)
	{
		if (A_0 > 8.0)
		{
			if (this.pages != null)
			{
				for (int i = 0; i < this.pages.Count; i++)
				{
					double num = (this.pages[i].PageBounds.Top - 8.0) * this.zoomFactor;
					double num2 = this.pages[i].PageBounds.Bottom * this.zoomFactor;
					if (A_0 >= num && A_0 <= num2)
					{
						return i;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// The same band test as FindPageIndexByY, done in float arithmetic.
	/// </summary>
	internal int FindPageIndexByPosition(float A_0)
	{
		if (A_0 > 8f)
		{
			if (this.pages != null)
			{
				for (int i = 0; i < this.pages.Count; i++)
				{
					float num = (float)(this.pages[i].PageBounds.Top - 8.0) * this.zoomFactor;
					float num2 = this.pages[i].PageBounds.Bottom * this.zoomFactor;
					if (A_0 >= num && A_0 <= num2)
					{
						return i;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Needs at least one page, because the height comes from the last page's bottom. Example: last
	/// Bottom 1016 at zoom 1.5 gives (1016 + 8) * 1.5 = 1536. Offsets and view size are all set to
	/// the content size.
	/// </summary>
	public void UpdateLayout()
	{
		this.LayoutPages();
		this.contentWidth = this.GetMaxPageWidth() * (double)this.zoomFactor;
		this.contentHeight = (double)((this.Pages[this.Pages.Count - 1].PageBounds.Bottom + 8f) * this.zoomFactor);
		this.OffsetX = (int)this.contentWidth;
		this.OffsetY = (int)this.contentHeight;
		this.viewWidth = (int)this.contentWidth;
		this.viewHeight = (int)this.contentHeight;
		this.lastOffsetY = this.OffsetY;
	}

	internal void SetZoomFactor(double A_0)
	{
		this.zoomFactor = (float)A_0;
	}

	/// <summary>
	/// Control names are "_page_" plus the list index i, not the entry. Every entry of one
	/// dictionary therefore maps to the same control, and later entries only move it.
	/// </summary>
	private void UpdateHyperlinks(List<Dictionary<string, RectangleF>> A_0, int A_1, float A_2)
	{
		string key = "_" + A_1.ToString() + "_";
		if (A_0 == null || A_0.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < A_0.Count; i++)
		{
			Dictionary<string, RectangleF> dictionary = A_0[i];
			using (Dictionary<string, RectangleF>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, RectangleF> keyValuePair = enumerator.Current;
					string name = key + i.ToString();
					Size clientSize = this.DocumentViewer.ClientSize;
					float num;
					// Pages narrower than the client area are centred. Example: client 1000, page
					// width 600, zoom 1 gives a left margin of 200; wider pages get 0.
					if ((float)clientSize.Width - this.Pages[A_1].PageBounds.Width * this.zoomFactor >= 0f)
					{
						clientSize = this.DocumentViewer.ClientSize;
						num = ((float)clientSize.Width - this.Pages[A_1].PageBounds.Width * this.zoomFactor) / 2f;
					}
					else
					{
						num = 0f;
					}
					float num2 = num;
					// Zoomed page top minus the scroll offset; the link's own Y is added to this.
					// Example: Y 72 at zoom 1 adds 96.
					float num3 = this.Pages[A_1].PageBounds.Top * this.zoomFactor - (float)this.scrollOffset;
					// Search includes nested controls, so an existing overlay is reused and only
					// its bounds are recomputed.
					Control[] array = this.DocumentViewer.Controls.Find(name, true);
					if (array == null || array.Length == 0)
					{
						HyperlinkControl hyperlink = new HyperlinkControl(Resources.LinkImage);
						this.DocumentViewer.Controls.Add(hyperlink);
						hyperlink.Click += this.OnHyperlinkClick;
						hyperlink.Top = (int)(keyValuePair.Value.Y * 4f / 3f * this.zoomFactor + num3);
						hyperlink.Left = (int)(keyValuePair.Value.X * 4f / 3f * this.zoomFactor - A_2 + num2);
						hyperlink.Width = (int)(keyValuePair.Value.Width * 4f / 3f * this.zoomFactor);
						hyperlink.Height = (int)(keyValuePair.Value.Height * 4f / 3f * this.zoomFactor);
						hyperlink.Cursor = this.hyperlinkCursor;
						hyperlink.Name = name;
						hyperlink.SetTarget(keyValuePair.Key);
						hyperlink.BringToFront();
					}
					else
					{
						array[0].Top = (int)(keyValuePair.Value.Y * 4f / 3f * this.zoomFactor + num3);
						array[0].Left = (int)(keyValuePair.Value.X * 4f / 3f * this.zoomFactor - A_2 + num2);
						array[0].Width = (int)(keyValuePair.Value.Width * 4f / 3f * this.zoomFactor);
						array[0].Height = (int)(keyValuePair.Value.Height * 4f / 3f * this.zoomFactor);
					}
				}
			}
		}
	}

	private void OnHyperlinkClick(object A_0, EventArgs A_1)
	{
		((HyperlinkControl)A_0).OpenLink();
	}

	/// <summary>
	/// Every child control except ProgressControl is either shown and raised, or hidden. The choice
	/// uses the '_'-separated parts of the control's name and the list of visible page indexes.
	/// </summary>
	private void UpdateControlVisibility(List<int> A_0)
	{
		IEnumerator enumerator = this.DocumentViewer.Controls.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Control control = (Control)enumerator.Current;
				string[] array = control.Name.Split(new char[]
				{
					'_'
				}, StringSplitOptions.RemoveEmptyEntries);
				if (this.DocumentViewer.ProgressControl != control)
				{
					if ((array.Length == 3 && A_0.Contains(int.Parse(array[1]))) || array[0] == "_")
					{
						control.Visible = true;
						control.BringToFront();
					}
					else
					{
						control.Visible = false;
					}
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	private Bitmap CropImage(Image A_0, float A_1, float A_2, float A_3, float A_4, float A_5, float A_6, float A_7, float A_8)
	{
		Image image = A_0;
		Bitmap bitmap = new Bitmap((int)A_3, (int)A_4);
		Graphics graphics = Graphics.FromImage(bitmap);
		RectangleF rect = new RectangleF(new PointF(A_1, A_2), new SizeF(A_3, A_4));
		RectangleF rectangleF = new RectangleF(new PointF(A_5, A_6), new SizeF(A_7, A_8));
		graphics.DrawImage(image, rect, rectangleF, GraphicsUnit.Pixel);
		return bitmap;
	}

	/// <summary>
	/// Only entries whose one-based PageNumber equals this page index plus one are placed. An
	/// overlay is created only when its destination is non-empty, and it stores TargetPage and the
	/// destination offset for OnLinkClick.
	/// </summary>
	private void UpdateLinks(List<Dictionary<string, LinkRegion>> A_0, int A_1, float A_2)
	{
		string key = "_" + A_1.ToString() + "_";
		if (A_0 == null || A_0.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < A_0.Count; i++)
		{
			Dictionary<string, LinkRegion> dictionary = A_0[i];
			using (Dictionary<string, LinkRegion>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, LinkRegion> current = enumerator.Current;
					if (current.Value.PageNumber != A_1 + 1)
					{
						continue;
					}
					string name = key + i.ToString();
					Size clientSize = this.DocumentViewer.ClientSize;
					float num;
					if ((float)clientSize.Width - this.Pages[A_1].PageBounds.Width * this.zoomFactor >= 0f)
					{
						clientSize = this.DocumentViewer.ClientSize;
						num = ((float)clientSize.Width - this.Pages[A_1].PageBounds.Width * this.zoomFactor) / 2f;
					}
					else
					{
						num = 0f;
					}
					float num2 = num;
					float num3 = this.Pages[A_1].PageBounds.Top * this.zoomFactor - (float)this.scrollOffset;
					// Names follow the UpdateHyperlinks pattern, so a hyperlink control with the
					// same page and index is the one found and moved here.
					Control[] array = this.DocumentViewer.Controls.Find(name, true);
					if (array == null || array.Length == 0)
					{
						RectangleF rectangleF = current.Value.Destination;
						if (!rectangleF.IsEmpty)
						{
							ImageOverlayControl overlay = new ImageOverlayControl(Resources.LinkImage);
							overlay.Top = (int)(current.Value.Bounds.Y * 4f / 3f * this.zoomFactor + num3);
							overlay.Left = (int)(current.Value.Bounds.X * 4f / 3f * this.zoomFactor - A_2 + num2);
							overlay.Width = (int)(current.Value.Bounds.Width * 4f / 3f * this.zoomFactor);
							overlay.Height = (int)(current.Value.Bounds.Height * 4f / 3f * this.zoomFactor);
							overlay.Cursor = this.linkCursor;
							// Alpha 25 keeps the page visible under the clickable overlay.
							overlay.BackColor = Color.FromArgb(25, 255, 255, 255);
							overlay.PageIndex = current.Value.TargetPage;
							overlay.ImageOffset = new PointF(current.Value.Destination.X, current.Value.Destination.Y);
							overlay.Name = name;
							overlay.BringToFront();
							overlay.Click += this.OnLinkClick;
							this.DocumentViewer.Controls.Add(overlay);
						}
					}
					else
					{
						array[0].Top = (int)(current.Value.Bounds.Y * 4f / 3f * this.zoomFactor + num3);
						array[0].Left = (int)(current.Value.Bounds.X * 4f / 3f * this.zoomFactor - A_2 + num2);
						array[0].Width = (int)(current.Value.Bounds.Width * 4f / 3f * this.zoomFactor);
						array[0].Height = (int)(current.Value.Bounds.Height * 4f / 3f * this.zoomFactor);
					}
				}
			}
		}
	}

	/// <summary>
	/// PageIndex is one-based, hence num - 1. The destination is converted from points to pixels,
	/// added to the target page's top, scaled by zoomFactor and sent through PageSelected.
	/// </summary>
	private void OnLinkClick(object A_0, EventArgs A_1)
	{
		int num = ((ImageOverlayControl)A_0).PageIndex;
		PointF pointF = ((ImageOverlayControl)A_0).ImageOffset;
		UnitConverter converter = UnitConverter.FromPoints((double)pointF.X);
		PointF point = new PointF((float)converter.ToPixels(), (float)UnitConverter.FromPoints((double)((ImageOverlayControl)A_0).ImageOffset.Y).ToPixels());
		PointF p = new PointF(point.X * this.zoomFactor, (this.Pages[num - 1].PageBounds.Top + point.Y) * this.zoomFactor);
		PagePointEventArgs args = new PagePointEventArgs();
		args.Location = p;
		this.RaisePageSelected(args);
	}

	/// <summary>
	/// The A_0 list is not used, and A_1 is replaced by the stored highlight's zero-based page.
	/// Nothing happens unless a highlight is set with a non-empty rectangle.
	/// </summary>
	private void UpdateSearchHighlight(List<StringPosition> A_0, int A_1, float A_2, PaintEventArgs A_3)
	{
		if (this.highlightPage >= 0 && !this.highlightRect.IsEmpty)
		{
			A_1 = this.highlightPage - 1;
			string name = "__";
			RectangleF rectangleF = this.highlightRect;
			Size clientSize = this.DocumentViewer.ClientSize;
			float num;
			if ((float)clientSize.Width - this.Pages[A_1].PageBounds.Width * this.zoomFactor >= 0f)
			{
				clientSize = this.DocumentViewer.ClientSize;
				num = ((float)clientSize.Width - this.Pages[A_1].PageBounds.Width * this.zoomFactor) / 2f;
			}
			else
			{
				num = 0f;
			}
			float num2 = num;
			float num3 = this.Pages[A_1].PageBounds.Top * this.zoomFactor - (float)this.scrollOffset;
			Control[] array = this.DocumentViewer.Controls.Find(name, true);
			if (array != null && array.Length > 0)
			{
				array[0].Top = (int)(rectangleF.Y * 4f / 3f * this.zoomFactor + num3);
				array[0].Left = (int)(rectangleF.X * 4f / 3f * this.zoomFactor - A_2 + num2);
				array[0].Width = (int)(rectangleF.Width * 4f / 3f * this.zoomFactor);
				array[0].Height = (int)(rectangleF.Height * 4f / 3f * this.zoomFactor);
			}
			else
			{
				// Only reached when no "__" control exists; this label keeps the default
				// background colour.
				Label label = new Label();
				label.Top = (int)(rectangleF.Y * 4f / 3f * this.zoomFactor + num3);
				label.Left = (int)(rectangleF.X * 4f / 3f * this.zoomFactor - A_2 + num2);
				label.Width = (int)(rectangleF.Width * 4f / 3f * this.zoomFactor);
				label.Height = (int)(rectangleF.Height * 4f / 3f * this.zoomFactor);
				label.BringToFront();
				label.Name = name;
				this.DocumentViewer.Controls.Add(label);
			}
		}
	}

	/// <summary>
	/// Resets the highlight state only; any "__" label stays until RemoveHighlights removes it.
	/// </summary>
	internal void ClearHighlight()
	{
		this.highlightPage = -1;
		this.highlightRect = default(RectangleF);
	}

	/// <summary>
	/// A_0 is a one-based page number and A_1 a rectangle in page units. The label is placed at the
	/// zoomed page top with no scroll offset or centring, and the next PaintPages call moves it to
	/// the scrolled, centred position.
	/// </summary>
	internal void HighlightRegion(int A_0, RectangleF A_1)
	{
		string name = "__";
		this.highlightPage = A_0;
		this.highlightRect = A_1;
		RectangleF rectangleF = this.Pages[A_0 - 1].PageBounds;
		double num = (double)(rectangleF.Top * this.zoomFactor);
		UnitConverter converter = UnitConverter.FromPoints((double)A_1.X);
		PointF point = new PointF((float)converter.ToPixels(), (float)UnitConverter.FromPoints((double)A_1.Y).ToPixels());
		PointF p = new PointF(point.X * this.zoomFactor, (this.Pages[A_0 - 1].PageBounds.Top + point.Y) * this.zoomFactor);
		Control[] array = this.DocumentViewer.Controls.Find(name, true);
		// Find never returns null for a valid key here, so the Length check decides between moving
		// the existing label and creating one.
		if (array != null)
		{
			if (array.Length > 0)
			{
				array[0].Top = (int)((float)A_1.Y * 4f / 3f * this.zoomFactor + num);
				array[0].Left = (int)((float)A_1.X * 4f / 3f * this.zoomFactor);
				array[0].Width = (int)((float)A_1.Width * 4f / 3f * this.zoomFactor);
				array[0].Height = (int)((float)A_1.Height * 4f / 3f * this.zoomFactor);
			}
			else
			{
				Label label = new Label();
				// Translucent yellow, alpha 80 of 255.
				label.BackColor = Color.FromArgb(80, 255, 255, 0);
				label.Name = name;
				label.Top = (int)((float)A_1.Y * 4f / 3f * this.zoomFactor + num);
				label.Left = (int)((float)A_1.X * 4f / 3f * this.zoomFactor);
				label.Width = (int)((float)A_1.Width * 4f / 3f * this.zoomFactor);
				label.Height = (int)((float)A_1.Height * 4f / 3f * this.zoomFactor);
				label.BringToFront();
				this.DocumentViewer.Controls.Add(label);
			}
		}
		// The event carries the highlight's zoomed content position, so a subscriber can scroll it
		// into view.
		PagePointEventArgs args = new PagePointEventArgs();
		args.Location = p;
		this.RaisePageSelected(args);
	}

	/// <summary>
	/// Clears the highlight state and removes the first "__" control found, so later paints no
	/// longer recreate or move it.
	/// </summary>
	internal void RemoveHighlights()
	{
		string name = "__";
		this.highlightPage = -1;
		this.highlightRect = default(RectangleF);
		Control[] array = this.DocumentViewer.Controls.Find(name, true);
		if (array != null && array.Length > 0)
		{
			this.DocumentViewer.Controls.Remove(array[0]);
		}
	}
}
