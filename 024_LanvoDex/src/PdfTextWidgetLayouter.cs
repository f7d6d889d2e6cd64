/*
 * Lays a widget's text across PDF pages, drawing each page's share and carrying the undrawn
 * remainder forward. On each page, a begin event may cancel or change the bounds, LayoutOnPage
 * measures and draws, and an end event may cancel or name the next page. The loop stops when the
 * state is marked finished or a handler cancels, and the last state becomes the result.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;

internal partial class PdfTextWidgetLayouter : GridLayoutBase
{
	public PdfTextWidgetLayouter(PdfTextWidget widget)
		: base(widget)
	{
	}

	public PdfTextWidget Widget
	{
		get
		{
			return jhf() as PdfTextWidget;
		}
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		// Works on a clone so UpdateFirstLineIndent can change the indent between pages without
		// changing the widget's own format.
		jlv = Widget.StringFormat != null ? (PdfStringFormat)Widget.StringFormat.Clone() : null;
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		string text = Widget.Value;
		// If the first begin event cancels, the result still holds the starting page and the full
		// text.
		LayoutState state = default(LayoutState);
		state.jly = page;
		state.jmb = text;
		while (true)
		{
			bool cancel = RaiseBeginPageLayout(page, ref bounds);
			EndTextPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(text, page, bounds, param);
				endArgs = RaiseEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (state.jma || cancel)
			{
				break;
			}
			bounds = jhf(param);
			text = state.jmb;
			if (endArgs == null || endArgs.NextPage == null)
			{
				page = jhi(page);
			}
			else
			{
				page = endArgs.NextPage;
			}
		}
		return GetLayoutResult(state);
	}

	private PdfTextLayoutResult GetLayoutResult(LayoutState state)
	{
		return new PdfTextLayoutResult(state.jly, state.jlz, state.jmb, state.jmc);
	}

	private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		LayoutState state = default(LayoutState);
		state.jmb = text;
		state.jly = page;
		bounds = GetPaintBounds(page, bounds);
		// A negative height means the start Y lies past the client area, so layout moves to the
		// next page at its top margin.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			page = jhi(page);
			PdfMargins margins = page.Section.PageSettings.Margins;
			state.jly = page;
			bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult result = layouter.cbb(text, Widget.Font, jlv, bounds, page.GetClientSize().Height);
		bool fitsCompletely = result.Remainder == null || result.Remainder.Length == 0;
		// Under FitElement, text that does not fit on the first page is not split: nothing is
		// drawn and the whole text remains for the next page.
		bool moveWholeElement = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !fitsCompletely;
		bool draw = !moveWholeElement && !result.Empty;
		if (draw)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.bul(result, Widget.Font, Widget.Pen, Widget.arj(), bounds, jlv);
			LineInfo lastLine = result.Lines[result.LineCount - 1];
			state.jmc = canvas.bul(result.LineCount - 1, result, Widget.Font, bounds, jlv);
			state.jlz = GetTextBounds(page, bounds, result);
			state.jmb = result.Remainder;
			UpdateFirstLineIndent(lastLine);
		}
		// An empty result ends layout, except under FitElement on the first page, where the next
		// page is tried.
		bool stopOnEmpty = result.Empty && (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);
		if (fitsCompletely || stopOnEmpty)
		{
			state.jma = true;
		}
		else
		{
			state.jma = param.Format.Layout == PdfLayoutType.OnePage;
		}
		return state;
	}

	private RectangleF GetPaintBounds(PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		SizeF clientSize = page.Canvas.ClientSize;
		// A zero or negative height means the area runs to the bottom of the client area. For
		// example, client height 800 and Y 100 give 700.
		bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
		return bounds;
	}

	private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		if (result == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		SizeF size = result.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width > 0f ? bounds.Width : size.Width;
		float height = size.Height;
		// If no width or height is set, the position comes from the canvas for the measured size,
		// and then y is shifted by the offset buq returns.
		RectangleF layoutBounds = page.Canvas.bul(size, bounds.X, bounds.Y, jlv);
		if (bounds.Width <= 0f)
		{
			x = layoutBounds.X;
		}
		if (bounds.Height <= 0f)
		{
			y = layoutBounds.Y;
		}
		float offset = page.Canvas.buq(size.Height, bounds.Height, jlv);
		y += offset;
		return new RectangleF(x, y, width, height);
	}

	private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		EndTextPageLayoutEventArgs args = null;
		// Returns null when the widget does not raise the event, and Layout then treats it as not
		// cancelled and gets the next page from jhi.
		if (Widget.RaiseEndPageLayout)
		{
			PdfTextLayoutResult result = GetLayoutResult(state);
			args = new EndTextPageLayoutEventArgs(result);
			Widget.bis(args);
		}
		return args;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (Widget.RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
			Widget.bis(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
		}
		return cancel;
	}

	private void UpdateFirstLineIndent(LineInfo line)
	{
		if (jlv != null)
		{
			// A hard line break ends the paragraph, so the next page starts with the format's
			// indent. A wrapped line continues mid-paragraph with no indent.
			jlv.FirstLineIndent = (line.LineType & LineType.NewLineBreak) != 0 ? Widget.StringFormat.FirstLineIndent : 0f;
		}
	}
}
