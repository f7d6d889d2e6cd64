/*
 * Lays a text widget's string across pages. LayoutOverride loops page by page: DrawString fits and
 * paints what the bounds allow, and the leftover text continues on the next page. Begin and end
 * page events, when the widget enables them, can cancel the loop, replace the bounds or choose the
 * next page. The shared layoutFormat field is reset at the start of each layout and its first-line
 * indent is adjusted after each page.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;

/// <summary>
/// Lays out a text widget on one or more pages.
/// </summary>
internal partial class TextWidgetLayouter : GridLayouterBase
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
        get { return GetElement() as PdfTextWidget; }
    }

    #endregion

    #region Methods

    protected override PdfLayoutResult LayoutOverride(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(nameof(param));

        // Reset on each call, because CheckKashidaLine changes layoutFormat's FirstLineIndent
        // between pages and a previous run's value must not carry over.
        if (Widget.StringFormat != null)
            layoutFormat = (PdfStringFormat)Widget.StringFormat.Clone();
        else
            layoutFormat = null;

        PdfPageBase currentPage = param.Page;
        var bounds = param.Bounds;
        var text = Widget.Value;
        PdfTextLayoutResult result = null;

        // If the first BeginPageLayout cancels, this state is returned as is: the start page and
        // full text, with default bounds and size.
        LayoutState layout = new LayoutState();
        layout.Page2 = currentPage;
        layout.Text2 = text;

        while (true)
        {
            // A begin-page handler may cancel, which ends the loop without drawing, or replace
            // this page's bounds.
            bool end = BeginPageLayout(currentPage, ref bounds);
            EndTextPageLayoutEventArgs EndPageLayoutArgs = null;

            if (!end)
            {
                layout = DrawString(text, currentPage, bounds, param);
                EndPageLayoutArgs = RaiseEndPageLayout(layout);
                end = EndPageLayoutArgs != null && EndPageLayoutArgs.Cancel;
            }

            if (layout.IsOnePageLayout || end)
                break;

            // Later pages use pagination bounds and the undrawn remainder, and go to the end-page
            // handler's NextPage if it set one.
            bounds = GetPaginateBounds(param);
            text = layout.Text2;

            if (EndPageLayoutArgs != null && EndPageLayoutArgs.NextPage != null)
                currentPage = EndPageLayoutArgs.NextPage;
            else
                currentPage = GetNextPage(currentPage);
        }

        result = InitPageLayoutResult(layout);
        return result;
    }

    /// <summary>
    /// Initializes an instance of the <see cref="PdfTextLayoutResult"/> class.
    /// </summary>
    private PdfTextLayoutResult InitPageLayoutResult(LayoutState layout)
    {
        return new PdfTextLayoutResult(layout.Page2, layout.Bounds2, layout.Text2, layout.LayoutSize);
    }

    #region Draw

    private LayoutState DrawString(string text, PdfPageBase currentPage, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException(nameof(text));
        if (currentPage == null)
            throw new ArgumentNullException(nameof(currentPage));
        if (param == null)
            throw new ArgumentNullException(nameof(param));

        LayoutState result = new LayoutState();
        result.Text2 = text;
        result.Page2 = currentPage;

        bounds = GetStartBounds(currentPage, bounds);

        // A height still negative means the start Y lies below the client area, so drawing moves
        // to the next page's top margin, except on pages converted from XPS.
        if (bounds.Height < 0 && !currentPage.IsConvertFromXps)
        {
            PdfNewPage nextPage = GetNextPage(currentPage);
            PdfMargins margins = nextPage.Section.PageSettings.Margins;
            currentPage = nextPage;
            result.Page2 = currentPage;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayoutResult layout = new PdfStringLayouter().Layout(text,
            Widget.Font,
            layoutFormat,
            bounds,
            currentPage.GetClientSize().Height);

        // In FitElement mode on the start page, text that does not fully fit is not drawn here;
        // Text2 keeps the whole text so the loop retries it on the next page.
        bool fits = string.IsNullOrEmpty(layout.Remainder);
        bool fitOnStartPage = param.Format.Break == PdfLayoutBreakType.FitElement && currentPage == param.Page;
        bool moveToNextPage = fitOnStartPage && !fits;

        if (!moveToNextPage && !layout.Empty)
        {
            var canvas = currentPage.Canvas;
            canvas.DrawString(layout,
                Widget.Font,
                Widget.Pen,
                Widget.GetBrush(),
                bounds,
                layoutFormat);

            // The last drawn line is kept so CheckKashidaLine can set the next page's first-line
            // indent.
            var line = layout.Lines[layout.LineCount - 1];

            result.LayoutSize = canvas.MeasureString(layout.LineCount - 1, layout,
                Widget.Font, bounds, layoutFormat);

            result.Bounds2 = GetTextBounds(currentPage, bounds, layout);

            result.Text2 = layout.Remainder;

            CheckKashidaLine(line);
        }

        // An empty layout ends paging, except in FitElement mode on the start page, where the text
        // is retried on the next page.
        bool nothingFits = layout.Empty
            && (param.Format.Break != PdfLayoutBreakType.FitElement || currentPage != param.Page);

        // OnePage layout stops after one page even if text remains; the leftover is reported as
        // the result's text.
        result.IsOnePageLayout = fits || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;

        return result;
    }

    #endregion

    #region Layout help methods

    private RectangleF GetStartBounds(PdfPageBase currentPage, RectangleF bounds)
    {
        if (currentPage == null)
            throw new ArgumentNullException(nameof(currentPage));

        SizeF size = currentPage.Canvas.ClientSize;

        // Zero or negative height becomes the room left below Y: Y=100 on an 800-high client area
        // gives Height 700.
        bounds.Height = bounds.Height > 0 ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextBounds(PdfPageBase currentPage, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (currentPage == null)
            throw new ArgumentNullException(nameof(currentPage));

        if (result == null)
            throw new ArgumentNullException(nameof(result));

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Unset width falls back to the measured width, and unset X or Y come from the canvas
        // measurement; height is always the measured text height, shifted by the canvas's vertical
        // offset.
        float renderWidth = bounds.Width > 0 ? bounds.Width : size.Width;
        float renderHeight = size.Height;

        RectangleF renderBounds = currentPage.Canvas.MeasureString(size, bounds.X, bounds.Y, layoutFormat);

        if (bounds.Width <= 0)
            x = renderBounds.X;

        if (bounds.Height <= 0)
            y = renderBounds.Y;

        float moveY = currentPage.Canvas.GetVerticalOffset(size.Height, bounds.Height, layoutFormat);

        y = y + moveY;

        return new RectangleF(x, y, renderWidth, renderHeight);
    }

    /// <summary>
    /// Returns null when the event is disabled; LayoutOverride then treats the page as not
    /// cancelled, with no chosen next page.
    /// </summary>
    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState layout)
    {
        EndTextPageLayoutEventArgs e = null;

        if (Widget.RaiseEndPageLayout)
        {
            var textLayoutResult = InitPageLayoutResult(layout);
            e = new EndTextPageLayoutEventArgs(textLayoutResult);
            Widget.OnEndPageLayout(e);
        }

        return e;
    }

    /// <summary>
    /// Returns the handler's Cancel flag and writes back its bounds; false with bounds untouched
    /// when the event is disabled.
    /// </summary>
    private bool BeginPageLayout(PdfPageBase currentPage, ref RectangleF bounds)
    {
        var result = false;

        if (Widget.RaiseBeginPageLayout)
        {
            var beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, currentPage);
            Widget.OnBeginPageLayout(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }

        return result;
    }

    private void CheckKashidaLine(LineInfo line)
    {
        if (layoutFormat == null)
            return;

        // A line ending in a new-line break closes a paragraph, so the next page gets the widget's
        // indent; a wrapped line continues mid-paragraph, so the indent is 0.
        layoutFormat.FirstLineIndent = ((line.LineType & LineType.NewLineBreak) > 0) ? Widget.StringFormat.FirstLineIndent : 0f;
    }

    #endregion

    #endregion
}
