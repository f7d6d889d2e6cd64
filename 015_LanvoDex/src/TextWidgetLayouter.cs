/*
 * Lays out a text widget's string over as many pages as it needs, drawing each page's share and
 * carrying the unplaced rest to the next page. Layout3 loops page by page: it raises a begin event
 * that may cancel or change the bounds, lays out the remaining text through LayoutOnPage, then
 * raises an end event that may cancel or name the next page. The loop stops once LayoutOnPage
 * marks the state finished or an event cancels; otherwise it continues with the remainder on a
 * supplied or newly created page. The stringFormat field is reset at the start of each Layout3
 * call and updated between pages by ApplyFirstLineIndent.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : LayoutEngine3
{
    public TextWidgetLayouter(PdfTextWidget widget) :
        base(widget)
    {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public PdfTextWidget Widget2()
    {
        return Widget() as PdfTextWidget;
    }

    protected override PdfLayoutResult Layout3(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(nameof(param));
        }
        // ApplyFirstLineIndent later writes to the object in this field and reads the original
        // indent from the widget's StringFormat.
        stringFormat = Widget2().StringFormat != null ? (PdfStringFormat)Widget2().StringFormat.Clone() : null;
        PdfPageBase pdfPageBase = param.Page;
        RectangleF bounds = param.Bounds;
        string text = Widget2().Value;
        // If the first begin event cancels, the result still reports the starting page and the
        // whole text as the remainder.
        LayoutState state = default(LayoutState);
        state.Page = pdfPageBase;
        state.Remainder = text;
        while (true)
        {
            // The handler may replace the bounds through the ref parameter; on cancel this page is
            // not laid out and the last state is returned.
            bool cancel = RaiseBeginPageLayout(pdfPageBase, ref bounds);
            EndTextPageLayoutEventArgs endTextPageLayoutEventArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(text, pdfPageBase, bounds, param);
                endTextPageLayoutEventArgs = RaiseEndPageLayout(state);
                cancel = endTextPageLayoutEventArgs != null && endTextPageLayoutEventArgs.Cancel;
            }
            if (state.Finished || cancel)
            {
                return GetLayoutResult(state);
            }
            // Pages after the first take their bounds from GetPageBounds, not from the caller's
            // bounds.
            bounds = GetPageBounds(param);
            text = state.Remainder;
            // A page supplied by the end handler takes precedence over creating one.
            if (endTextPageLayoutEventArgs != null && endTextPageLayoutEventArgs.NextPage != null)
            {
                pdfPageBase = endTextPageLayoutEventArgs.NextPage;
            }
            else
            {
                pdfPageBase = CreatePages(pdfPageBase);
            }
        }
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
        LayoutState result = default(LayoutState);
        result.Remainder = text;
        result.Page = page;
        // Fills in a missing height; a result below zero means Y lies beyond the page's client
        // area, e.g. client 800, Y 850, height 0 gives -50.
        bounds = GetPaintBounds(page, bounds);
        // Such text restarts on a new page at its top margin, except on pages converted from XPS.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = CreatePages(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            result.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
        // Returns the lines that fit inside the bounds plus the unplaced remainder.
        PdfStringLayoutResult pdfStringLayoutResult = pdfStringLayouter.LayoutWithBounds(text, Widget2().Font, stringFormat, bounds, page.GetClientSize().Height);
        bool remainderEmpty = pdfStringLayoutResult.Remainder == null || pdfStringLayoutResult.Remainder.Length == 0;
        // Under FitElement, text that does not fit wholly on the starting page is not drawn there,
        // so all of it moves to the next page.
        bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement && ReferenceEquals(page, param.Page) && !remainderEmpty;
        if (!fitElement && !pdfStringLayoutResult.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawStringLayoutResult(pdfStringLayoutResult, Widget2().Font, Widget2().Pen, Widget2().GetEffectiveBrush(), bounds, stringFormat);
            // Not being Empty is taken here to mean there is at least one line, so LineCount - 1
            // is a valid index.
            LineInfo lineInfo = pdfStringLayoutResult.Lines[pdfStringLayoutResult.LineCount - 1];
            result.LastLineBounds = canvas.GetLineBounds(pdfStringLayoutResult.LineCount - 1, pdfStringLayoutResult, Widget2().Font, bounds, stringFormat);
            result.Bounds = CalculateTextBounds(page, bounds, pdfStringLayoutResult);
            result.Remainder = pdfStringLayoutResult.Remainder;
            // Prepares the first-line indent for the next page from the last line drawn here.
            ApplyFirstLineIndent(lineInfo);
        }
        // An empty layout ends the loop, except under FitElement on the starting page, where the
        // next page gets a chance.
        bool nothingFits = pdfStringLayoutResult.Empty && (param.Format.Break != PdfLayoutBreakType.FitElement || !ReferenceEquals(page, param.Page));
        // OnePage layout stops after a single page even if text remains.
        result.Finished = remainderEmpty || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;
        return result;
    }

    private RectangleF GetPaintBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException(nameof(page));
        }
        SizeF sizeF = page.Canvas.ClientSize;
        // A non-positive height means "to the bottom of the page": with Y 100 and client height
        // 800, height becomes 700.
        bounds.Height = bounds.Height > 0f ? bounds.Height : sizeF.Height - bounds.Y;
        return bounds;
    }

    private RectangleF CalculateTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
    {
        if (page == null)
        {
            throw new ArgumentNullException(nameof(page));
        }
        if (layoutResult == null)
        {
            throw new ArgumentNullException(nameof(layoutResult));
        }
        SizeF actualSize = layoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Width and position fall back to the measured text only when the caller's bounds leave
        // them unset; height is always the measured height.
        float width = bounds.Width > 0f ? bounds.Width : actualSize.Width;
        float height = actualSize.Height;
        RectangleF rectangleF = page.Canvas.GetLayoutRectangle(actualSize, bounds.X, bounds.Y, stringFormat);
        if (bounds.Width <= 0f)
        {
            x = rectangleF.X;
        }
        if (bounds.Height <= 0f)
        {
            y = rectangleF.Y;
        }
        // Moves the top by the vertical alignment shift of the text within the bounds height.
        float shift = page.Canvas.GetVerticalShift(actualSize.Height, bounds.Height, stringFormat);
        y += shift;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns null when the widget does not raise the event, which Layout3 treats as no cancel and
    /// no next page.
    /// </summary>
    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs endTextPageLayoutEventArgs = null;
        if (Widget2().RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetLayoutResult(state);
            endTextPageLayoutEventArgs = new EndTextPageLayoutEventArgs(result);
            Widget2().OnEndPageLayout(endTextPageLayoutEventArgs);
        }
        return endTextPageLayoutEventArgs;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool result;
        if (!Widget2().RaiseBeginPageLayout)
        {
            result = false;
        }
        else
        {
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
            Widget2().OnBeginPageLayout(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }
        return result;
    }

    private void ApplyFirstLineIndent(LineInfo lineInfo)
    {
        if (stringFormat != null)
        {
            // The next page's first line gets the widget's indent only when the lowest bit of this
            // line's LineType is set, otherwise none.
            stringFormat.FirstLineIndent = ((int)lineInfo.LineType & 1) > 0 ? Widget2().StringFormat.FirstLineIndent : 0f;
        }
    }
}
