/*
 * Lays out a list onto a canvas or across pages, visiting the items depth first through any nested
 * sublists and drawing each item's marker and text. DrawInRectangle (or the inherited LayoutCore
 * path) reaches LayoutContent, which runs one pass per page: it raises the begin and end page
 * events and calls LayoutItems, and LayoutItems calls DrawItem for each item. The fields hold the
 * shared state across those calls: the current list, item index, accumulated indent, available
 * size, inherited brush, pen, font and format, and the column width for ordered markers. The nmr
 * stack saves a parent's state when a sublist is entered and restores it when the sublist is done.
 * When an item overflows a page, its leftover text is kept in LayoutState so the next pass can
 * continue it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class PdfListLayouter : LayoutWidgetBase
{
	/// <summary>
	/// The cast yields null if the widget given to the base constructor is not a PdfListBase, and
	/// LayoutContent dereferences it without a check.
	/// </summary>
	public PdfListBase CurrentList
	{
		get
		{
			return LayoutWidget as PdfListBase;
		}
	}

	public PdfListLayouter(PdfListBase list)
		: base(list)
	{
		// nmr holds one saved frame per open parent list. nmy stays true until a begin-page
		// handler runs, and it gates PaginateBounds in LayoutContent.
		nmr = new Stack<SavedListFrame>();
		nmy = true;
	}

	public void DrawAtPoint(PdfCanvas canvas, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInRectangle(canvas, bounds);
	}

	public void DrawAtLocation(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInRectangle(canvas, bounds);
	}

	public void DrawInRectangle(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		// The canvas is stored before layout because, with no page in the parameters,
		// LayoutContent keeps drawing on this canvas.
		nmo = canvas;
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		pdfLayoutParams.Format = new PdfTextLayout();
		// OnePage makes LayoutContent leave its page loop after the first pass.
		pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
		LayoutCore(pdfLayoutParams);
	}

	protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
	{
		nmw = param.Page;
		nmv = param.Bounds;
		RectangleF initialBounds = param.Bounds;
		// An empty size with a page means "to the page edge": a 500x700 client area with bounds at
		// (50,100) gives a 450x600 area.
		if (initialBounds.Size == SizeF.Empty && nmw != null)
		{
			nmv.Size = nmw.GetClientSize();
			nmv.Width -= nmv.X;
			nmv.Height -= nmv.Y;
		}
		if (nmw != null)
		{
			nmo = nmw.Canvas;
		}
		// A new state has no carried-over remainder, and its running top is the start of the
		// bounds.
		LayoutState state = new LayoutState();
		state.nnx = false;
		state.nny = nmv.Y;
		nmq = CurrentList;
		nmt = CurrentList.Indent;
		// List settings override the fields first; black and the default font are applied only
		// where the list leaves them null.
		ApplyListStyle(CurrentList);
		if (CurrentList.Brush == null)
		{
			nmz = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			nnb = PdfNewDocument.DefaultFont;
		}
		if (nmq is PdfSortedList)
		{
			// Measuring every number up front gives nnd, a shared column width, so ordered markers
			// line up when drawn.
			nnd = GetMaxMarkerWidth(nmq as PdfSortedList, nmr);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		// nmp is set only by LayoutItems, once every item at every nesting level is done.
		while (!nmp)
		{
			// A begin-page handler may cancel the pass or replace nmv, so the running top is
			// re-read afterwards.
			bool cancel = RaiseBeginPageLayout(nmv, nmw, nmq);
			state.nny = nmv.Y;
			ListEndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutItems(state);
				endArgs = RaiseEndPageLayout(nmv, nmw, nmq);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (onePage || cancel)
			{
				break;
			}
			if (nmw == null || nmp)
			{
				continue;
			}
			// A next page supplied by the end-page handler takes precedence over GetNewPage.
			if (endArgs != null && endArgs.NextPage != null)
			{
				nmw = endArgs.NextPage;
			}
			else
			{
				nmw = GetNewPage(nmw);
			}
			nmo = nmw.Canvas;
			// Bounds are refilled from the new page only when the caller passed an empty size;
			// otherwise nmv carries over, including the Y that DrawItem reset to 0 on overflow.
			RectangleF pageBounds = param.Bounds;
			if (pageBounds.Size == SizeF.Empty)
			{
				nmv.Size = nmw.GetClientSize();
				nmv.Width -= nmv.X;
				nmv.Height -= nmv.Y;
			}
			// PaginateBounds apply only while nmy is true, that is, only while no begin-page
			// handler has been raised.
			if (param.Format != null && param.Format.UsePaginateBounds && nmy)
			{
				nmv = param.Format.PaginateBounds;
			}
		}
		// The frame stack is emptied so a later layout with this layouter starts with no parent
		// lists.
		nmr.Clear();
		// The result keeps the final left edge and width, takes its top from the state, and takes
		// its height from nmu, the total that LayoutItems stores on completion.
		RectangleF resultBounds = new RectangleF(nmv.X, state.nny, nmv.Width, nmu);
		return new PdfLayoutResult(nmw, resultBounds);
	}

	/// <summary>
	/// Lays out each item's number in measure-only mode and returns the widest, or -1 for an empty
	/// list. With StartNumber 5 and three items, it measures indexes 5, 6 and 7.
	/// </summary>
	private float GetMaxMarkerWidth(PdfSortedList list, Stack<SavedListFrame> frames)
	{
		float maxWidth = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult result = LayoutOrderedMarker(list, list.Items[i], i + list.Marker.StartNumber, frames, true);
			if (maxWidth < result.ActualSize.Width)
			{
				maxWidth = result.ActualSize.Width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// Only non-null settings replace the fields; a null keeps whatever was inherited from the
	/// enclosing list or an earlier item.
	/// </summary>
	private void ApplyListStyle(PdfListBase list)
	{
		if (list.Brush != null)
		{
			nmz = list.Brush;
		}
		if (list.Pen != null)
		{
			nna = list.Pen;
		}
		if (list.Font != null)
		{
			nnb = list.Font;
		}
		if (list.StringFormat != null)
		{
			nnc = list.StringFormat;
		}
	}

	/// <summary>
	/// Used when entering a sublist so the sublist inherits the owning item's style. ApplyListStyle
	/// runs after it, so the sublist's own settings win.
	/// </summary>
	private void ApplyItemStyle(PdfListItem item)
	{
		if (item.Brush != null)
		{
			nmz = item.Brush;
		}
		if (item.Pen != null)
		{
			nna = item.Pen;
		}
		if (item.Font != null)
		{
			nnb = item.Font;
		}
		if (item.StringFormat != null)
		{
			nnc = item.StringFormat;
		}
	}

	/// <summary>
	/// Walks the items iteratively using nms and nmr, which persist across pages. y and itemHeight
	/// chain the positions: DrawItem places each item at the previous height plus the previous y,
	/// then sets both for the next item. It returns early on overflow so the next page resumes the
	/// same item.
	/// </summary>
	private LayoutState LayoutItems(LayoutState state)
	{
		float itemHeight = 0f;
		float totalHeight = 0f;
		float y = nmv.Y;
		float x = nmv.X;
		nmx = nmv.Size;
		// The usable width is the bounds width minus the indent accumulated over all nesting
		// levels.
		nmx.Width -= nmt;
		while (true)
		{
			if (nms < nmq.Items.Count)
			{
				PdfListItem item = nmq.Items[nms];
				// The begin-item event is skipped when the item is a continuation from the
				// previous page.
				if (nmw != null && !state.nnx)
				{
					RaiseBeginItemLayout(item, nmw);
				}
				DrawItem(ref state, x, nmq, nms, nmt, nmr, item, ref itemHeight, ref y);
				// An item that overflowed adds 0, because DrawItem zeroes its height in that case.
				totalHeight += itemHeight;
				if (state.nnx)
				{
					return state;
				}
				if (nmw != null)
				{
					RaiseEndItemLayout(item, nmw);
				}
				// Clearing nob lets the next item draw its marker; nob only suppresses redrawing
				// the marker of a split item.
				state.nob = false;
				// Before descending, the current list, index and style are saved. For an ordered
				// list, bqg() at this index and nnd are saved as well, so hierarchical numbers and
				// the column width can be restored.
				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					SavedListFrame frame;
					if (nmq is PdfSortedList)
					{
						PdfSortedList sortedList = nmq as PdfSortedList;
						// CurrentIndex is set first so the value saved through bqg() belongs to
						// this item.
						sortedList.Marker.CurrentIndex = nms;
						frame = new SavedListFrame(nmq, nms, sortedList.Marker.bqg());
						frame.nnr(nmz);
						frame.nnr(nnb);
						frame.nnr(nnc);
						frame.nnr(nna);
						frame.nnp = nnd;
					}
					else
					{
						frame = new SavedListFrame(nmq, nms);
						frame.nnr(nmz);
						frame.nnr(nnb);
						frame.nnr(nnc);
						frame.nnr(nna);
					}
					nmr.Push(frame);
					nmq = item.SubList;
					if (nmq is PdfSortedList)
					{
						nnd = GetMaxMarkerWidth(nmq as PdfSortedList, nmr);
					}
					// -1 is used because the nms++ below turns it into 0, the sublist's first
					// item.
					nms = -1;
					// Indents add up: a parent indent of 10 and a sublist indent of 15 give 25,
					// and the width shrinks by the extra 15.
					nmt += nmq.Indent;
					nmx.Width -= nmq.Indent;
					ApplyItemStyle(item);
					ApplyListStyle(nmq);
				}
				nms++;
			}
			else if (nmr.Count != 0)
			{
				// Resuming at the saved index plus one continues after the item that owned the
				// sublist. The indent is removed before nmq is reassigned, because nmq.Indent must
				// still refer to the sublist.
				SavedListFrame frame = nmr.Pop();
				nms = frame.nnq() + 1;
				nmt -= nmq.Indent;
				nmx.Width += nmq.Indent;
				nnd = frame.nnp;
				nmz = frame.nnu();
				nna = frame.nnr();
				nnb = frame.nnv();
				nnc = frame.nnw();
				nmq = frame.nns();
			}
			else
			{
				// When nothing remains at any level, the total height is recorded and nmp ends the
				// page loop in LayoutContent.
				nmu = totalHeight;
				nmp = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Resolves the item's style, measures the marker, sizes and draws the text, and decides
	/// whether the item is complete. If it is not, the remainders are stored in state and the
	/// position is reset for the next page. Finally it places the marker against the text.
	/// </summary>
	private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<SavedListFrame> frames, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// The item's top is the previous item's height plus its y, and its left edge is the
		// accumulated indent past the bounds' left edge.
		float top = height + y;
		float left = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF size = nmx;
		string text = item.Text;
		string markerText = null;
		PdfBrush brush = nmz;
		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		PdfPen pen = nna;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		PdfFontBase font = nnb;
		if (item.Font != null)
		{
			font = item.Font;
		}
		PdfStringFormat format = nnc;
		if (item.StringFormat != null)
		{
			format = item.StringFormat;
		}
		// With a page, layout stops when the width is gone or narrower than the font size; for
		// example, a width of 10 with a 12-point font throws.
		if ((nmx.Width <= 0f || nmx.Width < font.Size) && nmw != null)
		{
			throw new Exception(PdfNamedAction.b("", 6));
		}
		// Reducing the height by the previous item's height keeps the fit checks below based on
		// the space still left.
		nmx.Height -= height;
		PdfMarkerBase marker;
		// Only PdfList and PdfSortedList are handled here; the marker is read from whichever of
		// the two the list is.
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		// On a continuation, the text and marker text are the remainders that the previous page
		// left in the state.
		if (state.nnx)
		{
			text = state.nnz;
			markerText = state.noa;
		}
		bool fits = true;
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), nmx);
			left += markerResult.ActualSize.Width;
			state.noc = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			fits = true;
		}
		else
		{
			// A null result comes from an image or template marker, whose size
			// LayoutUnorderedMarker set to a font-size square. Ordered lists advance by nnd so
			// every number occupies the same column.
			markerResult = GetMarkerLayout(index, list, frames, item);
			if (markerResult == null)
			{
				left += (marker as PdfMarker).Size.Width;
				state.noc = (marker as PdfMarker).Size.Width;
				markerHeight = (marker as PdfMarker).Size.Height;
				if (nmw != null)
				{
					fits = markerHeight < nmx.Height;
				}
			}
			else
			{
				if (list is PdfSortedList)
				{
					left += nnd;
					state.noc = nnd;
				}
				else
				{
					left += markerResult.ActualSize.Width;
					state.noc = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (nmw != null)
				{
					fits = markerHeight < nmx.Height;
				}
				// A marker that laid out nothing is treated as not fitting.
				if (markerResult.Empty)
				{
					fits = false;
				}
			}
		}
		// Whenever no marker remainder is carried over, fits is forced back to true, so the marker
		// checks above only affect continuations.
		if (IsNullOrEmpty(markerText))
		{
			fits = true;
		}
		// The text width is the available width minus the marker width and the item's TextIndent,
		// or the list's TextIndent if the item's is 0. For example, 400 - 20 - 5 = 375.
		if (text != null && fits)
		{
			size = nmx;
			size.Width -= state.noc;
			if (item.TextIndent != 0f)
			{
				size.Width -= item.TextIndent;
			}
			else
			{
				size.Width -= textIndent;
			}
			if ((size.Width <= 0f || size.Width < font.Size) && nmw != null)
			{
				throw new Exception(PdfNamedAction.b("", 6));
			}
			float textLeft = left;
			// Right to left, the text moves back by the marker width, and by the indent as well
			// for right or center alignment.
			if (marker.RightToLeft)
			{
				textLeft -= state.noc;
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					textLeft -= indent;
				}
			}
			else if (item.TextIndent != 0f)
			{
				textLeft += item.TextIndent;
			}
			else
			{
				textLeft += textIndent;
			}
			// Without a page, a copy of the format is set to left alignment, so the shared format
			// object is not changed.
			if (nmw == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}
			textResult = layouter.Layout(text, font, format, size);
			RectangleF textBounds = new RectangleF(textLeft, top, size.Width, size.Height);
			// After drawing through the canvas's ajne, y becomes this item's top, so the next item
			// is placed below it.
			nmo.ajne(textResult, font, pen, brush, textBounds, format);
			y = top;
			textHeight = textResult.ActualSize.Height;
		}
		height = (textHeight < markerHeight) ? markerHeight : textHeight;
		// The item is complete only if neither the text nor the marker left a remainder and the
		// marker fit.
		if ((textResult == null || IsNullOrEmpty(textResult.Remainder)) && (markerResult == null || IsNullOrEmpty(markerResult.Remainder)) && fits)
		{
			state.nnx = false;
		}
		else
		{
			// On overflow, y, height and the bounds' Y are zeroed so the continuation starts at
			// the top of the next page. If the whole text came back unchanged, fits is cleared so
			// no marker is drawn here.
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.nnz = textResult.Remainder;
				if (textResult.Remainder == item.Text)
				{
					fits = false;
				}
			}
			else if (fits)
			{
				state.nnz = null;
			}
			else
			{
				state.nnz = item.Text;
			}
			if (markerResult != null)
			{
				state.noa = markerResult.Remainder;
			}
			else
			{
				state.noa = null;
			}
			state.nnx = true;
			state.nny = 0f;
			nmv.Y = 0f;
		}
		// nod is the x where the marker's right edge goes, moved to where aligned text actually
		// starts. For centered text with left 30, width 300 and text width 100, nod is 30 + 150 -
		// 50 = 130.
		if (textResult != null)
		{
			state.nod = left;
			if (format != null)
			{
				switch (format.Alignment)
				{
				case PdfTextAlignment.Center:
					state.nod = left + size.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					state.nod = left + size.Width - textResult.ActualSize.Width;
					break;
				}
			}
			if (marker.RightToLeft)
			{
				state.nod += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.nod += item.TextIndent;
				}
				else
				{
					state.nod += textIndent;
				}
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					state.nod -= indent;
				}
			}
		}
		// A custom-string marker is drawn whenever it has a layout result, whether or not it fit,
		// and the method then returns.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, top, state.nod);
				state.nob = true;
				state.noc = markerResult.ActualSize.Width;
			}
			return;
		}
		// The marker is skipped when it did not fit or was already drawn for this item on an
		// earlier page.
		if (!fits || state.nob)
		{
			return;
		}
		bool drawn = DrawMarker(list, item, markerResult, top, state.nod);
		state.nob = drawn;
		if (list is PdfSortedList)
		{
			state.noc = markerResult.ActualSize.Width;
		}
		else
		{
			state.noc = (marker as PdfMarker).Size.Width;
		}
	}

	/// <summary>
	/// Returns true for both null and the empty string.
	/// </summary>
	private static bool IsNullOrEmpty(string text)
	{
		if (text != null)
		{
			return text == string.Empty;
		}
		return true;
	}

	/// <summary>
	/// Item events go to the root list's bqs, not to the sublist that owns the item.
	/// </summary>
	private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		CurrentList.bqs(args);
	}

	private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		CurrentList.bqs(args);
	}

	/// <summary>
	/// Returns null unless the list asks for end-page events and a page exists; LayoutContent
	/// treats null as neither a cancel nor a next page.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs result = null;
		if (CurrentList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult layoutResult = new PdfLayoutResult(page, bounds);
			result = new ListEndPageLayoutEventArgs(layoutResult, list);
			CurrentList.bof((EndPageLayoutEventArgs)result);
		}
		return result;
	}

	/// <summary>
	/// A handler may cancel the page and replace the bounds. Raising the event clears nmy, which
	/// turns off PaginateBounds for later pages.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool result = false;
		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.bof((BeginPageLayoutEventArgs)args);
			result = args.Cancel;
			nmv = args.Bounds;
			nmy = false;
		}
		return result;
	}

	private PdfStringLayoutResult GetMarkerLayout(int index, PdfListBase list, Stack<SavedListFrame> frames, PdfListItem item)
	{
		PdfStringLayoutResult result;
		if (!(list is PdfSortedList))
		{
			SizeF markerSize = SizeF.Empty;
			result = LayoutUnorderedMarker(list, item, ref markerSize);
		}
		else
		{
			result = LayoutOrderedMarker(list, item, index, frames, false);
		}
		return result;
	}

	/// <summary>
	/// CustomString lays out the marker text. Image and template styles return null and set a
	/// font-size square. Other styles lay out marker.btg() in ZapfDingbats, and a pen grows ajti by
	/// twice its width in each dimension, so 10x10 with a pen of 1 becomes 12x12.
	/// </summary>
	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();
		switch (marker.Style)
		{
		case PdfUnorderedMarkerStyle.CustomString:
			result = layouter.Layout(marker.Text, font, format, nmx);
			break;
		case PdfUnorderedMarkerStyle.CustomImage:
			markerSize = new SizeF(font.Size, font.Size);
			marker.Size = markerSize;
			break;
		case PdfUnorderedMarkerStyle.CustomTemplate:
			markerSize = new SizeF(font.Size, font.Size);
			marker.Size = markerSize;
			break;
		default:
		{
			PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			result = layouter.Layout(marker.btg(), symbolFont, null, nmx);
			marker.Size = result.ActualSize;
			if (marker.Pen != null)
			{
				float width = result.ActualSize.Width + 2f * marker.Pen.Width;
				result.ajti = new SizeF(width, result.ActualSize.Height + 2f * marker.Pen.Width);
			}
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Builds bqg() plus Suffix, or an empty string for style None. With MarkerHierarchy, it walks
	/// the saved frames from the innermost out (Stack.ToArray order) and prepends each frame's
	/// nnt() and the parent's Delimiter: "2", "." and "3)" give "2.3)". The walk stops at a parent
	/// that is not ordered or has style None, or after a parent without MarkerHierarchy. When
	/// measuring it uses the full width; when drawing, nnd and the column format.
	/// </summary>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int index, Stack<SavedListFrame> frames, bool measureOnly)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = index;
		string text = string.Empty;
		if (sortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = string.Concat(sortedList.Marker.bqg(), sortedList.Marker.Suffix);
		}
		if (sortedList.MarkerHierarchy)
		{
			SavedListFrame[] savedFrames = frames.ToArray();
			for (int i = 0; i < savedFrames.Length; i++)
			{
				SavedListFrame frame = savedFrames[i];
				PdfSortedList parentList = frame.nns() as PdfSortedList;
				if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = parentList.Marker;
				text = string.Concat(frame.nnt(), marker.Delimiter, text);
				if (!parentList.MarkerHierarchy)
				{
					break;
				}
			}
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		sortedList = list as PdfSortedList;
		marker = sortedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		SizeF size = new SizeF(nmx.Width, nmx.Height);
		if (!measureOnly)
		{
			size.Width = nnd;
			format = GetOrderedMarkerFormat(marker, format);
		}
		return layouter.Layout(text, font, format, size);
	}

	/// <summary>
	/// Works on a copy or a new format so the marker's and item's formats are not changed. It
	/// aligns right, or left for right to left, only when the marker has no StringFormat of its
	/// own; without a page it aligns left.
	/// </summary>
	private PdfStringFormat GetOrderedMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
	{
		if (format != null)
		{
			format = (PdfStringFormat)format.Clone();
		}
		else
		{
			format = new PdfStringFormat();
		}
		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft)
			{
				format.Alignment = PdfTextAlignment.Left;
			}
		}
		if (nmw == null && format != null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// When the list font is taller than the marker, y moves down by half the difference to center
	/// the marker: 20 and 12 shift it by 4. It returns true in every case.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ajti.Height)
		{
			y += list.Font.Size / 2f - markerResult.ajti.Height / 2f;
			markerResult.ajti.Height += y;
		}
		if (list is PdfSortedList)
		{
			DrawOrderedMarker(list, markerResult, item, x, y);
		}
		else
		{
			DrawUnorderedMarker(list, markerResult, item, x, y);
		}
		return true;
	}

	/// <summary>
	/// Draws the marker so that it ends at x. Image and template markers (null result) are drawn as
	/// a font-size square through marker.btg. Symbol styles go through marker.btg with a
	/// ZapfDingbats UnicodeFont, and custom strings through the canvas's ajne.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker marker = pdfList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		if (markerResult == null)
		{
			marker.Size = new SizeF(font.Size, font.Size);
			PointF imageLocation = new PointF(x - font.Size, y);
			marker.btg(nmo, imageLocation, brush, pen);
			return null;
		}
		PointF location = new PointF(x - markerResult.ActualSize.Width, y);
		marker.Size = markerResult.ActualSize;
		if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
		{
			marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			marker.btg(nmo, location, brush, pen);
		}
		else
		{
			RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
			nmo.ajne(markerResult, font, pen, brush, bounds, format);
		}
		return null;
	}

	/// <summary>
	/// Draws the number in a box nnd wide whose right edge is x, using the column format so numbers
	/// line up.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PointF location = new PointF(x - nnd, y);
		RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
		bounds.Width = nnd;
		format = GetOrderedMarkerFormat(marker, format);
		nmo.ajne(markerResult, font, pen, brush, bounds, format);
		return markerResult;
	}

	/// <summary>
	/// The font is chosen in this order: the marker's, then the item's, then the inherited one. The
	/// choice is written back to marker.Font, so later items reuse it even if their own fonts
	/// differ.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase result = marker.Font;
		if (marker.Font == null)
		{
			result = item.Font;
			if (item.Font == null)
			{
				result = nnb;
			}
		}
		marker.Font = result;
		return result;
	}

	/// <summary>
	/// Same order as the font, marker then item then inherited, but without writing the result
	/// back.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat result = marker.StringFormat;
		if (marker.StringFormat == null)
		{
			result = item.StringFormat;
			if (item.StringFormat == null)
			{
				result = nnc;
			}
		}
		return result;
	}

	/// <summary>
	/// Same order as the font, marker then item then inherited, without writing the result back.
	/// </summary>
	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen result = marker.Pen;
		if (marker.Pen == null)
		{
			result = item.Pen;
			if (item.Pen == null)
			{
				result = nna;
			}
		}
		return result;
	}

	/// <summary>
	/// Same order as the font, marker then item then inherited, without writing the result back.
	/// </summary>
	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush result = marker.Brush;
		if (marker.Brush == null)
		{
			result = item.Brush;
			if (item.Brush == null)
			{
				result = nmz;
			}
		}
		return result;
	}
}
