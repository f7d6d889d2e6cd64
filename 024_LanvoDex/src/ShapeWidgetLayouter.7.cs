/*
 * Draws a shape widget onto one or more PDF pages, one vertical slice per page. LayoutPage and
 * LayoutHtml run the same cycle on each page. BeginPageLayout lets a handler cancel or resize the
 * target area, LayoutOnPage draws the part of the widget that fits, and EndPageLayout lets a
 * handler cancel or supply the next page. After each page, the widget rectangle is shifted down by
 * the height already drawn, so the next page starts where the last one stopped. LayoutHtml splits
 * the widget at the given vertical offsets and carries the undrawn height forward in the
 * offsetIndex, pendingHeight and offsetsExhausted fields, which keep their values between calls
 * and are reset only when the page's section holds exactly one page.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal class ShapeWidgetLayouter : ElementLayouter
{
    /// <summary>
    /// Position in the HTML vertical offsets; it is kept between LayoutHtml calls and held at the
    /// last index once the offsets run out.
    /// </summary>
    private int offsetIndex;

    /// <summary>
    /// Height that a slice could not draw and that is still owed to later slices or pages.
    /// </summary>
    private float pendingHeight;

    /// <summary>
    /// Set once every vertical offset has been used; later slices then get an empty rectangle.
    /// </summary>
    private bool offsetsExhausted;

    public ShapeWidgetLayouter(PdfShapeWidget shpWidget)
        : base(shpWidget)
    { 
    }

    public PdfShapeWidget Widget
    {
        // Through the "as" cast this yields null if the element passed to the base class is not a
        // PdfShapeWidget.
        get { return jte() as PdfShapeWidget; }
    }

    #region Override LayoutPage

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        PdfPageBase page = param.Page;
        RectangleF rect = param.Bounds;
        RectangleF widgetBounds = Widget.GetBounds();

        PdfTemplate tempWidget = Widget as PdfTemplate;
        if (tempWidget != null)
        {
            // For a template turned 90 or 270 degrees, the width and height are taken swapped from
            // bvx, but only when its width is positive.
            if (tempWidget.Rotation == PdfPageRotateAngle.RotateAngle90 || tempWidget.Rotation == PdfPageRotateAngle.RotateAngle270)
            {
                if (tempWidget.bvx.Width > 0)
                    widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, tempWidget.bvx.Height, tempWidget.bvx.Width);
            }
        }

        // From here on, widgetBounds means the part of the widget content still to draw, starting
        // at offset 0, not a position on the page.
        widgetBounds.Location = PointF.Empty;

        LayoutState state = new LayoutState();
        state.Page = page;

        while (true)
        {
            bool cancelLayout = BeginPageLayout(page, ref rect);
            EndPageLayoutEventArgs endLayoutArgs = null;

            if (!cancelLayout)
            {
                state = LayoutOnPage(page, rect, widgetBounds, param);
                endLayoutArgs = EndPageLayout(state);
                cancelLayout = (endLayoutArgs != null) && endLayoutArgs.Cancel;
            }

            // The loop stops once LayoutOnPage reports the widget complete (or one-page layout),
            // or when a handler cancels.
            if (state.CanLayoutNextPage || cancelLayout)
                break;

            rect = jte(param);
            // Moves the widget window past the height just drawn. For example, Y=0 and H=500 with
            // 300 drawn gives Y=300 and H=200.
            widgetBounds = GetResultRect(widgetBounds, state);

            // A page supplied by the EndPageLayout handler takes priority over jth(page).
            if (endLayoutArgs != null && endLayoutArgs.NextPage != null)
            {
                page = endLayoutArgs.NextPage;
            }
            else
            {
                page = jth(page);
            }
        }

        return ResultFromLayoutPage(state);
    }
    #endregion

    #region HTML Code

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        PdfLayoutParams baseParam = new PdfLayoutParams();
        baseParam.Bounds = param.Bounds;
        baseParam.Format = param.Format;
        baseParam.Page = param.Page;

        // With a single offset there is nothing to split, so the work goes to jth(baseParam).
        if (param.VerticalOffsets.Length == 1)
            return jth(baseParam);

        PdfPageBase page = param.Page;
        RectangleF rect = param.Bounds;
        RectangleF widgetBounds = Widget.GetBounds();
        widgetBounds.Location = PointF.Empty;

        PdfLayoutResult nextLayoutResult = null;
        LayoutState state = new LayoutState();
        state.Page = page;

        // The persisted slicing state is reset only while the section has one page, so that later
        // calls continue the same sequence.
        if (param.Page.Section.Count == 1)
        {
            offsetsExhausted = false;
            offsetIndex = 0;
            pendingHeight = 0f;
        }

        int count = 0;
        float overflow = 0f;
        float requestedHeight = 0f;
        float pageHeight = 0f;
        int vOffsetLength = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        bool cancelLayout = false;
        EndPageLayoutEventArgs endLayoutArgs = null;

        for (int index = 0; index < offsets.Length; index++)
        {
            float yOffset = offsets[index];

            // Handles every consecutive entry at offsetIndex that equals the current offset value.
            while (param.VerticalOffsets[offsetIndex] == yOffset)
            {
                if (count != 0)
                {
                    if (!offsetsExhausted)
                        rect = new RectangleF(0f, 0f, 0f, yOffset);
                    else
                        rect = RectangleF.Empty;
                }
                else
                {
                    // The first slice runs from the top of the layout bounds down to the first
                    // offset, and that height is taken off what is still pending.
                    rect = new RectangleF(0f, param.Bounds.Y, 0f, yOffset - param.Bounds.Y);
                    pendingHeight = pendingHeight - (yOffset - param.Bounds.Y);
                }

                if (pendingHeight > 0f)
                {
                    // Undrawn height from the previous slice is added to this one.
                    rect.Height += pendingHeight;
                }

                // The slice is clamped to the page client height and the excess is kept as
                // overflow. For example, a client height of 700 and a height of 900 give 700 with
                // an overflow of 200.
                if (rect.Height > page.GetClientSize().Height)
                {
                    overflow = rect.Height - page.GetClientSize().Height;
                    rect.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }

                requestedHeight = rect.Height;
                cancelLayout = BeginPageLayout(page, ref rect);
                endLayoutArgs = null;

                if (yOffset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
                {
                    pageHeight = GetPageHeight(rect, widgetBounds, page);
                    // This sets the height to pageHeight; with the default GetPageHeight the value
                    // stays the same.
                    rect.Height -= rect.Height - pageHeight;
                }

                if (!cancelLayout)
                {
                    state = LayoutOnPage(page, rect, widgetBounds, baseParam);
                    endLayoutArgs = EndPageLayout(state);
                    cancelLayout = (endLayoutArgs != null) && endLayoutArgs.Cancel;
                }

                // What this page could not draw, plus the clamped overflow, is carried forward as
                // pendingHeight.
                pendingHeight = rect.Height - state.Bounds.Height;
                pendingHeight += overflow;

                if (state.CanLayoutNextPage || cancelLayout)
                {
                    nextLayoutResult = ResultFromLayoutPage(state);
                    break;
                }

                rect = jte(baseParam);
                widgetBounds = GetResultRect(widgetBounds, state);

                if (endLayoutArgs != null && endLayoutArgs.NextPage != null)
                {
                    page = endLayoutArgs.NextPage;
                }
                else
                {
                    page = jth(page);
                }

                // When the carried height is still more than a page, it is drained here page by
                // page in chunks no taller than the client height. No begin or end events are
                // raised in this loop.
                if (yOffset < page.GetClientSize().Height && requestedHeight + pendingHeight > page.GetClientSize().Height)
                {
                    pendingHeight += requestedHeight - pageHeight;

                    while (pendingHeight > 0f)
                    {
                        if (pendingHeight > page.GetClientSize().Height)
                            rect = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        else
                            rect = new RectangleF(0f, 0f, 0f, pendingHeight);

                        state = LayoutOnPage(page, rect, widgetBounds, baseParam);
                        widgetBounds.Y += state.Bounds.Height;
                        widgetBounds.Height -= state.Bounds.Height;
                        pendingHeight -= state.Bounds.Height;
                        // Rounding makes sure a tiny fractional remainder such as 0.3 becomes 0
                        // and ends the loop.
                        pendingHeight = (float)Math.Round(pendingHeight);

                        if (endLayoutArgs != null && endLayoutArgs.NextPage != null)
                        {
                            page = endLayoutArgs.NextPage;
                        }
                        else
                        {
                            page = jth(page);
                        }
                    }

                    pendingHeight = 0f;
                    overflow = 0f;
                }

                offsetIndex++;
                count++;

                // When the offsets are used up, the index is moved back to the last one and the
                // exhausted flag is set, so later slices get RectangleF.Empty.
                if (offsetIndex == vOffsetLength)
                {
                    offsetIndex--;
                    offsetsExhausted = true;
                    pendingHeight = 0f;
                }
            }

            // The outer loop stops as soon as the widget is complete.
            if (state.CanLayoutNextPage)
                return nextLayoutResult;
        }

        return nextLayoutResult;
    }

    #endregion

    #region Events
	/// <summary>
    /// BeginLayout event
    /// </summary>
    /// <param name="page">The page of current Layout.</param>
    /// <param name="bounds">The current PageBounds.</param>
    private bool BeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        // The handler is called only when the widget asks for it; otherwise layout is never
        // cancelled and the bounds stay as they are.
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.btc(args);

            //Gets the cancel state and updates the page bounds.
            bool cancel = args.Cancel;
            // The handler may have changed the bounds, and the caller's rectangle is updated
            // through ref.
            bounds = args.Bounds;

            return cancel;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// EndLayout event.
    /// </summary>
    private EndPageLayoutEventArgs EndPageLayout(LayoutState result)
    {
        // Returns null when no event is raised; callers treat null as not cancelled and no next
        // page given.
        if (Widget.RaiseEndPageLayout)
        {
            PdfLayoutResult layoutResult = ResultFromLayoutPage(result);
            EndPageLayoutEventArgs args = new EndPageLayoutEventArgs(layoutResult);
            Widget.btc(args);

            return args;
        }

        return null;
    }

    /// <summary>
    /// Creates a LayoutResult based on the layout state.
    /// </summary>
    /// <param name="result">The layout state.</param>
    /// <returns>PDF Layout Result</returns>
    private PdfLayoutResult ResultFromLayoutPage(LayoutState result)
    {
        PdfLayoutResult cpu = new PdfLayoutResult(result.Page, result.Bounds);
        return cpu;
    }
    #endregion

    protected virtual RectangleF ComputeBounds(PdfPageBase page, RectangleF layoutBounds, RectangleF widgetBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("page");
        }

        SizeF size = page.Canvas.ClientSize;
        // A width or height of zero or less means "fill the rest of the page client area" from the
        // rectangle's X or Y.
        layoutBounds.Width = (layoutBounds.Width > 0) ? layoutBounds.Width : (size.Width - layoutBounds.X);
        layoutBounds.Height = (layoutBounds.Height > 0) ? layoutBounds.Height : (size.Height - layoutBounds.Y);

        return layoutBounds;
    }      

    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF layoutBounds, RectangleF widgetBounds, PdfLayoutParams param)
    { 
        if (page == null)
            throw new ArgumentNullException("page");

        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState result = new LayoutState();
        
        // Adjust bounds for layout.
        layoutBounds = ComputeBounds(page, layoutBounds, widgetBounds, param);

        float widthRatio = 1.0f;
        float heightRatio = 1.0f;

        bool buildFlag = CanBuild(layoutBounds, widgetBounds);

        // if page size specified
        if ((param.Format.Layout == PdfLayoutType.OnePage) && (page.Section != null) &&(page.Section.PageSettings != null)) 
        {
            if ((page.Section.PageSettings.Margins != null) && (widgetBounds.Width > 0) && (widgetBounds.Height > 0))
            {
                float bounds_sz_width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
                float bounds_sz_height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
                widthRatio = bounds_sz_width / widgetBounds.Width;
                heightRatio = bounds_sz_height / widgetBounds.Height;
                // After scaling, the widget always counts as fitting.
                buildFlag = true;
            }
        }

        bool flag;
        // It is drawn unless the break type is FitElement and the widget does not fit. In that
        // case it is skipped on the starting page and drawn on any later page.
        if (param.Format.Break != PdfLayoutBreakType.FitElement || buildFlag)
        {
            flag = true;
        }
        else
        {
            flag = page != param.Page;
        }

        bool finished = false;
        if (flag)
        {
            // The drawing origin moves up by the part already drawn. For example, layout Y=0 and
            // H=700 with widget Y=300 give clip Y=-300 and H=1000, so the first 300 fall above the
            // clip.
            RectangleF clipBounds = GetResultRect(layoutBounds, widgetBounds);
            DrawWidget(page.Canvas, layoutBounds, clipBounds, widthRatio, heightRatio);

            result.Bounds = GetCropHeight(layoutBounds, widgetBounds);
            // The 0.01 tolerance keeps float rounding from forcing an extra page when the
            // remaining widget height is within 0.01 of the layout height.
            finished = (layoutBounds.Height + 0.01f >= widgetBounds.Height);
        }

        // When this is true, the callers stop. One-page layout always stops after a single page.
        // If nothing was drawn, Bounds stays empty, so the widget window does not move.
        result.CanLayoutNextPage = finished || param.Format.Layout == PdfLayoutType.OnePage;
        result.Page = page;
        return result;
    }

    private RectangleF GetResultRect(RectangleF layoutBounds, LayoutState result)
    {
        layoutBounds.Y += result.Bounds.Height;
        layoutBounds.Height -= result.Bounds.Height;
        return layoutBounds;
    }

    private bool CanBuild(RectangleF bounds, RectangleF widgetBounds)
    {
        // The widget fits when its remaining height is within the layout height plus the same 0.01
        // tolerance.
        return widgetBounds.Height <= (bounds.Height + 0.01f);
    }

    private RectangleF GetResultRect(RectangleF outBounds, RectangleF inBounds)
    {
        float diff = inBounds.Y;
        RectangleF result = outBounds;
        result.Y = result.Y - diff;
        result.Height = result.Height + diff;
        return result;
    }

    private RectangleF GetCropHeight(RectangleF outBounds, RectangleF inBounds)
    {
        RectangleF result = outBounds;
        // The reported bounds are the layout height or the remaining widget height, whichever is
        // smaller.
        result.Height = Math.Min(result.Height, inBounds.Height);
        return result;
    }


    private void DrawWidget(PdfCanvas canvas, RectangleF bounds, RectangleF clipBounds, float widthRatio, float heightRatio)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        // Clip and scale are undone in finally, so they do not affect later drawing on this canvas
        // even if Draw throws.
        PdfGraphicsState state = canvas.Save();

        try
        {
            canvas.SetClip(bounds);

            // A scale is applied only when either ratio differs from 1, and both ratios are always
            // passed together.
            if (widthRatio != 1)
            {
                canvas.ScaleTransform(widthRatio, heightRatio);
            }
            else if (heightRatio != 1)
            {
                canvas.ScaleTransform(widthRatio, heightRatio);
            }

            Widget.Draw(canvas, clipBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// The default returns the slice height unchanged, so the adjustment in LayoutHtml has effect
    /// only in an override.
    /// </summary>
    protected virtual float GetPageHeight(RectangleF bounds, RectangleF availBounds, PdfPageBase page)
    {
        return bounds.Height;
    }


    private struct LayoutState
    {
        public PdfPageBase Page;

        public RectangleF Bounds;

        public bool CanLayoutNextPage;
    }
}
