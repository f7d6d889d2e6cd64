using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

/// <summary>
/// Lays out the text of a text widget, page by page.
/// </summary>
internal class TextWidgetLayouter : LayoutBase
{
    /// <summary>
    /// State of one layout step.
    /// </summary>
    internal struct LayoutState
    {
        public PdfPageBase Page2;
        public RectangleF Bounds2;
        public bool SinglePage;
        public string Text2;
        public RectangleF LineBounds;
    }

    /// <summary>
    /// The string format used while laying out the text.
    /// </summary>
    private PdfStringFormat layoutStringFormat;

    public TextWidgetLayouter(PdfTextWidget element)
        : base(element)
    {
    }

    /// <summary>
    /// Gets the text widget being laid out.
    /// </summary>
    public PdfTextWidget Widget
    {
        get
        {
            return this.Element as PdfTextWidget;
        }
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        PdfPageBase page;
        RectangleF bounds;
        string toFitText;
        LayoutState info;
        bool cancel;
        EndTextPageLayoutEventArgs e;
        if (param == null)
            throw new ArgumentNullException("param");
        if (this.Widget.StringFormat != null)
        {
            PdfStringFormat format = (PdfStringFormat)this.Widget.StringFormat.Clone();
            this.layoutStringFormat = format;
        }
        else
            this.layoutStringFormat = null;
        page = param.Page;
        bounds = param.Bounds;
        toFitText = this.Widget.Value;
        info = new LayoutState();
        info.Page2 = page;
        info.Text2 = toFitText;
        while (true)
        {
            cancel = this.BeginLayout(page, ref bounds);
            e = null;
            if (!cancel)
            {
                info = DrawTextbox(toFitText, page, bounds, param);
                e = this.EndLayout(info);
                cancel = e != null && e.Cancel;
            }
            if (info.SinglePage || cancel)
                break;
            bounds = this.GetPaginateBounds(param);
            toFitText = info.Text2;
            if (e != null && e.NextPage != null)
                page = e.NextPage;
            else
                page = this.GetNextPage(page);
        }
        return this.GetNextPageResult(info);
    }
    PdfTextLayoutResult GetNextPageResult(LayoutState info)
    {
        return new PdfTextLayoutResult(info.Page2, info.Bounds2, info.Text2, info.LineBounds);
    }

    /// <summary>
    /// Draws the textbox.
    /// </summary>
    /// <remarks>Algorithm:
    /// 1. Move to the next page if the bounds lie below the current page.
    /// 2. Lay out the text and draw what fits on the page.
    /// 3. Report whether the layout ends on this page.
    /// </remarks>
    /// <param name="txt">The txt.</param>
    /// <param name="page">The page.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="param">For example, startLocation, pagebreak type, etc.</param>
    /// <returns>Layout state with the left text.</returns>
    LayoutState DrawTextbox(string txt, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (txt == null)
            throw new ArgumentNullException("txt");
        if (page == null)
            throw new ArgumentNullException("page");
        if (param == null)
            throw new ArgumentNullException("param");
        LayoutState info = new LayoutState();
        bool textEnded;
        bool skipDrawing;
        bool nothingFits;
        info.Text2 = txt;
        info.Page2 = page;
        bounds = UpdateBounds(page, bounds);
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = this.GetNextPage(page);
            PdfMargins m = page.Section.PageSettings.Margins;
            info.Page2 = page;
            bounds = new RectangleF(bounds.X, m.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.Layout(txt, Widget.Font, layoutStringFormat, bounds, page.GetClientSize().Height);
        textEnded = result.Remainder == null || result.Remainder.Length == 0;
        if (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page)
            skipDrawing = false;
        else
            skipDrawing = !textEnded;
        if (!skipDrawing && !result.Empty)
        {
            PdfCanvas can = page.Canvas;
            can.DrawStringLayoutResult(result, Widget.Font, Widget.Pen, Widget.Brush, bounds, layoutStringFormat);
            LineInfo info1 = result.Lines[result.LineCount - 1];
            info.LineBounds = can.GetLineBounds(result.LineCount - 1, result, Widget.Font, bounds, layoutStringFormat);
            info.Bounds2 = GetActualBounds(page, bounds, result);
            info.Text2 = result.Remainder;
            UpdateStringFormat(info1);
        }
        if (result.Empty)
            nothingFits = param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page;
        else
            nothingFits = false;
        info.SinglePage = textEnded || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;
        return info;
    }

    /// <summary>
    /// Updates the bounds.
    /// </summary>
    /// <remarks>If bounds.Height is not greater than 0, the area height is changed to the 
    /// end of current page.
    /// Or the bounds is unchanged.
    /// </remarks>
    /// <param name="page">The page.</param>
    /// <param name="bounds">The bounds.</param>
    /// <returns>Bounds. </returns>
    RectangleF UpdateBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        SizeF size = page.Canvas.ClientSize;
        bounds.Height = bounds.Height > 0 ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    /// <summary>
    /// Gets the actual layout bounds.
    /// </summary>
    /// <param name="page"></param>
    /// <param name="bounds">original bounds</param>
    /// <param name="layoutResult">layout result</param>
    /// <returns>new bounds</returns>
    RectangleF GetActualBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
    {
        if (null == page)
            throw new ArgumentNullException("page");
        if (null == layoutResult)
            throw new ArgumentNullException("layoutResult");

        SizeF size = layoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width > 0 ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF layoutRect = page.Canvas.GetLayoutRectangle(size, bounds.X, bounds.Y, layoutStringFormat);
        if (bounds.Width <= 0)
            x = layoutRect.X;
        if (bounds.Height <= 0)
            y = layoutRect.Y;
        float addedValue = page.Canvas.GetVerticalAlignShift(size.Height, bounds.Height, layoutStringFormat);
        y += addedValue;
        RectangleF newBounds = new RectangleF(x, y, width, height);
        return newBounds;
    }

    EndTextPageLayoutEventArgs EndLayout(LayoutState info)
    {
        if (Widget.RaiseEndPageLayout == true)
        {
            PdfTextLayoutResult result = GetNextPageResult(info);
            EndTextPageLayoutEventArgs args = new EndTextPageLayoutEventArgs(result);
            Widget.EndPageLayout(args);
            return args;
        }
        return null;
    }
    bool BeginLayout(PdfPageBase page, ref RectangleF bounds)
    {
        if (Widget.RaiseBeginPageLayout == true)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.BeginPageLayout(args);
            bool cancel = args.Cancel;
            bounds = args.Bounds;
            return cancel;
        }
        return false;
    }
    void UpdateStringFormat(LineInfo lineInfo)
    {
        if (layoutStringFormat == null)
            return;
        bool firstLine = ((lineInfo.LineType & LineType.FirstLine) > 0);
        layoutStringFormat.FirstLineIndent = firstLine ? Widget.StringFormat.FirstLineIndent : 0;
    }
}
