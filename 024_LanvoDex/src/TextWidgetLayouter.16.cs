/*
 * Lays out a text widget's string across as many PDF pages as it needs. LayoutText loops page by
 * page. A begin-page event may cancel the page or replace its bounds. LayoutOnPage measures and
 * draws what fits and returns a fresh LayoutState. An end-page event may cancel or name the next
 * page. The loop then continues with the remainder on paginate bounds. The shared format field is
 * a clone of the widget's string format, so UpdateFirstLineIndent can change its indent between
 * pages without altering the widget.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : GridLayoutBase
{
    public TextWidgetLayouter(PdfTextWidget widget)
        : base(widget)
    {
    }

    public PdfTextWidget Widget()
    {
        return GetElement() as PdfTextWidget;
    }

    /// <summary>
    /// The initial state holds the whole text on the first page. If the first begin-page event
    /// cancels, the result then reports all text as remainder with no drawn bounds.
    /// </summary>
    protected override PdfLayoutResult LayoutText(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("\x7064\x706B\x7018\x7062\x706B\x701F\x706A\x700B\x7070\x7066\x7074\x701C\x7074\x700F\x7018\x7062\x7067\x701E\x7064\x701B\x7018\x7074\x706F\x706B\x7018\x7069\x706E\x7062\x706A\x7076\x706B\x7064\x701F\x7066\x7075\x7075\x7062\x7063\x7064\x7074\x706D\x7018\x7061\x706B\x701D\x7018\x706B\x701F\x7060\x700E\x7109\x7103\x7107\x710B\x7107\x7103\x710F\x711B\x710F\x7103\x7104\x7018\x7073\x706E\x7077\x706B", 12));
        }
        // A clone is taken on every layout, so indent changes from an earlier run never carry
        // over; a null widget format stays null.
        format = (Widget().StringFormat != null) ? (PdfStringFormat)Widget().StringFormat.Clone() : null;
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = Widget().Value;
        PdfTextLayoutResult result = null;
        var state = new LayoutState();
        state.Page = page;
        state.Remainder = text;
        while (true)
        {
            // The begin-page handler receives bounds by ref and may resize or move the area before
            // anything is laid out on this page.
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // Stops when the text is exhausted, nothing more can be placed, the layout is one-page
            // only, or either handler cancelled.
            if (state.Completed || cancel)
            {
                break;
            }
            // Pages after the first use paginate bounds rather than the caller's original bounds.
            bounds = GetPaginateBounds(param);
            text = state.Remainder;
            // A next page supplied by the end-page handler takes precedence over the page the
            // layouter would pick itself.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = GetNextPage(page);
            }
        }
        result = GetLayoutResult(state);
        return result;
    }

    PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
        return result;
    }

    /// <summary>
    /// Draws as much of the text as fits on one page and returns the remainder, drawn bounds and
    /// whether layout is finished. It does not advance pages itself, except when the starting point
    /// already lies below the page.
    /// </summary>
    LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("\x7064\x706B\x7018\x7062\x706B\x701F\x706A\x700B\x7070\x7066\x7074\x701C\x7074\x700F\x7018\x7062\x7067\x701E\x7064\x701B\x7018\x7074\x706F\x706B\x7018\x7069\x706E\x7062\x706A\x7076\x706B\x7064\x701F\x7066\x7075\x7075\x7062\x7063\x7064\x7074\x706D\x7018\x7061\x706B\x701D\x7018\x706B\x701F\x7060\x700E\x7109\x7103\x7107\x710B\x7107\x7103\x710F\x711B\x710F\x7103\x7104\x7018\x7073\x706E\x7077\x706B", 18));
        }
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("\x7064\x706B\x7018\x7062\x706B\x701F\x706A\x700B\x7070\x7066\x7074\x701C\x7074\x700F\x7018\x7062\x7067\x701E\x7064\x701B\x7018\x7074\x706F\x706B\x7018\x7069\x706E\x7062\x706A\x7076\x706B\x7064\x701F\x7066\x7075\x7075\x7062\x7063\x7064\x7074\x706D\x7018\x7061\x706B\x701D\x7018\x706B\x701F\x7060\x700E\x7109\x7103\x7107\x710B\x7107\x7103\x710F\x711B\x710F\x7103\x7104\x7018\x7073\x706E\x7077\x706B", 18));
        }
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("\x7064\x706B\x7018\x7062\x706B\x701F\x706A\x700B\x7070\x7066\x7074\x701C\x7074\x700F\x7018\x7062\x7067\x701E\x7064\x701B\x7018\x7074\x706F\x706B\x7018\x7069\x706E\x7062\x706A\x7076\x706B\x7064\x701F\x7066\x7075\x7075\x7062\x7063\x7064\x7074\x706D\x7018\x7061\x706B\x701D\x7018\x706B\x701F\x7060\x700E\x7109\x7103\x7107\x710B\x7107\x7103\x710F\x711B\x710F\x7103\x7104\x7018\x7073\x706E\x7077\x706B", 18));
        }
        var state = new LayoutState();
        state.Remainder = text;
        state.Page = page;
        bounds = AdjustBounds(page, bounds);
        // A negative height after adjustment means the top is below the client area. Example:
        // client height 800 and Y 820 with height 0 give height -20. The text then moves to the
        // next page at its top margin, keeping the X, width and height. Pages converted from XPS
        // are exempt.
        if (bounds.Height < 0.0f && !page.IsConvertFromXps)
        {
            page = GetNextPage(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.Layout(text, Widget().Font, format, bounds, page.GetClientSize().Height);
        // Finished when the layouter left no remainder, whether null or empty.
        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
        // With FitElement, text that does not entirely fit on the starting page is not drawn
        // there. The remainder stays the full text, so the whole element moves to the next page.
        bool skipPage = fitElement && page == param.Page && !finished;
        if (!skipPage && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawStringLayoutResult(result, Widget().Font, Widget().Pen, Widget().GetBrush(), bounds, format);
            // The last laid-out line supplies both the last-line bounds and, through
            // UpdateFirstLineIndent, the indent for the next page.
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.LastLineBounds = canvas.GetLineBounds(result.LineCount - 1, result, Widget().Font, bounds, format);
            state.Bounds = GetTextBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            UpdateFirstLineIndent(lastLine);
        }
        // An empty result normally ends layout. The exception is FitElement on the starting page,
        // where the next page is still tried.
        bool nothingFits = result.Empty && (!fitElement || page != param.Page);
        // A OnePage layout always completes after this single page, even with a remainder.
        state.Completed = finished || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    /// <summary>
    /// A non-positive height means fill to the bottom of the canvas client area. Example: client
    /// height 800 and Y 100 with height 0 give height 700. A positive height is kept as given.
    /// </summary>
    private RectangleF AdjustBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("\x7064\x706B\x7018\x7062\x706B\x701F\x706A\x700B\x7070\x7066\x7074\x701C\x7074\x700F\x7018\x7062\x7067\x701E\x7064\x701B\x7018\x7074\x706F\x706B\x7018\x7069\x706E\x7062\x706A\x7076\x706B\x7064\x701F\x7066\x7075\x7075\x7062\x7063\x7064\x7074\x706D\x7018\x7061\x706B\x701D\x7018\x706B\x701F\x7060\x700E\x7109\x7103\x7107\x710B\x7107\x7103\x710F\x711B\x710F\x7103\x710B\x7107\x711F", 15));
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Height = (bounds.Height > 0.0f) ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    /// <summary>
    /// Height always comes from the measured text size. Width comes from the bounds when positive,
    /// otherwise from the measured size. X or Y is taken from the canvas layout rectangle only when
    /// the matching width or height is not positive. The vertical shift for the format's alignment
    /// is then added to Y.
    /// </summary>
    RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("\x7064\x706B\x7018\x7062\x706B\x701F\x706A\x700B\x7070\x7066\x7074\x701C\x7074\x700F\x7018\x7062\x7067\x701E\x7064\x701B\x7018\x7074\x706F\x706B\x7018\x7069\x706E\x7062\x706A\x7076\x706B\x7064\x701F\x7066\x7075\x7075\x7062\x7063\x7064\x7074\x706D\x7018\x7061\x706B\x701D\x7018\x706B\x701F\x7060\x700E\x7109\x7103\x7107\x710B\x7107\x7103\x710F\x711B\x710F\x7103\x710B\x7107\x711F", 10));
        }
        if (result == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("\x7064\x706B\x7018\x7062\x706B\x701F\x706A\x700B\x7070\x7066\x7074\x701C\x7074\x700F\x7018\x7062\x7067\x701E\x7064\x701B\x7018\x7074\x706F\x706B\x7018\x7069\x706E\x7062\x706A\x7076\x706B\x7064\x701F\x7066\x7075\x7075\x7062\x7063\x7064\x7074\x706D\x7018\x7061\x706B\x701D\x7018\x706B\x701F\x7060\x700E\x7109\x7103\x7107\x710B\x7107\x7103\x710F\x711B\x710F\x7103\x710B\x7107\x711F", 10));
        }
        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        float width = (bounds.Width > 0.0f) ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF textBounds = page.Canvas.GetTextLayoutRectangle(size, bounds.X, bounds.Y, format);
        if (bounds.Width <= 0.0f)
        {
            x = textBounds.X;
        }
        if (bounds.Height <= 0.0f)
        {
            y = textBounds.Y;
        }
        float shift = page.Canvas.GetVerticalShift(size.Height, bounds.Height, format);
        y += shift;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Builds the event only when the widget asks for it. A null return is treated by LayoutText as
    /// not cancelled and no next page given.
    /// </summary>
    EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs eventArgs = null;
        if (Widget().RaiseEndPageLayout)
        {
            // The handler sees the state as it stands after this page, including its remainder and
            // last-line bounds.
            PdfTextLayoutResult result = GetLayoutResult(state);
            eventArgs = new EndTextPageLayoutEventArgs(result);
            Widget().OnEndPageLayout(eventArgs);
        }
        return eventArgs;
    }

    bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs eventArgs = new BeginPageLayoutEventArgs(bounds, page);
            Widget().OnBeginPageLayout(eventArgs);
            cancel = eventArgs.Cancel;
            // The handler's bounds are copied back through the ref parameter, even when it does
            // not cancel.
            bounds = eventArgs.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// When the last line ended with a new-line break, the next page starts a new paragraph and
    /// gets the widget's original first-line indent. Otherwise the next page continues a paragraph
    /// and its indent is set to 0.
    /// </summary>
    private void UpdateFirstLineIndent(LineInfo lineInfo)
    {
        // A null format means no indent is tracked; when format is set it was cloned from
        // Widget().StringFormat, so that format is non-null here.
        if (format != null)
        {
            format.FirstLineIndent = ((lineInfo.LineType & LineType.NewLineBreak) != 0) ? Widget().StringFormat.FirstLineIndent : 0.0f;
        }
    }
}
