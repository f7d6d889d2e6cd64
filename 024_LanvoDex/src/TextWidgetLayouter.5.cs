/*
 * Lays a text widget's string out over one or more pages, drawing what fits on each page and
 * carrying the unplaced remainder forward. Layout copies the widget's string format into the
 * shared format field, then loops: it raises the begin-page event, lays out the current page
 * through LayoutOnPage, raises the end-page event, and moves to another page until the state is
 * finished or a handler cancels. LayoutOnPage measures with PdfStringLayouter, draws the lines,
 * and records the text bounds and last-line bounds. UpdateFirstLineIndent then changes the shared
 * format, so the next page indents only when the last line ended at a new-line break.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : GridLayoutBase
{
	public TextWidgetLayouter(PdfTextWidget element)
		: base(element)
	{
	}

	public PdfTextWidget Widget
	{
		get
		{
			return Element as PdfTextWidget;
		}
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("Layout parameters were null.");
		}
		PdfTextWidget pdfTextWidget = Widget;
		// UpdateFirstLineIndent changes format on every page and reads the widget's own
		// FirstLineIndent, so a separate copy is used here.
		if (pdfTextWidget.StringFormat != null)
		{
			PdfStringFormat stringFormat = (PdfStringFormat)pdfTextWidget.StringFormat.Clone();
			format = stringFormat;
		}
		else
		{
			format = null;
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		string value = pdfTextWidget.Value;
		// The state is seeded so that a cancel before any layout still reports the starting page,
		// with the whole text as the remainder.
		LayoutState state = default(LayoutState);
		state.Page = page;
		state.Remainder = value;
		while (true)
		{
			// A handler may replace bounds through the ref parameter. A cancel skips laying out
			// this page and ends the loop.
			bool cancel = RaiseBeginPageLayout(page, ref bounds);
			EndTextPageLayoutEventArgs val = null;
			if (!cancel)
			{
				state = LayoutOnPage(value, page, bounds, param);
				val = RaiseEndPageLayout(state);
				cancel = val != null && val.Cancel;
			}
			if (state.Finished || cancel)
			{
				break;
			}
			// Pages after the first take their bounds from the pagination settings, not from
			// param.Bounds.
			bounds = GetPaginateBounds(param);
			value = state.Remainder;
			// An end-page handler can choose the next page. Otherwise GetNextPage supplies it.
			if (val != null && val.NextPage != null)
			{
				page = val.NextPage;
			}
			else
			{
				page = GetNextPage(page);
			}
		}
		return GetLayoutResult(state);
	}

	private PdfTextLayoutResult GetLayoutResult(LayoutState state)
	{
		PdfTextLayoutResult result = new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
		return result;
	}

	private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new ArgumentNullException("Text was null.");
		}
		if (page == null)
		{
			throw new ArgumentNullException();
		}
		if (param == null)
		{
			throw new ArgumentNullException();
		}
		LayoutState result = default(LayoutState);
		result.Remainder = text;
		result.Page = page;
		// A height of zero or less fills the rest of the client area, e.g. client height 800 and Y
		// 100 give a height of 700.
		bounds = CheckCorrectBounds(page, bounds);
		// A height that is still negative means Y is below the client area, so layout moves to the
		// next page at its top margin. Pages converted from XPS are exempt.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			page = GetNextPage(page);
			PdfMargins margin = page.Section.PageSettings.Margins;
			result.Page = page;
			bounds = new RectangleF(bounds.X, margin.Top, bounds.Width, bounds.Height);
		}
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		PdfStringLayoutResult pdfStringLayoutResult = pdfStringLayouter.Layout(text, Widget.Font, format, bounds, page.GetClientSize().Height);
		bool allFits = pdfStringLayoutResult.Remainder == null || pdfStringLayoutResult.Remainder.Length == 0;
		// With FitElement on the starting page, text that does not fit completely is not drawn
		// there. The remainder stays the full text, so it goes to the next page.
		bool cannotFit = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !allFits;
		bool draw = !cannotFit && !pdfStringLayoutResult.Empty;
		if (draw)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.DrawStringLayoutResult(pdfStringLayoutResult, Widget.Font, Widget.Pen, Widget.ObtainBrush(), bounds, format);
			// Draw is false for an empty result, so at least one line exists here. The last line's
			// type sets the next page's indent.
			LineInfo lineInfo = pdfStringLayoutResult.Lines[pdfStringLayoutResult.LineCount - 1];
			result.LastLineBounds = canvas.GetLineBounds(pdfStringLayoutResult.LineCount - 1, pdfStringLayoutResult, Widget.Font, bounds, format);
			result.Bounds = GetTextPageBounds(page, bounds, pdfStringLayoutResult);
			result.Remainder = pdfStringLayoutResult.Remainder;
			UpdateFirstLineIndent(lineInfo);
		}
		// An empty result ends layout, except under FitElement on the starting page, where the
		// text must still try the next page.
		bool emptyLayout = pdfStringLayoutResult.Empty && (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);
		// OnePage layout stops after one page even if text remains.
		result.Finished = allFits || emptyLayout || param.Format.Layout == PdfLayoutType.OnePage;
		return result;
	}

	private RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
		{
			throw new ArgumentNullException();
		}
		SizeF clientSize = page.Canvas.ClientSize;
		if (bounds.Height <= 0f)
		{
			bounds.Height = clientSize.Height - bounds.Y;
		}
		return bounds;
	}

	private RectangleF GetTextPageBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult stringResult)
	{
		if (page == null)
		{
			throw new ArgumentNullException();
		}
		if (stringResult == null)
		{
			throw new ArgumentNullException();
		}
		SizeF sizeF = stringResult.ActualSize;
		float x = bounds.X;
		float num = bounds.Y;
		// A width of zero or less means the measured width is used.
		float num2 = bounds.Width > 0f ? bounds.Width : sizeF.Width;
		float height = sizeF.Height;
		RectangleF rectangleF = page.Canvas.CheckCorrectLayoutRectangle(sizeF, bounds.X, bounds.Y, format);
		if (bounds.Width <= 0f)
		{
			x = rectangleF.X;
		}
		if (bounds.Height <= 0f)
		{
			num = rectangleF.Y;
		}
		// The vertical-alignment shift moves the reported Y to where the text was actually placed.
		float y = page.Canvas.GetTextVerticalAlignShift(sizeF.Height, bounds.Height, format);
		num += y;
		return new RectangleF(x, num, num2, height);
	}

	private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		EndTextPageLayoutEventArgs result = null;
		// The event is raised only when the widget asks for it. Otherwise null is returned, and
		// Layout falls back to GetNextPage.
		if (Widget.RaiseEndPageLayout)
		{
			PdfTextLayoutResult pdfTextLayoutResult = GetLayoutResult(state);
			result = new EndTextPageLayoutEventArgs(pdfTextLayoutResult);
			Widget.OnEndPageLayout(result);
		}
		return result;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool result = false;
		if (Widget.RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			Widget.OnBeginPageLayout(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	private void UpdateFirstLineIndent(LineInfo lineInfo)
	{
		if (format == null)
		{
			return;
		}
		// The widget's indent is kept only after a new-line break. A line that wrapped
		// mid-paragraph continues with zero indent.
		format.FirstLineIndent = (lineInfo.LineType & LineType.NewLineBreak) != 0 ? Widget.StringFormat.FirstLineIndent : 0f;
	}
}
