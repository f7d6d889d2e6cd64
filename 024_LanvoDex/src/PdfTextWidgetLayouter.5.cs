/*
 * Lays a text widget's string out over one or more PDF pages. Layout runs a per-page loop: it
 * raises an optional begin event, has LayoutOnPage measure and draw what fits, and raises an
 * optional end event. It then repeats with the remainder on a next page until the text is finished
 * or an event cancels. The format field is shared across pages, and ApplyFirstLineIndent adjusts
 * it between them.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System;
using System.Drawing;

internal partial class PdfTextWidgetLayouter : GridLayoutBase
{
	public PdfTextWidgetLayouter(PdfTextWidget widget) : base(widget)
	{
	}

	public PdfTextWidget Widget
	{
		get
		{
			return this.jba() as PdfTextWidget;
		}
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("context");
		}
		bool flag = this.Widget.StringFormat != null;
		PdfStringFormat pdfStringFormat;
		if (flag)
		{
			// Layout works on a clone because ApplyFirstLineIndent rewrites FirstLineIndent
			// between pages, and the widget's own StringFormat is still read for the original
			// indent.
			pdfStringFormat = (PdfStringFormat)this.Widget.StringFormat.Clone();
		}
		else
		{
			pdfStringFormat = null;
		}
		this.format = pdfStringFormat;
		PdfPageBase pdfPageBase = param.Page;
		RectangleF bounds = param.Bounds;
		string value = this.Widget.Value;
		LayoutState state = default(LayoutState);
		state.Page2 = pdfPageBase;
		state.Remainder = value;
		while (true)
		{
			// A cancelled begin event skips this page and ends the loop with the previous state.
			// On the first page, that state holds the whole text as its remainder.
			bool flag2 = this.RaiseBeginPageLayout(pdfPageBase, ref bounds);
			EndTextPageLayoutEventArgs next = null;
			if (!flag2)
			{
				state = this.LayoutOnPage(value, pdfPageBase, bounds, param);
				next = this.RaiseEndPageLayout(state);
				flag2 = next != null && next.Cancel;
			}
			if (state.IsFinished || flag2)
			{
				break;
			}
			// An end-event handler may supply the next page. Otherwise jbd(pdfPageBase) provides
			// it, and jba(param) gives its bounds.
			bounds = this.jba(param);
			value = state.Remainder;
			PdfNewPage pdfNewPage;
			if (next != null && next.NextPage != null)
			{
				pdfNewPage = next.NextPage;
			}
			else
			{
				pdfNewPage = this.jbd(pdfPageBase);
			}
			pdfPageBase = pdfNewPage;
		}
		return this.GetLayoutResult(state);
	}

	private PdfTextLayoutResult GetLayoutResult(LayoutState state)
	{
		PdfTextLayoutResult result = new PdfTextLayoutResult(state.Page2, state.ContentBounds, state.Remainder, state.LineBounds);
		return result;
	}

	private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		if (page == null)
		{
			throw new ArgumentNullException("page");
		}
		if (param == null)
		{
			throw new ArgumentNullException("param");
		}
		PdfPageBase pdfPageBase = page;
		LayoutState state = default(LayoutState);
		state.Remainder = text;
		state.Page2 = pdfPageBase;
		RectangleF canvasBounds = this.GetPaintBounds(pdfPageBase, bounds);
		// A negative height means the start Y lies below the client area. The text then moves to a
		// new page at its top margin, keeping X, width and height. Pages converted from XPS are
		// not moved.
		if (canvasBounds.Height < 0f && !pdfPageBase.IsConvertFromXps)
		{
			pdfPageBase = this.jbd(pdfPageBase);
			PdfMargins margins = pdfPageBase.Section.PageSettings.Margins;
			state.Page2 = pdfPageBase;
			canvasBounds = new RectangleF(canvasBounds.X, margins.Top, canvasBounds.Width, canvasBounds.Height);
		}
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		PdfStringLayoutResult layoutResult = pdfStringLayouter.caz(text, this.Widget.Font, this.format, canvasBounds, pdfPageBase.GetClientSize().Height);
		bool remainderEmpty = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
		bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
		bool samePage = pdfPageBase == param.Page;
		// With FitElement on the original page, text that does not fit wholly is not drawn, so the
		// whole text carries over to the next page.
		bool skipPage = fitElement && samePage && !remainderEmpty;
		if (!skipPage && !layoutResult.Empty)
		{
			PdfCanvas canvas = pdfPageBase.Canvas;
			canvas.btd(layoutResult, this.Widget.Font, this.Widget.Pen, this.Widget.aqd(), canvasBounds, this.format);
			LineInfo lineInfo = layoutResult.Lines[layoutResult.LineCount - 1];
			state.LineBounds = canvas.btd(layoutResult.LineCount - 1, layoutResult, this.Widget.Font, canvasBounds, this.format);
			state.ContentBounds = this.GetContentBounds(pdfPageBase, canvasBounds, layoutResult);
			state.Remainder = layoutResult.Remainder;
			this.ApplyFirstLineIndent(lineInfo);
		}
		// With FitElement on the original page, an empty result still counts as unfinished, so the
		// text gets one more page. In every other case, nothing fitting ends the layout.
		bool nothingFits = layoutResult.Empty && (!fitElement || !samePage);
		state.IsFinished = remainderEmpty || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;
		return state;
	}

	private RectangleF GetPaintBounds(PdfPageBase page, RectangleF bounds)
	{
		bool flag = page == null;
		if (flag)
		{
			throw new ArgumentNullException("page");
		}
		SizeF sizeF = page.Canvas.ClientSize;
		// A non-positive height extends to the bottom of the client area. For example, a client
		// height of 800 and a Y of 100 give a height of 700.
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (sizeF.Height - bounds.Y));
		return bounds;
	}

	private RectangleF GetContentBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
	{
		bool flag = page == null;
		if (flag)
		{
			throw new ArgumentNullException("page");
		}
		if (layoutResult == null)
		{
			throw new ArgumentNullException("layoutResult");
		}
		SizeF actualSize = layoutResult.ActualSize;
		float x = bounds.X;
		float num = bounds.Y;
		// Non-positive sizes in bounds mean unsized. The width then falls back to the measured
		// width, and X or Y comes from Canvas.btd.
		float width = (bounds.Width > 0f) ? bounds.Width : actualSize.Width;
		float height = actualSize.Height;
		RectangleF rectangleF = page.Canvas.btd(actualSize, bounds.X, bounds.Y, this.format);
		if (bounds.Width <= 0f)
		{
			x = rectangleF.X;
		}
		if (bounds.Height <= 0f)
		{
			num = rectangleF.Y;
		}
		// Y is then shifted by Canvas.bti, computed from the measured and available heights under
		// this format.
		float bottom = page.Canvas.bti(actualSize.Height, bounds.Height, this.format);
		num += bottom;
		RectangleF result = new RectangleF(x, num, width, height);
		return result;
	}

	private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		EndTextPageLayoutEventArgs result;
		// This returns null when the end event is off, and Layout treats null as not cancelled.
		if (this.Widget.RaiseEndPageLayout)
		{
			PdfTextLayoutResult result2 = this.GetLayoutResult(state);
			EndTextPageLayoutEventArgs endTextPageLayoutEventArgs = new EndTextPageLayoutEventArgs(result2);
			this.Widget.bhq(endTextPageLayoutEventArgs);
			result = endTextPageLayoutEventArgs;
		}
		else
		{
			result = null;
		}
		return result;
	}

	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool result;
		if (this.Widget.RaiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			this.Widget.bhq(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			// Handlers may change the bounds, and the ref parameter passes the change back to this
			// page's layout.
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		else
		{
			result = false;
		}
		return result;
	}

	private void ApplyFirstLineIndent(LineInfo lineInfo)
	{
		bool flag = this.format != null;
		if (flag)
		{
			// If the last line ended in a new-line break, the next page starts a paragraph and
			// gets the widget's indent. A wrapped continuation gets zero.
			this.format.FirstLineIndent = (((lineInfo.LineType & LineType.NewLineBreak) > LineType.None) ? this.Widget.StringFormat.FirstLineIndent : 0f);
		}
	}

	private PdfStringFormat format;
}
