/*
 * Lays out a shape widget across one or more pages by drawing one vertical slice of it per page
 * until the rest of the shape fits. Shape bounds start at the origin, and their Y counts how much
 * of the shape is already drawn. Each page pass raises the begin event, which may change the page
 * bounds or cancel. LayoutOnPage then clips and draws, the end event may cancel or supply the next
 * page, and AdvanceShapeBounds moves past the drawn height. LayoutHtml drives the same steps from
 * an array of vertical offsets and carries leftover height between calls in the fields
 * offsetIndex, offsetsExhausted and remainingHeight.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System;
using System.Drawing;

internal partial class PdfShapeWidgetLayouter : GridLayoutBase
{
    public PdfShapeWidgetLayouter(PdfShapeWidget shape) : base(shape) {}

    /// <summary>
    /// Returns null when the element is not a PdfShapeWidget, because it uses an "as" cast.
    /// </summary>
    public PdfShapeWidget Widget
    {
        get
        {
            return this.GetElement() as PdfShapeWidget;
        }
    }

    /// <summary>
    /// Repeats page passes until a pass reports End or an event cancels; this loop has no other
    /// exit.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        PdfPageBase pdfPageBase = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF rectangleF = this.Widget.GetBounds();

        // A template rotated 90 or 270 degrees swaps width and height, taken from its content
        // size, but only when the content width is positive.
        if (this.Widget is PdfTemplate)
        {
            PdfTemplate pdfTemplate = this.Widget as PdfTemplate;

            if (pdfTemplate != null && (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90))
            {
                if (pdfTemplate.m_content.Width > 0f)
                {
                    rectangleF = new RectangleF(rectangleF.X, rectangleF.Y, pdfTemplate.m_content.Height, pdfTemplate.m_content.Width);
                }
            }
        }
        // Only the size is kept; Y then tracks the drawn part of the shape, starting at zero.
        rectangleF.Location = PointF.Empty;

        LayoutState state = default(LayoutState);
        state.Page = pdfPageBase;
        while (true)
        {
            // A handler may replace bounds through the ref argument before anything is drawn.
            bool cancel = this.RaiseBeginPageLayout(pdfPageBase, ref bounds);
            EndPageLayoutEventArgs endPageLayoutEventArgs = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(pdfPageBase, bounds, rectangleF, param);
                endPageLayoutEventArgs = this.RaiseEndPageLayout(state);
                cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
            }
            // If the begin event cancels, state still holds the previous pass, or the default with
            // only Page set on the first pass, so the result has empty bounds.
            if (state.End || cancel)
            {
                return this.GetLayoutResult(state);
            }
            bounds = this.GetLayoutBounds(param);
            // Example: a shape 500 high that drew 300 on this page becomes Y 300, height 200 for
            // the next page.
            rectangleF = this.AdvanceShapeBounds(rectangleF, state);
            if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
            {
                pdfPageBase = endPageLayoutEventArgs.NextPage;
            }
            else
            {
                pdfPageBase = this.GetNextPage(pdfPageBase);
            }
        }
    }

    /// <summary>
    /// Splits the shape into bands ending at each vertical offset; with exactly one offset it uses
    /// the ordinary DoLayout path.
    /// </summary>
    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
        pdfLayoutParams.Bounds = param.Bounds;
        pdfLayoutParams.Format = param.Format;
        pdfLayoutParams.Page = param.Page;
        if (param.VerticalOffsets.Length == 1)
        {
            return this.DoLayout(pdfLayoutParams);
        }

        PdfPageBase pdfPageBase = param.Page;
        RectangleF rectangleF = param.Bounds;
        RectangleF rectangleF2 = this.Widget.GetBounds();
        rectangleF2.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.Page = pdfPageBase;

        // A section with a single page is treated as a fresh start, so the carried offset position
        // and leftover height are cleared.
        if (param.Page.Section.Count == 1)
        {
            this.offsetsExhausted = false;
            this.offsetIndex = 0;
            this.remainingHeight = 0f;
        }

        int pagesDone = 0;
        float overflow = 0f;
        float previousHeight = 0f;
        float measuredHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // Repeats while the offset at the stored index equals this offset; offsetIndex
            // advances on every pass and stays on the last index once all offsets are used.
            while (param.VerticalOffsets[this.offsetIndex] == offset)
            {
                // The first band starts at the requested Y; for example, Y 100 and offset 700 give
                // a band 600 high, which is also taken from the carried height. Later bands start
                // at the top, or are empty once offsets are exhausted.
                if (pagesDone != 0)
                {
                    rectangleF = this.offsetsExhausted ? RectangleF.Empty : new RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    rectangleF = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    this.remainingHeight = this.remainingHeight - (offset - param.Bounds.Y);
                }
                // Leftover height carried from earlier bands is added to this band.
                if (this.remainingHeight > 0f)
                {
                    rectangleF.Height += this.remainingHeight;
                }
                // Example: a band 900 high on a page with client height 800 is cut to 800, and
                // overflow keeps the other 100.
                if (rectangleF.Height > pdfPageBase.GetClientSize().Height)
                {
                    overflow = rectangleF.Height - pdfPageBase.GetClientSize().Height;
                    rectangleF.Height = pdfPageBase.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }

                previousHeight = rectangleF.Height;
                bool cancel = this.RaiseBeginPageLayout(pdfPageBase, ref rectangleF);
                EndPageLayoutEventArgs endPageLayoutEventArgs = null;
                // When the offset lies inside the page but the band plus overflow is taller than
                // it, MeasureHeight sets the band height. The subtraction below amounts to
                // assigning measuredHeight.
                if (offset < pdfPageBase.GetClientSize().Height && previousHeight + overflow > pdfPageBase.GetClientSize().Height)
                {
                    measuredHeight = this.MeasureHeight(rectangleF, rectangleF2, pdfPageBase);
                    rectangleF.Height -= rectangleF.Height - measuredHeight;
                }
                if (!cancel)
                {
                    state = this.LayoutOnPage(pdfPageBase, rectangleF, rectangleF2, pdfLayoutParams);
                    endPageLayoutEventArgs = this.RaiseEndPageLayout(state);
                    cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
                }
                // The carried height is the part of the band the pass did not use, plus the
                // overflow.
                this.remainingHeight = rectangleF.Height - state.Bounds.Height;
                this.remainingHeight += overflow;
                if (state.End || cancel)
                {
                    result = this.GetLayoutResult(state);
                    break;
                }

                rectangleF = this.GetLayoutBounds(pdfLayoutParams);
                rectangleF2 = this.AdvanceShapeBounds(rectangleF2, state);
                if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
                {
                    pdfPageBase = endPageLayoutEventArgs.NextPage;
                }
                else
                {
                    pdfPageBase = this.GetNextPage(pdfPageBase);
                }

                // Draws the leftover height on the following pages in slices of at most one client
                // height, moving the shape bounds down by each drawn height.
                if (offset < pdfPageBase.GetClientSize().Height && previousHeight + this.remainingHeight > pdfPageBase.GetClientSize().Height)
                {
                    // Adds back the part that MeasureHeight trimmed from the band.
                    this.remainingHeight += previousHeight - measuredHeight;
                    while (this.remainingHeight > 0f)
                    {
                        if (this.remainingHeight > pdfPageBase.GetClientSize().Height)
                        {
                            rectangleF = new RectangleF(0f, 0f, 0f, pdfPageBase.GetClientSize().Height);
                        }
                        else
                        {
                            rectangleF = new RectangleF(0f, 0f, 0f, this.remainingHeight);
                        }
                        state = this.LayoutOnPage(pdfPageBase, rectangleF, rectangleF2, pdfLayoutParams);
                        rectangleF2.Y = rectangleF2.Y + state.Bounds.Height;
                        rectangleF2.Height = rectangleF2.Height - state.Bounds.Height;
                        this.remainingHeight = this.remainingHeight - state.Bounds.Height;
                        // Rounding to whole units lets the loop reach zero instead of stopping on
                        // a tiny fractional remainder.
                        this.remainingHeight = (float)Math.Round((double)this.remainingHeight);
                        // Reuses the NextPage from the last end event when one was given;
                        // otherwise each slice takes the page after the current one.
                        if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
                        {
                            pdfPageBase = endPageLayoutEventArgs.NextPage;
                        }
                        else
                        {
                            pdfPageBase = this.GetNextPage(pdfPageBase);
                        }
                    }
                    this.remainingHeight = 0f;
                    overflow = 0f;
                }

                this.offsetIndex++;
                pagesDone++;
                // After the last offset the index is held at the final entry, later bands become
                // empty, and no height is carried.
                if (this.offsetIndex == offsetCount)
                {
                    this.offsetIndex--;
                    this.offsetsExhausted = true;
                    this.remainingHeight = 0f;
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
    /// A non-positive width or height is replaced by the client extent left after the bounds'
    /// origin; for example, client width 595 with X 50 gives width 545.
    /// </summary>
    protected virtual RectangleF ComputeBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.Page, state.Bounds);
    }

    /// <summary>
    /// Clips to the page bounds, draws the visible slice of the shape, and reports the height
    /// consumed and whether the shape is finished.
    /// </summary>
    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        LayoutState pagePoint = default(LayoutState);
        bounds = this.ComputeBounds(page, bounds, shapeBounds, param);

        float num = 1f;
        float num2 = 1f;
        bool flag = this.Fits(bounds, shapeBounds);
        // In one-page layout, with margins present and a non-empty shape, the shape is scaled to
        // the page size minus margins and always counts as fitting. For example, a page 600 wide
        // with margins of 50 and 50 and a shape 1000 wide gives a horizontal scale of 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f)
        {
            flag = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            num = width / shapeBounds.Width;
            num2 = height / shapeBounds.Height;
        }

        // Drawing is skipped only for FitElement breaks when the shape does not fit on the
        // starting page. Bounds then stay empty, so the next page receives the whole shape.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || flag || !ReferenceEquals(page, param.Page);
        bool finished = false;
        if (draw)
        {
            RectangleF rectangleF2 = this.GetDrawBounds(bounds, shapeBounds);
            this.DrawShape(page.Canvas, bounds, rectangleF2, num, num2);
            pagePoint.Bounds = this.ClampHeight(bounds, shapeBounds);
            // The 0.01 tolerance keeps rounding error from forcing an extra page.
            finished = bounds.Height + 0.01f >= shapeBounds.Height;
        }
        // One-page layout always ends after this pass, even if part of the shape was cut off.
        pagePoint.End = finished || param.Format.Layout == PdfLayoutType.OnePage;
        pagePoint.Page = page;
        return pagePoint;
    }

    private RectangleF AdvanceShapeBounds(RectangleF shapeBounds, LayoutState state)
    {
        RectangleF size = state.Bounds;
        shapeBounds.Y += size.Height;
        shapeBounds.Height -= size.Height;
        return shapeBounds;
    }

    /// <summary>
    /// The shape fits when its remaining height is at most the available height, within 0.01.
    /// </summary>
    private bool Fits(RectangleF bounds, RectangleF shapeBounds)
    {
        bool result = shapeBounds.Height <= bounds.Height + 0.01f;
        return result;
    }

    /// <summary>
    /// Shifts the drawing origin up by the height already drawn, so that part lies above the clip.
    /// For example, page Y 0 and shape Y 300 place the shape at Y -300.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }

    /// <summary>
    /// The consumed height is the smaller of the page height and the remaining shape height.
    /// </summary>
    private RectangleF ClampHeight(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Height = Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    /// <summary>
    /// Saving and restoring the canvas state stops the clip and scale from affecting later drawing,
    /// even if Draw throws. The scale is applied after the clip, so it affects only the draw
    /// location.
    /// </summary>
    private void DrawShape(PdfCanvas canvas, RectangleF clip, RectangleF location, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }
        PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.Widget.Draw(canvas, location.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Returns null when the widget does not ask for the event; callers then treat it as no cancel
    /// and no next page.
    /// </summary>
    private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs result = null;
        if (this.Widget.RaiseEndPageLayout)
        {
            PdfLayoutResult e = this.GetLayoutResult(state);
            result = new EndPageLayoutEventArgs(e);
            this.Widget.OnEndPageLayout(result);
        }
        return result;
    }

    /// <summary>
    /// Returns the handler's Cancel flag and copies back any bounds the handler set.
    /// </summary>
    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        if (this.Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
            this.Widget.OnBeginPageLayout(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }
        return result;
    }

    /// <summary>
    /// By default returns the band height unchanged, so the trim in LayoutHtml changes nothing
    /// unless a subclass overrides this.
    /// </summary>
    protected virtual float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        return bounds.Height;
    }
}
