/*
 * Lays out a text widget's string across one or more pages. LayoutPage loops page by page, and the
 * begin and end layout events can change the bounds, cancel the layout or choose the next page.
 * Layout measures and draws what fits on one page and returns the remaining text. The cloned
 * stringFormat field is shared state: LayoutPage sets it first, and UpdateFormat rewrites its
 * first-line indent after each drawn page. The returned result describes the last page laid out,
 * including its bounds, remainder and last-line bounds.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

/// <summary>
/// Layouts the text area.
/// </summary>
internal partial class PageLayoutWidget : ListLayouterBase
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PageLayoutWidget"/> class.
    /// </summary>
    /// <param name="element">The element.</param>
    public PageLayoutWidget(PdfTextWidget element)
        : base(element)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the text widget being laid out.
    /// </summary>
    public PdfTextWidget TextWidget
    {
        get { return Element as PdfTextWidget; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Performs layouting of the element.
    /// </summary>
    /// <param name="param">Layout parameters.</param>
    /// <returns>The layout result.</returns>
    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        // Cloned so that UpdateFormat can change FirstLineIndent between pages without touching
        // the widget's own format.
        stringFormat = TextWidget.StringFormat == null ? null : (PdfStringFormat)TextWidget.StringFormat.Clone();

        PdfPageBase nextPage = param.Page;
        RectangleF bounds    = param.Bounds;
        String     text      = TextWidget.Value;

        PdfTextLayoutResult result = null;

        LayoutContext info = new LayoutContext();
        info.Page = nextPage;
        info.Remainder = text;

        // Each pass handles one page and stops when Layout reports Finished or a handler cancels.
        // A cancel at the first begin event leaves info holding the full text and empty bounds.
        while (true)
        {
            bool cancel = RaiseBeginLayout(nextPage, ref bounds);
            EndTextPageLayoutEventArgs args = null;

            if (!cancel)
            {
                // info is replaced on every pass, so the final result describes only the last page
                // that was laid out.
                info = Layout(text, nextPage, bounds, param);

                args = RaiseEndLayout(info);
                cancel = args != null && args.Cancel;
            }

            if (info.Finished || cancel)
                break;

            // Later pages use the pagination bounds from param, not the bounds from the first
            // page.
            bounds = GetPaginateBounds(param);
            text   = info.Remainder;

            // A NextPage supplied by the end-layout handler takes precedence over the page that
            // follows the current one.
            if (args == null || args.NextPage == null)
                nextPage = GetNextPage(nextPage);
            else
                nextPage = args.NextPage;
        }

        result = RenderResult(info);
        return result;
    }

    private PdfTextLayoutResult RenderResult(LayoutContext info)
    {
        return new PdfTextLayoutResult(info.Page, info.Bounds, info.Remainder, info.LastLineBounds);
    }

    private LayoutContext Layout(String text, PdfPageBase currentPage, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        if (currentPage == null)
            throw new ArgumentNullException("page");

        if (param == null)
            throw new ArgumentNullException("param");

        LayoutContext info = new LayoutContext();
        info.Remainder = text;
        info.Page = currentPage;

        // A non-positive height is stretched to the bottom of the client area. For example, Y 100
        // with height 0 on an 800-high client area gives height 700.
        bounds = GetActualBounds(currentPage, bounds);

        // No space left on the current page: continue on the next one.
        if (bounds.Height < 0 && !currentPage.IsConvertFromXps)
        {
            // The height goes negative only when Y lies below the client area. Unless the page
            // came from XPS, layout moves to the next page and starts at its top margin, keeping X
            // and width.
            currentPage = GetNextPage(currentPage);
            PdfMargins margins = currentPage.Section.PageSettings.Margins;
            info.Page = currentPage;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        // The page's client height is passed in addition to the bounds.
        PdfStringLayoutResult result = layouter.Layout(text, TextWidget.Font, stringFormat, bounds, currentPage.GetClientSize().Height);

        bool fitsCompletely = result.Remainder == null || result.Remainder.Length == 0;
        // With FitElement, text that does not fit completely on the starting page is not drawn
        // there. Reference equality ensures that this applies only to param.Page itself.
        bool moveToNextPage = param.Format.Break == PdfLayoutBreakType.FitElement
            && (object)currentPage == (object)param.Page
            && !fitsCompletely;

        if (!moveToNextPage && !result.Empty)
        {
            // Draw the text area.
            PdfCanvas canvas = currentPage.Canvas;
            canvas.DrawStringLayoutResult(result, TextWidget.Font, TextWidget.Pen, TextWidget.GetBrush(), bounds, stringFormat);

            // Update bounds of last line.
            LineInfo line = result.Lines[result.LineCount - 1];
            // The last laid-out line has index LineCount - 1. Its drawn bounds become
            // LastLineBounds in the result.
            info.LastLineBounds = canvas.GetLineBounds(result.LineCount - 1, result, TextWidget.Font, bounds, stringFormat);
            // Update layout result bounds and remainder.
            info.Bounds = GetBounds(currentPage, bounds, result);
            info.Remainder = result.Remainder;

            // Update first line indent.
            UpdateFormat(line);
        }

        // An empty result ends layout, except under FitElement on the starting page, where the
        // loop moves on to try the next page.
        bool nothingFits = result.Empty
            && (param.Format.Break != PdfLayoutBreakType.FitElement || (object)currentPage != (object)param.Page);

        // OnePage stops after the first page even if text remains; that text is reported as
        // Remainder.
        info.Finished = fitsCompletely || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;

        return info;
    }

    /// <summary>
    /// 获取写文本信息的区域，如果是流布局时，获取页面剩余空间的区域
    /// </summary>
    /// <param name="currentPage">当前页面</param>
    /// <param name="bounds">输入的区域</param>
    /// <returns>文本区域信息.</returns>
    private RectangleF GetActualBounds(PdfPageBase currentPage, RectangleF bounds)
    {
        if (currentPage == null)
            throw new ArgumentNullException("page");

        SizeF size = currentPage.Canvas.ClientSize;

        // A positive height is kept. Otherwise the height runs from Y to the bottom of the canvas
        // client area.
        bounds.Height = bounds.Height > 0 ? bounds.Height
            : size.Height - bounds.Y;

        return bounds;
    }

    /// <summary>
    /// 获取写文本信息的区域.
    /// </summary>
    /// <param name="currentPage">当前页面</param>
    /// <param name="bounds">输入的区域</param>
    /// <param name="result">文本布局参数.</param>
    /// <returns>写文本信息的区域.</returns>
    private RectangleF GetBounds(PdfPageBase currentPage, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (currentPage == null)
            throw new ArgumentNullException("page");

        if (result == null)
            throw new ArgumentNullException("result");

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;

        // A width of zero or less falls back to the measured text width. The height is always the
        // measured height.
        float realWidth = bounds.Width > 0 ? bounds.Width : size.Width;
        float realHeight = size.Height;
        RectangleF rect = currentPage.Canvas.GetBounds(size, bounds.X, bounds.Y, stringFormat);

        // When width or height is not given, the position comes from the canvas, which places the
        // measured size using stringFormat.
        if (bounds.Width <= 0)
            x = rect.X;

        if (bounds.Height <= 0)
            y = rect.Y;

        // The vertical offset is the shift that stringFormat's vertical alignment gives within the
        // available height, and it is added to Y.
        float offset = currentPage.Canvas.GetVerticalOffset(size.Height, bounds.Height, stringFormat);
        y = (y + offset);
        return new RectangleF(x, y, realWidth, realHeight);
    }

    /// <summary>
    /// Raises the end layout event.
    /// </summary>
    /// <param name="info">Layout results.</param>
    /// <returns>The event arguments, or null if the event is not raised.</returns>
    private EndTextPageLayoutEventArgs RaiseEndLayout(LayoutContext info)
    {
        EndTextPageLayoutEventArgs args = null;

        if (TextWidget.RaiseEndPageLayout)
        {
            // The handler sees the same kind of result that LayoutPage returns, built from this
            // page's info.
            PdfTextLayoutResult result = RenderResult(info);
            args = new EndTextPageLayoutEventArgs(result);
            TextWidget.OnEndPageLayout(args);
        }

        return args;
    }

    /// <summary>
    /// Raises the begin layout event.
    /// </summary>
    /// <param name="currentPage">The current page.</param>
    /// <param name="bounds">The bounds.</param>
    /// <returns>True if no further processing should be done, otherwise - false.</returns>
    private bool RaiseBeginLayout(PdfPageBase currentPage, ref RectangleF bounds)
    {
        bool cancel = false;

        if (TextWidget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, currentPage);
            TextWidget.OnBeginPageLayout(args);

            cancel = args.Cancel;
            // Handlers may rewrite the bounds, which flow back to LayoutPage through the ref
            // parameter.
            bounds = args.Bounds;
        }

        return cancel;
    }

    private void UpdateFormat(LineInfo line)
    {
        if (stringFormat != null)
            stringFormat.FirstLineIndent = ((line.LineType & LineType.FirstParagraphLine) > 0) ? TextWidget.StringFormat.FirstLineIndent : 0;
    }

    #endregion
}
