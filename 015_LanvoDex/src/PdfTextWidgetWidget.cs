/*
 * Lays a text widget's string out over one or more PDF pages. Layout works page by page. It raises
 * the begin event, which may cancel or replace the bounds, then draws what fits via
 * GetLayoutBoundsInfo and raises the end event. It continues with the leftover text on the next
 * page's pagination bounds until the text is done, the layout is one-page, or an event cancels.
 * The cloned string format carries state between pages. The last LayoutState becomes the returned
 * result.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System;
using System.Drawing;

class PdfTextWidgetWidget : WidgetLayouter
{

    /// <summary>
    /// Per-page outcome: page used, bounds of the drawn text, whether to stop, the text still left
    /// and the bounds of the last drawn line.
    /// </summary>
    private struct LayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool IsOnePage;
        public string Remainder;
        public RectangleF ContentBounds;
    }
    /// <summary>
    /// Copy of the widget's format, taken at the start of Layout. UpdateStringFormat edits its
    /// FirstLineIndent between pages.
    /// </summary>
    private PdfStringFormat strFormat;


    public PdfTextWidgetWidget(PdfTextWidget widget)
        : base(widget)
    {
    }
    public new PdfTextWidget Widget
    {
        get
        {
            return base.Widget as PdfTextWidget;
        }
    }

    #region Override methods

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new System.ArgumentNullException(string.Empty);

        if (null != this.Widget.StringFormat)
        {
            this.strFormat = (PdfStringFormat)this.Widget.StringFormat.Clone();
        }
        else
            this.strFormat = null;

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = this.Widget.Value;

        PdfTextLayoutResult result = null;

        LayoutState info = new LayoutState();
        info.Page = page;
        info.Remainder = text;

        // Each pass handles one page. info always holds the latest page's outcome, and its
        // Remainder feeds the next pass.
        while (true)
        {
            // If the begin handler cancels, nothing is laid out on this pass. info keeps its
            // earlier value and the loop breaks; on the first page that is the full text with
            // empty bounds.
            bool cancel = this.BeginLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                info = this.GetLayoutBoundsInfo(text, page, bounds, param);

                endArgs = this.EndLayout(info);
                cancel = endArgs != null && endArgs.Cancel;
            }

            if (info.IsOnePage || cancel)
                break;

            // Pages after the first use the pagination bounds from param, not the caller's bounds.
            bounds = this.GetPaginateBounds(param);
            text = info.Remainder;

            // An end handler may supply the next page; otherwise GetNextPage provides it.
            if (endArgs != null && endArgs.NextPage != null)
                page = endArgs.NextPage;
            else
                page = this.GetNextPage(page);
        }
        result = this.CreateLayoutResult(info);
        return result;
    }

    #endregion

    #region GetLayoutBoundsInfo
    /// <summary>
    /// Gets layout bounds info.
    /// </summary>
    /// <param name="text">String value of the pdftextwidget.</param>
    /// <param name="page">Page last layouted.</param>
    /// <param name="bounds">PdfTextWidget last layouted bounds.</param>
    /// <param name="param">Layout params.</param>
    private LayoutState GetLayoutBoundsInfo(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new System.ArgumentNullException(string.Empty);

        if (page == null)
            throw new System.ArgumentNullException(string.Empty);

        if (param == null)
            throw new System.ArgumentNullException(string.Empty);

        LayoutState info = new LayoutState();
        info.Remainder = text;
        info.Page = page;
        bounds = GetDefineRectangle(page, bounds);

        // A negative height here means the start Y lies below the client area. Unless the page
        // came from XPS, layout moves to the next page at its top margin, keeping X, width and
        // height.
        if (bounds.Height < 0 && !page.IsConvertFromXps) //next page
        {
            page = this.GetNextPage(page);

            PdfMargins margins = page.Section.PageSettings.Margins;
            info.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        //pdfStringFormat to pdfStringLayouter
        PdfStringLayouter parser = new PdfStringLayouter();
        // The layouter gets the page's client height as its limit. It returns the lines, the
        // actual size and any text that did not fit.
        PdfStringLayoutResult result = parser.Layout(
            text,
            this.Widget.Font,
            this.strFormat,
            bounds,
            page.GetClientSize().Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        // FitElement refuses partial text on the first page: if not all of it fits there, nothing
        // is drawn and the full text moves on.
        bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement
            && page == param.Page
            && !finished;
        bool doLayout = !fitElement && !result.Empty;

        if (doLayout)
        {
            PdfCanvas canvas = page.Canvas;
            // Draw the text on pdf page
            canvas.DrawString(result, this.Widget.Font, this.Widget.Pen, this.Widget.ObtainBrush(), bounds, this.strFormat);

            // Update value of ContentBounds.
            LineInfo line = result.Lines[result.LineCount - 1];
            // ContentBounds covers only the last drawn line, while Bounds covers the whole
            // laid-out block.
            info.ContentBounds = canvas.GetLineBounds(result.LineCount - 1, result, this.Widget.Font, bounds, this.strFormat);
            info.Bounds = GetDefineRectangle(page, bounds, result);
            info.Remainder = result.Remainder;

            this.UpdateStringFormat(line);
        }

        // An empty result ends the loop unless it is FitElement on the first page. This stops the
        // loop when a page can place nothing.
        bool nothingLaid = result.Empty
            && (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);

        if (finished || nothingLaid)
            info.IsOnePage = true;
        else
            info.IsOnePage = param.Format.Layout == PdfLayoutType.OnePage;

        return info;
    }
    #endregion

    #region GetLayoutResultEnities
    /// <summary>
    /// Get available rectangle.
    /// </summary>
    /// <param name="page"></param>
    /// <param name="rectangle"></param>
    private RectangleF GetDefineRectangle(PdfPageBase page, RectangleF rectangle)
    {
        if (page == null)
            throw new System.ArgumentNullException(string.Empty);

        SizeF clientSize = page.Canvas.ClientSize;
        // A non-positive height means up to the bottom of the client area. For example, Y=100 with
        // client height 800 gives height 700.
        rectangle.Height = rectangle.Height > 0 ? rectangle.Height : clientSize.Height - rectangle.Y;
        return rectangle;
    }

    private RectangleF GetDefineRectangle(PdfPageBase page, RectangleF rectangle, PdfStringLayoutResult stringResult)
    {
        if (page == null)
            throw new System.ArgumentNullException(string.Empty);

        if (stringResult == null)
            throw new System.ArgumentNullException(string.Empty);

        SizeF size = stringResult.ActualSize;
        float pointX = rectangle.X;
        float pointY = rectangle.Y;
        // With no width set, the text's own width is used and X comes from the canvas's
        // AdjustLocation for the format. With no height set, Y comes from it as well.
        float width = 0 >= rectangle.Width ? size.Width : rectangle.Width;
        float height = size.Height;

        RectangleF location = page.Canvas.AdjustLocation(size, rectangle.X, rectangle.Y, strFormat);
        if (0 >= rectangle.Width)
            pointX = location.X;
        if (0 >= rectangle.Height)
            pointY = location.Y;

        // AdjustVertical adds an offset that places the text's height within the given height
        // according to the format.
        float locationY = page.Canvas.AdjustVertical(size.Height, rectangle.Height, strFormat);
        pointY += locationY;

        System.Drawing.RectangleF throwBack = new RectangleF(pointX, pointY, width, height);
        return throwBack;
    }
    #endregion

    #region Layout

    /// <summary>
    /// The result is built and the end event raised only when the widget asks for it. Otherwise
    /// this returns null, which Layout treats as not cancelled.
    /// </summary>
    private EndTextPageLayoutEventArgs EndLayout(LayoutState info)
    {
        EndTextPageLayoutEventArgs endArgs = null;
        if (this.Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = CreateLayoutResult(info);
            endArgs = new EndTextPageLayoutEventArgs(result);
            this.Widget.OnEndPageLayout(endArgs);
        }
        return endArgs;
    }

    private PdfTextLayoutResult CreateLayoutResult(PdfTextWidgetWidget.LayoutState e)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult
            (e.Page, e.Bounds, e.Remainder, e.ContentBounds);
        return result;
    }
    #endregion

    #region Help methods

    /// <summary>
    /// Raises the begin page layout event.
    /// </summary>
    /// <param name="page"></param>
    /// <param name="rectangle"></param>
    /// <returns>True, if the layout was cancelled.</returns>
    private bool BeginLayout(PdfPageBase page, ref RectangleF rectangle)
    {
        bool doLayout = false;
        if (this.Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(rectangle, page);
            this.Widget.OnBeginPageLayout(args);

            // The handler can cancel this page or replace the bounds. The returned value is true
            // when cancelled.
            doLayout = args.Cancel;
            rectangle = args.Bounds;
        }
        return doLayout;
    }

    /// <summary>
    /// Update stringFormat
    /// </summary>
    /// <param name="lineInfo"></param>
    private void UpdateStringFormat(LineInfo lineInfo)
    {
        // The lowest bit of the last line's type decides whether the next page's first line gets
        // the widget's first-line indent or 0.
        if (null != this.strFormat)
            this.strFormat.FirstLineIndent = (((int)lineInfo.LineType & 1) > 0) ? 
                this.Widget.StringFormat.FirstLineIndent : 0;
    }


    #endregion
}
