/*
 * Lays out a text widget's string over one or more PDF pages, drawing each portion and carrying
 * the undrawn remainder onto the next page. LayoutPage runs a loop: it raises the begin-page
 * event, which may move the bounds or cancel, then has LayoutOnPage measure and draw text. It then
 * raises the end-page event, which may cancel or name the next page. The loop stops when the text
 * is used up, an event cancels, or the break and layout settings stop it. The cloned string format
 * is a field shared across pages, and its first-line indent is reset after each page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal class TextWidgetLayouter : PdfLayouter
{
	private PdfStringFormat stringFormat;

	public TextWidgetLayouter(PdfTextWidget element) : base(element)
	{
	}

	public PdfTextWidget Widget
	{
		get
		{
			return this.Element as PdfTextWidget;
		}
	}

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        PdfTextLayoutResult result = null;
        if (param == null)
            throw new ArgumentNullException("param");

        // The format is cloned so that changing its first-line indent between pages never alters
        // the widget's own format.
        this.stringFormat = Widget.StringFormat == null ? null : (PdfStringFormat)Widget.StringFormat.Clone();
        PdfPageBase currPage = param.Page;
        RectangleF rect = param.Bounds;
        string text = Widget.Value;

        LayoutState elementLayouter = new LayoutState();
        elementLayouter.CurrentPage = currPage;
        elementLayouter.Text = text;

        while (true)
        {
            // A handler may replace rect; on cancel, layout is skipped and the loop ends with the
            // state left from the previous page.
            bool cancel = RaiseBeginPageLayoutEvent(currPage, ref rect);
            EndTextPageLayoutEventArgs endEventArgs = null;

            if (!cancel)
            {
                elementLayouter = LayoutOnPage(text, currPage, rect, param);
                endEventArgs = RaiseEndPageLayoutEvent(elementLayouter);
                cancel = endEventArgs != null && endEventArgs.Cancel;
            }

            if (elementLayouter.End || cancel)
                break;

            // Pages after the first use the pagination bounds instead of the bounds passed in.
            rect = GetPaginateBounds(param);
            text = elementLayouter.Text;

            // A next page set by the end-event handler takes priority over the default next page.
            if (endEventArgs != null && endEventArgs.NextPage != null)
                currPage = endEventArgs.NextPage;
            else
                currPage = GetNextPage(currPage);
        }

        // The final result describes only the last page laid out, with whatever text is still
        // left.
        result = DoLayout(elementLayouter);

        return result;
    }

    private PdfTextLayoutResult DoLayout(LayoutState elementLayouter)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult(elementLayouter.CurrentPage, elementLayouter.Bounds, elementLayouter.Text, elementLayouter.LastLineBounds);
        return result;
    }

    private LayoutState LayoutOnPage(string text, PdfPageBase currPage, RectangleF rect, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (currPage == null)
            throw new ArgumentNullException("currPage");
        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState resultLayouter = new LayoutState();
        resultLayouter.Text = text;
        resultLayouter.CurrentPage = currPage;

        // A non-positive height is replaced by the space left below rect.Y, so it can turn
        // negative when Y is below the client area.
        rect = CheckCorrectBounds(currPage, rect);

        // With no room left, layout moves to the next page and starts at its top margin.
        if (rect.Height < 0 && !currPage.IsConvertFromXps)
        {
            currPage = GetNextPage(currPage);
            PdfMargins m = currPage.Section.PageSettings.Margins;
            resultLayouter.CurrentPage = currPage;
            rect = new RectangleF(rect.X, m.Top, rect.Width, rect.Height);
        }

        PdfStringLayouter stringLayouter = new PdfStringLayouter();
        PdfStringLayoutResult stringLayoutResult = stringLayouter.Layout(text, this.Widget.Font, this.stringFormat, rect, currPage.GetClientSize().Height);

        bool finished = stringLayoutResult.Remainder == null || stringLayoutResult.Remainder.Length == 0;
        // With FitElement, text that does not fit completely on the starting page is not drawn
        // there; the loop retries on a later page.
        bool moveToNextPage = param.Format.Break == PdfLayoutBreakType.FitElement && currPage == param.Page && !finished;

        if (!moveToNextPage && !stringLayoutResult.Empty)
        {
            PdfCanvas canvas = currPage.Canvas;

            canvas.DrawStringLayoutResult(stringLayoutResult, this.Widget.Font, this.Widget.Pen, this.Widget.GetBrush(), rect, this.stringFormat);
            LineInfo lastLine = stringLayoutResult.Lines[stringLayoutResult.LineCount - 1];
            resultLayouter.LastLineBounds = canvas.GetLineBounds(stringLayoutResult.LineCount - 1, stringLayoutResult, this.Widget.Font, rect, this.stringFormat);
            resultLayouter.Bounds = GetTextPageBounds(currPage, rect, stringLayoutResult);

            resultLayouter.Text = stringLayoutResult.Remainder;
            this.SetStringFormatFirstLineIndent(lastLine);
        }

        // An empty result stops layout, except under FitElement while still on the starting page,
        // so that one move to the next page is still allowed.
        bool stop;
        if (!stringLayoutResult.Empty)
            stop = false;
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
            stop = true;
        else
            stop = currPage != param.Page;

        // OnePage layout always ends after a single page, even if text remains.
        resultLayouter.End = finished || stop || param.Format.Layout == PdfLayoutType.OnePage;

        return resultLayouter;
    }

    private RectangleF CheckCorrectBounds(PdfPageBase currPage, RectangleF rect)
    {
        if (currPage == null)
            throw new ArgumentNullException("currPage");

        SizeF clientSize = currPage.Canvas.ClientSize;
        // Example: height 0, Y 100, client height 800 gives height 700.
        rect.Height = rect.Height > 0f ? rect.Height : clientSize.Height - rect.Y;
        return rect;
    }

    private RectangleF GetTextPageBounds(PdfPageBase currPage, RectangleF rect, PdfStringLayoutResult stringLayoutResult)
    {
        if (currPage == null)
            throw new ArgumentNullException("currPage");
        if (stringLayoutResult == null)
            throw new ArgumentNullException("stringLayoutResult");

        SizeF textSize = stringLayoutResult.ActualSize;
        float x = rect.X;
        float y = rect.Y;
        // An unbounded width takes the measured text width, and an unbounded side takes its
        // position from the canvas layout rectangle instead of rect.
        float width = rect.Width > 0f ? rect.Width : textSize.Width;
        float height = textSize.Height;

        RectangleF layoutRect = currPage.Canvas.GetLayoutRectangle(textSize, rect.X, rect.Y, this.stringFormat);

        if (rect.Width <= 0f)
            x = layoutRect.X;

        if (rect.Height <= 0f)
            y = layoutRect.Y;

        // The vertical alignment shift moves the reported box to where the text was actually
        // placed.
        float shift = currPage.Canvas.GetTextVerticalAlignShift(textSize.Height, rect.Height, this.stringFormat);
        y += shift;

        return new RectangleF(x, y, width, height);
    }

	#region About Event EndPageLayout
    private EndTextPageLayoutEventArgs RaiseEndPageLayoutEvent(LayoutState elementLayouter)
    {
        // Returns null when the widget does not raise the end event, and the caller treats null as
        // not cancelled.
        EndTextPageLayoutEventArgs endEventArgs = null;
        if (this.Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult layoutResult = DoLayout(elementLayouter);
            endEventArgs = new EndTextPageLayoutEventArgs(layoutResult);
            this.Widget.OnEndPageLayout(endEventArgs);
        }
        return endEventArgs;
    }
	#endregion

	#region About BeginLayoutEvent

    private bool RaiseBeginPageLayoutEvent(PdfPageBase beginPage, ref RectangleF bounds)
    {
        bool cancel = false;
        if (this.Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginEventArgs = new BeginPageLayoutEventArgs(bounds, beginPage);
            this.Widget.OnBeginPageLayout(beginEventArgs);
            cancel = beginEventArgs.Cancel;
            bounds = beginEventArgs.Bounds;
        }
        return cancel;
    }

    private void SetStringFormatFirstLineIndent(LineInfo lastLine)
    {
        if (this.stringFormat != null)
        {
            // The indent is reapplied only if the page ended on a hard line break. Otherwise the
            // next page continues a paragraph and starts without an indent.
            this.stringFormat.FirstLineIndent = (lastLine.LineType & LineType.NewLineBreak) > 0 ? Widget.StringFormat.FirstLineIndent : 0f;
        }
    }
	#endregion

	/// <summary>
	/// A value type, so each page's state is a separate copy that LayoutOnPage returns and
	/// LayoutPage replaces.
	/// </summary>
	private struct LayoutState
	{
		public PdfPageBase CurrentPage;
		public RectangleF Bounds;
		public bool End;
		public string Text;
		public RectangleF LastLineBounds;
	}
}
