/*
 * Lays a text widget's string out page by page. LayoutText loops: LayoutOnPage draws as much text
 * as fits in the current bounds, and the next pass continues with the unplaced remainder on
 * another page. The loop ends when the text is done, a handler cancels, or the layout format stops
 * it. Before each page, OnBeginPageLayout lets the widget's handler change the bounds or cancel;
 * after it, OnEndPageLayout reports that page's result and may supply the next page. The
 * stringFormat field holds a clone of the widget's format, so UpdateFirstLineIndent can change the
 * indent between pages without altering the widget's own format.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex;
using LanvoDex.Actions;

/// <summary>
/// Lays out the text of a text widget across pages.
/// </summary>
internal partial class TextWidgetLayouter : LayouterBase
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TextWidgetLayouter"/> class.
    /// </summary>
    /// <param name="text">The text element to layout.</param>
    public TextWidgetLayouter(PdfTextWidget text)
        : base(text)
    {
    }

    #endregion

    #region Methods

    public PdfTextWidget TextWidget()
    {
        return GetElement() as PdfTextWidget;
    }
    #region Overrides

    protected override PdfLayoutResult LayoutText(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 2));
        }

        if (TextWidget().StringFormat != null)
        {
            stringFormat = (PdfStringFormat)TextWidget().StringFormat.Clone();
        }
        else
        {
            stringFormat = null;
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = TextWidget().Value;

        // This state is returned as it stands only if the first page is cancelled before any
        // layout, so the result then reports the whole text as the remainder.
        LayoutState state = default(LayoutState);
        state.Page = page;
        state.Remainder = text;

        while (true)
        {
            EndTextPageLayoutEventArgs endArgs = null;
            // A cancel here skips layout, and the loop breaks with the state left by the previous
            // page.
            bool cancel = OnBeginPageLayout(page, ref bounds);

            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            if (state.Finished || cancel)
                break;

            // Only the first page uses the caller's bounds; every later page takes the paginate
            // bounds from the layout parameters.
            bounds = GetPaginateBounds(param);
            text = state.Remainder;
            // A page supplied by the end-page handler takes precedence over the default next page.
            page = (endArgs == null || endArgs.NextPage == null) ? GetNextPage(page) : endArgs.NextPage;
        }
        return GetResult(state);
    }

    PdfTextLayoutResult GetResult(LayoutState state)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
        return result;
    }

    LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 6));
        }
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 6));
        }
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 6));
        }

        LayoutState state = default(LayoutState);
        state.Remainder = text;
        state.Page = page;
        bounds = CheckBounds(page, bounds);

        // A negative height can only come from CheckBounds when Y lies below the client area, so
        // the text moves to the next page, starting at its top margin.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = GetNextPage(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        SizeF clientSize = page.GetClientSize();
        // The client height is passed alongside the bounds, and the returned remainder is whatever
        // did not fit.
        PdfStringLayoutResult result = layouter.Layout(text, TextWidget().Font, stringFormat, bounds, clientSize.Height);

        bool complete = result.Remainder == null || result.Remainder.Length == 0;
        // With FitElement on the starting page, text that does not fully fit is not drawn there,
        // so the remainder stays the whole text and it all moves to the next page.
        bool fitElementOverflow = param.Format.Break == PdfLayoutBreakType.FitElement
            && page == param.Page
            && !complete;

        if (!fitElementOverflow && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawStringLayoutResult(result, TextWidget().Font, TextWidget().Pen, TextWidget().GetBrush(), bounds, stringFormat);
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.LastLineBounds = canvas.GetLineBounds(result.LineCount - 1, result, TextWidget().Font, bounds, stringFormat);
            state.Bounds = GetLayoutBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            UpdateFirstLineIndent(lastLine);
        }

        // An empty result ends layout, except for FitElement on the starting page, which retries
        // on the next page.
        bool emptyStop = result.Empty
            && (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);

        // OnePage layout stops after this page even if some text remains.
        state.Finished = complete || emptyStop || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 15));
        }
        SizeF size = page.Canvas.ClientSize;
        // A non-positive height means the rest of the page, e.g. client height 800 and Y 100 give
        // 700; Y 850 gives -50.
        bounds.Height = (bounds.Height > 0) ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    RectangleF GetLayoutBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 4));
        }
        if (result == null)
        {
            throw new ArgumentNullException(PdfNamedAction.ResolveString("", 4));
        }

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // When the width is not positive, the measured text width is used, and X is taken from the
        // canvas text bounds instead.
        float width = (bounds.Width > 0) ? bounds.Width : size.Width;
        float height = size.Height;

        RectangleF textBounds = page.Canvas.GetTextBounds(size, bounds.X, bounds.Y, stringFormat);
        if (bounds.Width <= 0)
        {
            x = textBounds.X;
        }
        if (bounds.Height <= 0)
        {
            y = textBounds.Y;
        }

        // The returned Y is offset by the shift the canvas computes from the measured height, the
        // available height and the format.
        float shift = page.Canvas.GetVerticalShift(size.Height, bounds.Height, stringFormat);
        y += shift;
        return new RectangleF(x, y, width, height);
    }

    EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs args = null;
        if (TextWidget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetResult(state);
            args = new EndTextPageLayoutEventArgs(result);
            TextWidget().OnEndPageLayout(args);
        }
        return args;
    }

    bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (TextWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            TextWidget().OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    void UpdateFirstLineIndent(LineInfo line)
    {
        if (stringFormat != null)
        {
            // The bitwise test keeps the widget's indent only when the last drawn line carries the
            // FirstParagraphLine flag; otherwise the next page is laid out with no first-line
            // indent.
            stringFormat.FirstLineIndent = ((int)line.LineType & (int)LineType.FirstParagraphLine) > 0 ? TextWidget().StringFormat.FirstLineIndent : 0f;
        }
    }
    #endregion
    #endregion
}
