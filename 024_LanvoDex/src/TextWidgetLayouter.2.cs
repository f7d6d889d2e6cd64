internal partial class TextWidgetLayouter : PageLayoutBase
{
	public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget A_0)
		: base(A_0)
	{
	}

	public LanvoDex.Graphics.PdfTextWidget Widget
	{
		get
		{
			return GetWidget() as LanvoDex.Graphics.PdfTextWidget;
		}
	}

	/// <summary>
	/// Lays the text out one page per pass and stops when a pass reports done or an event cancels;
	/// otherwise it continues with the remainder on the next page.
	/// </summary>
	protected override LanvoDex.Graphics.PdfLayoutResult Layout2(LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (param == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		// Uses a copy of the format so UpdateFirstLineIndent can change FirstLineIndent between
		// pages without touching the widget's format.
		kmj = (Widget.StringFormat != null) ? (LanvoDex.Graphics.PdfStringFormat)Widget.StringFormat.Clone() : null;
		LanvoDex.PdfPageBase page = param.Page;
		System.Drawing.RectangleF bounds = param.Bounds;
		string text = Widget.Value;
		// Seeded with the start page and full text, so a cancel before any pass still returns a
		// result.
		LayoutState state = default(LayoutState);
		state.kmm = page;
		state.kmp = text;
		while (true)
		{
			bool cancel = OnBeginPageLayout(page, ref bounds);
			LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(text, page, bounds, param);
				endArgs = OnEndPageLayout(state);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// kmo is the done flag from LayoutOnPage; a begin-event cancel keeps the previous
			// state.
			if (state.kmo || cancel)
			{
				break;
			}
			// Later pages use the paginate bounds and carry on only the unplaced remainder.
			bounds = GetPaginateBounds(param);
			text = state.kmp;
			// An end-event handler may choose the next page; otherwise FindNewPage supplies one.
			if (endArgs == null || endArgs.NextPage == null)
			{
				page = FindNewPage(page);
			}
			else
			{
				page = endArgs.NextPage;
			}
		}
		return GetLayoutResult(state);
	}

	/// <summary>
	/// Packs the page (kmm), drawn bounds (kmn), remainder (kmp) and kmq into the public result.
	/// </summary>
	private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(LayoutState A_0)
	{
		return new LanvoDex.Graphics.PdfTextLayoutResult(A_0.kmm, A_0.kmn, A_0.kmp, A_0.kmq);
	}

	/// <summary>
	/// If nothing is drawn, the remainder stays the full input text.
	/// </summary>
	private LayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		if (page == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		if (param == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		LayoutState result = default(LayoutState);
		result.kmp = text;
		result.kmm = page;
		bounds = GetPageBounds(page, bounds);
		// A height of zero or less is first stretched to the bottom of the page. If it is still
		// negative, for example with client height 800 and Y 850, which gives -50, the text moves
		// to a new page at its top margin.
		if (bounds.Height < 0f && !page.IsConvertFromXps)
		{
			page = FindNewPage(page);
			LanvoDex.Graphics.PdfMargins margins = page.Section.PageSettings.Margins;
			result.kmm = page;
			bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
		}
		LanvoDex.Graphics.PdfStringLayouter pdfStringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
		System.Drawing.SizeF clientSize = page.GetClientSize();
		LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = pdfStringLayouter.axdg(text, Widget.Font, kmj, bounds, clientSize.Height);
		bool complete = pdfStringLayoutResult.Remainder == null || pdfStringLayoutResult.Remainder.Length == 0;
		bool fitElement = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
		bool onStartPage = object.ReferenceEquals(page, param.Page);
		// With FitElement, text that would overflow the starting page is not drawn there, so it
		// stays whole for the next page.
		bool skip = fitElement && onStartPage && !complete;
		if (!skip && !pdfStringLayoutResult.Empty)
		{
			LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
			canvas.awxq(pdfStringLayoutResult, Widget.Font, Widget.Pen, Widget.ecw(), bounds, kmj);
			// The last line's type sets the next page's first-line indent.
			LanvoDex.Graphics.LineInfo line = pdfStringLayoutResult.Lines[pdfStringLayoutResult.LineCount - 1];
			result.kmq = canvas.awxq(pdfStringLayoutResult.LineCount - 1, pdfStringLayoutResult, Widget.Font, bounds, kmj);
			result.kmn = GetLayoutBounds(page, bounds, pdfStringLayoutResult);
			result.kmp = pdfStringLayoutResult.Remainder;
			UpdateFirstLineIndent(line);
		}
		// Done when all the text fits or nothing fits, unless this is FitElement's start page, or
		// when layout is limited to one page.
		bool emptyEnd = pdfStringLayoutResult.Empty && (!fitElement || !onStartPage);
		result.kmo = complete || emptyEnd || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		return result;
	}

	private System.Drawing.RectangleF GetPageBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds)
	{
		if (page == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		System.Drawing.SizeF sizeF = page.Canvas.ClientSize;
		// For example, client height 800 and Y 100 give height 700.
		bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (sizeF.Height - bounds.Y));
		return bounds;
	}

	private System.Drawing.RectangleF GetLayoutBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult layoutResult)
	{
		if (page == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		if (layoutResult == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
		System.Drawing.SizeF sizeF = layoutResult.ActualSize;
		float x = bounds.X;
		float y = bounds.Y;
		// An unbounded width falls back to the measured width, and an unbounded width or height
		// takes X or Y from the canvas position.
		float width = (bounds.Width > 0f) ? bounds.Width : sizeF.Width;
		float height = sizeF.Height;
		System.Drawing.RectangleF textBounds = page.Canvas.awxq(sizeF, bounds.X, bounds.Y, kmj);
		if (bounds.Width <= 0f)
		{
			x = textBounds.X;
		}
		if (bounds.Height <= 0f)
		{
			y = textBounds.Y;
		}
		float offset = page.Canvas.awxl(sizeF.Height, bounds.Height, kmj);
		y += offset;
		return new System.Drawing.RectangleF(x, y, width, height);
	}

	private LanvoDex.Graphics.EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState A_0)
	{
		// Null means the event is disabled, which Layout2 treats as no cancel and no chosen next
		// page.
		LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;
		if (Widget.RaiseEndPageLayout)
		{
			args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(GetLayoutResult(A_0));
			Widget.atp((LanvoDex.Graphics.EndPageLayoutEventArgs)args);
		}
		return args;
	}

	private bool OnBeginPageLayout(LanvoDex.PdfPageBase A_0, ref System.Drawing.RectangleF A_1)
	{
		bool cancel = false;
		// A handler may cancel this page or replace the bounds, which are written back through the
		// ref.
		if (Widget.RaiseBeginPageLayout)
		{
			LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(A_1, A_0);
			Widget.atp(args);
			cancel = args.Cancel;
			A_1 = args.Bounds;
		}
		return cancel;
	}

	private void UpdateFirstLineIndent(LanvoDex.Graphics.LineInfo A_0)
	{
		if (kmj == null)
		{
			return;
		}
		// Lines whose LineType has its lowest bit set keep the widget's indent; all other lines
		// get zero.
		kmj.FirstLineIndent = ((((int)A_0.LineType & 1) > 0) ? Widget.StringFormat.FirstLineIndent : 0f);
	}
}
