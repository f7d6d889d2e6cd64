internal partial class TextWidgetLayouter : LayouterBase
{
	public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget)
		: base(widget)
	{
	}

	/// <summary>
	/// Uses the as-cast, so this yields null if jpa returns something other than a text widget.
	/// </summary>
	public LanvoDex.Graphics.PdfTextWidget Widget()
	{
		return jpa() as LanvoDex.Graphics.PdfTextWidget;
	}

	/// <summary>
	/// Lays text out page by page: each pass lays out what fits, then continues with the remainder
	/// on the next page until done or cancelled.
	/// </summary>
	protected override LanvoDex.Graphics.PdfLayoutResult LayoutContent(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		// Works on a clone so UpdateFirstLineIndent changes this layout's indent without touching
		// the widget's own StringFormat.
		jtr = (Widget().StringFormat != null) ? (LanvoDex.Graphics.PdfStringFormat)Widget().StringFormat.Clone() : null;
		LanvoDex.PdfPageBase page = param.Page;
		System.Drawing.RectangleF bounds = param.Bounds;
		string text = Widget().Value;
		// Seeded with the start page and full text so a result can still be built if the first
		// page is cancelled before any layout.
		TextWidgetLayouter.LayoutState state = default(TextWidgetLayouter.LayoutState);
		state.jtu = page;
		state.jtx = text;
		while (true)
		{
			// A begin handler may cancel this page or replace the bounds used for it.
			bool cancel = RaiseBeginPageLayout(page, ref bounds);
			LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(text, page, bounds, param);
				endArgs = RaiseEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// Stops when LayoutOnPage reports completion or either event handler cancels.
			if (state.jtw || cancel)
			{
				break;
			}
			bounds = jpa(param);
			text = state.jtx;
			// A next page set by the end handler takes precedence over the one jpd produces.
			page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : jpd(page);
		}
		return GetLayoutResult(state);
	}

	private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(TextWidgetLayouter.LayoutState state)
	{
		return new LanvoDex.Graphics.PdfTextLayoutResult(state.jtu, state.jtv, state.jtx, state.jty);
	}

	/// <summary>
	/// Lays out as much text as fits in bounds on one page and returns the drawn area, remainder
	/// and completion flag.
	/// </summary>
	private TextWidgetLayouter.LayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		if (page == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		if (param == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		TextWidgetLayouter.LayoutState state = default(TextWidgetLayouter.LayoutState);
		state.jtx = text;
		state.jtu = page;
		bounds = FitBoundsToPage(page, bounds);
		// A negative height here means the area starts below the page's client area, so layout
		// moves to the top margin of the page jpd returns.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			LanvoDex.PdfNewPage newPage = jpd(page);
			page = newPage;
			LanvoDex.Graphics.PdfMargins margins = newPage.Section.PageSettings.Margins;
			state.jtu = page;
			bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
		System.Drawing.SizeF clientSize = page.GetClientSize();
		LanvoDex.Graphics.PdfStringLayoutResult result = layouter.ckd(text, Widget().Font, jtr, bounds, clientSize.Height);
		bool remainderEmpty = result.Remainder == null || result.Remainder.Length == 0;
		bool fitElement = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
		// Under FitElement, text that does not fit wholly on the starting page is not drawn there;
		// the state keeps the full text so it all moves to the next page.
		bool keepForNextPage = fitElement && (object)page == (object)param.Page && !remainderEmpty;
		bool draw = !keepForNextPage && !result.Empty;
		if (draw)
		{
			LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
			canvas.ceb(result, Widget().Font, Widget().Pen, Widget().asf(), bounds, jtr);
			// The last line decides the first-line indent of the continuation.
			LanvoDex.Graphics.LineInfo lastLine = result.Lines[result.LineCount - 1];
			state.jty = canvas.ceb(result.LineCount - 1, result, Widget().Font, bounds, jtr);
			state.jtv = GetLayoutBounds(page, bounds, result);
			state.jtx = result.Remainder;
			UpdateFirstLineIndent(lastLine);
		}
		// An empty result on the starting page under FitElement is not final, so the text is
		// retried on the next page.
		bool finished = result.Empty && (!fitElement || (object)page != (object)param.Page);
		// OnePage layout always finishes after this page, dropping any remainder.
		state.jtw = remainderEmpty || finished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		return state;
	}

	private System.Drawing.RectangleF FitBoundsToPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds)
	{
		if (page == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
		// A non-positive height is replaced with the space below Y; e.g. Y 100 on an 800-high
		// client area gives 700.
		bounds.Height = (bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y);
		return bounds;
	}

	private System.Drawing.RectangleF GetLayoutBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult result)
	{
		if (page == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		if (result == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		System.Drawing.SizeF actualSize = result.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		// With no width, the measured text width is used and X comes from the canvas's alignment
		// calculation.
		float width = (bounds.Width > 0f) ? bounds.Width : actualSize.Width;
		float height = actualSize.Height;
		System.Drawing.RectangleF textBounds = page.Canvas.ceb(actualSize, bounds.X, bounds.Y, jtr);
		if (bounds.Width <= 0f)
		{
			x = textBounds.X;
		}
		if (bounds.Height <= 0f)
		{
			y = textBounds.Y;
		}
		// Adds the vertical offset computed from the text height, the available height and the
		// format.
		y += page.Canvas.ceg(actualSize.Height, bounds.Height, jtr);
		return new System.Drawing.RectangleF(x, y, width, height);
	}

	private LanvoDex.Graphics.EndTextPageLayoutEventArgs RaiseEndPageLayout(TextWidgetLayouter.LayoutState state)
	{
		LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;
		// The event and the result it carries are built only when the widget enables it; otherwise
		// null is returned.
		if (Widget().RaiseEndPageLayout)
		{
			LanvoDex.Graphics.PdfTextLayoutResult result = GetLayoutResult(state);
			args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
			Widget().bsb((LanvoDex.Graphics.EndPageLayoutEventArgs)args);
		}
		return args;
	}

	private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
	{
		bool cancel = false;
		if (Widget().RaiseBeginPageLayout)
		{
			LanvoDex.Graphics.BeginPageLayoutEventArgs beginPageLayoutEventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
			Widget().bsb(beginPageLayoutEventArgs);
			cancel = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return cancel;
	}

	private void UpdateFirstLineIndent(LanvoDex.Graphics.LineInfo lastLine)
	{
		if (jtr == null)
		{
			return;
		}
		// Keeps the original indent only if the last drawn line ended at a new-line break; a
		// paragraph split mid-line continues with zero indent.
		jtr.FirstLineIndent = ((lastLine.LineType & LanvoDex.Graphics.LineType.NewLineBreak) != 0) ? Widget().StringFormat.FirstLineIndent : 0f;
	}
}
