/*
 * Lays out a text widget's value across as many pages as needed. Layout walks page by page and
 * lets event handlers move the bounds, cancel, or choose the next page. FinishLayout fits the
 * remaining text into lines on one page, draws it and reports what is left. Each pass feeds its
 * leftover text into the next, until the text is done, cannot fit, or one-page layout is
 * requested.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : ElementLayouter
{
    #region Constructors
    public TextWidgetLayouter(PdfTextWidget widget)
        : base(widget)
    {
    }
    #endregion

    #region Properties
    public PdfTextWidget Widget
    {
        get
        {
            return Element as PdfTextWidget;
        }
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Each pass draws on one page; the loop carries the leftover text forward and takes the next
    /// page from the end-event handler or from GetNextPage.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        PdfPageBase currentPage;
        RectangleF bounds;
        string remainder;

        if (param == null)
            throw new System.ArgumentNullException("param");
        // Work on a clone because UpdateIndent rewrites FirstLineIndent between pages, and that
        // must not alter the widget's own format.
        if (Widget.StringFormat != null)
            this.LocalStringFormat = Widget.StringFormat.Clone() as PdfStringFormat;
        else
            this.LocalStringFormat = null;

        //Get the parameters
        currentPage = param.Page;
        bounds = param.Bounds;
        remainder = Widget.Value;

        // Seeded so that a cancel before any drawing still yields a result holding this page and
        // the untouched text.
        LayoutState layoutInfo = new LayoutState();
        layoutInfo.Page = currentPage;
        layoutInfo.Remainder = remainder;

        while (true)
        {
            // A cancel here skips drawing this page and ends layout with the last state.
            bool cancel = this.RaiseBeginPageLayout(currentPage, ref bounds);
            EndTextPageLayoutEventArgs args = null;
            if (!cancel)
            {
                //Draw widget
                layoutInfo = this.FinishLayout(remainder, currentPage, bounds, param);
                args = this.EndPageLayout(layoutInfo);
                cancel = (args != null) && args.Cancel;
            }
            if (layoutInfo.Finished || cancel)
                break;

            //No, the next page is needed
            bounds = this.GetBounds(param);
            remainder = layoutInfo.Remainder;
            if (args != null && args.NextPage != null)
                currentPage = args.NextPage;
            else
                currentPage = this.GetNextPage(currentPage);
        }

        return this.CreateLayoutResult(layoutInfo);
    }
    #endregion

    #region Methods
    private PdfTextLayoutResult CreateLayoutResult(LayoutState layoutInfo)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult(
            layoutInfo.Page,
            layoutInfo.Bounds,
            layoutInfo.Remainder,
            layoutInfo.LastLineBounds);

        return result;
    }
    /// <summary>
    /// Lays out and draws the text on a single page
    /// </summary>
    /// <param name="value">The value to draw</param>
    /// <param name="page">The page self</param>
    /// <param name="bounds">The bounds</param>
    /// <param name="param">The parameter</param>
    private LayoutState FinishLayout(string value, PdfPageBase page,
        RectangleF bounds, PdfLayoutParams param)
    {
        if (value == null)
            throw new ArgumentNullException("value");
        if (page == null)
            throw new ArgumentNullException("page");
        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState layoutInfo = new LayoutState();
        layoutInfo.Remainder = value;
        layoutInfo.Page = page;
        bounds = this.CorrectBounds(page, bounds);

        //No space left on this page, continue on the next one
        if ((bounds.Height < 0f) && !page.IsConvertFromXps)
        {
            // The page is already full, so continue at the top margin of a new page; pages
            // converted from XPS skip this move.
            PdfNewPage nextPage = this.GetNextPage(page);
            PdfMargins margins = nextPage.Section.PageSettings.Margins;
            page = nextPage;
            layoutInfo.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        //Break into lines
        PdfStringLayouter layouter = new PdfStringLayouter();
        // Lines are fitted into the bounds, and any text that does not fit comes back as the
        // remainder.
        PdfStringLayoutResult result = layouter.Layout(
            value, Widget.Font, LocalStringFormat, bounds, page.GetClientSize().Height);

        //Is any text left to display
        bool completed = (result.Remainder == null) || (result.Remainder.Length == 0);
        // Under FitElement, if text is left over on the starting page, nothing is drawn there and
        // the full text moves on.
        bool skipDraw = (param.Format.Break == PdfLayoutBreakType.FitElement)
            && (page == param.Page) && !completed;

        if (!skipDraw && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawString(result, Widget.Font, Widget.Pen,
                Widget.GetBrush(), bounds, LocalStringFormat);
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            //Update current bounds and remainder
            layoutInfo.LastLineBounds = canvas.GetLineBounds(result.LineCount - 1, result,
                Widget.Font, bounds, LocalStringFormat);
            layoutInfo.Bounds = this.CorrectY(page, bounds, result);
            layoutInfo.Remainder = result.Remainder;

            UpdateIndent(lastLine);
        }

        // Nothing fit: stop, unless this is the starting page under FitElement, where the next
        // page still gets a try.
        bool cannotFit = result.Empty
            && ((param.Format.Break != PdfLayoutBreakType.FitElement) || (page != param.Page));
        // One-page layout ends after the first pass even if text remains.
        layoutInfo.Finished = completed || cannotFit
            || (param.Format.Layout == PdfLayoutType.OnePage);
        return layoutInfo;
    }
    private RectangleF CorrectBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");

        // A non-positive height means all the space below Y: with client height 800, Y 750 gives
        // 50, while Y 820 gives -20, which FinishLayout treats as a full page.
        SizeF clientSize = page.Canvas.ClientSize;
        //If no height is set, take all remaining space
        bounds.Height = (bounds.Height > 0f) ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }
    private RectangleF CorrectY(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        if (result == null)
            throw new ArgumentNullException("result");

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Without a set width the measured text width is used; the height is always the measured
        // text height.
        float width = (bounds.Width > 0f) ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF layoutBounds = page.Canvas.CheckCorrectLayoutRectangle(size, bounds.X, bounds.Y, LocalStringFormat);
        if (bounds.Width <= 0f)
            x = layoutBounds.X;
        if (bounds.Height <= 0f)
            y = layoutBounds.Y;
        float shift = page.Canvas.GetTextVerticalAlignShift(size.Height, bounds.Height, LocalStringFormat);
        y += shift;
        return new RectangleF(x, y, width, height);
    }
    private void UpdateIndent(LineInfo line)
    {
        // A last line flagged as a paragraph's first line restores the widget's original indent
        // for the next page; any other line sets the indent to 0.
        if (LocalStringFormat != null)
            LocalStringFormat.FirstLineIndent =
                ((line.LineType & LineType.FirstParagraphLine) > 0) ?
                    Widget.StringFormat.FirstLineIndent : 0;
    }
    /// <summary>
    /// Raises EndPageLayout event
    /// </summary>
    private EndTextPageLayoutEventArgs EndPageLayout(LayoutState layoutInfo)
    {
        EndTextPageLayoutEventArgs args = null;

        // Returns null when end-page events are off; handlers may set Cancel or NextPage on the
        // returned args.
        if (Widget.RaiseEndPageLayout)
        {
            args = new EndTextPageLayoutEventArgs(CreateLayoutResult(layoutInfo));
            Widget.OnEndPageLayout(args);
        }
        return args;
    }
    /// <summary>
    /// Raises the BeginPageLayout event
    /// </summary>
    /// <param name="page">The page</param>
    /// <param name="bounds">The bounds</param>
    /// <returns>if the reset is true</returns>
    private bool RaiseBeginPageLayout(PdfPageBase page,
        ref RectangleF bounds)
    {
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs ev = new BeginPageLayoutEventArgs(bounds, page);
            Widget.OnBeginPageLayout(ev);
            // This is how a begin-page handler changes where the current page's text is placed.
            bounds = ev.Bounds;
            return ev.Cancel;
        }
        return false;
    }
    #endregion
}
