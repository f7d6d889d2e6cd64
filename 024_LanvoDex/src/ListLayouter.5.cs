/*
 * Lays out a PdfListBase and its nested sublists onto one or more pages, or straight onto a
 * canvas, drawing each item's marker and text. LayoutPages runs one pass per page and calls
 * LayoutItems. LayoutItems walks the items depth-first, using the xku stack to save the parent
 * list, index and style when it enters a sublist. LayoutItem measures and draws one item. When an
 * item does not fit, it stores the leftover text in LayoutState and returns early, and the next
 * page resumes that same item. Fields such as xkt, xkv, xkw, xla and the style fields xlc to xlf
 * hold the walk position and the current style between these calls.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class ListLayouter : GridLayouterBase
{
	/// <summary>
	/// Casts the value from kjf to PdfListBase; the as cast yields null if that value is not a
	/// list.
	/// </summary>
	public PdfListBase GetCurrentList()
	{
		return kjf() as PdfListBase;
	}

	/// <summary>
	/// Starts with an empty nesting stack. xlb is true so that PaginateBounds may apply until a
	/// BeginPageLayout handler supplies its own bounds.
	/// </summary>
	public ListLayouter(PdfListBase list)
		: base(list)
	{
		xku = new Stack<ListStackEntry>();
		xlb = true;
	}

	/// <summary>
	/// Wraps the point in bounds of empty size and hands off to DrawInBounds.
	/// </summary>
	public void DrawAt(PdfCanvas canvas, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInBounds(canvas, bounds);
	}

	public void DrawAtPoint(PdfCanvas canvas, PointF point)
	{
		RectangleF bounds = new RectangleF(point, SizeF.Empty);
		DrawInBounds(canvas, bounds);
	}

	/// <summary>
	/// Draws onto a given canvas rather than a page, always as a single-page layout. A null canvas
	/// throws before any state is touched.
	/// </summary>
	public void DrawInBounds(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		xkr = canvas;
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		pdfLayoutParams.Format = new PdfTextLayout();
		pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
		kjh(pdfLayoutParams);
	}

	/// <summary>
	/// Runs one pass per page until xks reports that every item, including nested ones, is done.
	/// The returned rectangle runs from the last pass's start Y, with height xkx.
	/// </summary>
	protected override PdfLayoutResult LayoutPages(PdfLayoutParams param)
	{
		xkz = param.Page;
		xky = param.Bounds;
		// An empty bounds size means the client area of the page, less the offset. For example, a
		// client width of 595 with X = 50 gives a width of 545.
		if (param.Bounds.Size == SizeF.Empty && xkz != null)
		{
			xky.Size = xkz.GetClientSize();
			xky.Width -= xky.X;
			xky.Height -= xky.Y;
		}
		if (xkz != null)
		{
			xkr = xkz.Canvas;
		}
		LayoutState state = new LayoutState();
		state.xma = false;
		state.xmb = xky.Y;
		xkt = GetCurrentList();
		xkw = GetCurrentList().Indent;
		ApplyListStyle(GetCurrentList());
		// Black and the document's default font are fallbacks used only when the list itself sets
		// no brush or font.
		if (GetCurrentList().Brush == null)
		{
			xlc = PdfBrushes.Black;
		}
		if (GetCurrentList().Font == null)
		{
			xle = PdfNewDocument.DefaultFont;
		}
		// Ordered markers all share one column width, the widest marker, so the item texts line
		// up.
		if (xkt is PdfSortedList)
		{
			xlg = MeasureMaxMarkerWidth(xkt as PdfSortedList, xku);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!xks)
		{
			// A BeginPageLayout handler can cancel this page or replace the bounds. state.xmb
			// records where this pass starts.
			bool cancel = RaiseBeginPageLayout(xky, xkz, xkt);
			state.xmb = xky.Y;
			ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = null;
			if (!cancel)
			{
				state = LayoutItems(state);
				listEndPageLayoutEventArgs = RaiseEndPageLayout(xky, xkz, xkt);
				cancel = listEndPageLayoutEventArgs != null && listEndPageLayoutEventArgs.Cancel;
			}
			// A one-page layout stops after the first pass even if items remain.
			if (onePage || cancel)
			{
				break;
			}
			if (xkz == null || xks)
			{
				continue;
			}
			// A NextPage set by an EndPageLayout handler takes priority over the page returned by
			// kjh.
			if (listEndPageLayoutEventArgs != null && listEndPageLayoutEventArgs.NextPage != null)
			{
				xkz = listEndPageLayoutEventArgs.NextPage;
			}
			else
			{
				xkz = kjh(xkz);
			}
			xkr = xkz.Canvas;
			if (param.Bounds.Size == SizeF.Empty)
			{
				xky.Size = xkz.GetClientSize();
				xky.Width -= xky.X;
				xky.Height -= xky.Y;
			}
			// PaginateBounds replace the bounds on later pages only while no BeginPageLayout
			// handler has supplied bounds.
			if (param.Format != null && param.Format.UsePaginateBounds && xlb)
			{
				xky = param.Format.PaginateBounds;
			}
		}
		// Clears the nesting stack so the layouter can be run again from a clean state.
		xku.Clear();
		RectangleF rectangleF = new RectangleF(xky.X, state.xmb, xky.Width, xkx);
		return new PdfLayoutResult(xkz, rectangleF);
	}

	/// <summary>
	/// Lays out every marker in measure-only mode and keeps the widest. For example, with 3 items
	/// and StartNumber 1, markers 1 to 3 are measured. An empty list returns -1.
	/// </summary>
	private float MeasureMaxMarkerWidth(PdfSortedList list, Stack<ListStackEntry> stack)
	{
		float result = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult pdfStringLayoutResult = LayoutOrderedMarker(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
			if (result < pdfStringLayoutResult.ActualSize.Width)
			{
				result = pdfStringLayoutResult.ActualSize.Width;
			}
		}
		return result;
	}

	/// <summary>
	/// Overrides the current style only with the values the list actually sets, so unset values
	/// inherit from the enclosing list.
	/// </summary>
	private void ApplyListStyle(PdfListBase list)
	{
		if (list.Brush != null)
		{
			xlc = list.Brush;
		}
		if (list.Pen != null)
		{
			xld = list.Pen;
		}
		if (list.Font != null)
		{
			xle = list.Font;
		}
		if (list.StringFormat != null)
		{
			xlf = list.StringFormat;
		}
	}

	/// <summary>
	/// Same as ApplyListStyle, but takes the values from the item that owns a sublist.
	/// </summary>
	private void ApplyItemStyle(PdfListItem item)
	{
		if (item.Brush != null)
		{
			xlc = item.Brush;
		}
		if (item.Pen != null)
		{
			xld = item.Pen;
		}
		if (item.Font != null)
		{
			xle = item.Font;
		}
		if (item.StringFormat != null)
		{
			xlf = item.StringFormat;
		}
	}

	/// <summary>
	/// Iterates xkt.Items at index xkv and returns either when all lists are finished (setting xks)
	/// or when an item splits across pages (state.xma). xla is the area left after the current
	/// indent.
	/// </summary>
	private LayoutState LayoutItems(LayoutState state)
	{
		PdfListItem pdfListItem;
		float itemHeight = 0f;
		float totalHeight = 0f;
		float y = xky.Y;
		float x = xky.X;
		xla = xky.Size;
		xla.Width -= xkw;
		while (true)
		{
			// The end of a sublist pops the parent entry. This restores the parent's list, index
			// (continuing after the owning item), indent, marker width and style.
			if (xkv >= xkt.Items.Count)
			{
				if (xku.Count == 0)
				{
					xkx = totalHeight;
					xks = true;
					return state;
				}
				ListStackEntry entry = xku.Pop();
				xkv = entry.xlt() + 1;
				xkw -= xkt.Indent;
				xla.Width += xkt.Indent;
				xlg = entry.xls;
				xlc = entry.xlw();
				xld = entry.xlx();
				xle = entry.xly();
				xlf = entry.xlz();
				xkt = entry.xlu();
				continue;
			}
			pdfListItem = xkt.Items[xkv];
			// A continuation of a split item does not raise BeginItemLayout again.
			if (xkz != null && !state.xma)
			{
				RaiseBeginItemLayout(pdfListItem, xkz);
			}
			// itemHeight and y are updated in place. When the item splits they come back as 0.
			LayoutItem(ref state, x, xkt, xkv, xkw, xku, pdfListItem, ref itemHeight, ref y);
			totalHeight += itemHeight;
			// Returning before xkv++ keeps the split item current, so the next page resumes it.
			if (state.xma)
			{
				return state;
			}
			if (xkz != null)
			{
				RaiseEndItemLayout(pdfListItem, xkz);
			}
			// Clearing the marker-drawn flag after each completed item lets the next item draw its
			// marker.
			state.xme = false;
			if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
			{
				// Saves the parent's position and style before entering the sublist. Ordered lists
				// also save the marker text from axic and the marker column width, which the
				// hierarchy prefix and the later pop reuse.
				if (xkt is PdfSortedList)
				{
					PdfSortedList pdfSortedList = xkt as PdfSortedList;
					pdfSortedList.Marker.CurrentIndex = xkv;
					ListStackEntry sortedEntry = new ListStackEntry(xkt, xkv, pdfSortedList.Marker.axic());
					sortedEntry.xlt(xlc);
					sortedEntry.xlt(xle);
					sortedEntry.xlt(xlf);
					sortedEntry.xlt(xld);
					sortedEntry.xls = xlg;
					xku.Push(sortedEntry);
				}
				else
				{
					ListStackEntry item = new ListStackEntry(xkt, xkv);
					item.xlt(xlc);
					item.xlt(xle);
					item.xlt(xlf);
					item.xlt(xld);
					xku.Push(item);
				}
				xkt = pdfListItem.SubList;
				if (xkt is PdfSortedList)
				{
					xlg = MeasureMaxMarkerWidth(xkt as PdfSortedList, xku);
				}
				// -1 becomes 0 at the xkv++ below, so the sublist starts at its first item. Its
				// indent adds to the parent's.
				xkv = -1;
				xkw += xkt.Indent;
				xla.Width -= xkt.Indent;
				// The item's style applies first and the sublist's style second, so the sublist's
				// own settings win.
				ApplyItemStyle(pdfListItem);
				ApplyListStyle(xkt);
			}
			xkv++;
		}
	}

	/// <summary>
	/// Measures the marker, lays out and draws the text, then draws the marker beside it. left
	/// advances past the marker width, and the text starts textIndent further right. If the text or
	/// marker leaves a remainder, or the marker cannot fit, the leftovers are saved in state for
	/// the next page.
	/// </summary>
	private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListStackEntry> stack, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		float top = height + y;
		float left = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = xla;
		string text = item.Text;
		string markerText = null;
		// An item's brush, pen, font and format override the current ones for this item only.
		PdfBrush brush = xlc;
		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		PdfPen pen = xld;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		PdfFontBase font = xle;
		if (item.Font != null)
		{
			font = item.Font;
		}
		PdfStringFormat pdfStringFormat = xlf;
		if (item.StringFormat != null)
		{
			pdfStringFormat = item.StringFormat;
		}
		// With a page, the area left after indenting must be at least the font size wide, or
		// layout stops with an exception.
		if ((xla.Width <= 0f || xla.Width < font.Size) && xkz != null)
		{
			throw new Exception(PdfNamedAction.b("Åךן×̎להͽ֯ͱˣ̡˩עïעࢥנ̷֣࢟ࢡӥ֝ࢩ؉ࢭࢫѬѤ", 16));
		}
		xla.Height -= height;
		PdfMarkerBase pdfMarkerBase;
		if (list is PdfList)
		{
			pdfMarkerBase = (list as PdfList).Marker;
		}
		else
		{
			pdfMarkerBase = (list as PdfSortedList).Marker;
		}
		// On a continuation, only the leftover text and leftover marker text are laid out.
		if (state.xma)
		{
			text = state.xmc;
			markerText = state.xmd;
		}
		bool canDraw = true;
		// A leftover custom-string marker is laid out again from its remaining text rather than
		// from the marker definition.
		if (markerText != null && pdfMarkerBase is PdfMarker && (pdfMarkerBase as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = pdfStringLayouter.Layout(markerText, GetMarkerFont(pdfMarkerBase, item), GetMarkerFormat(pdfMarkerBase, item), xla);
			left += markerResult.ActualSize.Width;
			state.xmf = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			markerResult = LayoutMarker(index, list, stack, item);
			// A null result comes from image or template markers, which take their size from the
			// marker itself.
			if (markerResult == null)
			{
				PdfMarker pdfMarker = pdfMarkerBase as PdfMarker;
				left += pdfMarker.Size.Width;
				state.xmf = pdfMarker.Size.Width;
				markerHeight = pdfMarker.Size.Height;
				if (xkz != null)
				{
					canDraw = markerHeight < xla.Height;
				}
			}
			else
			{
				// Ordered markers advance by the shared column width xlg, not by their own width,
				// so the text is aligned across items.
				if (list is PdfSortedList)
				{
					left += xlg;
					state.xmf = xlg;
				}
				else
				{
					left += markerResult.ActualSize.Width;
					state.xmf = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (xkz != null)
				{
					// The marker must be strictly shorter than the remaining height to draw on
					// this page.
					canDraw = markerHeight < xla.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
		}
		// markerText is set only on a continuation, so a fresh item always reaches the text step
		// with canDraw reset to true.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}
		if (text != null && canDraw)
		{
			textSize = xla;
			textSize.Width -= state.xmf;
			if (item.TextIndent != 0f)
			{
				textSize.Width -= item.TextIndent;
			}
			else
			{
				textSize.Width -= textIndent;
			}
			if ((textSize.Width <= 0f || textSize.Width < font.Size) && xkz != null)
			{
				throw new Exception(PdfNamedAction.b("¹˻ɽ˿ͻӹܫܭؽۿ࢙ࡡࢳ࡫࣍࡭࣏ࡷࣉؿ۽էݛࡍۥ࣏࣑ۧឳःݷओੳர؉୯", 16));
			}
			float textLeft = left;
			// Right-to-left moves the text back over the marker width, and also back by the indent
			// for right or center alignment.
			if (pdfMarkerBase.RightToLeft)
			{
				textLeft -= state.xmf;
				if (pdfStringFormat != null && (pdfStringFormat.Alignment == PdfTextAlignment.Right || pdfStringFormat.Alignment == PdfTextAlignment.Center))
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
			// Without a page, the text is forced left-aligned, working on a clone so the shared
			// format is not changed.
			if (xkz == null && pdfStringFormat != null)
			{
				pdfStringFormat = (PdfStringFormat)pdfStringFormat.Clone();
				pdfStringFormat.Alignment = PdfTextAlignment.Left;
			}
			textResult = pdfStringLayouter.Layout(text, font, pdfStringFormat, textSize);
			RectangleF rectangleF = new RectangleF(textLeft, top, textSize.Width, textSize.Height);
			xkr.awyg(textResult, font, pen, brush, rectangleF, pdfStringFormat);
			y = top;
			textHeight = textResult.ActualSize.Height;
		}
		// The item's height is the taller of its text and its marker.
		height = (textHeight < markerHeight) ? markerHeight : textHeight;
		// A remainder or an undrawable marker splits the item. y, height and the bounds' Y are
		// reset to 0 so the next page starts at its top.
		if ((textResult != null && !IsNullOrEmpty(textResult.Remainder)) || (markerResult != null && !IsNullOrEmpty(markerResult.Remainder)) || !canDraw)
		{
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.xmc = textResult.Remainder;
				// If none of the text fit, canDraw is cleared so the marker is not drawn on this
				// page either.
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				state.xmc = null;
			}
			else
			{
				state.xmc = item.Text;
			}
			state.xmd = (markerResult == null) ? null : markerResult.Remainder;
			state.xma = true;
			state.xmb = 0f;
			xky.Y = 0f;
		}
		else
		{
			state.xma = false;
		}
		// state.xmg is the x where the marker is drawn, following the text's alignment. For
		// example, with center alignment, left 40, area width 200 and text width 60, it becomes 40
		// + 100 - 30 = 110.
		if (textResult != null)
		{
			state.xmg = left;
			if (pdfStringFormat != null)
			{
				switch (pdfStringFormat.Alignment)
				{
				case PdfTextAlignment.Center:
					state.xmg = left + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					state.xmg = left + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}
			if (pdfMarkerBase.RightToLeft)
			{
				state.xmg += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.xmg += item.TextIndent;
				}
				else
				{
					state.xmg += textIndent;
				}
				if (pdfStringFormat != null && (pdfStringFormat.Alignment == PdfTextAlignment.Right || pdfStringFormat.Alignment == PdfTextAlignment.Center))
				{
					state.xmg -= indent;
				}
			}
		}
		PdfMarker unorderedMarker = pdfMarkerBase as PdfMarker;
		// Custom-string markers are drawn whenever they have a layout result, even on
		// continuations, and then return.
		if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, top, state.xmg);
				state.xme = true;
				state.xmf = markerResult.ActualSize.Width;
			}
			return;
		}
		// Other markers are drawn only once per item and only when they fit.
		if (!canDraw || state.xme)
		{
			return;
		}
		state.xme = DrawMarker(list, item, markerResult, top, state.xmg);
		if (list is PdfSortedList)
		{
			state.xmf = markerResult.ActualSize.Width;
		}
		else
		{
			state.xmf = unorderedMarker.Size.Width;
		}
	}

	/// <summary>
	/// Treats null and "" alike when checking for leftover text.
	/// </summary>
	private static bool IsNullOrEmpty(string text)
	{
		if (text != null)
		{
			return text == string.Empty;
		}
		return true;
	}

	private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		GetCurrentList().axio(args);
	}

	private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		GetCurrentList().axio(args);
	}

	/// <summary>
	/// Raises EndPageLayout only when the list asks for it and a page exists. Otherwise it returns
	/// null, and the caller treats that as not cancelled.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = null;
		if (GetCurrentList().RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult pdfLayoutResult = new PdfLayoutResult(page, bounds);
			listEndPageLayoutEventArgs = new ListEndPageLayoutEventArgs(pdfLayoutResult, list);
			GetCurrentList().atq(listEndPageLayoutEventArgs);
		}
		return listEndPageLayoutEventArgs;
	}

	/// <summary>
	/// Bounds returned by the handler replace xky. Setting xlb to false stops PaginateBounds from
	/// overriding them afterward.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool result = false;
		if (GetCurrentList().RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
			GetCurrentList().atq(args);
			result = args.Cancel;
			xky = args.Bounds;
			xlb = false;
		}
		return result;
	}

	/// <summary>
	/// Routes to ordered or unordered layout by the list's type. markerSize is local here and
	/// discarded.
	/// </summary>
	private PdfStringLayoutResult LayoutMarker(int index, PdfListBase list, Stack<ListStackEntry> stack, PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (list is PdfSortedList)
		{
			result = LayoutOrderedMarker(list, item, index, stack, false);
		}
		else
		{
			SizeF markerSize = SizeF.Empty;
			result = LayoutUnorderedMarker(list, item, ref markerSize);
		}
		return result;
	}

	/// <summary>
	/// CustomImage and CustomTemplate return no layout result and get a square marker of the font
	/// size. The default styles lay out text from axks in ZapfDingbats. When a pen is set, axee is
	/// set to that size grown by twice the pen width, so a 1-point pen adds 2 to each side.
	/// </summary>
	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker pdfMarker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase pdfFontBase = GetMarkerFont(pdfMarker, item);
		PdfStringFormat pdfStringFormat = GetMarkerFormat(pdfMarker, item);
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		switch (pdfMarker.Style)
		{
		case PdfUnorderedMarkerStyle.CustomString:
			result = pdfStringLayouter.Layout(pdfMarker.Text, pdfFontBase, pdfStringFormat, xla);
			break;
		case PdfUnorderedMarkerStyle.CustomImage:
		case PdfUnorderedMarkerStyle.CustomTemplate:
			markerSize = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
			pdfMarker.Size = markerSize;
			break;
		default:
		{
			PdfFont font = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
			result = pdfStringLayouter.Layout(pdfMarker.axks(), font, null, xla);
			pdfMarker.Size = result.ActualSize;
			if (pdfMarker.Pen != null)
			{
				result.axee = new SizeF(result.ActualSize.Width + 2f * pdfMarker.Pen.Width, result.ActualSize.Height + 2f * pdfMarker.Pen.Width);
			}
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Builds the marker text from the number plus its suffix. With MarkerHierarchy, it prepends
	/// each enclosing ordered level's saved text and delimiter, innermost parent first. For
	/// example, if the parent entry's xlv gives "2" with delimiter ".", then "1." becomes "2.1.".
	/// The walk stops at a non-ordered list, a None style, or a level without hierarchy.
	/// </summary>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int number, Stack<ListStackEntry> stack, bool measureOnly)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
		pdfOrderedMarker.CurrentIndex = number;
		string text = string.Empty;
		if (pdfSortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = pdfSortedList.Marker.axic() + pdfSortedList.Marker.Suffix;
		}
		if (pdfSortedList.MarkerHierarchy)
		{
			ListStackEntry[] entries = stack.ToArray();
			for (int i = 0; i < entries.Length; i++)
			{
				ListStackEntry entry = entries[i];
				pdfSortedList = entry.xlu() as PdfSortedList;
				if (pdfSortedList == null || pdfSortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				pdfOrderedMarker = pdfSortedList.Marker;
				text = entry.xlv() + pdfOrderedMarker.Delimiter + text;
				if (!pdfSortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}
		// The walk above reassigned pdfSortedList, so the layout target is taken from list again.
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		pdfSortedList = list as PdfSortedList;
		pdfOrderedMarker = pdfSortedList.Marker;
		PdfFontBase layoutFont = GetMarkerFont(pdfOrderedMarker, item);
		PdfStringFormat layoutFormat = GetMarkerFormat(pdfOrderedMarker, item);
		SizeF layoutArea = new SizeF(xla.Width, xla.Height);
		// For drawing, the marker is laid out in the shared column width xlg. Measure-only layout
		// uses the full area.
		if (!measureOnly)
		{
			layoutArea.Width = xlg;
			layoutFormat = AdjustMarkerFormat(pdfOrderedMarker, layoutFormat);
		}
		return pdfStringLayouter.Layout(text, layoutFont, layoutFormat, layoutArea);
	}

	/// <summary>
	/// Always returns a new format, so the marker's or item's format is never mutated. Without a
	/// marker format, numbers align right (left for right-to-left) against the text. Without a page
	/// they align left.
	/// </summary>
	private PdfStringFormat AdjustMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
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
		if (xkz == null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// Vertically centers a marker shorter than the list font. For example, font size 12 and marker
	/// height 8 move y down by 6 - 4 = 2. Always reports the marker as drawn.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list.Font != null && markerResult != null && list.Font.Size > markerResult.axee.Height)
		{
			y += list.Font.Size / 2f - markerResult.axee.Height / 2f;
			markerResult.axee.Height += y;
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
	/// A null layout result means an image or template marker, drawn as a square of the font size
	/// ending at x. Other markers end at x by subtracting their width.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker pdfMarker = pdfList.Marker;
		PdfFontBase pdfFontBase = GetMarkerFont(pdfMarker, item);
		PdfPen pen = GetMarkerPen(pdfMarker, item);
		PdfBrush brush = GetMarkerBrush(pdfMarker, item);
		PdfStringFormat pdfStringFormat = GetMarkerFormat(pdfMarker, item);
		if (markerResult == null)
		{
			pdfMarker.Size = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
			PointF point = new PointF(x - pdfFontBase.Size, y);
			pdfMarker.axkq(xkr, point, brush, pen);
			return null;
		}
		PointF pointF = new PointF(x - markerResult.ActualSize.Width, y);
		pdfMarker.Size = markerResult.ActualSize;
		if (pdfMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			RectangleF bounds = new RectangleF(pointF, markerResult.ActualSize);
			xkr.awyg(markerResult, pdfFontBase, pen, brush, bounds, pdfStringFormat);
		}
		else
		{
			pdfMarker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
			pdfMarker.axkq(xkr, pointF, brush, pen);
		}
		return null;
	}

	/// <summary>
	/// Draws into the column xlg wide that ends at x, using the adjusted alignment.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
		PdfFontBase font = GetMarkerFont(pdfOrderedMarker, item);
		PdfStringFormat pdfStringFormat = GetMarkerFormat(pdfOrderedMarker, item);
		PdfPen pen = GetMarkerPen(pdfOrderedMarker, item);
		PdfBrush brush = GetMarkerBrush(pdfOrderedMarker, item);
		PointF location = new PointF(x - xlg, y);
		RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
		bounds.Width = xlg;
		pdfStringFormat = AdjustMarkerFormat(pdfOrderedMarker, pdfStringFormat);
		xkr.awyg(markerResult, font, pen, brush, bounds, pdfStringFormat);
		return markerResult;
	}

	/// <summary>
	/// Resolves the marker, item, then current font in that order, and writes the result back to
	/// the marker so later calls reuse it.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase font = marker.Font;
		if (font == null)
		{
			font = item.Font;
			if (font == null)
			{
				font = xle;
			}
		}
		marker.Font = font;
		return font;
	}

	/// <summary>
	/// Marker format wins over the item's, which wins over the current format. The pen and brush
	/// lookups below follow the same order.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat stringFormat = marker.StringFormat;
		if (stringFormat != null)
		{
			return stringFormat;
		}
		stringFormat = item.StringFormat;
		if (stringFormat != null)
		{
			return stringFormat;
		}
		return xlf;
	}

	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen pen = marker.Pen;
		if (pen != null)
		{
			return pen;
		}
		pen = item.Pen;
		if (pen != null)
		{
			return pen;
		}
		return xld;
	}

	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush brush = marker.Brush;
		if (brush != null)
		{
			return brush;
		}
		brush = item.Brush;
		if (brush != null)
		{
			return brush;
		}
		return xlc;
	}
}
