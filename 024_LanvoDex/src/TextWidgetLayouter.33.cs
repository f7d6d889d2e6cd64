internal partial class TextWidgetLayouter : ElementLayouter
{
	public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget) : base(widget)
	{
	}

	/// <summary>
	/// Returns gdp() cast with "as", so the value is null whenever gdp yields something other than
	/// a PdfTextWidget.
	/// </summary>
	public LanvoDex.Graphics.PdfTextWidget Widget
	{
		get
		{
			return gdp() as LanvoDex.Graphics.PdfTextWidget;
		}
	}

	/// <summary>
	/// Lays the widget text out page by page: each pass raises the begin event, lays out on the
	/// current page, raises the end event, and then continues with the remaining text until it all
	/// fits, a handler cancels, or the layout is one-page. The returned result describes only the
	/// last pass.
	/// </summary>
	protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException("");
		}
		// A copy of the widget's format is kept because SetFirstLineIndent changes FirstLineIndent
		// between pages, which leaves Widget.StringFormat itself unchanged.
		layoutStringFormat = (Widget.StringFormat != null) ? (LanvoDex.Graphics.PdfStringFormat)Widget.StringFormat.Clone() : null;
		LanvoDex.PdfPageBase page = param.Page;
		System.Drawing.RectangleF bounds = param.Bounds;
		string text = Widget.Value;
		// The state is seeded with the starting page and text so that a cancel in the first begin
		// event still returns a result naming them, with default bounds and extent.
		PageLayoutState state = default(PageLayoutState);
		state.Page2 = page;
		state.Text2 = text;
		while (true)
		{
			bool cancel = OnBeginPageLayout(page, ref bounds);
			LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(text, page, bounds, param);
				endArgs = OnEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// When the begin handler cancels, the state from the previous pass is returned and
			// this page is not laid out.
			if (state.IsOnePage || cancel)
			{
				break;
			}
			// Later pages take their bounds from gdp(param) rather than the original bounds, and
			// they get only the remainder text.
			bounds = gdp(param);
			text = state.Text2;
			// A page set by the end handler takes precedence over the one gds returns.
			if (endArgs == null || endArgs.NextPage == null)
			{
				page = gds(page);
			}
			else
			{
				page = endArgs.NextPage;
			}
		}
		return GetLayoutResult(state);
	}

	private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(PageLayoutState state)
	{
		LanvoDex.Graphics.PdfTextLayoutResult result = new LanvoDex.Graphics.PdfTextLayoutResult(state.Page2, state.Bounds2, state.Text2, state.Extent);
		return result;
	}

	private PageLayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException("");
		}
		if (page == null)
		{
			throw new System.ArgumentNullException("");
		}
		if (param == null)
		{
			throw new System.ArgumentNullException("");
		}
		PageLayoutState result = default(PageLayoutState);
		result.Text2 = text;
		result.Page2 = page;
		// A non-positive height is replaced by the room left below bounds.Y on the canvas, so a Y
		// past the client height gives a negative height.
		bounds = CheckCorrectBounds(page, bounds);
		// In that case layout moves to the page from gds and restarts at its top margin, unless
		// the page was converted from XPS. The height stays negative.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			page = gds(page);
			LanvoDex.Graphics.PdfMargins margins = page.Section.PageSettings.Margins;
			result.Page2 = page;
			bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
		System.Drawing.SizeF clientSize = page.GetClientSize();
		LanvoDex.Graphics.PdfStringLayoutResult layoutResult = layouter.alyk(text, Widget.Font, layoutStringFormat, bounds, clientSize.Height);
		bool remainderEmpty = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
		// With FitElement, text that does not wholly fit on the first page is not drawn there at
		// all.
		bool fitElementFails = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement && page == param.Page && !remainderEmpty;
		bool draw = !fitElementFails && !layoutResult.Empty;
		if (draw)
		{
			LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
			canvas.alsj(layoutResult, Widget.Font, Widget.Pen, Widget.bjg(), bounds, layoutStringFormat);
			LanvoDex.Graphics.LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
			result.Extent = canvas.alsj(layoutResult.LineCount - 1, layoutResult, Widget.Font, bounds, layoutStringFormat);
			result.Bounds2 = GetPaintBounds(page, bounds, layoutResult);
			result.Text2 = layoutResult.Remainder;
			SetFirstLineIndent(lastLine);
		}
		// This decides whether an empty layout ends the loop. Without FitElement it always does.
		// With FitElement it does so only off the first page, so an empty first page is followed
		// by one more page.
		bool stopLayout;
		if (!layoutResult.Empty)
		{
			stopLayout = false;
		}
		else if (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement)
		{
			stopLayout = true;
		}
		else
		{
			stopLayout = page != param.Page;
		}
		// For example, with a non-empty remainder, paginated layout and drawn lines, IsOnePage is
		// false and the loop goes on.
		result.IsOnePage = remainderEmpty || stopLayout || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		return result;
	}

	private System.Drawing.RectangleF CheckCorrectBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds)
	{
		if (page == null)
		{
			throw new System.ArgumentNullException("");
		}
		System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
		bounds.Height = (bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y);
		return bounds;
	}

	private System.Drawing.RectangleF GetPaintBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult layoutResult)
	{
		if (page == null)
		{
			throw new System.ArgumentNullException("");
		}
		if (layoutResult == null)
		{
			throw new System.ArgumentNullException("");
		}
		System.Drawing.SizeF size = layoutResult.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		// A zero or negative bounds width falls back to the measured text width, and the height is
		// always the measured height.
		float width = (bounds.Width > 0f) ? bounds.Width : size.Width;
		float height = size.Height;
		// When width or height is unconstrained, that coordinate comes from alsj with the format
		// instead of from the raw bounds.
		System.Drawing.RectangleF shifted = page.Canvas.alsj(size, bounds.X, bounds.Y, layoutStringFormat);
		if (bounds.Width <= 0f)
		{
			x = shifted.X;
		}
		if (bounds.Height <= 0f)
		{
			y = shifted.Y;
		}
		// The shift from "also" is added to y in every case.
		float verticalShift = page.Canvas.also(size.Height, bounds.Height, layoutStringFormat);
		y += verticalShift;
		return new System.Drawing.RectangleF(x, y, width, height);
	}

	private LanvoDex.Graphics.EndTextPageLayoutEventArgs OnEndPageLayout(PageLayoutState state)
	{
		LanvoDex.Graphics.EndTextPageLayoutEventArgs result = null;
		if (Widget.RaiseEndPageLayout)
		{
			LanvoDex.Graphics.PdfTextLayoutResult layoutResult = GetLayoutResult(state);
			result = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(layoutResult);
			// Handlers may set Cancel or NextPage on these args, and the layout loop reads both
			// afterward.
			Widget.bro(result);
		}
		return result;
	}

	private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
	{
		bool cancel = false;
		if (Widget.RaiseBeginPageLayout)
		{
			LanvoDex.Graphics.BeginPageLayoutEventArgs beginPageLayoutEventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
			Widget.bro(beginPageLayoutEventArgs);
			cancel = beginPageLayoutEventArgs.Cancel;
			// The handler may replace the bounds used for this page.
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return cancel;
	}

	private void SetFirstLineIndent(LanvoDex.Graphics.LineInfo line)
	{
		if (layoutStringFormat != null)
		{
			// A last line flagged NewLineBreak restores the widget's first-line indent for the
			// remaining text, and any other line sets the indent to zero.
			layoutStringFormat.FirstLineIndent = ((line.LineType & LanvoDex.Graphics.LineType.NewLineBreak) > 0) ? Widget.StringFormat.FirstLineIndent : 0f;
		}
	}
}
