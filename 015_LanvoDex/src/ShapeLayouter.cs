/*
 * Lays out a shape widget across one or more PDF pages. Each pass clips the shape to a page's free
 * area and draws the next slice, moving on to later pages until its full height is drawn. Layout2
 * paginates from the given bounds. LayoutHtml walks a list of vertical offsets and carries
 * leftover height between passes in instance fields. Every page goes through BeforePageLayout,
 * DrawOnPage and then OnEndPageLayout, so handlers can change bounds, cancel, or supply the next
 * page. GetActualBounds then removes the drawn height, taken from the returned LayoutState's
 * Area2, from the remaining element bounds.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeLayouter : PdfLayoutEngine
{
    public ShapeLayouter(PdfShapeWidget widget)
        :base(widget)
    {
    }

    /// <summary>
    /// The layout widget cast to PdfShapeWidget; it is null if the widget is some other type.
    /// </summary>
    public PdfShapeWidget Shape
    {
        get
        {
            return LayoutWidget as PdfShapeWidget;
        }
    }

    /// <summary>
    /// Loops one page per pass until DrawOnPage reports the shape finished or a handler cancels,
    /// then returns the last page and the area drawn on it.
    /// </summary>
    protected override PdfLayoutResult Layout2(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("");
        }

        PdfPageBase graphics = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF elementBound = this.Shape.GetBounds();

        PdfTemplate template = Shape as PdfTemplate;

        if (template != null)
        {
            // For templates turned 90 or 270 degrees, width and height are swapped from the
            // original size, so the height being paginated is the rotated one. This is skipped
            // when the original width is not positive.
            if (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
            {
                if (template.OriginalSize.Width > 0)
                {
                    elementBound = new RectangleF(elementBound.X, elementBound.Y, template.OriginalSize.Height, template.OriginalSize.Width);
                }
            }
        }

        // With the location at zero, elementBound.Y counts how far into the shape drawing has
        // reached, starting at 0.
        elementBound.Location = PointF.Empty;
        LayoutState state = default(LayoutState);
        // If the very first BeforePageLayout cancels, the result is the start page with an empty
        // area.
        state.Page2 = graphics;

        while (true)
        {
            Boolean breakFlag = BeforePageLayout(graphics, ref bounds);
            EndPageLayoutEventArgs args = null;

            if (!breakFlag)
            {
                state = DrawOnPage(graphics, bounds, elementBound, param);
                args = OnEndPageLayout(state);
                breakFlag = (args != null) ? args.Cancel : false;
            }

            if (state.IsOnePage || breakFlag)
            {
                break;
            }

            // Example: a 1000-high shape that drew 700 on this page continues with Y=700 and
            // Height=300.
            bounds = GetLayoutBounds(param);
            elementBound = GetActualBounds(elementBound, state);

            // A page supplied by the end-page handler takes priority over ResolveNewPage.
            if (args != null && args.NextPage != null)
            {
                graphics = args.NextPage;
            }
            else
            {
                graphics = ResolveNewPage(graphics);
            }
        }

        return CreateResult(state);
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        PdfLayoutParams layoutParam=null;
        PdfPageBase currentPage=null;
        RectangleF layoutBounds = new RectangleF();
        RectangleF elementBounds = new RectangleF();
        PdfLayoutResult result = null;
        LayoutState state;

        if (param == null)
        {
            throw new ArgumentNullException("");
        }

        layoutParam = new PdfLayoutParams();
        layoutParam.Bounds = param.Bounds;
        layoutParam.Format = param.Format;
        layoutParam.Page = param.Page;

        // With a single offset, the copied bounds, format and page go through LayoutCore instead
        // of the offset walk below.
        if (param.VerticalOffsets.Length == 1)
        {
            return LayoutCore(layoutParam);
        }

        currentPage = param.Page;
        layoutBounds = param.Bounds;
        elementBounds = this.Shape.GetBounds();
        elementBounds.Location = PointF.Empty;
        state = default(LayoutState);
        state.Page2 = currentPage;

        // The carried fields are reset only when the section holds one page, so otherwise they
        // keep values from earlier calls.
        if (param.Page.Section.Count == 1)
        {
            keepCurrentBounds = false;
            keepLoop = 0;
            ofsetUsed = 0f;
        }

        int pass = 0;
        float overflow = 0f;
        float usedHeight = 0f;
        float measuredHeight = 0f;
        int verticalOffsetLenght = param.VerticalOffsets.Length;
        float[] verticalOffsets = param.VerticalOffsets;

        for (int allLoop = 0; allLoop < verticalOffsets.Length; allLoop++)
        {
            float keepOffsetY = verticalOffsets[allLoop];

            // Repeats for as long as the offset at keepLoop equals the current one.
            while (param.VerticalOffsets[keepLoop] == keepOffsetY)
            {
                // Later passes start at the page top with the offset as height, or with empty
                // bounds once every offset has been used.
                if (pass != 0)
                {
                    if (!keepCurrentBounds)
                    {
                        layoutBounds = new RectangleF(0, 0, 0, keepOffsetY);
                    }
                    else
                    {
                        layoutBounds = RectangleF.Empty;
                    }
                }
                else
                {
                    // Example: Bounds.Y=100 and offset 700 give Y=100 with height 600, and
                    // ofsetUsed drops by 600.
                    layoutBounds = new RectangleF(0, param.Bounds.Y, 0, keepOffsetY - param.Bounds.Y);
                    ofsetUsed = ofsetUsed - (keepOffsetY - param.Bounds.Y);
                }

                if (ofsetUsed > 0f)
                {
                    layoutBounds.Height += ofsetUsed;
                }

                // Example: with client height 800 and a computed height of 950, the height becomes
                // 800 and overflow becomes 150.
                if (layoutBounds.Height > currentPage.GetClientSize().Height)
                {
                    overflow = layoutBounds.Height - currentPage.GetClientSize().Height;
                    layoutBounds.Height = currentPage.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }

                usedHeight = layoutBounds.Height;
                Boolean cancel = BeforePageLayout(currentPage, ref layoutBounds);
                EndPageLayoutEventArgs args = null;

                if (keepOffsetY < currentPage.GetClientSize().Height && usedHeight + overflow > currentPage.GetClientSize().Height)
                {
                    measuredHeight = MeasureHeight(layoutBounds, elementBounds, currentPage);
                    // This amounts to setting Height to measuredHeight. The default MeasureHeight
                    // returns the bounds height, so nothing changes unless a subclass overrides
                    // it.
                    layoutBounds.Height -= layoutBounds.Height - measuredHeight;
                }

                if (!cancel)
                {
                    state = DrawOnPage(currentPage, layoutBounds, elementBounds, layoutParam);
                    args = OnEndPageLayout(state);
                    cancel = (args != null) ? args.Cancel : false;
                }

                // What was allotted but not drawn, plus any clamped overflow, becomes the leftover
                // for the next pass.
                ofsetUsed = layoutBounds.Height - state.Area2.Height;
                ofsetUsed += overflow;

                if (state.IsOnePage || cancel)
                {
                    result = CreateResult(state);
                    break;
                }

                layoutBounds = GetLayoutBounds(layoutParam);
                elementBounds = GetActualBounds(elementBounds, state);

                if (args != null && args.NextPage != null)
                {
                    currentPage = args.NextPage;
                }
                else
                {
                    currentPage = ResolveNewPage(currentPage);
                }

                if (keepOffsetY < currentPage.GetClientSize().Height && usedHeight + ofsetUsed > currentPage.GetClientSize().Height)
                {
                    ofsetUsed += usedHeight - measuredHeight;

                    // Draws the leftover in chunks no taller than the client height on successive
                    // pages. Each chunk advances the element bounds by the height it drew.
                    while (ofsetUsed > 0f)
                    {
                        if (ofsetUsed > currentPage.GetClientSize().Height)
                        {
                            layoutBounds = new RectangleF(0, 0, 0, currentPage.GetClientSize().Height);
                        }
                        else
                        {
                            layoutBounds = new RectangleF(0, 0, 0, ofsetUsed);
                        }

                        state = DrawOnPage(currentPage, layoutBounds, elementBounds, layoutParam);
                        elementBounds.Y += state.Area2.Height;
                        elementBounds.Height -= state.Area2.Height;
                        ofsetUsed -= state.Area2.Height;
                        // Rounding keeps a tiny float residue from keeping the loop alive.
                        ofsetUsed = (float)Math.Round(ofsetUsed);

                        if (args != null && args.NextPage != null)
                        {
                            currentPage = args.NextPage;
                        }
                        else
                        {
                            currentPage = ResolveNewPage(currentPage);
                        }
                    }

                    ofsetUsed = 0f;
                    overflow = 0f;
                }

                keepLoop++;
                pass++;

                // After the last offset, keepLoop stays on the final index and keepCurrentBounds
                // is set, so later passes use empty bounds.
                if (keepLoop == verticalOffsetLenght)
                {
                    keepLoop--;
                    keepCurrentBounds = true;
                    ofsetUsed = 0f;
                }
            }

            if (state.IsOnePage)
            {
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// Width or height that is zero or negative becomes the client area left after X or Y. Example:
    /// client width 500 with X=50 and width 0 gives 450.
    /// </summary>
    protected virtual RectangleF ComputeBounds(PdfPageBase  currentPage, RectangleF fixedBounds, RectangleF elementBounds, PdfLayoutParams param)
    {
        if (currentPage == null)
        {
            throw new ArgumentNullException("");
        }

        SizeF clientSize = currentPage.Canvas.ClientSize;
        fixedBounds.Width = (fixedBounds.Width > 0 ? fixedBounds.Width : clientSize.Width - fixedBounds.X);
        fixedBounds.Height = (fixedBounds.Height > 0 ? fixedBounds.Height : clientSize.Height - fixedBounds.Y);

        return fixedBounds;
    }

    private PdfLayoutResult CreateResult(LayoutState state)
    {
        return new PdfLayoutResult(state.Page2, state.Area2);
    }

    /// <summary>
    /// Decides whether the shape is drawn on this page and draws the slice that fits. It returns
    /// the drawn area and whether layout can stop.
    /// </summary>
    private LayoutState DrawOnPage(PdfPageBase currentPage, RectangleF bounds, RectangleF elementBounds, PdfLayoutParams param)
    {
        if (currentPage == null)
        {
            throw new ArgumentNullException("");
        }

        if (param == null)
        {
            throw new ArgumentNullException("");
        }

        LayoutState state = default(LayoutState);

        bounds = ComputeBounds(currentPage, bounds, elementBounds, param);

        float scaleX = 1.0f;
        float scaleY = 1.0f;

        Boolean isFull = CalculateIsFull(bounds, elementBounds);

        // For OnePage layout, the shape is forced to count as full and is scaled to the margin
        // area. Example: a 500x700 area and a 1000x700 element give scaleX 0.5 and scaleY 1.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && currentPage.Section != null
            && currentPage.Section.PageSettings != null
            && currentPage.Section.PageSettings.Margins != null
            && elementBounds.Width > 0 && elementBounds.Height > 0)
        {
            isFull = true;

            float width = currentPage.ActualSize.Width - currentPage.Section.PageSettings.Margins.Left - currentPage.Section.PageSettings.Margins.Right;

            float height = currentPage.ActualSize.Height - currentPage.Section.PageSettings.Margins.Top - currentPage.Section.PageSettings.Margins.Bottom;

            scaleX = width / elementBounds.Width;
            scaleY = height / elementBounds.Height;
        }

        Boolean draw;

        // With the FitElement break, a shape that does not fit is drawn only off the starting
        // page. Left undrawn, Area2 stays empty and the whole shape is retried on the next page.
        if (param.Format.Break != PdfLayoutBreakType.FitElement || isFull)
        {
            draw = true;
        }
        else
        {
            draw = currentPage != param.Page;
        }

        Boolean fits = false;

        if (draw)
        {
            RectangleF paintBounds = this.CalculateResultBounds(bounds, elementBounds);

            DrawShape(currentPage.Canvas, bounds, paintBounds, scaleX, scaleY);

            state.Area2 = GetActualBounds(bounds, elementBounds);

            // The 0.01 tolerance stops float noise from forcing an extra page.
            fits = bounds.Height + 0.01f >= elementBounds.Height;
        }

        // OnePage layout always stops after this page, whether or not the shape fitted.
        state.IsOnePage = fits || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page2 = currentPage;
        return state;
    }

    private RectangleF GetActualBounds(RectangleF bounds, LayoutState state)
    {
        bounds.Y += state.Area2.Height;
        bounds.Height -= state.Area2.Height;
        return bounds;
    }

    private Boolean CalculateIsFull(RectangleF bounds, RectangleF elementBounds)
    {
        bool result = elementBounds.Height <= bounds.Height + 0.01f;
        return result;
    }

    /// <summary>
    /// Shifts the paint origin up by the height already drawn, so the clip shows the next slice.
    /// Example: bounds Y=0 and element Y=700 paint at Y=-700.
    /// </summary>
    private RectangleF CalculateResultBounds(RectangleF bounds, RectangleF elementBounds)
    {
        RectangleF result = bounds;
        result.Y -= elementBounds.Y;
        result.Height += elementBounds.Y;
        return result;
    }

    /// <summary>
    /// The drawn height is the smaller of the space available and the height still remaining.
    /// </summary>
    private RectangleF GetActualBounds(RectangleF bounds, RectangleF elementBounds)
    {
        RectangleF result = bounds;
        result.Height = Math.Min(bounds.Height, elementBounds.Height);
        return result;
    }

    /// <summary>
    /// Save and Restore in the finally block keep the clip and scale from carrying over to later
    /// drawing on the canvas. The clip is set before the scale is applied.
    /// </summary>
    private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF paintBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }

        PdfGraphicsState state = canvas.Save();

        try
        {
            canvas.SetClip(clipBounds);

            if (scaleX != 1.0f || scaleY != 1.0f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }

            Shape.Draw(canvas, paintBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when the end-page event is not raised. Callers treat null as not cancelled and
    /// then call ResolveNewPage.
    /// </summary>
    EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs args = null;

        if (Shape.RaiseEndPageLayout)
        {
            PdfLayoutResult layOutresult = CreateResult(state);
            args = new EndPageLayoutEventArgs(layOutresult);
            Shape.OnEndPageLayout(args);
        }

        return args;
    }

    /// <summary>
    /// The handler's possibly changed bounds are written back through the ref parameter, and its
    /// Cancel flag is returned.
    /// </summary>
    Boolean BeforePageLayout(PdfPageBase page, ref RectangleF pageBounds)
    {
        Boolean cancel = false;

        if (Shape.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(pageBounds,page);
            Shape.OnBeginPageLayout(args);
            cancel = args.Cancel;
            pageBounds = args.Bounds;
        }

        return cancel;
    }

    /// <summary>
    /// The default keeps the full bounds height. LayoutHtml uses the result to trim a page slice
    /// when content spills past the client height.
    /// </summary>
    protected virtual float MeasureHeight(RectangleF bounds, RectangleF elementBounds, PdfPageBase page)
    {
        return bounds.Height;
    }
}
