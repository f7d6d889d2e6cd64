/*
 * Lays out a text widget's value across one or more PDF pages, drawing what fits on each page and
 * carrying the rest forward. LayoutPage loops page by page. Begin-page handlers may cancel or
 * change the bounds, DrawFieldText measures and paints, and end-page handlers may cancel or name
 * the next page. The IsOnePage flag of the LayoutState returned by DrawFieldText stops the loop,
 * and GetLayoutResult converts the final state into the result. A cloned string format is shared
 * across pages so that each page's first-line indent can follow the last line drawn before it.
 */
using System;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex;

internal partial class TextWidgetLayouter : LayouterBase
{
    public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
    {
    }

    public PdfTextWidget Widget
    {
        get
        {
            return this.Field as PdfTextWidget;
        }
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        PdfPageBase currentPage = null;
        RectangleF bounds;
        String currentText;
        bool cancel;
        EndTextPageLayoutEventArgs e = null;

        if (param == null)
            throw new ArgumentNullException("param");

        // The clone lets SetFirstLineIndent change the indent without altering the widget's own
        // format, and a null format turns that adjustment off.
        this.stringFormat = this.Widget.StringFormat != null
            ? (PdfStringFormat)this.Widget.StringFormat.Clone()
            : null;

        currentPage = param.Page;
        bounds = param.Bounds;
        currentText = this.Widget.Value;

        PdfTextLayoutResult result = null;
        // Seeded with the start page and the whole text, so a usable result exists even if the
        // first page is cancelled before anything is drawn.
        LayoutState textResult = default(LayoutState);
        textResult.Page2 = currentPage;
        textResult.Remainder = currentText;
        while (true)
        {
            cancel = OnBeginLayoutPage(currentPage, ref bounds);
            e = null;

            if (!cancel)
            {
                textResult = this.DrawFieldText(currentText, currentPage, bounds, param);
                e = OnEndLayoutPage(textResult);
                cancel = e != null && e.Cancel;
            }

            // Stops when DrawFieldText reports that no further page is needed or when a handler
            // cancelled.
            if (textResult.IsOnePage || cancel)
                break;

            // Later pages use pagination bounds from param rather than the caller's bounds.
            bounds = this.GetPaginateBounds(param);
            currentText = textResult.Remainder;

            // A NextPage set by an end-page handler overrides the default page sequence.
            if (e != null && e.NextPage != null)
                currentPage = e.NextPage;
            else
                currentPage = this.NextPage(currentPage);
        }

        result = this.GetLayoutResult(textResult);
        return result;
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfTextLayoutResult(state.Page2, state.Bounds2, state.Remainder, state.Area);
    }

    /// <summary>
    /// Draws as much of the text as fits into worldBounds and returns the page, remainder, areas,
    /// and whether layout should stop.
    /// </summary>
    private LayoutState DrawFieldText(String text, PdfPageBase page, RectangleF worldBounds,
        PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        if (page == null)
            throw new ArgumentNullException("page");

        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState state = default(LayoutState);
        state.Remainder = text;
        state.Page2 = page;
        worldBounds = CheckBound(page, worldBounds);

        // If the start still lies below the page after CheckBound, drawing moves to the next
        // page's top margin, keeping X, width and height.
        if (worldBounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = this.NextPage(page);
            var margins = page.Section.PageSettings.Margins;
            state.Page2 = page;
            worldBounds = new RectangleF(worldBounds.X, margins.Top, worldBounds.Width,
                worldBounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        var result = layouter.Layout(text, this.Widget.Font, this.stringFormat, worldBounds, page.GetClientSize().Height);

        bool isFinished = result.Remainder == null || result.Remainder.Length == 0;
        // With FitElement, text that cannot finish on the starting page is not drawn there, so the
        // whole text is retried on the next page.
        bool skipPage = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !isFinished;

        if (!skipPage && !result.Empty)
        {
            var canvas = page.Canvas;
            canvas.DrawString(result, this.Widget.Font, this.Widget.Pen, this.Widget.Brush,
                worldBounds, this.stringFormat);

            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.Area = canvas.GetBoundsOfLastTextLine(result.LineCount - 1, result, this.Widget.Font, worldBounds,
                this.stringFormat);
            state.Bounds2 = GetPaintAreaBounds(page, worldBounds, result);
            state.Remainder = result.Remainder;
            SetFirstLineIndent(lastLine);
        }

        // When nothing fit, layout stops, except that FitElement on its starting page moves on to
        // try the next page.
        bool leftStartPage;
        if (!result.Empty)
            leftStartPage = false;
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
            leftStartPage = true;
        else
            leftStartPage = page != param.Page;

        // For example, with text left over and Layout set to OnePage, layout still ends after this
        // page.
        state.IsOnePage = isFinished || leftStartPage || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    /// <summary>
    /// A non-positive height means fill to the bottom, so Y 100 on a client height of 800 gives a
    /// height of 700.
    /// </summary>
    private RectangleF CheckBound(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");

        if (bounds.Height <= 0)
            bounds.Height = page.Canvas.ClientSize.Height - bounds.Y;

        return bounds;
    }

    /// <summary>
    /// Width falls back to the measured width when bounds have none, and X or Y falls back to the
    /// canvas text bounds when width or height is unset.
    /// </summary>
    private RectangleF GetPaintAreaBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
            throw new ArgumentNullException("page");

        if (result == null)
            throw new ArgumentNullException("result");

        SizeF sz = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;

        float width;
        if (bounds.Width > 0)
            width = bounds.Width;
        else
            width = sz.Width;

        float height = sz.Height;
        RectangleF actualBounds = page.Canvas.GetTextBounds(sz, bounds.X, bounds.Y, this.stringFormat);

        if (bounds.Width <= 0)
            x = actualBounds.X;

        if (bounds.Height <= 0)
            y = actualBounds.Y;

        // Y is then shifted by an offset the canvas computes from the text height, the available
        // height and the format.
        float actualHeight = page.Canvas.GetTextActualHeightInTermOfYPosition(sz.Height, bounds.Height, this.stringFormat);
        y = y + actualHeight;

        RectangleF actualWorldBounds = new RectangleF(x, y, width, height);
        return actualWorldBounds;
    }

    /// <summary>
    /// Args are built only when the widget raises the event, and a null return tells LayoutPage
    /// that nothing cancelled or redirected.
    /// </summary>
    private EndTextPageLayoutEventArgs OnEndLayoutPage(LayoutState state)
    {
        EndTextPageLayoutEventArgs args = null;
        if (this.Widget.RaiseEndPageLayout)
        {
            var newRes = this.GetLayoutResult(state);
            args = new EndTextPageLayoutEventArgs(newRes);
            this.Widget.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// Handlers may replace the bounds passed by reference, and a true return cancels this page.
    /// </summary>
    private bool OnBeginLayoutPage(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (this.Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            this.Widget.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// Keeps the widget's first-line indent for the next page only when the last drawn line carries
    /// the FirstLine flag, and zeroes it otherwise.
    /// </summary>
    private void SetFirstLineIndent(LineInfo line)
    {
        if (this.stringFormat == null)
            return;

        if (((int)line.LineType & (int)LineType.FirstLine) > 0)
        { this.stringFormat.FirstLineIndent = this.Widget.StringFormat.FirstLineIndent; }
        else
            this.stringFormat.FirstLineIndent = 0;
    }
}
