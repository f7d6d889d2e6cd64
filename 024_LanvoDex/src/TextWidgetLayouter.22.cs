/*
 * Lays out a text widget's string across one or more PDF pages. The main layout method loops: it
 * raises an optional begin event that may cancel or change the bounds, lays out and draws the text
 * on the current page, raises an optional end event, and then continues with the leftover text on
 * another page. It stops when the text is used up, nothing could be laid out, a handler cancels,
 * or the layout type is one page. A cloned string format in jgq is shared by all steps, and its
 * first-line indent is adjusted after each page.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;

internal partial class TextWidgetLayouter : GridLayouterBase
{
	public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget)
		: base(widget)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfTextWidget GetTextWidget()
	{
		return jca() as PdfTextWidget;
	}

	protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		if (GetTextWidget().StringFormat != null)
		{
			// Working on a clone means per-page changes to FirstLineIndent never alter the
			// widget's own format.
			jgq = (PdfStringFormat)GetTextWidget().StringFormat.Clone();
		}
		else
		{
			jgq = null;
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		string text = GetTextWidget().Value;
		bu result = default(bu);
		result.jgt = page;
		result.jgw = text;
		while (true)
		{
			// Bounds are passed by ref because a begin handler may replace them for this page.
			bool cancel = OnBeginPageLayout(page, ref bounds);
			EndTextPageLayoutEventArgs endArgs = null;
			// If the begin handler cancels, result keeps the previous page's state (or the
			// starting page and full text) and the loop ends.
			if (!cancel)
			{
				result = LayoutOnPage(text, page, bounds, param);
				endArgs = OnEndPageLayout(result);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (result.jgv || cancel)
			{
				break;
			}
			// Pages after the first take their bounds from jca(param), not from the caller's
			// bounds.
			bounds = jca(param);
			text = result.jgw;
			// An end handler may pick the next page; otherwise jcd derives it from the current
			// page.
			if (endArgs != null && endArgs.NextPage != null)
			{
				page = endArgs.NextPage;
			}
			else
			{
				page = jcd(page);
			}
		}
		return GetLayoutResult(result);
	}

	private PdfTextLayoutResult GetLayoutResult(bu state)
	{
		PdfTextLayoutResult layoutResult = new PdfTextLayoutResult(state.jgt, state.jgu, state.jgw, state.jgx);
		return layoutResult;
	}

	private bu LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		if (param == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		bu result = default(bu);
		result.jgw = text;
		result.jgt = page;
		bounds = CheckBounds(page, bounds);
		// A height still below zero means Y lies past the client area, so layout moves to the next
		// page at its top margin; pages converted from XPS skip this.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			page = jcd(page);
			PdfMargins margins = page.Section.PageSettings.Margins;
			result.jgt = page;
			bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult layoutResult = layouter.cca(text, GetTextWidget().Font, jgq, bounds, page.GetClientSize().Height);
		bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
		// With the FitElement break type, text that does not fully fit on the starting page is not
		// drawn there, so the whole element goes to the next page.
		bool skipDrawing = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !finished;
		if (!skipDrawing && !layoutResult.Empty)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.btc(layoutResult, GetTextWidget().Font, GetTextWidget().Pen, GetTextWidget().apr(), bounds, jgq);
			LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
			result.jgx = canvas.btc(layoutResult.LineCount - 1, layoutResult, GetTextWidget().Font, bounds, jgq);
			result.jgu = GetTextBounds(page, bounds, layoutResult);
			result.jgw = layoutResult.Remainder;
			// Only drawn pages update the indent, based on how the last drawn line ended.
			UpdateFirstLineIndent(lastLine);
		}
		// An empty layout ends the loop, except with FitElement on the starting page, where the
		// next page is still tried.
		bool nothingLaidOut = layoutResult.Empty && (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);
		result.jgv = finished || nothingLaidOut || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		return result;
	}

	private RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		SizeF clientSize = page.Canvas.ClientSize;
		// A non-positive height means the area reaching to the bottom of the client area: client
		// height 800 and Y 100 give a height of 700.
		bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
		return bounds;
	}

	private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
	{
		if (page == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		if (layoutResult == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		SizeF size = layoutResult.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width > 0f ? bounds.Width : size.Width;
		float height = size.Height;
		// When width or height is not positive, that coordinate comes from the canvas's placement
		// of the measured size using jgq.
		RectangleF aligned = page.Canvas.btc(size, bounds.X, bounds.Y, jgq);
		if (bounds.Width <= 0f)
		{
			x = aligned.X;
		}
		if (bounds.Height <= 0f)
		{
			y = aligned.Y;
		}
		// The canvas computes a vertical offset from the measured height, the bounds height and
		// the format.
		float offset = page.Canvas.bth(size.Height, bounds.Height, jgq);
		y += offset;
		return new RectangleF(x, y, width, height);
	}

	private EndTextPageLayoutEventArgs OnEndPageLayout(bu state)
	{
		EndTextPageLayoutEventArgs args = null;
		if (GetTextWidget().RaiseEndPageLayout)
		{
			PdfTextLayoutResult layoutResult = GetLayoutResult(state);
			args = new EndTextPageLayoutEventArgs(layoutResult);
			GetTextWidget().bhq(args);
		}
		return args;
	}

	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (GetTextWidget().RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
			GetTextWidget().bhq(args);
			cancel = args.Cancel;
			bounds = args.Bounds;
		}
		return cancel;
	}

	private void UpdateFirstLineIndent(LineInfo line)
	{
		if (jgq == null)
		{
			return;
		}
		// Text continuing a paragraph on the next page gets no indent; the widget's indent comes
		// back only after a line ending in a new-line break.
		jgq.FirstLineIndent = (line.LineType & LineType.NewLineBreak) > 0 ? GetTextWidget().StringFormat.FirstLineIndent : 0f;
	}
}
