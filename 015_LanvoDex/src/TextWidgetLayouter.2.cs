/*
 * Lays out a text widget's value across as many pages as it needs. LayoutText runs a loop, one
 * page per pass: it raises the begin-page event, has CustomLayout measure and draw what fits, and
 * raises the end-page event. It then carries the remaining text onto a page supplied by the
 * handler or a newly resolved one. A cloned string format is kept in a field across passes, so
 * that the first-line indent can differ from page to page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

/// <summary>
/// Represents the layouter of the <see cref="PdfTextWidget"/> element.
/// </summary>
internal partial class TextWidgetLayouter : PdfLayoutEngine
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TextWidgetLayouter"/> class.
    /// </summary>
    /// <param name="element">The element.</param>
    public TextWidgetLayouter(PdfTextWidget element)
        : base(element)
    {
    }
    #region Override


    /// <summary>
    /// Gets the work element.
    /// </summary>
    /// <value>The work element.</value>
    public PdfTextWidget Widget
    {
        get
        {
            return LayoutWidget() as PdfTextWidget;
        }
    }

    protected override PdfLayoutResult LayoutText(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        // The format is cloned because HandleFirstLine changes its FirstLineIndent, and that
        // change must not reach the widget's own format.
        this.format = this.Widget.StringFormat != null ? (PdfStringFormat)this.Widget.StringFormat.Clone() : null;

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        String text = this.Widget.Value;
        PdfTextLayoutResult result = null;
        LayoutState state = new LayoutState();
        state.Page = page;
        state.Remainder = text;

        while (true)
        {
            // A begin-page handler may move the bounds through the ref argument or cancel the
            // pass. After a cancel, the state from the previous pass is what gets returned.
            bool cancel = NeedPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = CustomLayout(text, page, bounds, param);
                args = OnEndPageLayout(state);
                cancel = args != null && args.Cancel;
            }
            // The loop stops when CustomLayout reports the end or a handler cancels.
            if (state.End || cancel)
                break;

            // Only the first pass uses the caller's bounds. Later pages take theirs from
            // GetLayoutBounds.
            bounds = GetLayoutBounds(param);
            text = state.Remainder;
            if (args != null && args.NextPage != null)
            {
                page = args.NextPage;
            }
            else
            {
                page = ResolveNewPage(page);
            }
        }

        result = DoLayOut(state);
        return result;
    }

    private PdfTextLayoutResult DoLayOut(LayoutState para)
    {
        return new PdfTextLayoutResult(para.Page, para.Bounds, para.Remainder, para.LastLineBounds);
    }

    /// <summary>
    /// Handles a single page. It measures the text, draws the part that fits, and records the
    /// remainder, the bounds and whether layout should stop.
    /// </summary>
    private LayoutState CustomLayout(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (page == null)
            throw new ArgumentNullException("page");
        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState para = new LayoutState();
        para.Remainder = text;
        para.Page = page;
        bounds = CorrectWidth(page, bounds);

        // A negative height at this point means the start Y lies below the client area. The text
        // then moves to a new page at its top margin, except for pages converted from XPS.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            PdfNewPage newPage = ResolveNewPage(page);
            page = newPage;
            PdfMargins pageMargins = newPage.Section.PageSettings.Margins;

            para.Page = page;
            bounds = new RectangleF(bounds.X, pageMargins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.cca(text, Widget.Font, format, bounds, page.GetClientSize().Height);

        // The text is finished when the layouter leaves no remainder, either null or empty.
        bool completed = result.Remainder == null || result.Remainder.Length == 0;
        // With FitElement on the caller's original page, partial text is not drawn there at all,
        // so the whole text can move on to the next page.
        bool notFitting = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !completed;
        bool draw = !notFitting && !result.Empty;

        if (draw)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.btk(result, Widget.Font, Widget.Pen, Widget.apf(), bounds, format);
            // The last laid-out line is kept so that HandleFirstLine can set the indent for the
            // text laid out next.
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            para.LastLineBounds = canvas.btk(result.LineCount - 1, result, Widget.Font, bounds, format);
            para.Bounds = ResultLine(page, bounds, result);
            para.Remainder = result.Remainder;
            HandleFirstLine(lastLine);
        }

        // An empty result ends layout, unless FitElement is set and this is still the original
        // page. In that case the loop tries again on a new page.
        bool nothingPlaced;
        if (!result.Empty)
        {
            nothingPlaced = false;
        }
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
        {
            nothingPlaced = true;
        }
        else
        {
            nothingPlaced = page != param.Page;
        }

        // OnePage layout always stops after the first page, even with text left over.
        para.End = completed || nothingPlaced || param.Format.Layout == PdfLayoutType.OnePage;
        return para;
    }

    private RectangleF CorrectWidth(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        SizeF sz = page.Canvas.ClientSize;
        // Only the height is adjusted. A non-positive height becomes the client height minus Y;
        // for example, a client height of 800 and a Y of 100 give 700.
        bounds.Height = bounds.Height > 0 ? bounds.Height : sz.Height - bounds.Y;
        return bounds;
    }

    private RectangleF ResultLine(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        if (result == null)
            throw new ArgumentNullException("result");

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // A non-positive width falls back to the measured text width. Likewise, X and Y come from
        // the canvas rectangle only when the matching bounds dimension is non-positive.
        float width = bounds.Width > 0 ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF rect = page.Canvas.btk(size, bounds.X, bounds.Y, format);

        if (bounds.Width <= 0)
        {
            x = rect.X;
        }
        if (bounds.Height <= 0)
        {
            y = rect.Y;
        }

        // Adds the vertical offset that page.Canvas.btp returns for the text height within the
        // given bounds height under the format.
        float shift = page.Canvas.btp(size.Height, bounds.Height, format);
        y += shift;

        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns null when the widget does not raise the end-page event, so callers must null-check
    /// before reading Cancel or NextPage.
    /// </summary>
    private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState para)
    {
        EndTextPageLayoutEventArgs args = null;

        if (Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = DoLayOut(para);
            args = new EndTextPageLayoutEventArgs(result);
            Widget.bhp(args);
        }

        return args;
    }

    /// <summary>
    /// Reports the handler's Cancel and writes its possibly changed Bounds back to the caller's
    /// variable.
    /// </summary>
    private bool NeedPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel;
        if (Widget.RaiseBeginPageLayout)
        {
            var args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.bhp(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        else
        {
            cancel = false;
        }
        return cancel;
    }

    /// <summary>
    /// Handles the first line of the block.
    /// </summary>
    /// <param name="line">The info of the current line</param>
    private void HandleFirstLine(LineInfo line)
    {
        if (format != null)
        {
            // When the lowest bit of the line type is set, the widget's original indent is
            // restored; otherwise the indent becomes zero for the next text.
            format.FirstLineIndent = (((int)line.LineType & 1) > 0) ? Widget.StringFormat.FirstLineIndent : 0f;
        }
    }

    #endregion
}
