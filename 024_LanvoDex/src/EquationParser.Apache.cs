/*
 * Lays out a text widget's string over one or more PDF pages and returns where the drawing ended.
 * Layout loops page by page: it raises an optional begin-page event, lets LayoutOnPage measure and
 * draw what fits, raises an optional end-page event, then carries the unplaced remainder to the
 * next page. The loop stops when a page is marked finished or a handler cancels. Each pass shares
 * the cloned string format held in jtk, whose first-line indent UpdateFirstLineIndent resets after
 * every drawn page.
 */
using System;
using System.Drawing;

internal partial class TextWidgetLayouter : GridLayouterBase
{
	public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget)
		: base(widget)
	{
	}

	public LanvoDex.Graphics.PdfTextWidget TextWidget()
	{
		return jou() as LanvoDex.Graphics.PdfTextWidget;
	}

	protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		// The format is cloned so that the per-page FirstLineIndent changes only touch this copy,
		// not the widget's own StringFormat.
		this.jtk = ((this.TextWidget().StringFormat != null) ? ((LanvoDex.Graphics.PdfStringFormat)this.TextWidget().StringFormat.Clone()) : null);
		LanvoDex.PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		string text = this.TextWidget().Value;
		LanvoDex.Graphics.PdfTextLayoutResult result = null;
		TextWidgetLayouter.LayoutContext pdfLayoutData = default(TextWidgetLayouter.LayoutContext);
		pdfLayoutData.jtn = page;
		pdfLayoutData.jtq = text;
		for (; ; )
		{
			// A cancelled begin event skips drawing, and the loop then ends with the context from
			// the previous pass; on the first pass that holds only the start page and the full
			// text.
			bool flag = this.OnBeginPageLayout(page, ref bounds);
			LanvoDex.Graphics.EndTextPageLayoutEventArgs endTextPageLayoutEventArg = null;
			if (!flag)
			{
				pdfLayoutData = this.LayoutOnPage(text, page, bounds, param);
				endTextPageLayoutEventArg = this.OnEndPageLayout(pdfLayoutData);
				flag = (endTextPageLayoutEventArg != null && endTextPageLayoutEventArg.Cancel);
			}
			if (pdfLayoutData.jtp || flag)
			{
				break;
			}
			// Pages after the first use the bounds from jou(param) instead of the caller's
			// original bounds.
			bounds = jou(param);
			text = pdfLayoutData.jtq;
			// An end-event handler may pick the next page itself; otherwise jox(page) supplies it.
			if (endTextPageLayoutEventArg != null && endTextPageLayoutEventArg.NextPage != null)
			{
				page = endTextPageLayoutEventArg.NextPage;
			}
			else
			{
				page = jox(page);
			}
		}
		result = this.CreateLayoutResult(pdfLayoutData);
		return result;
	}

	private LanvoDex.Graphics.PdfTextLayoutResult CreateLayoutResult(TextWidgetLayouter.LayoutContext context)
	{
		LanvoDex.Graphics.PdfTextLayoutResult result = new LanvoDex.Graphics.PdfTextLayoutResult(context.jtn, context.jto, context.jtq, context.jtr);
		return result;
	}

	private TextWidgetLayouter.LayoutContext LayoutOnPage(string text, LanvoDex.PdfPageBase page, RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		if (page == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		if (param == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		TextWidgetLayouter.LayoutContext result = default(TextWidgetLayouter.LayoutContext);
		result.jtq = text;
		result.jtn = page;
		// AdjustBounds turns a non-positive height into the space left below Y on the page.
		bounds = this.AdjustBounds(page, bounds);
		// A negative height here means Y lies below the client area, so layout moves to a new page
		// starting at its top margin, except on pages converted from XPS.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			LanvoDex.PdfNewPage newPage = jox(page);
			LanvoDex.Graphics.PdfMargins margins = newPage.Section.PageSettings.Margins;
			page = newPage;
			result.jtn = page;
			bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		LanvoDex.Graphics.PdfStringLayouter pdfStringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
		SizeF clientSize = page.GetClientSize();
		LanvoDex.Graphics.PdfStringLayoutResult result2 = pdfStringLayouter.cls(text, this.TextWidget().Font, this.jtk, bounds, clientSize.Height);
		bool finished = result2.Remainder == null || result2.Remainder.Length == 0;
		// With FitElement on the starting page, text that does not fit completely is not drawn
		// there, so the whole element is retried on the next page.
		bool retryOnNextPage = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement && page == param.Page && !finished;
		if (!retryOnNextPage && !result2.Empty)
		{
			LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
			canvas.cfg(result2, this.TextWidget().Font, this.TextWidget().Pen, this.TextWidget().ase(), bounds, this.jtk);
			// The last line is read before the remainder is stored, because its line type decides
			// the indent of the continued text.
			LanvoDex.Graphics.LineInfo lineInfo = result2.Lines[result2.LineCount - 1];
			result.jtr = canvas.cfg(result2.LineCount - 1, result2, this.TextWidget().Font, bounds, this.jtk);
			result.jto = this.GetTextBounds(page, bounds, result2);
			result.jtq = result2.Remainder;
			this.UpdateFirstLineIndent(lineInfo);
		}
		bool pageFinished;
		// An empty result ends layout, except under FitElement on the starting page; for example,
		// nothing fitting on param.Page gives false and one more pass on a new page.
		if (!result2.Empty)
		{
			pageFinished = false;
		}
		else if (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement)
		{
			pageFinished = true;
		}
		else
		{
			pageFinished = page != param.Page;
		}
		// OnePage layout stops after this page whatever text remains.
		result.jtp = finished || pageFinished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		return result;
	}

	private RectangleF AdjustBounds(LanvoDex.PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		SizeF sizeF = page.Canvas.ClientSize;
		// For example, Y 100, height 0 and client height 800 give a height of 700.
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (sizeF.Height - bounds.Y));
		return bounds;
	}

	private RectangleF GetTextBounds(LanvoDex.PdfPageBase page, RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult layoutResult)
	{
		if (page == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		if (layoutResult == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		SizeF sizeF = layoutResult.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		// A zero or negative width falls back to the measured text width.
		float width = (bounds.Width > 0f) ? bounds.Width : sizeF.Width;
		float height = sizeF.Height;
		// When width or height is not positive, the position comes from the canvas result computed
		// with the measured size and the cloned format.
		RectangleF rectangleF = page.Canvas.cfg(sizeF, bounds.X, bounds.Y, this.jtk);
		if (bounds.Width <= 0f)
		{
			x = rectangleF.X;
		}
		if (bounds.Height <= 0f)
		{
			y = rectangleF.Y;
		}
		// The offset from cfl is added to Y whether or not Y was replaced above.
		y += page.Canvas.cfl(sizeF.Height, bounds.Height, this.jtk);
		return new RectangleF(x, y, width, height);
	}

	private LanvoDex.Graphics.EndTextPageLayoutEventArgs OnEndPageLayout(TextWidgetLayouter.LayoutContext context)
	{
		LanvoDex.Graphics.EndTextPageLayoutEventArgs endTextPageLayoutEventArgs = null;
		// The event is built and raised only when the widget asks for it; otherwise null is
		// returned and Layout treats the page as not cancelled.
		if (this.TextWidget().RaiseEndPageLayout)
		{
			LanvoDex.Graphics.PdfTextLayoutResult result = this.CreateLayoutResult(context);
			endTextPageLayoutEventArgs = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
			this.TextWidget().btg(endTextPageLayoutEventArgs);
		}
		return endTextPageLayoutEventArgs;
	}

	private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref RectangleF bounds)
	{
		bool cancel = false;
		if (this.TextWidget().RaiseBeginPageLayout)
		{
			LanvoDex.Graphics.BeginPageLayoutEventArgs beginPageLayoutEventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
			this.TextWidget().btg(beginPageLayoutEventArgs);
			cancel = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return cancel;
	}

	private void UpdateFirstLineIndent(LanvoDex.Graphics.LineInfo lineInfo)
	{
		if (this.jtk == null)
		{
			return;
		}
		// Bit 1 of the line type selects the widget's own first-line indent; any other value sets
		// the indent to zero.
		this.jtk.FirstLineIndent = (((int)lineInfo.LineType & 1) > 0) ? this.TextWidget().StringFormat.FirstLineIndent : 0f;
	}
}
