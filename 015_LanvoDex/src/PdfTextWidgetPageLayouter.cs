/*
 * Lays out a text widget's string across one or more PDF pages and returns where the text ended up
 * and which text did not fit. The overriding LayoutPage loop raises a begin event, lays out and
 * draws one page's worth of text, then raises an end event. It repeats with the leftover text on
 * the next page until everything fits, a single page is requested, or a handler cancels. A cloned
 * string format is shared by the page passes, so the first-line indent can change between pages
 * without altering the widget's own format.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex;
using LanvoDex.Actions;

class PdfTextWidgetPageLayouter : WidgetLayouterBase
{
    #region nested types

    /// <summary>
    /// Nested struct represents the state of the layout on one page.
    /// </summary>
    private struct PageLayoutState
    {
        public PdfPageBase Page;
        public RectangleF LayoutBounds;
        public bool IsOnePage;
        public string Remainder;
        public RectangleF TextBounds;
    }

    #endregion

    #region fields

    /// <summary>
    /// Copy of the widget's format, made at the start of each layout; ProcessLastLine changes its
    /// FirstLineIndent between pages. It is null when the widget has no format.
    /// </summary>
    private PdfStringFormat stringFormat;

    #endregion

    #region ctor
    public PdfTextWidgetPageLayouter(PdfTextWidget widget)
        : base(widget)
    {
    }

    #endregion


    #region properties

    public new PdfTextWidget Widget
    {
        get
        {
            return base.Widget as PdfTextWidget;
        }
    }


    #endregion

    #region overrided methods
    /// <summary>
    /// If a begin handler cancels on the first pass, the result keeps the whole text as remainder
    /// and empty bounds.
    /// </summary>
    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        //Validate method parameters.            
        if (param == null)
            throw new ArgumentNullException("param");

        // Cloning keeps the indent changes made by ProcessLastLine on this copy rather than on the
        // widget's format.
        this.stringFormat = this.Widget.StringFormat != null
            ? (PdfStringFormat)this.Widget.StringFormat.Clone() : null;
        PdfPageBase page = param.Page;
        RectangleF pageBounds = param.Bounds;
        string text = this.Widget.Value;
        PdfTextLayoutResult result = null;
        PageLayoutState ph = new PageLayoutState();
        ph.Page = page;
        ph.Remainder = text;

        while (true)
        {
            //Deal with before page layout event.
            bool cancel = this.PreProcessing(page, ref pageBounds);
            EndTextPageLayoutEventArgs endPageLayout = null;
            if (!cancel)
            {
                ph = this.LayoutPage(text, page, pageBounds, param);
                endPageLayout = this.PostProcessing(ph);
                cancel = endPageLayout == null ? false : endPageLayout.Cancel;
            }

            // A cancel from either event ends layout and reports the state of the last pass.
            if (ph.IsOnePage || cancel)
                break;

            // Pages after the first use the pagination bounds from the parameters, not the
            // original bounds.
            pageBounds = this.GetPaginateBounds(param);
            text = ph.Remainder;
            // An end handler may supply the next page; otherwise the next page is worked out from
            // the current one.
            if (endPageLayout == null || endPageLayout.NextPage == null)
            {
                page = this.CalculateNextPage(page);
            }
            else
            {
                page = endPageLayout.NextPage;
            }
        }

        result = this.CalculataComposite(ph);
        return result;
    }



    #endregion

    #region private methods

    /// <summary>
    /// Creates the layout result from the layout state.
    /// </summary>
    /// <param name="phCompo"></param>
    /// <returns></returns>
    private PdfTextLayoutResult CalculataComposite(PageLayoutState phCompo)
    {
        return new PdfTextLayoutResult(phCompo.Page, phCompo.LayoutBounds, phCompo.Remainder, phCompo.TextBounds);
    }

    /// <summary>
    /// Layouts the text on the page.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="page"></param>
    /// <param name="bounds"></param>
    /// <param name="param"></param>
    /// <returns></returns>
    private PageLayoutState LayoutPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (null == text)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        if (null == page)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        if (null == param)
            throw new ArgumentNullException(PdfNamedAction.b("", 12));

        PageLayoutState ph = new PageLayoutState();
        ph.Remainder = text;
        ph.Page = page;
        // GetBounds turns a non-positive height into the space left below Y. For example, Y = 100
        // on a page with client height 800 gives a height of 700.
        bounds = this.GetBounds(page, bounds);

        // A negative height here means Y lies below the client area. In that case the text moves
        // to the next page, with Y set to that page's top margin and the width and height kept.
        if (bounds.Height < 0.0F && !page.IsConvertFromXps)
        {
            PdfNewPage nextPage = this.CalculateNextPage(page);
            PdfMargins margins = nextPage.Section.PageSettings.Margins;
            page = nextPage;
            ph.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult res = layouter.Layout(text, this.Widget.Font, this.stringFormat, bounds, page.GetClientSize().Height);

        bool isRemainderEmpty = res.Remainder == null || res.Remainder.Length == 0;
        bool onTheSamePage = (page == param.Page);
        bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
        //The element does not fit on the current page, so it is moved to the next one.
        bool doesNotFit = fitElement && onTheSamePage && !isRemainderEmpty;

        if (!doesNotFit && !res.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawStringLayoutResult(res, this.Widget.Font, this.Widget.Pen, this.Widget.Brush, bounds, this.stringFormat);
            LineInfo lastLine = res.Lines[res.LineCount - 1];
            ph.TextBounds = canvas.GetLineBounds(res.LineCount - 1, res, this.Widget.Font, bounds, this.stringFormat);
            ph.LayoutBounds = this.CalculateBounds(page, bounds, res);
            ph.Remainder = res.Remainder;
            // Must run after the draw, because it changes the format used for the next page.
            ProcessLastLine(lastLine);
        }

        // An empty result ends the loop, unless it is the FitElement case on the starting page,
        // which still gets one try on the next page.
        bool isLastPage = res.Empty && (!fitElement || !onTheSamePage);
        // Layout also stops when nothing remains or the layout type is OnePage.
        ph.IsOnePage = isRemainderEmpty || isLastPage || param.Format.Layout == PdfLayoutType.OnePage;
        return ph;
    }

    /// <summary>
    /// Raises BeginPageLayout event if necessary.
    /// </summary>
    /// <returns>true if the element layout was cancelled</returns>
    private bool PreProcessing(PdfPageBase page, ref RectangleF bounds)
    {
            // With no listeners, the event is skipped and the bounds are left unchanged.
            if (!this.Widget.RaiseBeginPageLayout)
                //No listeners to cancel the operation.
                return false;

            BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
            //Raises BeginPageLayout event.
            this.Widget.OnBeginPageLayout(e);
            //Apply the changes if any were made in the event handler.
            bounds = e.Bounds;
            return e.Cancel;
    }

    /// <summary>
    /// Raises EndPageLayout event if necessary.
    /// </summary>
    /// <returns>Instance of <see cref="EndTextPageLayoutEventArgs"/>
    /// if EndPageLayout event was raised, otherwise, null</returns>
    private EndTextPageLayoutEventArgs PostProcessing(PageLayoutState phPost)
    {
            EndTextPageLayoutEventArgs e = null;
            if (this.Widget.RaiseEndPageLayout)
            {
                PdfTextLayoutResult result = CalculataComposite(phPost);
                //Raise EndPageLayout event.
                e = new EndTextPageLayoutEventArgs(result);
                this.Widget.OnEndPageLayout(e);
            }
            // Null tells the caller that no handler could cancel or supply a next page.
            return e;
    }

    private RectangleF GetBounds(PdfPageBase page, RectangleF bounds)
    {
        if (null == page)
            throw new ArgumentNullException(PdfNamedAction.b("", 11));

        SizeF size = page.Canvas.ClientSize;
        bounds.Height = bounds.Height > 0.0F
            ? bounds.Height : size.Height - bounds.Y;

        return bounds;
    }
    /// <summary>
    /// The width falls back to the measured text width when the given width is not positive, and
    /// the height is always the measured text height. The X and Y from the canvas alignment are
    /// used only for dimensions that are not positive. The canvas's vertical offset for the format
    /// is then added to Y.
    /// </summary>
    private RectangleF CalculateBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (null == page)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        if (null == result)
            throw new ArgumentNullException(PdfNamedAction.b("", 14));

        SizeF actualSize = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width > 0.0F ? bounds.Width : actualSize.Width;
        float real = actualSize.Height;
        RectangleF alignedBounds = page.Canvas.getBounds(actualSize, bounds.X, bounds.Y, this.stringFormat);
        if (bounds.Width <= 0.0F)
        {
            x = alignedBounds.X;
        }
        if (bounds.Height <= 0.0F)
        {
            y = alignedBounds.Y;
        }
        y += page.Canvas.getOffsetY(actualSize.Height, bounds.Height, this.stringFormat);
        RectangleF pageBounds = new RectangleF(x, y, width, real);
        return pageBounds;
    }

    private void ProcessLastLine(LineInfo lineInfo)
    {
        if (this.stringFormat == null)
        {
            return;
        }
        // The next page's first line gets the widget's original indent only when the last drawn
        // line carries the FirstLine flag; otherwise its indent is zero.
        this.stringFormat.FirstLineIndent = ((lineInfo.LineType & LineType.FirstLine) > 0 ? this.Widget.StringFormat.FirstLineIndent : 0f);
    }


    #endregion
}
