/*
 * Lays out a shape widget onto PDF pages and splits it across pages when it is taller than the
 * space it gets. LayoutPage and LayoutHtml each run a page loop: raise the begin-page event, call
 * Layout for the current slice, raise the end-page event, then move the widget rectangle down by
 * the drawn height with GetRemainingBounds and go on to the next page. Layout fills in missing
 * sizes with CompleteBounds, decides whether to draw and whether the widget is finished, and
 * DrawWidget paints it inside a saved, clipped canvas state. LayoutHtml also keeps _isContinued,
 * _continuedIndex and _remainingHeight between calls, so slicing can follow the HTML page offsets.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : ElementLayouter
{
    #region .ctors
    public ShapeWidgetLayouter(PdfShapeWidget _widget)
        :base(_widget)
    {
        
    }
    #endregion

    /// <summary>
    /// Gets the shape widget laid out by this layouter.
    /// </summary>
    public PdfShapeWidget GetWidget()
    {
        // Yields null when the element given to the base is not a PdfShapeWidget, and every
        // GetWidget() caller here dereferences the result, so the element must be one.
        return GetElement() as PdfShapeWidget;
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    { 
        PdfPageBase page;
        System.Drawing.RectangleF bounds;
        RectangleF widgetBounds;
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        page = param.Page;
        bounds = param.Bounds;
        widgetBounds = GetWidget().GetBounds();

        // The cast goes through object so the as-conversion compiles for any type. A template
        // rotated by 90 or 270 degrees swaps width and height, so a 200x100 original is laid out
        // as 100 wide and 200 tall.
        PdfTemplate template = (object)GetWidget() as PdfTemplate;
        if (template != null)
        {
            if (template.OriginalSize.Width > 0)
            {
                if (template.Rotation == PdfPageRotateAngle.RotateAngle90 ||
                    template.Rotation == PdfPageRotateAngle.RotateAngle270)
                {
                    widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, template.OriginalSize.Height, template.OriginalSize.Width);
                }
            }
        }

        // Starting at the origin lets widgetBounds.Y count how much of the widget is already
        // drawn, beginning at 0.
        widgetBounds.Location = PointF.Empty;
        LayoutState state = default(LayoutState);
        state.Page = page;

        while (true)
        {
            // Handlers may change bounds or cancel. A cancel skips Layout and leaves state as it
            // was, and the check below then ends the loop.
            bool canceled = RaiseBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs result = null;

            if (!canceled)
            {
                state = Layout(page, bounds, widgetBounds, param);
                result = RaiseEndPageLayout(state);
                canceled = result != null && result.Cancel;
            }

            if (state.End || canceled)
            {
                break;
            }

            // Continuation pages use pagination bounds, and the next page comes from the end-page
            // handler if it gave one, else from CreateNewPage.
            bounds = GetPaginateBounds(param);
            widgetBounds = GetRemainingBounds(widgetBounds, state);
            page = (result != null && result.NextPage != null) ? result.NextPage : CreateNewPage(page);
        }

        return GetLayoutResult(state);
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        LanvoDex.Graphics.PdfLayoutParams layoutParams;
        PdfPageBase page;
        System.Drawing.RectangleF bounds;
        System.Drawing.RectangleF widgetBounds;
        float overflowHeight;
        float previousHeight;
        float height;
        bool canceled;
        EndPageLayoutEventArgs endArgs;
        
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }
        else
        {
            layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
            layoutParams.Bounds = param.Bounds;
            layoutParams.Format = param.Format;
            layoutParams.Page = param.Page;
        }

        // A single offset means no HTML page breaks, so the whole widget goes through the
        // one-argument Layout overload.
        if (param.VerticalOffsets.Length == 1)
        {
            return Layout(layoutParams);
        }

        page = param.Page; 
        bounds = param.Bounds; 
        widgetBounds = GetWidget().GetBounds(); 
        widgetBounds.Location = PointF.Empty; 

        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.Page = page;

        // A section holding one page marks a fresh layout, so the continuation state carried in
        // fields from earlier calls is reset.
        if (param.Page.Section.Count == 1)
        {
            _isContinued = false;
            _continuedIndex = 0;
            _remainingHeight = 0;
        }

        int currentPageIndex = 0; 
        overflowHeight = 0; 
        previousHeight = 0; 
        height = 0;
        int verticalOffsetsCount = param.VerticalOffsets.Length; 
        float[] verticalOffsets = param.VerticalOffsets; 

        for (int index = 0; index < verticalOffsets.Length; index++)
        {
            float offset = verticalOffsets[index];

            // The inner loop repeats as long as the offset at _continuedIndex equals the current
            // offset, and each pass lays out one page slice.
            while (param.VerticalOffsets[_continuedIndex] == offset)
            {
                if (currentPageIndex == 0)
                {
                    // The first slice runs from Bounds.Y down to the offset. For example, Bounds.Y
                    // 50 and offset 700 give a height of 650, and that 650 is taken off
                    // _remainingHeight.
                    bounds = new RectangleF(0, param.Bounds.Y, 0, offset - param.Bounds.Y);
                    _remainingHeight -= offset - param.Bounds.Y;
                }
                else if (!_isContinued)
                {
                    bounds = new RectangleF(0, 0, 0, offset);
                }
                else
                {
                    // Once continued, the slice starts empty and gets its height only from the
                    // carried _remainingHeight.
                    bounds = RectangleF.Empty;
                }

                if (_remainingHeight > 0)
                {
                    bounds.Height += _remainingHeight;
                }

                // The slice is clamped to the page client height, and overflowHeight keeps the
                // excess. For example, 900 on an 800-high page gives height 800 and overflow 100.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflowHeight = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflowHeight = 0;
                }

                previousHeight = bounds.Height;
                canceled = RaiseBeginPageLayout(page, ref bounds);
                endArgs = null;

                // When the offset lies inside the page but the slice plus overflow is taller than
                // it, the slice height becomes GetHeight's value. The next statement is the same
                // as assigning height to bounds.Height.
                if (offset < page.GetClientSize().Height
                    && previousHeight + overflowHeight > page.GetClientSize().Height)
                {
                    height = GetHeight(bounds, widgetBounds, page);
                    bounds.Height -= bounds.Height - height;
                }

                if (!canceled)
                {
                    state = Layout(page, bounds, widgetBounds, layoutParams);
                    endArgs = RaiseEndPageLayout(state);
                    canceled = endArgs != null && endArgs.Cancel;
                }

                // The leftover is the part of the slice that was not drawn plus any clamped
                // overflow, and it carries into the next slice.
                _remainingHeight = bounds.Height - state.Bounds.Height;
                _remainingHeight += overflowHeight;

                if (state.End || canceled)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                bounds = GetPaginateBounds(layoutParams);
                widgetBounds = GetRemainingBounds(widgetBounds, state);
                page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : CreateNewPage(page);

                // This branch draws the leftover on extra pages, one client-height chunk at a
                // time. Each chunk moves widgetBounds down by the drawn height and lowers
                // _remainingHeight, rounded to whole units. The end-page args from the last event
                // still choose each next page.
                if (offset < page.GetClientSize().Height
                    && previousHeight + _remainingHeight > page.GetClientSize().Height)
                {
                    _remainingHeight += previousHeight - height;

                    while (_remainingHeight > 0)
                    {
                        if (_remainingHeight > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0, 0, 0, _remainingHeight);
                        }

                        state = Layout(page, bounds, widgetBounds, layoutParams);
                        widgetBounds.Y += state.Bounds.Height;
                        widgetBounds.Height -= state.Bounds.Height;
                        _remainingHeight -= state.Bounds.Height;
                        _remainingHeight = (float)Math.Round(_remainingHeight);

                        page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : CreateNewPage(page);
                    }

                    _remainingHeight = 0;
                }

                // When the index runs past the last offset, it is pulled back onto the last one
                // and marked continued. Passes whose offset equals the last offset then keep
                // producing empty-start slices on new pages.
                _continuedIndex++;
                currentPageIndex++;

                if (_continuedIndex == verticalOffsetsCount)
                {
                    _continuedIndex--;
                    _isContinued = true;
                    _remainingHeight = 0;
                }
            }

            if (state.End)
            {
                return result;
            }
        }

        // Stays null if no slice finished or cancelled the widget.
        return result;
    }

    /// <summary>
    /// Completes the layout bounds with the client size of the page.
    /// </summary>
    protected virtual RectangleF CompleteBounds(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        SizeF clientSize;
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        else
            clientSize = page.Canvas.ClientSize;
        {
            // A zero or negative width or height is replaced by what is left of the canvas client
            // size past X or Y. For example, client width 500 and X 20 give width 480.
            bounds.Width = bounds.Width > 0 ? bounds.Width : (clientSize.Width - bounds.X);
            bounds.Height = bounds.Height > 0 ? bounds.Height : (clientSize.Height - bounds.Y);
        }
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.Page, state.Bounds);
    }

    ///Method using for painitng pdf page.
    private LayoutState Layout(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        // Works out the slice for one page: whether the widget fits, whether to draw, the scale
        // factors and whether layout ends here.
        LayoutState result;
        float scaleX;
        float scaleY;
        bool fits;
        bool draw;
        bool end;

        if (page == null)
        {
            throw new ArgumentNullException("page");
        }
        if (param == null)
        {
            throw new ArgumentNullException("param");
        }

        result = default(LayoutState);
        bounds = CompleteBounds(page, bounds, widgetBounds, param);
        scaleX = 1;
        scaleY = 1;
        fits = EnsureArea(bounds, widgetBounds);

        // For a one-page layout with margins and a positive widget size, the widget is treated as
        // fitting and scaled into the area inside the margins. For example, a 612-wide page with
        // 36 margins gives 540, so a 1080-wide widget gets scaleX 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage && page.Section != null)
        {
            if (page.Section.PageSettings != null)
            {
                if (page.Section.PageSettings.Margins != null
                    && widgetBounds.Width > 0 && widgetBounds.Height > 0)
                {
                    fits = true;
                    float width = (page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right);
                    float height = (page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom);
                    scaleX = width / widgetBounds.Width;
                    scaleY = height / widgetBounds.Height;
                }
            }
        }

        // With FitElement breaking and a widget that does not fit, nothing is drawn on the
        // starting page, so the widget moves whole to a later page. On any other page it is drawn
        // anyway.
        if (param.Format.Break != PdfLayoutBreakType.FitElement || fits)
        {
            draw = true;
        }
        else
        {
            draw = page != param.Page;
        }

        end = false;
        if (draw)
        {
            RectangleF ensuredBounds = GetEnsuredBounds(bounds, widgetBounds);
            DrawWidget(page.Canvas, bounds, ensuredBounds, scaleX, scaleY);
            result.Bounds = GetLayoutBounds(bounds, widgetBounds);
            // The 0.01 tolerance absorbs float rounding, so a slice that covers the rest of the
            // widget counts as the end.
            end = bounds.Height + 0.01f >= widgetBounds.Height;
        }

        // A one-page layout always ends after this page. An undrawn slice keeps empty Bounds, so
        // GetRemainingBounds moves nothing and the next page tries again.
        result.End = end || param.Format.Layout == PdfLayoutType.OnePage;
        result.Page = page;
        return result;
    }

    /// <summary>
    /// Raises the BeginPageLayout event.
    /// </summary>
    /// <param name="page">Page in which widget will be drawn.</param>
    /// <param name="bounds"><see cref="RectangleF"/> of the clicent area.</param>
    /// <returns>True if the layout was canceled.</returns>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        // When the widget does not ask for the event, the result is not cancelled and bounds stay
        // as passed.
        if (GetWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
            GetWidget().OnBeginPageLayout(e);

            result = e.Cancel;
            bounds = e.Bounds;
        }

        return result;
    }

    /// <summary>
    /// Raises the EndPageLayout event.
    /// </summary>
    /// <param name="state">State of the layout on the page.</param>
    /// <returns><see cref="EndPageLayoutEventArgs"/> of the event.</returns>
    private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs result = null;
        // Null when the event is not raised, and callers treat null as not cancelled and as giving
        // no next page.
        if (GetWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult layoutResult = GetLayoutResult(state);
            result = new EndPageLayoutEventArgs(layoutResult);
            GetWidget().OnEndPageLayout(result);
        }

        return result;
    }

    /// <summary>
    /// Gets the part of the widget that remains after the layout on a page.
    /// </summary>
    private RectangleF GetRemainingBounds(RectangleF widgetBounds, LayoutState state)
    {
        RectangleF layoutBounds = state.Bounds;
        // Moves the widget window past the drawn slice. For example, a 1000-high widget with 700
        // drawn becomes Y 700, height 300.
        widgetBounds.Y += layoutBounds.Height;
        widgetBounds.Height -= layoutBounds.Height;
        return widgetBounds;
    }

    /// <summary>
    /// Checks if the layout of the element fits.
    /// </summary>
    /// <param name="bounds"><see cref="RectangleF"/> to check.</param>
    /// <param name="widgetBounds"><see cref="RectangleF"/> to use for chekcking <see cref="RectangleF"/>.</param>
    /// <returns>True if it fits; otherwise - false.</returns>
    private bool EnsureArea(RectangleF bounds, RectangleF widgetBounds)
    {
        return widgetBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// Gets the actual bounds of the element.
    /// </summary>
    /// <param name="bounds"><see cref="RectangleF"/> used for getting bounds.</param>
    /// <param name="widgetBounds"><see cref="RectangleF"/> with the widget bounds.</param>
    /// <returns><see cref="RectangleF"/> with actual bounds.</returns>
    private RectangleF GetEnsuredBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        // Shifts the draw origin up by the part already drawn, so that part falls above the clip.
        // For example, bounds Y 0 with widget Y 700 give Y -700, and the height grows by 700 to
        // keep the bottom edge.
        RectangleF ensuredBounds = bounds;
        ensuredBounds.Y -= widgetBounds.Y;
        ensuredBounds.Height += widgetBounds.Y;

        return ensuredBounds;
    }

    /// <summary>
    /// Gets the layout bounds of the element.
    /// </summary>
    /// <param name="bounds"><see cref="RectangleF"/> used for layout.</param>
    /// <param name="widgetBounds"><see cref="RectangleF"/> of the element.</param>
    /// <returns>The layout bounds limited to the height of the element.</returns>
    private RectangleF GetLayoutBounds(RectangleF bounds, RectangleF widgetBounds)
    {
        RectangleF layoutBounds = bounds;
        // The reported height is never more than what remains of the widget, so a short tail does
        // not claim the whole slice.
        layoutBounds.Height = Math.Min(layoutBounds.Height, widgetBounds.Height);
        return layoutBounds;
    }

    ///Method using for drawing pdf page.
    private void DrawWidget(PdfCanvas canvas, RectangleF bounds, RectangleF widgetBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        else
        {
            // Saving the state and restoring it in finally keeps the clip and scale from leaking
            // into later drawing on the same canvas, even if Draw throws.
            PdfGraphicsState state = canvas.Save();
            try
            {
                // The clip is set before scaling, so it is in unscaled page coordinates, while the
                // widget is drawn in scaled ones.
                canvas.SetClip(bounds);
                if (scaleX != 1f || scaleY != 1f)
                {
                    canvas.ScaleTransform(scaleX, scaleY);
                }
                GetWidget().Draw(canvas, widgetBounds.Location);
            }

            finally
            {
                canvas.Restore(state);
            }
        }
    }

    /// <summary>
    /// Gets the height available for the widget on the page.
    /// </summary>
    protected virtual float GetHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page)
    {
        // The default returns the slice height, which leaves the adjustment in LayoutHtml
        // unchanged. An override can return a smaller height to shorten the slice.
        return bounds.Height;
    }
}
