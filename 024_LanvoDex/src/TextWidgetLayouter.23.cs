/*
 * Lays out and draws a text widget's string across one or more PDF pages. The layout override
 * loops page by page. On each page it raises the begin-page event, which may cancel the layout or
 * change the bounds. LayoutOnPage then lays out the remaining text with PdfStringLayouter and
 * draws it, and the end-page event is raised. The loop continues on another page with the leftover
 * text until the text is finished or the layout is cancelled. The cloned string format is kept in
 * a field across pages, and each drawn page updates its first-line indent.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : LayouterBase
{
	public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
	{
	}

	public PdfTextWidget Widget()
	{
		PdfTextWidget widget = this.jcw() as PdfTextWidget;
		return widget;
	}

	/// <summary>
	/// Loop invariant: text holds the text still to be placed and pdfPageBase is the page it goes
	/// on. A cancel from the begin event returns a context that holds only the current page and
	/// text.
	/// </summary>
	protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(PdfLayoutParams layoutParams)
	{
		int num = 16;
		bool flag = layoutParams == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		// The format is cloned because ApplyFirstLineIndent changes it, and this keeps the
		// widget's own StringFormat unchanged.
		bool flag2 = this.Widget().StringFormat != null;
		if (flag2)
		{
			PdfStringFormat pdfStringFormat = this.Widget().StringFormat.Clone() as PdfStringFormat;
			this.format = pdfStringFormat;
		}
		else
		{
			this.format = null;
		}
		PdfPageBase pdfPageBase = layoutParams.Page;
		RectangleF bounds = layoutParams.Bounds;
		string text = this.Widget().Value;
		LayoutContext context = default(LayoutContext);
		context.jhp = pdfPageBase;
		context.jhs = text;
		for (;;)
		{
			bool cancel = this.OnBeginPageLayout(pdfPageBase, ref bounds);
			EndTextPageLayoutEventArgs endTextPageLayoutEventArgs = null;
			if (!cancel)
			{
				context = this.LayoutOnPage(text, pdfPageBase, bounds, layoutParams);
				endTextPageLayoutEventArgs = this.OnEndPageLayout(context);
				cancel = endTextPageLayoutEventArgs != null && endTextPageLayoutEventArgs.Cancel;
			}
			if (context.jhr || cancel)
			{
				return this.GetLayoutResult(context);
			}
			// Later pages take their bounds fresh from base.jcw(layoutParams), not from the
			// previous page's bounds.
			bounds = base.jcw(layoutParams);
			text = context.jhs;
			// A NextPage supplied by the end-page event handler overrides the default next page
			// from base.jcz.
			bool flag3 = endTextPageLayoutEventArgs != null && endTextPageLayoutEventArgs.NextPage != null;
			PdfNewPage pdfNewPage;
			if (flag3)
			{
				pdfNewPage = endTextPageLayoutEventArgs.NextPage;
			}
			else
			{
				pdfNewPage = base.jcz(pdfPageBase);
			}
			pdfPageBase = pdfNewPage;
		}
	}

	private PdfTextLayoutResult GetLayoutResult(LayoutContext context)
	{
		PdfTextLayoutResult result = new PdfTextLayoutResult(context.jhp, context.jhq, context.jhs, context.jht);
		return result;
	}

	private LayoutContext LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams layoutParams)
	{
		int num = 0;
		bool flag = text == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		bool flag2 = page == null;
		if (flag2)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		bool flag3 = layoutParams == null;
		if (flag3)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		LayoutContext result = default(LayoutContext);
		result.jhs = text;
		result.jhp = page;
		bounds = this.CorrectBounds(page, bounds);
		// A negative height here means bounds.Y lies below the client area. For example, Y 900 on
		// an 800-high page gives -100, so layout moves to a new page and starts at its top margin.
		bool flag4 = bounds.Height < 0f && !page.IsConvertFromXps;
		if (flag4)
		{
			page = base.jcz(page);
			PdfMargins margins = page.Section.PageSettings.Margins;
			result.jhp = page;
			bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		PdfStringLayoutResult layoutResult = pdfStringLayouter.cbc(text, this.Widget().Font, this.format, bounds, page.GetClientSize().Height);
		bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
		// With FitElement on the caller's original page, partial text is not drawn. The whole
		// element waits for a later page.
		bool fitOnFirstPage = layoutParams.Format.Break == PdfLayoutBreakType.FitElement && page == layoutParams.Page;
		bool skipPage = fitOnFirstPage && !finished;
		bool draw = !skipPage && !layoutResult.Empty;
		if (draw)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.bsh(layoutResult, this.Widget().Font, this.Widget().Pen, this.Widget().apk(), bounds, this.format);
			// Indexing LineCount - 1 requires at least one line, which the !Empty check in draw
			// guarantees.
			LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
			result.jht = canvas.bsh(layoutResult.LineCount - 1, layoutResult, this.Widget().Font, bounds, this.format);
			result.jhq = this.GetTextBounds(page, bounds, layoutResult);
			result.jhs = layoutResult.Remainder;
			this.ApplyFirstLineIndent(lastLine);
		}
		// An empty result stops the layout, except under FitElement on the original page, where
		// the loop retries on the next page.
		bool nothingFits = layoutResult.Empty && (layoutParams.Format.Break != PdfLayoutBreakType.FitElement || page != layoutParams.Page);
		// OnePage layout always ends after the current page, even with text left over.
		result.jhr = finished || nothingFits || layoutParams.Format.Layout == PdfLayoutType.OnePage;
		return result;
	}

	/// <summary>
	/// A height of zero or less is replaced with the space left below Y. For example, client height
	/// 800 and Y 100 give 700.
	/// </summary>
	private RectangleF CorrectBounds(PdfPageBase page, RectangleF bounds)
	{
		int num = 4;
		bool flag = page == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		SizeF clientSize = page.Canvas.ClientSize;
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
		return bounds;
	}

	/// <summary>
	/// Width falls back to the measured width when bounds.Width is not positive. X and Y come from
	/// the canvas-aligned rectangle when the bounds width or height is not positive. Y is then
	/// shifted by the offset bsm computes from the measured and bounds heights.
	/// </summary>
	private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
	{
		int num = 2;
		bool flag = page == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		bool flag2 = layoutResult == null;
		if (flag2)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		SizeF actualSize = layoutResult.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		float width = (bounds.Width > 0f) ? bounds.Width : actualSize.Width;
		float height = actualSize.Height;
		RectangleF rectangleF = page.Canvas.bsh(actualSize, bounds.X, bounds.Y, this.format);
		bool flag3 = bounds.Width <= 0f;
		if (flag3)
		{
			x = rectangleF.X;
		}
		bool flag4 = bounds.Height <= 0f;
		if (flag4)
		{
			y = rectangleF.Y;
		}
		float num2 = page.Canvas.bsm(actualSize.Height, bounds.Height, this.format);
		y += num2;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Returns null when the widget does not raise the event. The loop reads null as no cancel and
	/// no custom next page.
	/// </summary>
	private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutContext context)
	{
		EndTextPageLayoutEventArgs result = null;
		bool raiseEndPageLayout = this.Widget().RaiseEndPageLayout;
		if (raiseEndPageLayout)
		{
			PdfTextLayoutResult layoutResult = this.GetLayoutResult(context);
			EndTextPageLayoutEventArgs ev = new EndTextPageLayoutEventArgs(layoutResult);
			this.Widget().bhh(ev);
			result = ev;
		}
		return result;
	}

	/// <summary>
	/// Handlers can rewrite bounds through the ref parameter, and the new bounds apply to this
	/// page's layout.
	/// </summary>
	private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		bool result = false;
		bool raiseBeginPageLayout = this.Widget().RaiseBeginPageLayout;
		if (raiseBeginPageLayout)
		{
			BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
			this.Widget().bhh(beginPageLayoutEventArgs);
			result = beginPageLayoutEventArgs.Cancel;
			bounds = beginPageLayoutEventArgs.Bounds;
		}
		return result;
	}

	/// <summary>
	/// Sets the shared format's indent for the next page. The widget's indent is used when the last
	/// drawn line is a paragraph's first line, and 0 otherwise.
	/// </summary>
	private void ApplyFirstLineIndent(LineInfo lineInfo)
	{
		bool flag = this.format == null;
		if (!flag)
		{
			this.format.FirstLineIndent = (((lineInfo.LineType & LineType.FirstLineOfParagraph) > LineType.None) ? this.Widget().StringFormat.FirstLineIndent : 0f);
		}
	}

	/// <summary>
	/// Per-layout clone of the widget's StringFormat, or null when the widget has none.
	/// </summary>
	private PdfStringFormat format;
}
