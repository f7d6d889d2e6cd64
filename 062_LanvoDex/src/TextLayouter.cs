/*
 * Lays out a text widget's string across one or more PDF pages. LayoutInternal runs a loop that
 * raises the optional begin-page event and calls LayoutOnPage to measure and draw what fits. It
 * then raises the optional end-page event and carries the unfitted remainder to the next page. The
 * loop ends when the text is used up, a layout rule stops it, or a handler cancels. The format
 * field is a per-run copy of the widget's string format that all pages share. After each drawn
 * page its first-line indent is adjusted for the next one. The final LayoutState becomes the
 * returned result.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;

internal partial class TextLayouter : ElementLayouter
{
	/// <summary>
	/// Copy of the widget's string format, so per-page indent changes never touch the widget's own
	/// format; null when the widget has none.
	/// </summary>
	private PdfStringFormat format;

	public TextLayouter(PdfTextWidget widget) : base(widget)
	{
	}

	public new PdfTextWidget GetWidget()
	{
		return base.GetElement() as PdfTextWidget;
	}

	protected override PdfLayoutResult LayoutInternal(PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new ArgumentNullException("args");
		}
		// Cloning on every layout call drops any indent change left over from a previous run.
		if (this.GetWidget().StringFormat != null)
		{
			this.format = (PdfStringFormat)this.GetWidget().StringFormat.Clone();
		}
		else
		{
			this.format = null;
		}
		PdfPageBase page = param.Page;
		RectangleF bounds = param.Bounds;
		string text = this.GetWidget().Value;
		// If the first begin-page handler cancels, this initial state is what gets returned:
		// original page, whole text as remainder, empty bounds.
		LayoutState state = default(LayoutState);
		state.Page = page;
		state.Remainder = text;
		while (true)
		{
			// A begin-page handler may replace the bounds through the ref parameter before
			// anything is measured.
			bool cancel = this.RaiseBeginPageLayout(page, ref bounds);
			EndTextPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = this.LayoutOnPage(text, page, bounds, param);
				endArgs = this.RaiseEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// When the begin handler cancels, state still holds the previous page's result, which
			// becomes the final result.
			if (state.OnePage || cancel)
			{
				break;
			}
			// Pages after the first use the pagination bounds from the parameters instead of the
			// caller's original bounds.
			bounds = this.GetPaginateBounds(param);
			text = state.Remainder;
			// An end-page handler may choose the next page; otherwise a new page follows the
			// current one.
			if (endArgs != null && endArgs.NextPage != null)
			{
				page = endArgs.NextPage;
			}
			else
			{
				page = this.GetNextPage(page);
			}
		}
		PdfTextLayoutResult pdfTextLayoutResult = this.GetLayoutResult(state);
		return pdfTextLayoutResult;
	}

	private PdfTextLayoutResult GetLayoutResult(LayoutState state)
	{
		PdfTextLayoutResult pdfTextLayoutResult = new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.ActualBounds);
		return pdfTextLayoutResult;
	}

	private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("A", 13));
		}
		if (page == null)
		{
			throw new ArgumentNullException("page");
		}
		if (param == null)
		{
			throw new ArgumentNullException("args");
		}
		// The state starts with the whole text as remainder, so when nothing is drawn the full
		// text carries over.
		LayoutState state = default(LayoutState);
		state.Remainder = text;
		state.Page = page;
		bounds = this.CheckBounds(page, bounds);
		// If the area starts below the client height (height still negative after CheckBounds),
		// layout moves to a new page at its top margin, keeping X, width and height; pages
		// converted from XPS skip this.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			PdfNewPage nextPage = this.GetNextPage(page);
			page = nextPage;
			PdfMargins margins = nextPage.Section.PageSettings.Margins;
			state.Page = page;
			bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		SizeF clientSize = page.GetClientSize();
		PdfStringLayoutResult pdfStringLayoutResult = pdfStringLayouter.LayoutWithBounds(text, this.GetWidget().Font, this.format, bounds, clientSize.Height);
		bool remainderEmpty = pdfStringLayoutResult.Remainder == null || pdfStringLayoutResult.Remainder.Length == 0;
		// With the FitElement break rule, text that would be split on the caller's starting page
		// is not drawn there. Example: 10 lines with 6 fitting means nothing is drawn, the
		// remainder stays the whole text, and the loop retries on the next page.
		bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
		bool samePage = object.ReferenceEquals(page, param.Page);
		bool skipDrawing = fitElement && samePage && !remainderEmpty;
		if (!skipDrawing && !pdfStringLayoutResult.Empty)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.DrawStringLayoutResult(pdfStringLayoutResult, this.GetWidget().Font, this.GetWidget().Pen, this.GetWidget().GetEffectiveBrush(), bounds, this.format);
			// The last drawn line gives the actual bounds and decides the first-line indent for
			// the next page.
			LineInfo lineInfo = pdfStringLayoutResult.Lines[pdfStringLayoutResult.LineCount - 1];
			state.ActualBounds = canvas.GetLineBounds(pdfStringLayoutResult.LineCount - 1, pdfStringLayoutResult, this.GetWidget().Font, bounds, this.format);
			state.Bounds = this.GetTextPageBounds(page, bounds, pdfStringLayoutResult);
			state.Remainder = pdfStringLayoutResult.Remainder;
			this.CheckCorrectStringFormat(lineInfo);
		}
		// An empty measurement stops layout unless it is the FitElement case on the starting page,
		// so paging does not run on with text that never fits.
		bool stopLayout = pdfStringLayoutResult.Empty && (!fitElement || !samePage);
		// Layout also ends after this page when all text fitted or the layout type is OnePage.
		state.OnePage = remainderEmpty || stopLayout || param.Format.Layout == PdfLayoutType.OnePage;
		return state;
	}

	/// <summary>
	/// A height of zero or less is replaced by the space left below Y. Example: client height 800,
	/// Y 100, height 0 gives height 700.
	/// </summary>
	private RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
		{
			throw new ArgumentNullException("page");
		}
		SizeF clientSize = page.Canvas.ClientSize;
		bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
		return bounds;
	}

	/// <summary>
	/// Width comes from the bounds, or from the measured width when the bounds have none; height is
	/// always the measured height. Any unset dimension takes its position from the canvas layout
	/// rectangle, then Y is shifted by the format's vertical offset.
	/// </summary>
	private RectangleF GetTextPageBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
	{
		if (page == null)
		{
			throw new ArgumentNullException("page");
		}
		if (result == null)
		{
			throw new ArgumentNullException("result");
		}
		SizeF size = result.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width > 0f ? bounds.Width : size.Width;
		float height = size.Height;
		RectangleF layoutRectangle = page.Canvas.GetLayoutRectangle(size, bounds.X, bounds.Y, this.format);
		if (bounds.Width <= 0f)
		{
			x = layoutRectangle.X;
		}
		if (bounds.Height <= 0f)
		{
			y = layoutRectangle.Y;
		}
		float verticalOffset = page.Canvas.GetVerticalOffset(size.Height, bounds.Height, this.format);
		y += verticalOffset;
		return new RectangleF(x, y, width, height);
	}

	/// <summary>
	/// Returns null when the widget does not request the event; the caller then treats the page as
	/// not cancelled and picks the next page itself.
	/// </summary>
	private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
	{
		EndTextPageLayoutEventArgs args = null;
		if (this.GetWidget().RaiseEndPageLayout)
		{
			PdfTextLayoutResult pdfTextLayoutResult = this.GetLayoutResult(state);
			args = new EndTextPageLayoutEventArgs(pdfTextLayoutResult);
			this.GetWidget().OnEndPageLayout(args);
		}
		return args;
	}

	/// <summary>
	/// Returns false and leaves the bounds unchanged when the widget does not request the event.
	/// </summary>
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
	{
		if (!this.GetWidget().RaiseBeginPageLayout)
		{
			return false;
		}
		BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
		this.GetWidget().OnBeginPageLayout(beginPageLayoutEventArgs);
		bool cancel = beginPageLayoutEventArgs.Cancel;
		bounds = beginPageLayoutEventArgs.Bounds;
		return cancel;
	}

	/// <summary>
	/// The widget's first-line indent is kept only when the lowest bit of the last line's type is
	/// set; otherwise the next page starts with no indent.
	/// </summary>
	private void CheckCorrectStringFormat(LineInfo lineInfo)
	{
		if (this.format != null)
		{
			this.format.FirstLineIndent = ((int)lineInfo.LineType & 1) <= 0 ? 0f : this.GetWidget().StringFormat.FirstLineIndent;
		}
	}

	/// <summary>
	/// Result of one page: page used, text bounds, stop flag, text still to place, and the last
	/// line's bounds.
	/// </summary>
	private struct LayoutState
	{
		public PdfPageBase Page;

		public RectangleF Bounds;

		public bool OnePage;

		public string Remainder;

		public RectangleF ActualBounds;
	}
}
