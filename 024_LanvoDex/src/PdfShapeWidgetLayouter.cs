/*
 * Lays out a shape widget across one or more PDF pages: each page gets the slice that fits, and
 * the rest carries on to the next page. LayoutPage loops through pages. A begin event may cancel
 * or change the bounds, ChangePage clips and draws on the current page, an end event may cancel or
 * pick the next page, and GetRemainingBounds moves the unfinished part down. LayoutHtml runs the
 * same ChangePage step for each entry of a vertical offset list. It keeps its progress between
 * calls in three static fields.
 */
using System;
using System.Linq;
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.HtmlToPdf;

internal class PdfShapeWidgetLayouter : LayouterBase
{
    /// <summary>
    /// These static fields are shared by every instance and call, and LayoutHtml only resets them
    /// when the page's section holds a single page. offsetIndex points into VerticalOffsets,
    /// lastHeight is height still to be drawn on a later slice, and isRepeated marks that the
    /// offset list has been used up.
    /// </summary>
    private static int offsetIndex;
    private static float lastHeight;
    private static bool isRepeated;

    public PdfShapeWidgetLayouter(PdfShapeWidget widget)
        :
        base(widget)
    {
    }
    public new PdfShapeWidget Widget
    {
        get
        {
            // Returns null if the base widget is not a PdfShapeWidget.
            return base.Widget as PdfShapeWidget;
        }
    }
    /// <summary>
    /// Performs layout on specific page
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException();
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF location = this.Widget.GetBounds();
        // For a template turned 90 or 270 degrees, width and height are swapped so the laid-out
        // region matches the rotated shape; this happens only when the template width is positive.
        if (this.Widget is PdfTemplate)
        {
            PdfTemplate template = this.Widget as PdfTemplate;
            if (template != null
            && (template.Rotation == PdfPageRotateAngle.RotateAngle90
            || template.Rotation == PdfPageRotateAngle.RotateAngle270))
            {
                if (template.Size.Width > 0f)
                {
                    location = new RectangleF(location.X, location.Y, template.Size.Height, template.Size.Width);
                }
            }
        }
        // Zeroing the origin makes location widget-relative, so its Y is how much of the widget
        // has been drawn and its Height is how much remains.
        location.Location = PointF.Empty;
        PdfLayoutResult result = null;
        PageLayoutState state = new PageLayoutState();
        state.Page = page;
        while (true)
        {
            // A begin handler may replace bounds through the ref parameter, even when it cancels.
            bool isBreak = this.CancelLayoutPageEvent(page, ref bounds);
            EndPageLayoutEventArgs args = null;
            if (!isBreak)
            {
                state = ChangePage(page, bounds, location, param);
                args = CreateLayoutResult(state);
                isBreak = args != null && args.Cancel;
            }

            if (state.IsOnePage || isBreak)
            {
                result = ConvertResult(state);
                return result;
            }

            // After the first page, the bounds come from GetActualBounds instead of the caller's
            // bounds.
            bounds = GetActualBounds(param);
            location = GetRemainingBounds(location, state);

            if (args != null && args.NextPage != null)
            {
                page = args.NextPage;
            }
            else
            {
                page = GetNextPage(page);
            }
        }
    }
    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException();
        }

        PdfLayoutParams wparam = new PdfLayoutParams();
        wparam.Bounds = param.Bounds;
        wparam.Format = param.Format;
        wparam.Page = param.Page;
        // With a single offset there is nothing to split, so the plain page layout is used.
        if (param.VerticalOffsets.Length == 1)
        {
            return LayoutPage(wparam);
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF location = this.Widget.GetBounds();
        location.Location = PointF.Empty;
        PdfLayoutResult result = null;
        PageLayoutState state = new PageLayoutState();
        state.Page = page;

        // Progress from earlier calls is kept unless the section holds a single page.
        if (param.Page.Section.Count == 1)
        {
            isRepeated = false;
            offsetIndex = 0;
            lastHeight = 0;
        }

        int index = 0;
        float overflow = 0;
        float drawHeight = 0;
        float actualHeight = 0;
        int len = param.VerticalOffsets.Length;
        float[] verticalOffset = param.VerticalOffsets;
        int cur = 0;
        while (cur < verticalOffset.Length)
        {
            float top = verticalOffset[cur];
            // Consumes every offset at the shared offsetIndex equal to top, so duplicate offsets
            // are handled in this one pass.
            while (param.VerticalOffsets[offsetIndex] == top)
            {
                if (index == 0)
                {
                    // First slice runs from the bounds top to the offset, e.g. Bounds.Y 50 and top
                    // 300 give height 250. That amount is taken off the carried height.
                    bounds = new RectangleF(0, param.Bounds.Y, 0, top - param.Bounds.Y);
                    lastHeight -= top - param.Bounds.Y;
                }
                else if (isRepeated)
                {
                    // Once the offsets are used up, the slice adds nothing new and only carried
                    // height is drawn.
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF(0, 0, 0, top);
                }

                if (lastHeight > 0)
                {
                    bounds.Height += lastHeight;
                }

                // Clamps the slice to the page client height and records the excess: a 900 slice
                // on an 800 page becomes 800 with overflow 100.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0;
                }

                drawHeight = bounds.Height;
                bool isBreak = CancelLayoutPageEvent(page, ref bounds);
                EndPageLayoutEventArgs args = null;

                // When the offset lies on this page but the slice plus overflow runs past it,
                // ComputeHeight sets how much is drawn. The next step sets bounds.Height to that
                // value.
                if (top < page.GetClientSize().Height && drawHeight + overflow > page.GetClientSize().Height)
                {
                    actualHeight = ComputeHeight(bounds, location, page);
                    bounds.Height -= bounds.Height - actualHeight;
                }

                if (!isBreak)
                {
                    state = ChangePage(page, bounds, location, wparam);
                    args = CreateLayoutResult(state);
                    isBreak = args != null && args.Cancel;
                }

                // Height asked for but not drawn, plus any overflow, is carried into the next
                // slice.
                lastHeight = bounds.Height - state.Bounds.Height;
                lastHeight += overflow;

                if (state.IsOnePage || isBreak)
                {
                    result = ConvertResult(state);
                    break;
                }

                bounds = GetActualBounds(wparam);
                location = GetRemainingBounds(location, state);

                if (args != null && args.NextPage != null)
                {
                    page = args.NextPage;
                }
                else
                {
                    page = GetNextPage(page);
                }

                // If carried height still runs past the new page, it is drawn at once in
                // page-sized chunks with no begin or end events. Each chunk moves location down
                // and advances one page.
                if (top < page.GetClientSize().Height && drawHeight + lastHeight > page.GetClientSize().Height)
                {
                    lastHeight += drawHeight - actualHeight;
                    while (lastHeight > 0)
                    {
                        if (lastHeight > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0, 0, 0, lastHeight);
                        }

                        state = ChangePage(page, bounds, location, wparam);
                        location.Y += state.Bounds.Height;
                        location.Height -= state.Bounds.Height;
                        lastHeight -= state.Bounds.Height;
                        // Rounding drops fractional leftovers that would otherwise keep this loop
                        // going for a sliver of height.
                        lastHeight = (float)Math.Round(lastHeight);

                        if (args != null && args.NextPage != null)
                        {
                            page = args.NextPage;
                        }
                        else
                        {
                            page = GetNextPage(page);
                        }
                    }
                    lastHeight = 0;
                    overflow = 0;
                }

                // Past the last offset, the index is pinned at the final entry, isRepeated is set
                // and the carried height is dropped.
                offsetIndex++;
                index++;
                if (offsetIndex == len)
                {
                    offsetIndex--;
                    isRepeated = true;
                    lastHeight = 0;
                }
            }

            if (state.IsOnePage)
            {
                return result;
            }
            cur++;
        }

        return result;
    }
    protected virtual RectangleF ComputeBounds(PdfPageBase page, RectangleF location, RectangleF widgetLocation, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException();
        }
        SizeF size = page.Canvas.ClientSize;
        location.Width = location.Width > 0 ? location.Width : size.Width - location.X;
        location.Height = location.Height > 0 ? location.Height : size.Height - location.Y;
        return location;
    }
    PdfLayoutResult ConvertResult(PageLayoutState state)
    {
        return new PdfLayoutResult(state.Page, state.Bounds);
    }
    PageLayoutState ChangePage(PdfPageBase page, RectangleF bounds, RectangleF location, PdfLayoutParams param)
    {
        if (page == null || param == null)
        {
            throw new ArgumentNullException();
        }

        PageLayoutState state = new PageLayoutState();
        bounds = ComputeBounds(page, bounds, location, param);

        float xScale = 1f;
        float yScale = 1f;

        bool fits = Align(bounds, location);

        // For OnePage layout the whole widget is scaled to fit inside the page margins. On a
        // 600-wide page with margins of 50, a 1000-wide widget gets xScale 0.5. This also forces
        // fits.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && location.Width > 0f
            && location.Height > 0f)
        {
            fits = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            xScale = width / location.Width;
            yScale = height / location.Height;
        }

        // With FitElement breaking, nothing is drawn on the starting page if the remaining widget
        // does not fit. It is then drawn on a later page.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool isFull = false;
        if (draw)
        {
            RectangleF drawLocation = GetPageBounds(bounds, location);
            EndPageLayout(page.Canvas, bounds, drawLocation, xScale, yScale);
            state.Bounds = Offset(bounds, location);
            isFull = (bounds.Height + 0.01f >= location.Height);//0.01是浮点数计算误差，比如5，实际计算后可能为4.99999833
        }

        // The widget counts as done when the slice covered the rest of it, or always under OnePage
        // layout.
        state.IsOnePage = isFull || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page = page;
        return state;
    }

    RectangleF GetRemainingBounds(RectangleF bounds, PageLayoutState state)
    {
        RectangleF result = state.Bounds;
        bounds.Y += result.Height;
        bounds.Height -= result.Height;
        return bounds;
    }
    bool Align(RectangleF widgetLocation, RectangleF location)
    {
        bool result = location.Height <= widgetLocation.Height + 0.01f;
        return result;
    }
    RectangleF GetPageBounds(RectangleF bounds, RectangleF location)
    {
        RectangleF result = bounds;
        result.Y -= location.Y;
        result.Height += location.Y;
        return result;
    }
    RectangleF Offset(RectangleF bounds, RectangleF location)
    {
        RectangleF result = bounds;
        result.Height = Math.Min(result.Height, location.Height);
        return result;
    }
    void EndPageLayout(PdfCanvas context, RectangleF bounds, RectangleF location, float xScale, float yScale)
    {
        if (context == null)
        {
            throw new ArgumentNullException();
        }
        // Clip and scale apply only inside the saved state, and the finally block restores it even
        // if Draw throws, so later drawing on the canvas is not affected.
        PdfGraphicsState state = context.Save();
        try
        {
            context.SetClip(bounds);
            if (xScale != 1f || yScale != 1f)
            {
                context.ScaleTransform(xScale, yScale);
            }
            this.Widget.Draw(context, location.Location);
        }
        finally
        {
            context.Restore(state);
        }
    }
    EndPageLayoutEventArgs CreateLayoutResult(PageLayoutState state)
    {
        EndPageLayoutEventArgs result = null;
        if (this.Widget.RaiseEndPageLayout)
        {
            PdfLayoutResult layoutResult = ConvertResult(state);
            result = new EndPageLayoutEventArgs(layoutResult);
            this.Widget.OnEndPageLayout(result);
        }
        return result;
    }
    bool CancelLayoutPageEvent(PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        if (this.Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
            this.Widget.OnBeginPageLayout(e);
            result = e.Cancel;
            bounds = e.Bounds;
        }
        return result;
    }

    /// <summary>
    /// Gets the height to lay out on the current page.
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="location"></param>
    /// <param name="page"></param>
    /// <returns></returns>
    protected virtual float ComputeHeight(RectangleF bounds, RectangleF location, PdfPageBase page)
    {
        // The default uses the full slice height, so LayoutHtml's trimming changes nothing unless
        // a subclass overrides this.
        float result = bounds.Height;
        return result;
    }

    /// <summary>
    /// Passes the page, the used bounds and the done flag from ChangePage back to the layout loops.
    /// </summary>
    private struct PageLayoutState
    {
        public PdfPageBase Page;
        public RectangleF Bounds;
        public bool IsOnePage;
    }
}
