/*
 * Lays out a text widget's string over one or more pages. The main loop raises an optional
 * begin-page event, which can cancel or replace the bounds. LayoutText then measures and draws
 * what fits, and an optional end-page event follows. The remainder continues on another page until
 * LayoutState.fyg marks the layout finished or an event cancels it. LayoutText draws with the
 * layoutFormat field, and ResetFirstLineIndent rewrites that field between pages. GetLayoutResult
 * turns the final state into the returned PdfTextLayoutResult.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

partial class TextLayoutWidgetLayouter : GridLayoutBase
{
	public TextLayoutWidgetLayouter(PdfTextWidget widget) : base(widget)
	{
	}

	/// <summary>
	/// The as cast yields null when the base ftn() object is not a PdfTextWidget.
	/// </summary>
	public PdfTextWidget TextWidget()
	{
		return base.ftn() as PdfTextWidget;
	}

	protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("argument");
		}
		// ResetFirstLineIndent writes to layoutFormat, so the format is cloned for each layout
		// rather than changed on the widget's own StringFormat.
		if (TextWidget().StringFormat != null)
		{
			layoutFormat = (PdfStringFormat)TextWidget().StringFormat.Clone();
		}
		else
		{
			layoutFormat = null;
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		string text = TextWidget().Value;
		// This initial state is returned only when the first begin-page event cancels, reporting
		// the starting page and the full text.
		LayoutState state = new LayoutState();
		state.fye = page;
		state.fyh = text;
		while (true)
		{
			bool cancel = OnBeginPageLayout(page, ref bounds);
			EndTextPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutText(text, page, bounds, param);
				endArgs = OnEndPageLayout(state);
				cancel = endArgs != null ? endArgs.Cancel : false;
			}
			// A cancel raised after LayoutText still returns that page's state.
			if (state.fyg || cancel)
			{
				break;
			}
			// The next page's bounds are recomputed from param through ftn, so bounds changed by
			// an event do not carry over.
			bounds = ftn(param);
			text = state.fyh;
			PdfNewPage nextPage;
			// An end-page handler can supply the next page; otherwise ftq(page) provides it.
			if (endArgs != null && endArgs.NextPage != null)
			{
				nextPage = endArgs.NextPage;
			}
			else
			{
				nextPage = ftq(page);
			}
			page = nextPage;
		}
		return GetLayoutResult(state);
	}

	PdfTextLayoutResult GetLayoutResult(LayoutState state)
	{
		PdfTextLayoutResult result = new PdfTextLayoutResult(state.fye, state.fyf, state.fyh, state.fyi);
		return result;
	}

	LayoutState LayoutText(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new ArgumentNullException("value");
		}
		if (page == null)
		{
			throw new ArgumentNullException("value");
		}
		if (param == null)
		{
			throw new ArgumentNullException("value");
		}
		LayoutState state = new LayoutState();
		state.fyh = text;
		state.fye = page;
		bounds = CheckCorrectBounds(page, bounds);
		// A negative height means Y lies below the client area, so layout moves to the page from
		// ftq and restarts at its top margin, keeping X, Width and Height. This is skipped for
		// XPS-converted pages.
		if (bounds.Height < 0 && !page.IsConvertFromXps)
		{
			page = ftq(page);
			PdfMargins margins = page.Section.PageSettings.Margins;
			state.fye = page;
			bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		// Remainder holds the text that did not fit in bounds.
		PdfStringLayoutResult result = layouter.ajve(text, TextWidget().Font, layoutFormat, bounds, page.GetClientSize().Height);
		bool complete;
		// A null or empty remainder both count as all text fitting.
		if (result.Remainder == null)
		{
			complete = true;
		}
		else
		{
			complete = result.Remainder.Length == 0;
		}
		bool moveToNextPage;
		// With FitElement on the starting page, a partial fit is not drawn, so the whole text
		// moves to the next page.
		if (param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page)
		{
			moveToNextPage = !complete;
		}
		else
		{
			moveToNextPage = false;
		}
		bool draw;
		if (moveToNextPage)
		{
			draw = false;
		}
		else
		{
			draw = !result.Empty;
		}
		// Drawing records in fyi what canvas.ajpl returns for the last line, the drawn bounds, and
		// the remainder for the next page.
		if (draw)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.ajpl(result, TextWidget().Font, TextWidget().Pen, TextWidget().bgi(), bounds, layoutFormat);
			LineInfo lastLine = result.Lines[result.LineCount - 1];
			state.fyi = canvas.ajpl(result.LineCount - 1, result, TextWidget().Font, bounds, layoutFormat);
			state.fyf = GetLayoutedBounds(page, bounds, result);
			state.fyh = result.Remainder;
			ResetFirstLineIndent(lastLine);
		}
		bool stop;
		// An empty result stops layout, except with FitElement on the starting page, where the
		// next page is still tried.
		if (!result.Empty)
		{
			stop = false;
		}
		else if (param.Format.Break != PdfLayoutBreakType.FitElement)
		{
			stop = true;
		}
		else
		{
			stop = page != param.Page;
		}
		bool finished;
		if (complete || stop)
		{
			finished = true;
		}
		else
		{
			// Unfinished text still ends layout when the layout type is OnePage.
			finished = param.Format.Layout == PdfLayoutType.OnePage;
		}
		state.fyg = finished;
		return state;
	}

	RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
		{
			throw new ArgumentNullException("value");
		}

		SizeF clientSize = page.Canvas.ClientSize;
		// A non-positive height becomes the space from Y to the client bottom: with client height
		// 800, Y 100 and height 0, the height becomes 700.
		bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
		return bounds;
	}

	RectangleF GetLayoutedBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
	{
		if (page == null)
		{
			throw new ArgumentNullException("argument");
		}
		if (result == null)
		{
			throw new ArgumentNullException("value");
		}
		SizeF size = result.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		// A non-positive width falls back to the measured width; the height is always the measured
		// height.
		float width = bounds.Width > 0 ? bounds.Width : size.Width;
		float height = size.Height;
		RectangleF shiftedBounds = page.Canvas.ajpl(size, bounds.X, bounds.Y, layoutFormat);
		if (bounds.Width <= 0)
		{
			x = shiftedBounds.X;
		}
		if (bounds.Height <= 0)
		{
			y = shiftedBounds.Y;
		}
		// The vertical offset from ajpq depends on the measured height against the bounds height
		// and the format.
		float offset = page.Canvas.ajpq(size.Height, bounds.Height, layoutFormat);
		y += offset;
		RectangleF layoutedBounds = new RectangleF(x, y, width, height);
		return layoutedBounds;
	}

	EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state)
	{
		EndTextPageLayoutEventArgs args = null;
		// When the widget does not request the event, null is returned and the loop treats the
		// page as not cancelled.
		if (TextWidget().RaiseEndPageLayout)
		{
			PdfTextLayoutResult result = GetLayoutResult(state);
			args = new EndTextPageLayoutEventArgs(result);
			TextWidget().bpe(args);
		}
		return args;
	}

	bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (TextWidget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
			TextWidget().bpe(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
		}
		return cancel;
	}

	void ResetFirstLineIndent(LineInfo lineInfo)
	{
		if (layoutFormat != null)
		{
			// The next page gets the widget's first-line indent only if the last drawn line ended
			// with a NewLineBreak. Text continued mid-paragraph gets 0.
			layoutFormat.FirstLineIndent = (lineInfo.LineType & LineType.NewLineBreak) > 0 ? TextWidget().StringFormat.FirstLineIndent : 0;
		}
	}
}
