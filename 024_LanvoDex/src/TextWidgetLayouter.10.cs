/*
 * Lays out a text widget's string across one or more pages. LayoutText works page by page:
 * BeginPageLayout may cancel or adjust the bounds, LayoutOnPage measures and draws what fits and
 * keeps the unplaced remainder, and EndPageLayout may cancel or pick the next page. The remainder
 * then becomes the text for the next pass. The state from the final pass becomes the result.
 * TextFormat holds a clone of the widget's format, and its first-line indent is adjusted between
 * pages.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : GridLayouterBase
{
	public TextWidgetLayouter(PdfTextWidget widget)
		: base(widget)
	{
	}

	public PdfTextWidget TextWidget
	{
		get
		{
			return jui() as PdfTextWidget;
		}
	}

	protected override PdfLayoutResult LayoutText(PdfLayoutParams layoutParams)
	{
		if (layoutParams == null)
		{
			throw new ArgumentNullException("");
		}
		// A null widget format leaves TextFormat null, which also turns ApplyLineIndent into a
		// no-op.
		TextFormat = TextWidget.StringFormat != null ? (PdfStringFormat)TextWidget.StringFormat.Clone() : null;
		PdfPageBase page = layoutParams.Page;
		RectangleF bounds = layoutParams.Bounds;
		string text = TextWidget.Value;
		// The state is seeded with the start page and the full text, so a cancel before any pass
		// still returns a result that names the original page with all of the text unplaced.
		LayoutState state = default(LayoutState);
		state.Page2 = page;
		state.Text2 = text;
		bool cancel = BeginPageLayout(page, ref bounds);
		while (!cancel)
		{
			state = LayoutOnPage(text, page, bounds, layoutParams);
			EndTextPageLayoutEventArgs endArgs = EndPageLayout(state);
			cancel = endArgs != null && endArgs.Cancel;
			// Ends when LayoutOnPage marks the last page or a handler cancels; otherwise the loop
			// continues with the remainder.
			if (state.IsLastPage || cancel)
			{
				break;
			}
			// Pages after the first take their bounds from jui(layoutParams), not from the
			// caller's original bounds.
			bounds = jui(layoutParams);
			text = state.Text2;
			// When no handler chose a NextPage, jul supplies the following page.
			if (endArgs == null || endArgs.NextPage == null)
			{
				page = jul(page);
			}
			else
			{
				page = endArgs.NextPage;
			}
			cancel = BeginPageLayout(page, ref bounds);
		}
		return GetTextLayoutResult(state);
	}

	private PdfTextLayoutResult GetTextLayoutResult(LayoutState state)
	{
		return new PdfTextLayoutResult(state.Page2, state.Bounds2, state.Text2, state.LastLineBounds);
	}

	/// <summary>
	/// Places as much text as fits on one page and reports the drawn bounds, the unplaced remainder
	/// and whether layout must end.
	/// </summary>
	private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams layoutParams)
	{
		if (text == null)
		{
			throw new ArgumentNullException("");
		}
		if (page == null)
		{
			throw new ArgumentNullException("");
		}
		if (layoutParams == null)
		{
			throw new ArgumentNullException("");
		}
		LayoutState state = default(LayoutState);
		state.Text2 = text;
		state.Page2 = page;
		bounds = GetCurrentPageLayoutBounds(page, bounds);
		// A negative height after filling means the start Y lies below the client area. Unless the
		// page comes from XPS, layout moves to the page that jul returns and restarts at its top
		// margin.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			page = jul(page);
			PdfMargins margins = page.Section.PageSettings.Margins;
			state.Page2 = page;
			bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult result = layouter.cku(text, TextWidget.Font, TextFormat, bounds, page.GetClientSize().Height);
		// A null Remainder and an empty Remainder both count as finished.
		bool finished = result.Remainder == null || result.Remainder.Length == 0;
		bool fitElement = layoutParams.Format.Break == PdfLayoutBreakType.FitElement;
		bool samePage = object.ReferenceEquals(page, layoutParams.Page);
		// Under FitElement, text that does not fully fit on the caller's start page is not drawn
		// there, so the whole element moves to the next page.
		bool moveToNextPage = fitElement && samePage && !finished;
		if (!moveToNextPage && !result.Empty)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.cff(result, TextWidget.Font, TextWidget.Pen, TextWidget.asd(), bounds, TextFormat);
			// The last line's bounds are reported as LastLineBounds, and its type sets the
			// first-line indent for the next page.
			LineInfo lastLine = result.Lines[result.LineCount - 1];
			state.LastLineBounds = canvas.cff(result.LineCount - 1, result, TextWidget.Font, bounds, TextFormat);
			state.Bounds2 = GetCurrentPageLayoutBounds(page, bounds, result);
			state.Text2 = result.Remainder;
			ApplyLineIndent(lastLine);
		}
		// An empty result ends layout, except under FitElement on the start page, where the text
		// gets one more try on the next page.
		bool stop;
		if (!result.Empty)
		{
			stop = false;
		}
		else if (!fitElement)
		{
			stop = true;
		}
		else
		{
			stop = !samePage;
		}
		// OnePage layout always stops after this pass.
		state.IsLastPage = finished || stop || layoutParams.Format.Layout == PdfLayoutType.OnePage;
		return state;
	}

	/// <summary>
	/// Fills in a missing height: zero or negative becomes the space from Y to the bottom of the
	/// client area. For example, Y 100 on a client area 700 high gives a height of 600.
	/// </summary>
	private RectangleF GetCurrentPageLayoutBounds(PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
		{
			throw new ArgumentNullException("");
		}
		SizeF clientSize = page.Canvas.ClientSize;
		bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
		return bounds;
	}

	/// <summary>
	/// Width comes from the given bounds when it is positive, otherwise from the measured width;
	/// height is always the measured height.
	/// </summary>
	private RectangleF GetCurrentPageLayoutBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
	{
		if (page == null)
		{
			throw new ArgumentNullException("");
		}
		if (result == null)
		{
			throw new ArgumentNullException("");
		}
		SizeF size = result.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width > 0f ? bounds.Width : size.Width;
		float height = size.Height;
		// When width or height was not given, X or Y comes from the canvas's alignment of the
		// measured size at the given origin.
		RectangleF aligned = page.Canvas.cff(size, bounds.X, bounds.Y, TextFormat);
		if (bounds.Width <= 0f)
		{
			x = aligned.X;
		}
		if (bounds.Height <= 0f)
		{
			y = aligned.Y;
		}
		// The offset from cfk, computed from the measured and available heights, is added to Y in
		// every case.
		float offset = page.Canvas.cfk(size.Height, bounds.Height, TextFormat);
		y += offset;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Returning null tells LayoutText there is no cancel and no chosen next page.
	/// </summary>
	private EndTextPageLayoutEventArgs EndPageLayout(LayoutState state)
	{
		if (!TextWidget.RaiseEndPageLayout)
		{
			return null;
		}
		PdfTextLayoutResult textLayoutResult = GetTextLayoutResult(state);
		EndTextPageLayoutEventArgs result = new EndTextPageLayoutEventArgs(textLayoutResult);
		TextWidget.btf((EndPageLayoutEventArgs)result);
		return result;
	}

	/// <summary>
	/// Handlers may replace the bounds, which are written back through ref alongside the returned
	/// cancel flag.
	/// </summary>
	private bool BeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		if (!TextWidget.RaiseBeginPageLayout)
		{
			return false;
		}
		BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
		TextWidget.btf(beginPageLayoutEventArgs);
		bool result = beginPageLayoutEventArgs.Cancel;
		bounds = beginPageLayoutEventArgs.Bounds;
		return result;
	}

	private void ApplyLineIndent(LineInfo line)
	{
		if (TextFormat == null)
		{
			return;
		}
		// When bit 1 of the last line's type is set, the widget's own first-line indent is
		// restored for the next page's first line; otherwise the indent is zero.
		TextFormat.FirstLineIndent = ((int)line.LineType & 1) > 0 ? TextWidget.StringFormat.FirstLineIndent : 0f;
	}
}
