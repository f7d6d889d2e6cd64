/*
 * Lays out a text widget's string across one or more PDF pages, drawing each page's portion and
 * carrying the undrawn remainder forward. The protected Layout loop raises a begin event, which
 * may cancel or change the bounds. It then calls the private Layout to measure and draw, and
 * raises an end event, which may cancel or name the next page. It repeats until the page state is
 * finished. A clone of the widget's string format is kept in this.format across pages, and
 * SetupNextFirstLine adjusts its first-line indent between pages.
 */
using System;
using LanvoDex;
using System.Drawing;
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;
using LanvoDex.General.Find;

internal partial class PdfTextWidgetLayouter : ElementLayouter
{
    public PdfTextWidgetLayouter(PdfTextWidget element)
        : base(element)
    {
    }

    public PdfTextWidget Widget
    {
        get
        {
            return this.Element as PdfTextWidget;
        }
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        // A null StringFormat leaves format null, which also turns off the first-line indent
        // carry-over in SetupNextFirstLine.
        if (Widget.StringFormat != null)
            this.format = (PdfStringFormat)(Widget.StringFormat.Clone());
        else this.format = null;
        String text = Widget.Value;
        // If the first begin event cancels, this state is returned as is, with the whole text as
        // remainder and no drawn bounds.
        LayoutState state = new LayoutState();
        state.Page2 = page;
        state.Remainder = text;
        while (true)
        {
            // Begin handlers may cancel this page or replace the bounds used for it.
            bool cancel = RaisePageLayoutEvents(page, ref bounds);
            EndTextPageLayoutEventArgs e = null;
            if (!cancel)
            {
                // state is replaced on each page, so the final result describes only the last page
                // laid out.
                state = Layout(text, page, bounds, param);
                e = RaisePageLayoutEvents(state);
                cancel = e != null && e.Cancel;
            }
            if (state.IsFinished || cancel)
                break;
            // Later pages take their bounds from GetPaginateBounds(param) rather than from the
            // bounds used on the first page.
            bounds = GetPaginateBounds(param);
            text = state.Remainder;
            // A NextPage set by an end handler takes precedence over the default Advance to the
            // following page.
            page = (e != null && e.NextPage != null) ? e.NextPage : Advance(page);
        }
        return RetryLayout(state);
    }

    /// <summary>
    /// Builds the public result from the state's page, drawn bounds, remaining text and last-line
    /// bounds; it is used for the final return and for every end-page event.
    /// </summary>
    private PdfTextLayoutResult RetryLayout(LayoutState state)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult(state.Page2, state.Bounds2
            , state.Remainder, state.LineBounds);
        return result;
    }

    private LayoutState Layout(String text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (page == null)
            throw new ArgumentNullException("page");
        if (param == null)
            throw new ArgumentNullException("param");
        LayoutState state = new LayoutState();
        state.Remainder = text;
        state.Page2 = page;
        // A non-positive height is stretched to the bottom of the client area.
        bounds = InitAreaBounds(page, bounds);
        // When that height is negative, the start point lies below the client area, so layout
        // moves to the next page's top margin and keeps X, width and height; pages flagged
        // IsConvertFromXps are exempt.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = Advance(page);
            PdfMargins margin = page.Section.PageSettings.Margins;
            state.Page2 = page;
            bounds = new RectangleF(bounds.X, margin.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayouter stringLayouter = new PdfStringLayouter();
        PdfStringLayoutResult result = stringLayouter.Layout(text, Widget.Font,
                                               this.format, bounds, page.GetClientSize().Height);
        bool completed = result.Remainder == null || result.Remainder.Length == 0;
        bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
        // With FitElement, text that does not fully fit on the starting page is not drawn there,
        // so the whole text is tried again on the next page.
        bool moveToNextPage = fitElement && page == param.Page && !completed;
        if (!moveToNextPage && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawStringLayoutResult(result, Widget.Font, Widget.Pen, Widget.GetBrush(),
                bounds, this.format);
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.LineBounds = canvas.GetLineBounds(result.LineCount - 1, result, Widget.Font,
                       bounds, this.format);
            state.Bounds2 = FocalBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            // The last line's type decides the first-line indent on the next page.
            SetupNextFirstLine(lastLine);
        }
        // An empty result ends layout except on the FitElement starting page, so an empty result
        // on any later page stops the loop instead of advancing forever.
        bool nothingLaidOut = result.Empty && (!fitElement || page != param.Page);
        // OnePage layout finishes after one page, whatever text remains.
        state.IsFinished = completed || nothingLaidOut || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF InitAreaBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        RectangleF realBounds = bounds;
        // Example: with Y 100, a client height of 800 and Height 0, the height becomes 700.
        realBounds.Height = bounds.Height > 0 ? bounds.Height : page.Canvas.ClientSize.Height - bounds.Y;
        return realBounds;
    }

    private RectangleF FocalBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null) throw new ArgumentNullException("page");
        if (result == null) throw new ArgumentNullException("result");
        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Width falls back to the measured width when bounds gave none; height is always the
        // measured height.
        float width = bounds.Width > 0 ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF rect = page.Canvas.GetAlignedBounds(size, bounds.X, bounds.Y, this.format);
        // Only an axis left unspecified (zero or less) takes the aligned position; a given axis
        // keeps its coordinate from bounds.
        if (bounds.Width <= 0)
            x = rect.X;
        if (bounds.Height <= 0)
            y = rect.Y;
        // The vertical format offset is added to y in every case.
        y += page.Canvas.GetVerticalFormatOffset(size.Height, bounds.Height, this.format);
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// The conclusion of layout the text.
    /// </summary>
    private EndTextPageLayoutEventArgs RaisePageLayoutEvents(LayoutState state)
    {
        EndTextPageLayoutEventArgs args = null;
        // With no handler, null is returned, which the caller reads as not cancelled and no forced
        // next page.
        if (Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult r = RetryLayout(state);
            args = new EndTextPageLayoutEventArgs(r);
            Widget.OnEndPageLayout(args);
        }
        return args;      
    }

    private bool RaisePageLayoutEvents(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args =
                new BeginPageLayoutEventArgs(bounds, page);
            Widget.OnBeginPageLayout(args);
            cancel = args.Cancel;
            // bounds is written back even when the page is not cancelled, so a handler can move
            // this page's layout area.
            bounds = args.Bounds;
        }
        return cancel;
    }
         
    /// <summary>
    /// Setup the first line indent of the next layout page.
    /// </summary>
    /// <param name="lastLine">It is the LayoutResult of the last line string in the previous page.</param>
    private void SetupNextFirstLine(LineInfo lastLine)
    {
        // The next page keeps the widget's indent only if the last line started a paragraph; a
        // paragraph split across pages continues with zero indent.
        if (format != null)
            format.FirstLineIndent = (lastLine.LineType & LineType.StartsParagraph) > 0 ?
                Widget.StringFormat.FirstLineIndent : default(Single);
    }
}
