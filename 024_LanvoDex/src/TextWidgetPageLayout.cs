/*
 * Lays out a text widget's string across PDF pages, one page per pass of LayoutPage's loop. An
 * optional begin event may change the bounds or cancel the layout. LayoutOnPage then measures and
 * draws what fits on the page. An optional end event may cancel or pick the next page, and the
 * leftover text carries over. A cloned string format is shared across passes, so a first-line
 * indent is only reapplied after a real line break.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System.Drawing;

internal class TextWidgetPageLayout : ElementLayouter
{
	public TextWidgetPageLayout(PdfTextWidget A_0) : base(A_0)
	{
	}

	public PdfTextWidget Widget()
	{
		return this.jdc() as PdfTextWidget;
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		// The clone lets UpdateFirstLineIndent change FirstLineIndent without touching the
		// widget's own format, which stays the source of the indent.
		stringFormat = (Widget().StringFormat != null ? (PdfStringFormat)Widget().StringFormat.Clone() : null);
		PdfPageBase Target = A_0.Page;
		RectangleF bounds = A_0.Bounds;
		string value = Widget().Value;
		LayoutState layoutParams = default(LayoutState);
		layoutParams.Page = Target;
		layoutParams.Remainder = value;
		// Stops when the text is finished, a handler cancels, or the layout type is OnePage.
		while (true)
		{
			bool flag = RaiseBeginPageLayout(Target, ref bounds);
			EndTextPageLayoutEventArgs End = null;
			// If the begin event cancels, nothing is drawn here and the loop ends with
			// layoutParams from the previous page, or the initial remainder on the first page.
			if (!flag)
			{
				layoutParams = LayoutOnPage(value, Target, bounds, A_0);
				End = RaiseEndPageLayout(layoutParams);
				flag = (End != null && End.Cancel);
			}
			if (layoutParams.Finished || flag)
			{
				break;
			}
			// Later pages take their bounds from jdc(A_0), not from the bounds the begin event
			// adjusted.
			bounds = this.jdc(A_0);
			value = layoutParams.Remainder;
			// An end handler can supply the next page; otherwise jdf picks it.
			if (End != null && End.NextPage != null)
			{
				Target = End.NextPage;
			}
			else
			{
				Target = this.jdf(Target);
			}
		}
		return GetLayoutResult(layoutParams);
	}

	private PdfTextLayoutResult GetLayoutResult(LayoutState A_0)
	{
		return new PdfTextLayoutResult(A_0.Page, A_0.Bounds, A_0.Remainder, A_0.LastLineBounds);
	}

	private LayoutState LayoutOnPage(string A_0, PdfPageBase A_1, RectangleF A_2, PdfLayoutParams A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		if (A_3 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		LayoutState state = default(LayoutState);
		state.Remainder = A_0;
		state.Page = A_1;
		A_2 = CheckBounds(A_1, A_2);
		// A negative height means Y lies below the client area, for example Y 900 with client
		// height 800 gives -100, so layout moves to the next page at its top margin. XPS-converted
		// pages are exempt.
		if (A_2.Height < 0f && !A_1.IsConvertFromXps)
		{
			A_1 = this.jdf(A_1);
			PdfMargins margins = A_1.Section.PageSettings.Margins;
			state.Page = A_1;
			A_2 = new RectangleF(A_2.X, margins.Top, A_2.Width, A_2.Height);
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult layoutResult = layouter.cap(A_0, Widget().Font, stringFormat, A_2, A_1.GetClientSize().Height);
		bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
		// With FitElement, leftover text on the starting page means nothing is drawn there, so
		// Remainder stays the full input for the next page.
		bool moveToNextPage = A_3.Format.Break == PdfLayoutBreakType.FitElement && A_1 == A_3.Page && !finished;
		bool draw = !moveToNextPage && !layoutResult.Empty;
		if (draw)
		{
			PdfCanvas canvas = A_1.Canvas;
			canvas.brz(layoutResult, Widget().Font, Widget().Pen, Widget().apf(), A_2, stringFormat);
			// The last line is kept so UpdateFirstLineIndent can tell whether the next page begins
			// a new paragraph.
			LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
			state.LastLineBounds = canvas.brz(layoutResult.LineCount - 1, layoutResult, Widget().Font, A_2, stringFormat);
			state.Bounds = GetTextBounds(A_1, A_2, layoutResult);
			state.Remainder = layoutResult.Remainder;
			UpdateFirstLineIndent(lastLine);
		}
		// An empty result ends the layout, except on the FitElement starting page, where the next
		// page gets a try.
		bool emptyResult = layoutResult.Empty && (A_3.Format.Break != PdfLayoutBreakType.FitElement || A_1 != A_3.Page);
		// OnePage stops after this page even if text remains.
		state.Finished = finished || emptyResult || A_3.Format.Layout == PdfLayoutType.OnePage;
		return state;
	}

	private bool RaiseBeginPageLayout(PdfPageBase A_0, ref RectangleF A_1)
	{
		if (!Widget().RaiseBeginPageLayout)
		{
			return false;
		}

		BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(A_1, A_0);
		Widget().bgg(e);
		A_1 = e.Bounds;
		return e.Cancel;
	}

	private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState A_0)
	{
		if (!Widget().RaiseEndPageLayout)
		{
			return null;
		}

		var result = GetLayoutResult(A_0);
		var a = new EndTextPageLayoutEventArgs(result);
		Widget().bgg(a);
		return a;
	}

	private RectangleF CheckBounds(PdfPageBase A_0, RectangleF A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		SizeF clientSize = A_0.Canvas.ClientSize;
		// A non-positive height fills to the client bottom: height 0, Y 100, client height 800
		// gives 700.
		A_1.Height = ((A_1.Height > 0f) ? A_1.Height : (clientSize.Height - A_1.Y));
		return A_1;
	}

	private RectangleF GetTextBounds(PdfPageBase A_0, RectangleF A_1, PdfStringLayoutResult A_2)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		SizeF size = A_2.ActualSize;
		float x = A_1.X;
		float y = A_1.Y;
		// A zero width falls back to the measured width, and x then comes from the canvas
		// alignment.
		float width = (A_1.Width > 0f) ? A_1.Width : size.Width;
		float height = size.Height;
		RectangleF aligned = A_0.Canvas.brz(size, A_1.X, A_1.Y, stringFormat);
		if (A_1.Width <= 0f)
		{
			x = aligned.X;
		}
		if (A_1.Height <= 0f)
		{
			y = aligned.Y;
		}
		// The vertical offset from stringFormat, for the measured height inside the box height, is
		// added to y.
		float offset = A_0.Canvas.bse(size.Height, A_1.Height, stringFormat);
		y += offset;
		return new RectangleF(x, y, width, height);
	}

	private void UpdateFirstLineIndent(LineInfo A_0)
	{
		if (stringFormat != null)
		{
			// The indent is reapplied only after a line that ended in a new-line break, so a
			// paragraph split across pages is not indented again.
			stringFormat.FirstLineIndent = (((A_0.LineType & LineType.NewLineBreak) > 0) ? Widget().StringFormat.FirstLineIndent : 0f);
		}
	}

	private PdfStringFormat stringFormat;

	private struct LayoutState
	{
		public bool Finished;
		public PdfPageBase Page;
		public RectangleF Bounds;
		public string Remainder;
		public RectangleF LastLineBounds;
	}
}
