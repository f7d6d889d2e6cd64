/*
 * Lays out a text widget's string across one or more PDF pages. LayoutText loops page by page. A
 * begin event may cancel or change the bounds. LayoutOnPage then draws what fits and returns the
 * leftover text, and an end event may cancel or supply the next page. This repeats with the
 * remainder until LayoutOnPage reports the end. The cloned format in layoutFormat is shared across
 * pages, so the first-line indent carries from one page to the next.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : LayoutElementBase
{
	public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
	{
	}

	public PdfTextWidget Widget
	{
		get { return Element as PdfTextWidget; }
	}

	protected override PdfLayoutResult LayoutText(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(nameof(param));
		}

		// The format is cloned so that the per-page FirstLineIndent changes never alter the
		// widget's own format.
		layoutFormat = Widget.StringFormat != null ? (PdfStringFormat)Widget.StringFormat.Clone() : null;

		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		string text = Widget.Value;
		PdfTextLayoutResult result = null;
		LayoutState state = default(LayoutState);
		state.Page = page;
		state.Remainder = text;

		while (true)
		{
			bool cancel = RaiseBeginPageLayout(page, ref bounds);
			EndTextPageLayoutEventArgs endArgs = null;

			if (!cancel)
			{
				// If a begin handler cancels on the first pass, state keeps its initial values, so
				// the result holds the first page and all of the text as remainder.
				state = LayoutOnPage(text, page, bounds, param);
				endArgs = RaiseEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}

			if (state.End || cancel)
			{
				break;
			}

			// Pages after the first use the paginate bounds, not the caller's bounds.
			bounds = GetPaginateBounds(param);
			text = state.Remainder;

			// A NextPage supplied by an end handler overrides the default next page.
			if (endArgs == null || endArgs.NextPage == null)
			{
				page = GetNextPage(page);
			}
			else
			{
				page = endArgs.NextPage;
			}
		}

		result = BuildResult(state);
		return result;
	}

	private PdfTextLayoutResult BuildResult(LayoutState state)
	{
		PdfTextLayoutResult result = new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
		return result;
	}

	private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new ArgumentNullException(nameof(text));
		}
		if (page == null)
		{
			throw new ArgumentNullException(nameof(page));
		}
		if (param == null)
		{
			throw new ArgumentNullException(nameof(param));
		}

		LayoutState state = default(LayoutState);
		state.Remainder = text;
		state.Page = page;
		bounds = CheckCorrectBounds(page, bounds);

		// A height that is still negative means the start Y lies below the client area, so layout
		// moves to a new page at its top margin, except on pages converted from XPS.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			PdfNewPage newPage = GetNextPage(page);
			page = newPage;
			PdfMargins margins = newPage.Section.PageSettings.Margins;
			state.Page = page;
			bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}

		PdfStringLayouter layouter = new PdfStringLayouter();
		SizeF clientSize = page.GetClientSize();
		PdfStringLayoutResult layoutResult = layouter.Layout(text, Widget.Font, layoutFormat, bounds, clientSize.Height);

		// With FitElement, text that does not fully fit on the starting page is not drawn there,
		// so the whole element moves to the next page.
		bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
		bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
		bool moveToNextPage = fitElement && page == param.Page && !finished;
		bool draw = !moveToNextPage && !layoutResult.Empty;

		if (draw)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.DrawStringLayoutResult(layoutResult, Widget.Font, Widget.Pen, Widget.GetBrush(), bounds, layoutFormat);
			// The last line feeds the next page's indent and the reported last-line bounds.
			LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
			state.LastLineBounds = canvas.GetLineBounds(layoutResult.LineCount - 1, layoutResult, Widget.Font, bounds, layoutFormat);
			state.Bounds = GetTextPageBounds(page, bounds, layoutResult);
			state.Remainder = layoutResult.Remainder;
			UpdateFirstLineIndent(lastLine);
		}

		// An empty layout stops the loop, unless FitElement is set and this is still the starting
		// page, which lets the element retry on the next page.
		bool stop;
		if (!layoutResult.Empty)
		{
			stop = false;
		}
		else if (!fitElement)
		{
			stop = true;
		}
		else
		{
			stop = page != param.Page;
		}

		// OnePage layout always ends after the first page.
		state.End = finished || stop || param.Format.Layout == PdfLayoutType.OnePage;
		return state;
	}

	private RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
		{
			throw new ArgumentNullException(nameof(page));
		}

		SizeF clientSize = page.Canvas.ClientSize;
		// A zero or negative height means down to the bottom of the client area. For example, Y
		// 100 with a client height of 800 gives a height of 700.
		bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
		return bounds;
	}

	private RectangleF GetTextPageBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
	{
		if (page == null)
		{
			throw new ArgumentNullException(nameof(page));
		}
		if (layoutResult == null)
		{
			throw new ArgumentNullException(nameof(layoutResult));
		}

		SizeF size = layoutResult.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		// A non-positive width falls back to the measured text width, and x then comes from the
		// canvas's corrected rectangle.
		float width = bounds.Width > 0f ? bounds.Width : size.Width;
		float height = size.Height;
		RectangleF corrected = page.Canvas.CheckCorrectLayoutRectangle(size, bounds.X, bounds.Y, layoutFormat);

		if (bounds.Width <= 0f)
		{
			x = corrected.X;
		}
		if (bounds.Height <= 0f)
		{
			y = corrected.Y;
		}

		// The canvas's vertical shift for the text height within the bounds height is added to y.
		float shift = page.Canvas.GetVerticalShift(size.Height, bounds.Height, layoutFormat);
		y += shift;
		return new RectangleF(x, y, width, height);
	}

	private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		EndTextPageLayoutEventArgs args = null;

		// The result and args are built only when the widget asks for the event; otherwise null is
		// returned and the caller picks the next page itself.
		if (Widget.RaiseEndPageLayout)
		{
			PdfTextLayoutResult result = BuildResult(state);
			args = new EndTextPageLayoutEventArgs(result);
			Widget.OnEndPageLayout(args);
		}

		return args;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;

		// Handlers may replace the bounds through the ref parameter; without the event the bounds
		// pass through unchanged.
		if (Widget.RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
			Widget.OnBeginPageLayout(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
		}

		return cancel;
	}

	private void UpdateFirstLineIndent(LineInfo lastLine)
	{
		if (layoutFormat != null)
		{
			// After a line that ends in a hard line break, the next page starts with the widget's
			// own first-line indent. A paragraph that continues from the previous page gets no
			// indent.
			layoutFormat.FirstLineIndent = (lastLine.LineType & LineType.NewLineBreak) > 0 ? Widget.StringFormat.FirstLineIndent : 0f;
		}
	}
}
