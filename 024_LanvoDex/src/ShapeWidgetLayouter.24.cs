using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

/// <summary>
/// Represents PDF shape layouter.
/// </summary>
internal class ShapeWidgetLayouter : GridLayoutBase
{
    #region Fields

    /// <summary>
    /// Index of the vertical offset being processed.
    /// </summary>
    private int currentOffsetIndex;

    /// <summary>
    /// Height carried over to the next layout step.
    /// </summary>
    private float remainingHeight;

    /// <summary>
    /// Indicates that all vertical offsets were processed.
    /// </summary>
    private bool offsetsExhausted;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeWidgetLayouter"/> class.
    /// </summary>
    /// <param name="element">Layouting element.</param>
    public ShapeWidgetLayouter(PdfShapeWidget element)
        :
        base(element)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the layouting element.
    /// </summary>
    public PdfShapeWidget GetShapeWidget()
    {
        return GetElement() as PdfShapeWidget;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// When overridden in a derived class performs element layout based on the specified arguments.
    /// </summary>
    /// <param name="param">The layout parameter.</param>
    /// <returns>The PdfLayoutResult.</returns>
    /// <exception cref="ArgumentNullException">Argument param is null.</exception>
    protected override PdfLayoutResult LayoutInternal(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = GetShapeWidget().GetBounds();
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.Page = page;

        while (true)
        {
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs e = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, shapeBounds, param);
                e = RaiseEndPageLayout(state);
                // Cancel layouting.
                cancel = (e != null) ? e.Cancel : false;
            }
            if (state.End || cancel) break;
            // Update element bounds, for in "Paginate" event user can change bounds.
            bounds = GetPaginateBounds(param);
            shapeBounds = GetRemainingBounds(shapeBounds, state);
            // Process next page.
            page = (e != null && e.NextPage != null) ? e.NextPage : GetNextPage(page);
        }
        result = GetLayoutResult(state);
        return result;
    }

    protected override PdfLayoutResult LayoutInternal(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        //Get layout param from input param.
        PdfLayoutParams pdfLayoutParam = new PdfLayoutParams();
        pdfLayoutParam.Bounds = param.Bounds;
        pdfLayoutParam.Format = param.Format;
        pdfLayoutParam.Page = param.Page;

        if (param.VerticalOffsets.Length == 1)
        {
            return Layout(pdfLayoutParam);
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = GetShapeWidget().GetBounds();
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.Page = page;

        if (param.Page.Section.Count == 1)
        {
            offsetsExhausted = false;
            currentOffsetIndex = 0;
            remainingHeight = 0;
        }

        int processedCount = 0;
        float overflowHeight = 0;
        float layoutHeight = 0;
        float pageHeight = 0;
        int length = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int j = 0; j < offsets.Length; j++)
        {
            float offset = offsets[j];

            while (param.VerticalOffsets[currentOffsetIndex] == offset)
            {
                if (processedCount == 0)
                {
                    bounds = new RectangleF(0, param.Bounds.Y, 0, offset - param.Bounds.Y);
                    remainingHeight = remainingHeight - (offset - param.Bounds.Y);
                }
                else if (offsetsExhausted)
                {
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF(0, 0, 0, offset);
                }

                if (remainingHeight > 0)
                {
                    bounds.Height += remainingHeight;
                }

                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflowHeight = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflowHeight = 0;
                }

                layoutHeight = bounds.Height;
                bool cancel = RaiseBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs e = null;

                if (offset < page.GetClientSize().Height && layoutHeight + overflowHeight > page.GetClientSize().Height)
                {
                    pageHeight = GetPageLayoutHeight(bounds, shapeBounds, page);
                    bounds.Height -= bounds.Height - pageHeight;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, shapeBounds, pdfLayoutParam);
                    e = RaiseEndPageLayout(state);
                    // Cancel layouting.
                    cancel = (e != null) ? e.Cancel : false;
                }

                remainingHeight = bounds.Height - state.Bounds.Height;
                remainingHeight += overflowHeight;

                if (state.End || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                // Update element bounds, for in "Paginate" event user can change bounds.
                bounds = GetPaginateBounds(pdfLayoutParam);
                shapeBounds = GetRemainingBounds(shapeBounds, state);
                // Process next page.
                page = (e != null && e.NextPage != null) ? e.NextPage : GetNextPage(page);

                if (offset < page.GetClientSize().Height && layoutHeight + remainingHeight > page.GetClientSize().Height)
                {
                    remainingHeight += layoutHeight - pageHeight;
                    while (remainingHeight > 0)
                    {
                        if (remainingHeight > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0, 0, 0, remainingHeight);
                        }
                        state = LayoutOnPage(page, bounds, shapeBounds, pdfLayoutParam);
                        shapeBounds.Y += state.Bounds.Height;
                        shapeBounds.Height -= state.Bounds.Height;
                        remainingHeight -= state.Bounds.Height;
                        remainingHeight = (float)Math.Round(remainingHeight);
                        page = (e != null && e.NextPage != null) ? e.NextPage : GetNextPage(page);
                    }
                    remainingHeight = 0;
                    overflowHeight = 0;
                }

                currentOffsetIndex++;
                processedCount++;
                if (currentOffsetIndex == length)
                {
                    currentOffsetIndex--;
                    offsetsExhausted = true;
                    remainingHeight = 0;
                }
            }

            if (state.End)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Gets the bounds.
    /// </summary>
    /// <param name="page">The PDF page</param>
    /// <param name="bounds">The PDF layout parameter.</param>
    /// <param name="elementBounds">The element bounds.</param>
    /// <param name="param">The PDF layout parameter.</param>
    /// <returns></returns>
    protected virtual RectangleF GetBounds(
        PdfPageBase page, RectangleF bounds, RectangleF elementBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        SizeF size = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0 ? bounds.Width : size.Width - bounds.X;
        bounds.Height = bounds.Height > 0 ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    #endregion

    #region Layout

    /// <summary>
    /// Gets the layout result of the specified state.
    /// </summary>
    /// <param name="state">The layout state.</param>
    /// <returns></returns>
    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.Page, state.Bounds);
    }

    /// <summary>
    /// Layouts the element on one page.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="elementBounds">The element bounds.</param>
    /// <param name="param">The parameter.</param>
    /// <returns></returns>
    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF elementBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        LayoutState state = default(LayoutState);

        // Get layout bounds.
        bounds = GetBounds(page, bounds, elementBounds, param);
        bool canLayout = CanLayoutOnPage(bounds, elementBounds);
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || canLayout || page != param.Page;
        bool isAllDrawn = false;

        if (draw)
        {
            RectangleF layoutBounds = GetShiftBounds(bounds, elementBounds);
            DrawContent(page.Canvas, bounds, layoutBounds);
            state.Bounds = GetUsedBounds(bounds, elementBounds);
            isAllDrawn = bounds.Height >= elementBounds.Height;
        }

        // Is one page layout.
        state.End = isAllDrawn || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page = page;
        return state;
    }

    /// <summary>
    /// Gets the element bounds that remain after the specified layout state.
    /// </summary>
    /// <param name="bounds">The element bounds.</param>
    /// <param name="state">The layout state.</param>
    /// <returns></returns>
    private RectangleF GetRemainingBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF usedBounds = state.Bounds;
        bounds.Y += usedBounds.Height;
        bounds.Height -= usedBounds.Height;
        return bounds;
    }

    /// <summary>
    /// Determines whether the element can be layouted on one page within the specified available bounds.
    /// </summary>
    /// <param name="availableBounds">The available bounds.</param>
    /// <param name="elementBounds">The element bounds.</param>
    /// <returns>
    /// 	<c>true</c> if the element fits into the available bounds; otherwise, <c>false</c>.
    /// </returns>
    private bool CanLayoutOnPage(RectangleF availableBounds, RectangleF elementBounds)
    {
        return (elementBounds.Height <= availableBounds.Height);
    }

    /// <summary>
    /// Gets shift bounds.
    /// </summary>
    /// <param name="bounds">The bounds.</param>
    /// <param name="elementBounds">The element bounds.</param>
    /// <returns></returns>
    private RectangleF GetShiftBounds(RectangleF bounds, RectangleF elementBounds)
    {
        // Line layout bounds in order to adjust transformation.
        RectangleF layoutBounds = bounds;
        layoutBounds.Y -= elementBounds.Y;
        layoutBounds.Height += elementBounds.Y;
        return layoutBounds;
    }

    /// <summary>
    /// Gets the used bounds.
    /// </summary>
    /// <param name="bounds">The bounds.</param>
    /// <param name="elementBounds">The element bounds.</param>
    /// <returns></returns>
    private RectangleF GetUsedBounds(RectangleF bounds, RectangleF elementBounds)
    {
        RectangleF layoutBounds = bounds;
        layoutBounds.Height = Math.Min(layoutBounds.Height, elementBounds.Height);
        return layoutBounds;
    }

    /// <summary>
    /// Draws the specified canvas.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="bounds">The bounds.</param>
    /// <param name="layoutBounds">The layout bounds.</param>
    private void DrawContent(PdfCanvas canvas, RectangleF bounds, RectangleF layoutBounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        PdfGraphicsState state = canvas.Save();
        try
        {
            // Clip bounds.
            canvas.SetClip(bounds);
            // Draw element content.
            GetShapeWidget().Draw(canvas, layoutBounds.Location);
        }
        finally
        {
            // Restore state. 
            canvas.Restore(state);
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Raises the end page layout event.
    /// </summary>
    /// <param name="state">The layout state.</param>
    /// <returns></returns>
    private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs e = null;
        if (GetShapeWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult result = GetLayoutResult(state);
            e = new EndPageLayoutEventArgs(result);
            GetShapeWidget().OnEndPageLayout(e);
        }
        return e;
    }

    /// <summary>
    /// Raises the begin page layout event.
    /// </summary>
    /// <param name="page">The PDF page.</param>
    /// <param name="bounds">The bounds.</param>
    /// <returns></returns>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (GetShapeWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
            GetShapeWidget().OnBeginPageLayout(e);
            cancel = e.Cancel;
            bounds = e.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// Gets the height available for layout on the current page.
    /// </summary>
    /// <param name="currentBounds">The current bounds.</param>
    /// <param name="layoutBounds">The layout bounds.</param>
    /// <param name="currentPage">The current page.</param>
    /// <returns></returns>
    protected virtual float GetPageLayoutHeight(RectangleF currentBounds, RectangleF layoutBounds, PdfPageBase currentPage)
    {
        return currentBounds.Height;
    }

    #endregion

    #region Nested types

    /// <summary>
    /// Holds the state of a page layout step.
    /// </summary>
    internal struct LayoutState
    {
        /// <summary>
        /// The page the element was layouted on.
        /// </summary>
        public PdfPageBase Page;

        /// <summary>
        /// The bounds used on the page.
        /// </summary>
        public RectangleF Bounds;

        /// <summary>
        /// Indicates whether the layout is finished.
        /// </summary>
        public bool End;
    }

    #endregion
}
