/*
 * Lays out a text widget's string across pages, drawing as much as fits on each. Layout loops page
 * by page: an optional begin-page event may change the bounds or cancel, LayoutOnPage measures and
 * draws, and an optional end-page event may cancel or pick the next page. Only the unplaced
 * remainder carries forward, until LayoutOnPage marks the state finished or an event cancels. The
 * field fyn holds a cloned string format shared across pages, so the first-line indent can change
 * between pages.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : LayoutBase
{
    public TextWidgetLayouter(PdfTextWidget element)
        : base(element)
    {
    }

    public PdfTextWidget TextWidget
    {
        get
        {
            return ftz() as PdfTextWidget;
        }
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        // Cloned so that ApplyFirstLineIndent can change the indent without touching the widget's
        // own format.
        fyn = (TextWidget.StringFormat != null) ?
              (PdfStringFormat)TextWidget.StringFormat.Clone()
              : null;
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = TextWidget.Value;
        // Seeded with the start page and full text, so the result is still meaningful if the first
        // begin-page event cancels.
        TextLayoutState state = default(TextLayoutState);
        state.fyq = page;
        state.fyt = text;
        while (true)
        {
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = (endArgs != null) && endArgs.Cancel;
            }
            if (state.fys || cancel)
            {
                break;
            }
            // Later pages take bounds from ftz(param), not the original bounds, and a NextPage
            // from the end-page handler overrides fuc.
            bounds = ftz(param);
            text = state.fyt;
            page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : fuc(page);
        }
        return CreateResult(state);
    }

    private PdfTextLayoutResult CreateResult(TextLayoutState state)
    {
        return new PdfTextLayoutResult(state.fyq, state.fyr, state.fyt, state.fyu);
    }

    private TextLayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        TextLayoutState state = default(TextLayoutState);
        state.fyt = text;
        state.fyq = page;
        // A zero or negative height becomes the space left below Y.
        bounds = CheckBounds(page, bounds);
        // A still-negative height means Y is past the client area, so layout moves to the page
        // from fuc with Y at that section's top margin.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = fuc(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.fyq = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.ajyr(text, TextWidget.Font, fyn, bounds, page.GetClientSize().Height);
        // Fitted when nothing is left over, whether Remainder is null or empty.
        bool fitted = result.Remainder == null || result.Remainder.Length == 0;
        // Under FitElement, text that does not wholly fit on the starting page is not drawn there,
        // and the whole text is retried on a later page.
        bool retry = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !fitted;
        if (!retry && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.ajte(result, TextWidget.Font, TextWidget.Pen, TextWidget.bhd(), bounds, fyn);
            LineInfo last = result.Lines[result.LineCount - 1];
            state.fyu = canvas.ajte(result.LineCount - 1, result, TextWidget.Font, bounds, fyn);
            state.fyr = GetTextBounds(page, bounds, result);
            // The remainder becomes the text for the next page.
            state.fyt = result.Remainder;
            ApplyFirstLineIndent(last);
        }
        // An empty result ends layout unless this is the FitElement retry on the starting page.
        bool noRoom = result.Empty && (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);
        // Done when all text fitted, nothing could be placed, or the layout type allows one page
        // only.
        state.fys = fitted || noRoom || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        SizeF size = page.Canvas.ClientSize;
        // Example: Y=100, client height 800 and height 0 give height 700.
        bounds.Height = bounds.Height > 0f ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        if (result == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }
        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // An unset width falls back to the measured width, and the height is always the measured
        // height.
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;
        // The canvas-derived position replaces X or Y only where the bounds gave no extent on that
        // axis.
        RectangleF shifted = page.Canvas.ajte(size, bounds.X, bounds.Y, fyn);
        if (bounds.Width <= 0f)
        {
            x = shifted.X;
        }
        if (bounds.Height <= 0f)
        {
            y = shifted.Y;
        }
        y += page.Canvas.ajtj(size.Height, bounds.Height, fyn);
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(TextLayoutState state)
    {
        EndTextPageLayoutEventArgs eventArgs = null;
        // Returns null unless the widget opts in, and Layout treats null as not cancelled with no
        // NextPage.
        if (TextWidget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = CreateResult(state);
            eventArgs = new EndTextPageLayoutEventArgs(result);
            TextWidget.bqb(eventArgs);
        }

        return eventArgs;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (TextWidget.RaiseBeginPageLayout)
        {
            var eventArgs = new BeginPageLayoutEventArgs(bounds, page);
            TextWidget.bqb(eventArgs);
            cancel = eventArgs.Cancel;
            // The handler's bounds are copied back even when it does not cancel.
            bounds = eventArgs.Bounds;
        }

        return cancel;
    }

    private void ApplyFirstLineIndent(LineInfo last)
    {
        // A last line ending in a new-line break means the next page starts a paragraph and gets
        // the widget's indent, otherwise zero.
        if (fyn != null)
        fyn.FirstLineIndent = 
            (last.LineType & LineType.NewLineBreak) > 0 ? 
                          TextWidget.StringFormat.FirstLineIndent 
                          : 0f;
    }
}
