/*
 * Lays out a text widget's string across one or more PDF pages and draws it. LayoutElement runs
 * one pass per page: it raises the begin event, which may cancel or move the bounds, then calls
 * Paginate. Paginate fits the text with PdfStringLayouter, draws what fits and keeps the
 * remainder. The end event may cancel or supply the next page, and the loop repeats with the
 * remainder until a pass is final. The layoutStringFormat field is shared across passes so each
 * page can change the first-line indent.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class PdfTextWidgetLayouter : LayoutElementBase
{
    #region Constructors

    public PdfTextWidgetLayouter(PdfTextWidget element):base(element)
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

    #region Instance Methods

    /// <summary>
    /// The info set before the loop is what gets returned if the first begin event cancels: the
    /// original page, the full text and no bounds.
    /// </summary>
    protected override PdfLayoutResult LayoutElement(PdfLayoutParams param)
    {
        PdfTextLayoutResult result = null;
        if (param == null)
            throw new ArgumentNullException("param");

        PdfPageBase currentPage = param.Page;
        RectangleF bounds = param.Bounds;
        // SetFirstLineIndent changes layoutStringFormat between pages. It starts from the widget
        // format's Clone(), or null.
        layoutStringFormat = (Widget.StringFormat != null ?Widget.StringFormat.Clone() : null) as PdfStringFormat;
        string text = Widget.Value;

        LayoutState info = new LayoutState();
        info.Page2 = currentPage;
        info.Remainder = text;

        while (true)
        {
            bool cancel = OnBeginPageLayout(currentPage, ref bounds);
            EndTextPageLayoutEventArgs args = null;

            if (!cancel)
            {
                info = Paginate(text, currentPage, bounds, param);
                args = OnEndPageLayout(info);
                cancel = args != null && args.Cancel;
            }

            // On cancel, the result comes from the last completed pass.
            if (info.IsFinal || cancel)
                break;

            // Every page after the first uses GetPaginateBounds instead of param.Bounds.
            bounds = GetPaginateBounds(param);
            text = info.Remainder;

            if (args != null && args.NextPage != null)
                currentPage = args.NextPage;
            else
                currentPage = GetNextPage(currentPage);
        }

        result = GetResult(info);
        return result;
    }

    private PdfTextLayoutResult GetResult(LayoutState info)
    {
        return new PdfTextLayoutResult(info.Page2, info.Bounds2, info.Remainder, info.LineBounds);
    }

    /// <summary>
    /// Lays out one page and records the page used, drawn bounds, last-line bounds and the text
    /// left over; IsFinal tells the caller to stop.
    /// </summary>
    private LayoutState Paginate(string text, PdfPageBase startPage, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        if (startPage == null)
            throw new ArgumentNullException("startPage");

        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState result = new LayoutState();
        result.Remainder = text;
        result.Page2 = startPage;
        bounds = GetCorrectBounds(startPage, bounds);

        // A negative height means Y lies below the client area, so layout moves to the next page
        // at its top margin.
        if (bounds.Height < 0 && !startPage.IsConvertFromXps)
        {
            startPage = GetNextPage(startPage);
            PdfMargins margins = startPage.Section.PageSettings.Margins;
            result.Page2 = startPage;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult slr = layouter.Layout(text, Widget.Font, layoutStringFormat, bounds, startPage.GetClientSize().Height);

        bool isFinished = slr.Remainder == null || slr.Remainder.Length == 0;
        // FitElement on the starting page draws nothing unless all of the text fits. Remainder
        // then stays the full text, so the next pass retries it on a new page.
        bool fitElementFailed = param.Format.Break == PdfLayoutBreakType.FitElement && startPage == param.Page && !isFinished;

        if (!fitElementFailed && !slr.Empty)
        {
            PdfCanvas canvas = startPage.Canvas;
            canvas.DrawStringLayoutResult(slr, Widget.Font, Widget.Pen, Widget.GetBrush(), bounds, layoutStringFormat);

            // The last line's break type decides the indent used on the next page.
            LineInfo lineSlr = slr.Lines[slr.LineCount - 1];
            result.LineBounds = canvas.UpdatePosition(slr.LineCount - 1, slr, Widget.Font, bounds, layoutStringFormat);
            result.Bounds2 = GetTextBounds(startPage, bounds, slr);
            result.Remainder = slr.Remainder;
            SetFirstLineIndent(lineSlr);
        }

        // Example: FitElement on the starting page with nothing fitting gives cannotProceed false
        // and IsFinal false, so the next page is tried. Any other empty layout ends the loop.
        bool cannotProceed = slr.Empty && (param.Format.Break != PdfLayoutBreakType.FitElement || startPage != param.Page);
        // OnePage stops after one pass even when text remains.
        result.IsFinal = isFinished || cannotProceed || param.Format.Layout == PdfLayoutType.OnePage;
        return result;
    }

    private RectangleF GetCorrectBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");

        SizeF size = page.Canvas.ClientSize;
        // A height of 0 or less means "to the bottom". For example, client height 800 and Y 100
        // gives 700; Y 900 gives -100.
        bounds.Height = bounds.Height > 0 ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult slr)
    {
        if (page == null)
            throw new ArgumentNullException("page");

        if (slr == null)
            throw new ArgumentNullException("slr");

        SizeF size = slr.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // If no width is given, the measured text width is used.
        float width = bounds.Width > 0 ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF textBounds = page.Canvas.CheckCorrectLayoutRectangle(size, bounds.X, bounds.Y, layoutStringFormat);

        // The corrected rectangle supplies X or Y only when that dimension was not given.
        if (bounds.Width <= 0)
            x = textBounds.X;

        if (bounds.Height <= 0)
            y = textBounds.Y;

        float shift = page.Canvas.GetTextVerticalAlignShift(size.Height, bounds.Height, layoutStringFormat);
        y += shift;
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState info)
    {
        EndTextPageLayoutEventArgs args = null;
        // Returns null when the event is off, so the loop treats the pass as not cancelled.
        if (Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetResult(info);
            args = new EndTextPageLayoutEventArgs(result);
            Widget.OnEndPageLayout(args);
        }
        return args;
    }

    private bool OnBeginPageLayout(PdfPageBase currentPage, ref RectangleF currentBounds)
    {
        bool cancel = false;
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(currentBounds, currentPage);
            Widget.OnBeginPageLayout(args);
            cancel = args.Cancel;
            // The handler may replace the bounds, and the caller gets them back through ref.
            currentBounds = args.Bounds;
        }
        return cancel;
    }

    private void SetFirstLineIndent(LineInfo lineSlr)
    {
        if (layoutStringFormat == null)
            return;

        // After a hard line break the next page starts a new paragraph and gets the widget's
        // indent back. A wrapped continuation gets no indent.
        layoutStringFormat.FirstLineIndent = ((lineSlr.LineType & LineType.NewLineBreak) > 0) ? Widget.StringFormat.FirstLineIndent : 0f;
    }

    #endregion
}
