/*
 * Lays a text widget's string out over one or more pages. LayoutInternal loops page by page: a
 * begin-page event may cancel or move the bounds, LayoutOnPage draws what fits and keeps the rest,
 * and an end-page event may cancel or name the next page. The loop feeds each page's remainder
 * into the next pass. The cloned stringFormat field is shared across passes: after each drawn
 * page, CheckCorrectStringFormat resets its first-line indent based on the last drawn line.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : GridLayoutBase
{
    public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
    {
    }

    public PdfTextWidget OwnerWidget
    {
        get { return GetElement() as PdfTextWidget; }
    }

    protected override PdfLayoutResult LayoutInternal(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(nameof(param));
        }

        // Cloning lets the per-page indent changes in CheckCorrectStringFormat leave the widget's
        // own format untouched.
        stringFormat = OwnerWidget.StringFormat != null
            ? (PdfStringFormat)OwnerWidget.StringFormat.Clone()
            : null;

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = OwnerWidget.Value;
        // Seeded with the start page and full text so a cancel on the first begin-page event still
        // yields a valid result with nothing consumed.
        LayoutState state = default(LayoutState);
        state.Page = page;
        state.Remainder = text;

        while (true)
        {
            bool cancel = RaiseBeforePageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // Ends when LayoutOnPage reports completion or either event handler cancels.
            if (state.End || cancel)
            {
                break;
            }

            // Pages after the first use pagination bounds, not the caller's original bounds.
            bounds = GetPaginateBounds(param);
            text = state.Remainder;
            // A NextPage supplied by the end-page handler overrides the default next page.
            page = endArgs == null || endArgs.NextPage == null
                ? GetNextPage(page)
                : endArgs.NextPage;
        }

        return GetLayoutResult(state);
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
    }

    private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException(nameof(text));
        }
        if (page == null)
        {
            throw new ArgumentNullException(nameof(page));
        }
        if (param == null)
        {
            throw new ArgumentNullException(nameof(param));
        }

        LayoutState state = default(LayoutState);
        state.Remainder = text;
        state.Page = page;
        bounds = CheckCorrectBounds(page, bounds);

        // A negative height means the start Y lies below the client area, so layout moves to the
        // next page and restarts at its top margin, keeping X, width and height. XPS-converted
        // pages skip this.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = GetNextPage(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.Layout(text, OwnerWidget.Font, stringFormat, bounds, page.GetClientSize().Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
        // With FitElement, text that does not fully fit on the starting page is not drawn there,
        // so the whole element is laid out from the next page.
        bool skipDrawing = fitElement && ReferenceEquals(page, param.Page) && !finished;

        if (!skipDrawing && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawStringLayoutResult(result, OwnerWidget.Font, OwnerWidget.Pen, OwnerWidget.GetBrush(), bounds, stringFormat);
            // The last line's type later decides the indent of the first line on the next page.
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.LastLineBounds = canvas.GetLineBounds(result.LineCount - 1, result, OwnerWidget.Font, bounds, stringFormat);
            state.Bounds = GetTextPageBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            CheckCorrectStringFormat(lastLine);
        }

        // An empty result stops layout, except in FitElement mode on the starting page, where
        // layout moves on to the next page.
        bool stop = result.Empty && (!fitElement || !ReferenceEquals(page, param.Page));
        // OnePage layout always ends after this page, whatever text remains.
        state.End = finished || stop || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException(nameof(page));
        }

        SizeF clientSize = page.Canvas.ClientSize;
        // A non-positive height means "down to the client bottom": client height 800 with Y 100
        // gives height 700.
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextPageBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new ArgumentNullException(nameof(page));
        }
        if (result == null)
        {
            throw new ArgumentNullException(nameof(result));
        }

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // A non-positive width falls back to the measured text width, and X is then taken from the
        // canvas's actual bounds.
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF actualBounds = page.Canvas.GetActualBounds(size, bounds.X, bounds.Y, stringFormat);

        if (bounds.Width <= 0f)
        {
            x = actualBounds.X;
        }
        if (bounds.Height <= 0f)
        {
            y = actualBounds.Y;
        }

        // The canvas derives a vertical shift from the measured height, the available height and
        // the format.
        float shift = page.Canvas.GetYOffset(size.Height, bounds.Height, stringFormat);
        y += shift;
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs args = null;
        // Returns null when the widget does not raise the event, so the caller treats that as no
        // cancel and no chosen page.
        if (OwnerWidget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetLayoutResult(state);
            args = new EndTextPageLayoutEventArgs(result);
            OwnerWidget.OnEndPageLayout(args);
        }
        return args;
    }

    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (OwnerWidget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            OwnerWidget.OnBeginPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void CheckCorrectStringFormat(LineInfo lineInfo)
    {
        if (stringFormat != null)
        {
            // If bit 1 of the last line's type is set, the next page's first line keeps the
            // widget's indent; otherwise the indent is zero.
            stringFormat.FirstLineIndent = ((int)lineInfo.LineType & 1) > 0
                ? OwnerWidget.StringFormat.FirstLineIndent
                : 0f;
        }
    }
}
