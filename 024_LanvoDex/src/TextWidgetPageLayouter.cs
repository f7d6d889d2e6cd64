/*
 * Lays out a text widget's string across one or more PDF pages. The public Layout override loops
 * page by page: it raises a begin event, hands the remaining text to the private Layout overload,
 * raises an end event, and moves to the next page until the text is used up or layout stops. The
 * private overload measures the text with PdfStringLayouter, draws what fits, and reports leftover
 * text and drawn bounds through a LayoutState value. The tempStringFormat field carries the
 * first-line indent from one page to the next.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TextWidgetPageLayouter : LayoutElementBase
    {
    #region Fields

    /// <summary>
    /// Per-layout copy of the widget's string format, so changing its indent between pages leaves
    /// the widget's own format untouched.
    /// </summary>
    private PdfStringFormat tempStringFormat;
    #endregion

    #region Constructors

    public TextWidgetPageLayouter(PdfTextWidget widget)
        : base(widget)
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

    #region Ovverides

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
        {
        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));

        // Clone the format on every layout call so earlier runs do not leave an altered indent
        // behind.
        if (Widget.StringFormat != null)
            tempStringFormat = (PdfStringFormat)Widget.StringFormat.Clone();
        else
            tempStringFormat = null;

        PdfPageBase currPage = param.Page;
        RectangleF currBounds = param.Bounds;
        string text = Widget.Value;
        // If the first begin event cancels, this initial state becomes the result: nothing is
        // drawn and all text remains.
        LayoutState data = default(LayoutState);
        data.Page2 = currPage;
        data.RemainingText = text;

        while (true)
            {
            //If the page layout is aborted then the layout stops.
            bool abort = RaiseBeginPageLayout(currPage, ref currBounds);
            EndTextPageLayoutEventArgs e = null;

            if (!abort)
                {
                data = Layout(text, currPage, currBounds, param);
                e = RaiseEndPageLayout(data);

                //If the page layout is aborted then the layout stops.
                abort = e != null && e.Cancel;
                }

            if (data.IsSinglePage || abort)
                break;

            //Get next page bounds
            currBounds = GetActualBounds(param);
            text = data.RemainingText;

            // A handler can redirect the next page through NextPage; otherwise the next page comes
            // from GetNextPage.
            if (e != null && e.NextPage != null)
                currPage = e.NextPage;
            else
                currPage = GetNextPage(currPage);
            }

        return GetLayoutResult(data);
        }


        //Get the layout result.
    private PdfTextLayoutResult GetLayoutResult(LayoutState data)
        {
        PdfTextLayoutResult r = new PdfTextLayoutResult(data.Page2, data.Bounds2, data.RemainingText, data.Lines);
        return r;
        }

    private LayoutState Layout(string str, PdfPageBase page, RectangleF layoutBounds, PdfLayoutParams param)
        {
        if (str == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        if (page == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        if (param == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        LayoutState data = default(LayoutState);
        data.RemainingText = str;
        data.Page2 = page;
        // A height of zero or less means "to the bottom of the client area"; for example, client
        // height 800 and Y 100 give a height of 700.
        layoutBounds = FitToClientArea(page, layoutBounds);

        // If Y already lies below the client area, layout moves to a new page and restarts at its
        // top margin, but only for pages not converted from XPS.
        if (layoutBounds.Height < 0 && !page.IsConvertFromXps)
            {
            PdfNewPage nextPage = GetNextPage(page);
            page = nextPage;
            PdfMargins margins = nextPage.Section.PageSettings.Margins;
            data.Page2 = page;
            layoutBounds = new RectangleF(layoutBounds.X, margins.Top, layoutBounds.Width, layoutBounds.Height);
            }

        PdfStringLayouter lay = new PdfStringLayouter();

        PdfStringLayoutResult re = lay.Layout(str, Widget.Font, tempStringFormat, layoutBounds, page.GetClientSize().Height);

        bool finished = re.Remainder == null || re.Remainder.Length == 0;
        // With the FitElement break type, text that does not fully fit on the starting page is not
        // drawn there, so the whole string moves to the next page.
        bool keepTogether = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !finished;

        if (!keepTogether && !re.Empty)
            {
            PdfCanvas canvas = page.Canvas;
            canvas.DrawLayoutResult(re, Widget.Font, Widget.Pen, Widget.Brush, layoutBounds, tempStringFormat);
            // The last drawn line decides how the first line on the next page is indented.
            LineInfo nfo = re.Lines[re.LineCount - 1];
            data.Lines = canvas.DrawLineInfo(re.LineCount - 1, re, Widget.Font, layoutBounds, tempStringFormat);
            data.Bounds2 = UpdateBounds(page, layoutBounds, re);
            data.RemainingText = re.Remainder;
            AdjustFormatting(nfo);
            }

        bool giveUp;

        // An empty result stops paging unless FitElement applies and this is still the starting
        // page, in which case the text gets one more try on a fresh page.
        if (!re.Empty)
            giveUp = false;
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
            giveUp = true;
        else
            giveUp = page != param.Page;

        // The OnePage layout type stops after this page, even if text remains.
        data.IsSinglePage = finished || giveUp || param.Format.Layout == PdfLayoutType.OnePage;

        return data;
        }

    private RectangleF FitToClientArea(PdfPageBase page, RectangleF bounds)
        {
        if (page == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 6));

        SizeF size = page.Canvas.ClientSize;
        // A positive height is kept as given; otherwise the height runs from Y down to the bottom
        // of the client size.
        bounds.Height = bounds.Height > 0 ? bounds.Height : size.Height - bounds.Y;
        return bounds;
        }

    private RectangleF UpdateBounds(PdfPageBase pageResult, RectangleF bounds, PdfStringLayoutResult PageLayoutResult)
        {
        if (pageResult == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));

        if (PageLayoutResult == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));

        SizeF size = PageLayoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // A width of zero or less falls back to the measured text width, and X then comes from the
        // canvas paginate bounds.
        float wid = bounds.Width > 0 ? bounds.Width : size.Width;
        float height = size.Height;

        RectangleF ftr = pageResult.Canvas.GetPaginateBounds(size, bounds.X, bounds.Y, tempStringFormat);

        if (bounds.Width <= 0)
            {
            x = ftr.X;
            }

        if (bounds.Height <= 0)
            {
            y = ftr.Y;
            }

        // Shift Y by the vertical offset the canvas computes from the text height, the bounds
        // height and the format.
        float d = pageResult.Canvas.CalculateVerticalOffset(size.Height, bounds.Height, tempStringFormat);

        y = y + d;

        RectangleF newBounds = new RectangleF(x, y, wid, height);
        return newBounds;
        }

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState data)
        {
        // Returns null when the widget does not raise the end event, so callers must check for
        // null before reading Cancel or NextPage.
        EndTextPageLayoutEventArgs args = null;

        if (Widget.RaiseEndPageLayout)
            {
            PdfTextLayoutResult result = GetLayoutResult(data);
            args = new EndTextPageLayoutEventArgs(result);
            Widget.OnEndPageLayout(args);
            }
        return args;
        }
    #region Other

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
        {
        bool abort = false;

        if (Widget.RaiseBeginPageLayout)
            {
            //BeginPageLayoutEventArgs
            BeginPageLayoutEventArgs args 
                = new BeginPageLayoutEventArgs(bounds, page);
            Widget.OnBeginPageLayout(args);
            abort = args.Cancel;
            // A handler may change the bounds, which the caller then uses for this page.
            bounds = args.Bounds;
            }

        return abort;
        }

    private void AdjustFormatting(LineInfo nfo)
        {
        if (tempStringFormat != null)
        tempStringFormat.FirstLineIndent = ((nfo.LineType & LineType.FirstParagraph)  > 0) ? Widget.StringFormat.FirstLineIndent : 0;
        }
    #endregion
    #endregion

    /// <summary>
    /// Per-page result: the page used, drawn bounds, leftover text, line info from DrawLineInfo,
    /// and whether paging stops.
    /// </summary>
    struct LayoutState
        {
        #region Fields

        public PdfPageBase Page2;
        public RectangleF Bounds2;
        public bool IsSinglePage;
        public string RemainingText;
        public RectangleF Lines;
        #endregion
        }
    }
