/*
 * Lays out a text widget's string across as many pages as it needs. Layout loops page by page: it
 * raises a begin event that may cancel or move the bounds, then LayoutOnPage measures the text
 * with PdfStringLayouter and draws it, then it raises an end event that may cancel or choose the
 * next page. Each pass carries the undrawn remainder forward, and StringLayoutState holds the
 * page, bounds and remainder between passes. StringFormat is shared by the passes and is reset
 * before each layout.
 */
#region

using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

#endregion

internal class TextWidgetLayout : GridLayouterBase
{
    #region Fields

    /// <summary>
    /// Copy of the widget's format, or null. ApplyFirstLineIndent rewrites its indent after every
    /// page, while the widget's own format is only read.
    /// </summary>
    private PdfStringFormat StringFormat;

    #endregion

    #region Constructors

    public TextWidgetLayout(PdfTextWidget widget)
        : base(widget)
    {
    }

    #endregion

    #region Properties

    public PdfTextWidget Widget
    {
        get { return bmq() as PdfTextWidget; }
    }

    #endregion

    #region Layout

    protected override PdfLayoutResult Layout(
        PdfLayoutParams param)
    {
        if (param == null) throw new ArgumentNullException("param");

        if (Widget.StringFormat != null)
        {
            // A fresh clone per layout means indent changes from an earlier layout never carry
            // into this one.
            StringFormat = (PdfStringFormat)Widget.StringFormat.Clone();
        }
        else
        {
            StringFormat = null;
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string remainder = Widget.Value;

        // If the first begin event cancels, this state is returned unchanged: the starting page
        // and the whole value with empty bounds.
        StringLayoutState state = default(StringLayoutState);
        state.Page = page;
        state.Remainder = remainder;

        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(remainder, page, bounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // A cancel from either event stops the loop even when text remains.
            if (state.End || cancel)
                break;

            // Pages after the first take their bounds from bmu(param), not from the bounds the
            // caller passed in.
            bounds = bmu(param);
            remainder = state.Remainder;

            // A NextPage set by an end-event handler takes priority over bmt(page).
            if (endArgs != null && endArgs.NextPage != null)
                page = endArgs.NextPage;
            else
                page = bmt(page);
        }

        return GetLayoutResult(state);
    }

    private PdfTextLayoutResult GetLayoutResult(StringLayoutState state)
    {
        return new PdfTextLayoutResult(
            state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
    }

    private StringLayoutState LayoutOnPage(string text, PdfPageBase page,
        RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null) throw new ArgumentNullException("text");
        if (page == null) throw new ArgumentNullException("page");
        if (param == null) throw new ArgumentNullException("param");

        StringLayoutState state = default(StringLayoutState);
        state.Remainder = text;
        state.Page = page;

        bounds = CheckCorrectBounds(page, bounds);

        // A negative height means Y already lies below the client area. The text then moves to the
        // page from bmt, keeping X and width and starting at that section's top margin.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = bmt(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.akpv(text,
            Widget.Font, StringFormat, bounds, page.GetClientSize().Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        // With the FitElement break, text that does not fit whole on the original page is not
        // drawn there. The remainder stays the full text, so the next page retries all of it.
        bool fitFailed = param.Format.Break == PdfLayoutBreakType.FitElement &&
            page == param.Page && !finished;

        if (!fitFailed && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.akkc(result, Widget.Font, Widget.Pen, Widget.ahod(), bounds, StringFormat);
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.LastLineBounds = canvas.akkc(result.LineCount - 1, result,
                Widget.Font, bounds, StringFormat);
            state.Bounds = GetTextPageBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            // The indent for the next page's first line depends on the last drawn line. It keeps
            // the widget's indent only if that line is flagged FirstParagraphLine, and otherwise
            // becomes 0.
            ApplyFirstLineIndent(lastLine);
        }

        bool stop;
        // An empty result ends layout unless FitElement is used and the page is still the original
        // one. In that case one more page is tried.
        if (!result.Empty)
            stop = false;
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
            stop = true;
        else
            stop = page != param.Page;

        state.End = finished || stop ||
            param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null) throw new ArgumentNullException("page");

        SizeF clientSize = page.Canvas.ClientSize;
        // A height of zero or less means "to the bottom of the client area". For example, with Y
        // 100 and a client height of 800, the height becomes 700.
        bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextPageBounds(PdfPageBase page, RectangleF bounds,
        PdfStringLayoutResult result)
    {
        if (page == null) throw new ArgumentNullException("page");
        if (result == null) throw new ArgumentNullException("result");

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // When the requested width or height is zero or less, the measured size decides it. X or Y
        // then comes from the aligned rectangle from akkc.
        float width = bounds.Width > 0 ? bounds.Width : size.Width;
        float height = size.Height;

        RectangleF aligned = page.Canvas.akkc(size, bounds.X, bounds.Y, StringFormat);

        if (bounds.Width <= 0)
            x = aligned.X;

        if (bounds.Height <= 0)
            y = aligned.Y;

        // The akjx offset is added in every case, using the measured height against the requested
        // height.
        y += page.Canvas.akjx(size.Height, bounds.Height, StringFormat);

        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs OnEndPageLayout(StringLayoutState state)
    {
        EndTextPageLayoutEventArgs endArgs = null;

        // The result is built and the handler is called only when RaiseEndPageLayout is set.
        // Otherwise null is returned and the loop treats the page as not cancelled.
        if (Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult layoutResult = GetLayoutResult(state);
            endArgs = new EndTextPageLayoutEventArgs(layoutResult);
            Widget.bct(endArgs);
        }

        return endArgs;
    }

    private bool OnBeginPageLayout(
        PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;

        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args =
                new BeginPageLayoutEventArgs(bounds, page);

            Widget.bct(args);

            cancel = args.Cancel;
            // The handler may replace the bounds, and the new bounds are what this page is laid
            // out in.
            bounds = args.Bounds;
        }

        return cancel;
    }

    private void ApplyFirstLineIndent(LineInfo line)
    {
        if (StringFormat != null)
        {
            StringFormat.FirstLineIndent
                = (line.LineType & LineType.FirstParagraphLine) > 0 ?
                Widget.StringFormat.FirstLineIndent : 0f;
        }
    }

    #endregion

    #region Nested types

    private struct StringLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool End;
        public string Remainder;
        public RectangleF LastLineBounds;
    }

    #endregion
}
