/*
 * Lays out a text widget's string across one or more PDF pages, drawing as much as fits on each
 * page and carrying the rest forward. The entry override clones the widget's string format into
 * the shared format field. It then loops: it raises the begin-page event, lets LayoutText measure
 * and draw on the current page, raises the end-page event, and moves to a new page with the
 * leftover text. It stops when the text is used up, a handler cancels, or the layout type allows
 * only one page. AlignFirstLineIndent mutates the shared format between pages.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : BaseTableLayouter
{
	public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget A_0) : base(A_0)
	{
	}

	#region Properties

	public LanvoDex.Graphics.PdfTextWidget TextWidget
	{
		get
		{
			return gaz() as LanvoDex.Graphics.PdfTextWidget;
		}
	}

	#endregion

	#region Overrides

	/// <summary>
	/// Requires a non-null param; the returned result reflects only the state left by the last loop
	/// pass.
	/// </summary>
	protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 8));

		// A clone is used so that AlignFirstLineIndent can change the indent without altering the
		// widget's own StringFormat.
		if (this.TextWidget.StringFormat != null)
			this.format = (PdfStringFormat)TextWidget.StringFormat.Clone();
		else
			this.format = null;

		PdfPageBase page = param.Page;
		RectangleF layoutRectangle = param.Bounds;
		string remainder = TextWidget.Value;

		LayoutState result = default(LayoutState);
		result.Page = page;
		result.Remainder = remainder;

		while (true)
		{
			// A begin handler that sets Cancel skips layout on this page and ends the loop; it may
			// also replace layoutRectangle.
			bool fitElementPerformed = RaiseBeginPageLayout(page, ref layoutRectangle);
			EndTextPageLayoutEventArgs endEventArgs = null;
			if (!fitElementPerformed)
			{
				result = LayoutText(remainder, page, layoutRectangle, param);
				endEventArgs = RaiseEndPageLayout(result);
				// An end handler that sets Cancel ends the loop even when text remains.
				fitElementPerformed = endEventArgs != null && endEventArgs.Cancel;
			}

			if (result.End || fitElementPerformed)
				break;

			// Every page after the first takes its bounds from gaz(param) rather than the original
			// param.Bounds.
			layoutRectangle = gaz(param);
			remainder = result.Remainder;
			// A NextPage supplied by the end handler takes precedence over the page produced by
			// gbc.
			if (endEventArgs != null && endEventArgs.NextPage != null)
				page = endEventArgs.NextPage;
			else
				page = gbc(page);
		}

		LanvoDex.Graphics.PdfTextLayoutResult finalResult = GetLayoutResult(result);
		return finalResult;
	}

	private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(LayoutState result)
	{
		return new LanvoDex.Graphics.PdfTextLayoutResult(result.Page, result.Bounds, result.Remainder, result.LastLineBounds);
	}

	private LayoutState LayoutText(string text, PdfPageBase page, RectangleF layoutRectangle, PdfLayoutParams param)
	{
		if (text == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 11));
		if (page == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 11));
		if (param == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 11));

		// Remainder starts as the whole text, so if nothing is drawn on this page all of it
		// carries to the next.
		LayoutState result = default(LayoutState);
		result.Remainder = text;
		result.Page = page;
		layoutRectangle = GetPageBound(page, layoutRectangle);

		// A negative height here means the start Y lies below the page's client area; layout moves
		// to a new page at its top margin, keeping X, width and height.
		if (layoutRectangle.Height < 0f && !page.IsConvertFromXps)
		{
			PdfNewPage nextPage = gbc(page);
			PdfMargins margins = nextPage.Section.PageSettings.Margins;
			page = nextPage;
			result.Page = page;
			layoutRectangle = new RectangleF(layoutRectangle.X, margins.Top, layoutRectangle.Width, layoutRectangle.Height);
		}

		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult stringResult = layouter.altt(text, TextWidget.Font, format, layoutRectangle, page.GetClientSize().Height);

		bool remainderEmpty = stringResult.Remainder == null || stringResult.Remainder.Length == 0;
		// With FitElement on the first page, text that does not fit completely is not drawn there
		// at all.
		bool fitElementPerformed = param.Format.Break == PdfLayoutBreakType.FitElement
			&& page == param.Page
			&& !remainderEmpty;

		if (!fitElementPerformed && !stringResult.Empty)
		{
			PdfCanvas canvas = page.Canvas;
			canvas.aloa(stringResult, TextWidget.Font, TextWidget.Pen, TextWidget.bhh(), layoutRectangle, format);
			// The last line supplies both the returned LastLineBounds and the line type used to
			// set the next page's indent.
			LineInfo lastLine = stringResult.Lines[stringResult.LineCount - 1];
			result.LastLineBounds = canvas.aloa(stringResult.LineCount - 1, stringResult, TextWidget.Font, layoutRectangle, format);
			result.Bounds = GetPageBound(page, layoutRectangle, stringResult);
			result.Remainder = stringResult.Remainder;
			AlignFirstLineIndent(lastLine);
		}

		// An empty measurement ends layout, except on the first page under FitElement, where the
		// loop continues with the whole text.
		bool emptyResult = stringResult.Empty
			&& (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);

		result.End = remainderEmpty || emptyResult || param.Format.Layout == PdfLayoutType.OnePage;
		return result;
	}

	// Get page canvas size
	private RectangleF GetPageBound(PdfPageBase page, RectangleF bounds)
	{
		if (page == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 4));

		SizeF size = page.Canvas.ClientSize;
		// A non-positive height means "to the bottom": for example, Y 100 on a client height of
		// 800 gives a height of 700.
		bounds.Height = bounds.Height > 0 ? bounds.Height : size.Height - bounds.Y;
		return bounds;
	}

	// Get page bounds
	private RectangleF GetPageBound(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
	{
		if (page == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		if (result == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 10));

		SizeF size = result.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		// A width of zero or less falls back to the measured width; the height is always the
		// measured height.
		float width = bounds.Width > 0 ? bounds.Width : size.Width;
		float height = size.Height;

		RectangleF rect = page.Canvas.aloa(size, bounds.X, bounds.Y, this.format);
		// The X and Y from canvas alignment are used only for dimensions the caller left unset; Y
		// is then offset by alof.
		if (bounds.Width <= 0)
			x = rect.X;
		if (bounds.Height <= 0)
			y = rect.Y;

		float layoutHeight = page.Canvas.alof(size.Height, bounds.Height, this.format);
		y += layoutHeight;

		RectangleF result_0 = new RectangleF(x, y, width, height);
		return result_0;
	}

	// RaiseEndPageLayout
	private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState result)
	{
		LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
		// When the widget flag is off, null is returned, and the loop treats that as no cancel and
		// no next page.
		if (this.TextWidget.RaiseEndPageLayout)
		{
			LanvoDex.Graphics.PdfTextLayoutResult endResult = GetLayoutResult(result);
			endArgs = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(endResult);
			LanvoDex.Graphics.EndPageLayoutEventArgs pageArgs = endArgs;
			this.TextWidget.bqk(pageArgs);
		}

		return endArgs;
	}

	// RaiseBeginPageLayout
	private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF layoutRectangle)
	{
		bool cancel = false;
		// With the flag off, the rectangle is left unchanged and false is returned.
		if (this.TextWidget.RaiseBeginPageLayout)
		{
			LanvoDex.Graphics.BeginPageLayoutEventArgs eventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(layoutRectangle, page);
			this.TextWidget.bqk(eventArgs);
			cancel = eventArgs.Cancel;
			layoutRectangle = eventArgs.Bounds;
		}

		return cancel;
	}

	#endregion

	#region Subroutine

	// Align first line indent with his alignement
	private void AlignFirstLineIndent(LanvoDex.Graphics.LineInfo line)
	{
		if (format == null)
			return;

		// Bit 1 of LineType selects the widget's original FirstLineIndent, so LineType 3 keeps it
		// and 2 gives 0. format is only non-null when StringFormat was non-null at the start of
		// layout.
		format.FirstLineIndent = ((int)line.LineType & 1) > 0
			? TextWidget.StringFormat.FirstLineIndent : 0f;
	}

	#endregion
}
