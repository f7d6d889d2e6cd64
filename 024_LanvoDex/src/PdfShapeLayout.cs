/*
 * Lays out a shape widget onto PDF pages, splitting it across as many pages as needed and drawing
 * each slice clipped to the space available on that page. Both LayoutInternal overloads run the
 * same per-page loop: raise the begin event, call LayoutOnPage to draw one slice, raise the end
 * event, then shrink the remaining shape bounds by the height just used and move to the next page.
 * The HTML-to-PDF overload also places page breaks at caller-supplied vertical offsets and keeps
 * progress in the layoutRestarted, offsetIndex and pageBreakOffset fields. Drawing state is saved
 * and restored around every slice, so clipping and scaling never carry over to later content.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PdfShapeLayout : GridLayoutBase
{
    public PdfShapeLayout(PdfShapeWidget widget)
        : base(widget)
    {

    }

    /// <summary>
    /// Casts the base widget, so it is null if the base holds something that is not a
    /// PdfShapeWidget.
    /// </summary>
    public PdfShapeWidget ShapeWidget
    {
        get { return Widget as PdfShapeWidget; }
    }

    /// <summary>
    /// Loops page by page until a slice finishes the shape or an event handler cancels. If the
    /// begin event cancels on the first page, the result carries that page and empty bounds.
    /// </summary>
    protected override PdfLayoutResult LayoutInternal(PdfLayoutParams param)
    {
        PdfPageBase pdfPageBase = null;
        RectangleF rectangleF = RectangleF.Empty, rectangleF1;
        PdfTemplate pdfTemplate = null;
        LayoutState state;
        bool b;
        EndPageLayoutEventArgs endPageLayoutEventArgs = null;
        PdfLayoutResult pdfLayoutResult;

        if (param == null)
        {
            throw new ArgumentNullException("A_0");
        }

        pdfPageBase = param.Page;
        rectangleF = param.Bounds;
        rectangleF1 = ShapeWidget.GetBounds();
        // For a template rotated 90 or 270 degrees, width and height are swapped from OriginalSize
        // so that the vertical split uses the rotated height.
        if (ShapeWidget is PdfTemplate)
        {
            pdfTemplate = ShapeWidget as PdfTemplate;

            if (pdfTemplate != null
                && (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270)
                && pdfTemplate.OriginalSize.Width > 0f)
            {
                rectangleF1 = new RectangleF(rectangleF1.X, rectangleF1.Y, pdfTemplate.OriginalSize.Height, pdfTemplate.OriginalSize.Width);
            }
        }

        // Shape bounds are tracked relative to the shape itself: Y becomes the amount already
        // placed and Height the amount still left.
        rectangleF1.Location = PointF.Empty;
        state = default(LayoutState);
        state.Page = pdfPageBase;

        while (true)
        {
            b = BeginPageLayout(pdfPageBase, ref rectangleF);
            endPageLayoutEventArgs = null;
            if (!b)
            {
                state = LayoutOnPage(pdfPageBase, rectangleF, rectangleF1, param);
                endPageLayoutEventArgs = EndPageLayout(state);
                b = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
            }

            if (state.Finished || b)
            {
                break;
            }

            // The next page gets fresh bounds, and the shape bounds move down by the slice height,
            // e.g. Y 0 and Height 1000 with a 700 slice become Y 700 and Height 300.
            rectangleF = GetSlideRectangleF(param);
            rectangleF1 = GetRemainingBounds(rectangleF1, state);
            if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
            {
                pdfPageBase = CreateNextPage(pdfPageBase);
            }
            else
            {
                pdfPageBase = endPageLayoutEventArgs.NextPage;
            }
        }

        pdfLayoutResult = GetLayoutResult(state);
        return pdfLayoutResult;
    }

    /// <summary>
    /// Splits the shape at the vertical offsets in param, where each offset marks where the content
    /// should break. A single offset uses the ordinary Layout path. It returns null if no step
    /// marks the layout finished.
    /// </summary>
    protected override PdfLayoutResult LayoutInternal(HtmlToPdfLayoutParams param)
    {
        PdfLayoutParams pdfLayoutsParams = null;
        PdfPageBase pdfPageBase = null;
        RectangleF rectangleF = RectangleF.Empty, rectangleF1;
        PdfLayoutResult pdfLayourTResult = null;
        LayoutState state;
        int counter = 0;
        float overflow = 0f, previousHeight = 0f, availableHeight = 0f;
        int count;
        float offset;
        float[] offsets = null;
        bool isCompleted;
        EndPageLayoutEventArgs endPageLayoutEventArgs = null;

        if (param == null)
        {
            throw new ArgumentNullException("A_0");
        }

        pdfLayoutsParams = new PdfLayoutParams();
        pdfLayoutsParams.Bounds = param.Bounds;
        pdfLayoutsParams.Format = param.Format;
        pdfLayoutsParams.Page = param.Page;

        if (param.VerticalOffsets.Length == 1)
        {
            return Layout(pdfLayoutsParams);
        }

        pdfPageBase = param.Page;
        rectangleF = param.Bounds;
        rectangleF1 = ShapeWidget.GetBounds();
        rectangleF1.Location = PointF.Empty;
        pdfLayourTResult = null;
        state = default(LayoutState);
        state.Page = pdfPageBase;

        // The fields persist across calls and are reset only when the section's Count is 1, so
        // later pages continue from the previous offset index and leftover page-break space.
        if (param.Page.Section.Count == 1)
        {
            layoutRestarted = false;
            offsetIndex = 0;
            pageBreakOffset = 0f;
        }

        counter = 0;
        overflow = 0f;
        previousHeight = 0f;
        availableHeight = 0f;
        count = param.VerticalOffsets.Length;
        offsets = param.VerticalOffsets;
        for (int j = 0; j < offsets.Length; j++)
        {
            offset = offsets[j];
            // Each pass consumes one offset index. The loop continues while the value at
            // offsetIndex equals the outer offset, so duplicate offsets are handled in the same
            // run.
            while (param.VerticalOffsets[offsetIndex] == offset)
            {
                if (counter == 0)
                {
                    // The first slice runs from the top of the bounds down to the first offset,
                    // e.g. Bounds.Y 50 and offset 700 give height 650. Later non-restarted slices
                    // use the offset as a height from the page top.
                    rectangleF = new RectangleF(0.0f, param.Bounds.Y, 0.0f, offset - param.Bounds.Y);
                    pageBreakOffset -= offset - param.Bounds.Y;
                }
                else if (layoutRestarted)
                {
                    // After the offsets run out, empty bounds make AdjustPageWidgetSize fill the
                    // whole client area of each further page.
                    rectangleF = RectangleF.Empty;
                }
                else
                {
                    rectangleF = new RectangleF(0.0f, 0.0f, 0.0f, offset);
                }

                if (pageBreakOffset > 0f)
                {
                    rectangleF.Height += pageBreakOffset;
                }

                // Height beyond the page client area is clamped and kept in overflow, then carried
                // into pageBreakOffset after the slice is drawn.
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
                isCompleted = BeginPageLayout(pdfPageBase, ref rectangleF);
                endPageLayoutEventArgs = null;
                if (offset < pdfPageBase.GetClientSize().Height
                    && previousHeight + overflow > pdfPageBase.GetClientSize().Height)
                {
                    availableHeight = GetAvailableHeight(rectangleF, rectangleF1, pdfPageBase);
                    rectangleF.Height -= rectangleF.Height - availableHeight;
                }

                if (!isCompleted)
                {
                    state = LayoutOnPage(pdfPageBase, rectangleF, rectangleF1, pdfLayoutsParams);
                    endPageLayoutEventArgs = EndPageLayout(state);
                    isCompleted = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
                }

                // pageBreakOffset becomes the unused part of the slice plus any overflow. This is
                // the space the next slice must still cover.
                pageBreakOffset = rectangleF.Height - state.Bounds.Height;
                pageBreakOffset += overflow;

                if (state.Finished || isCompleted)
                {
                    pdfLayourTResult = GetLayoutResult(state);
                    break;
                }

                rectangleF = GetSlideRectangleF(pdfLayoutsParams);
                rectangleF1 = GetRemainingBounds(rectangleF1, state);
                if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
                {
                    pdfPageBase = CreateNextPage(pdfPageBase);
                }
                else
                {
                    pdfPageBase = endPageLayoutEventArgs.NextPage;
                }

                // When that carried space is larger than the new page, it is drawn in chunks of at
                // most one page height across successive pages. Rounding keeps small float
                // remainders from adding an extra chunk.
                if (offset < pdfPageBase.GetClientSize().Height
                    && previousHeight + pageBreakOffset > pdfPageBase.GetClientSize().Height)
                {
                    pageBreakOffset += previousHeight - availableHeight;
                    while (pageBreakOffset > 0f)
                    {
                        if (pageBreakOffset > pdfPageBase.GetClientSize().Height)
                        {
                            rectangleF = new RectangleF(0.0f, 0.0f, 0.0f, pdfPageBase.GetClientSize().Height);
                        }
                        else
                        {
                            rectangleF = new RectangleF(0.0f, 0.0f, 0.0f, pageBreakOffset);
                        }

                        state = LayoutOnPage(pdfPageBase, rectangleF, rectangleF1, pdfLayoutsParams);
                        rectangleF1.Y = rectangleF1.Y + state.Bounds.Height;
                        rectangleF1.Height = rectangleF1.Height - state.Bounds.Height;
                        pageBreakOffset = pageBreakOffset - state.Bounds.Height;
                        pageBreakOffset = (float)Math.Round(pageBreakOffset);

                        if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
                        {
                            pdfPageBase = CreateNextPage(pdfPageBase);
                        }
                        else
                        {
                            pdfPageBase = endPageLayoutEventArgs.NextPage;
                        }
                    }

                    pageBreakOffset = 0f;
                    overflow = 0f;
                }

                offsetIndex++;
                counter++;
                // Reaching the end of the offsets pins the index to the last entry and switches to
                // restarted mode, so remaining pages are filled in full.
                if (offsetIndex == count)
                {
                    offsetIndex--;
                    layoutRestarted = true;
                    pageBreakOffset = 0f;
                }
            }

            if (state.Finished)
            {
                break;
            }
        }
        return pdfLayourTResult;
    }

    /// <summary>
    /// A width or height of zero or less is replaced with the client size minus the origin, e.g.
    /// client 595x842 and bounds (0,0,0,300) become width 595 and height 300.
    /// </summary>
    protected virtual RectangleF AdjustPageWidgetSize(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException("A_0");
        }
        SizeF sizeF = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0.0f ? bounds.Width : sizeF.Width - bounds.X;
        bounds.Height = bounds.Height > 0.0f ? bounds.Height : sizeF.Height - bounds.Y;
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.Page, state.Bounds);
    }

    /// <summary>
    /// Draws one slice of the shape and reports the height it used and whether the shape is done.
    /// OnePage layout always finishes after the first slice.
    /// </summary>
    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        LayoutState state;
        bool isFit;
        float scaleX;
        float ScaleY;
        RectangleF drawBounds;
        bool isDraw;
        bool isCompleted;

        if (page == null)
        {
            throw new ArgumentNullException("A_0");
        }
        if (param == null)
        {
            throw new ArgumentNullException("A_0");
        }

        state = default(LayoutState);
        bounds = AdjustPageWidgetSize(page, bounds, shapeBounds, param);
        scaleX = 1f;
        ScaleY = 1f;
        isFit = FitsInBounds(bounds, shapeBounds);
        // OnePage layout with page margins scales the whole shape into the page area inside the
        // margins, e.g. width 612 with 36-point margins gives 540, and a 1080-wide shape gives
        // scaleX 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f && shapeBounds.Height > 0f)
        {
            isFit = true;
            float a = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float b = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = a / shapeBounds.Width;
            ScaleY = b / shapeBounds.Height;
        }

        // With the FitElement break, a shape that does not fit is not drawn on the starting page.
        // The state then keeps zero height and is not finished, so the shape starts fresh on the
        // next page.
        isDraw = param.Format.Break != PdfLayoutBreakType.FitElement || isFit || page != param.Page;
        isCompleted = false;
        if (isDraw)
        {
            drawBounds = GetDrawBounds(bounds, shapeBounds);
            DrawOnCanvas(page.Canvas, bounds, drawBounds, scaleX, ScaleY);
            state.Bounds = GetOutOfBoundsSafe(bounds, shapeBounds);
            // The 0.01 tolerance stops float rounding from creating an extra, nearly empty page.
            isCompleted = bounds.Height + 0.01f >= shapeBounds.Height;
        }

        state.Finished = isCompleted || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page = page;
        return state;
    }

    private RectangleF GetRemainingBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF rectangleF = state.Bounds;
        bounds.Y += rectangleF.Height;
        bounds.Height -= rectangleF.Height;
        return bounds;
    }

    private bool FitsInBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        return shapeBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// Moves the drawing origin up by the height already placed, so that the clip shows only the
    /// next part of the shape, e.g. shape Y 500 draws at Y -500.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF rectangleF = bounds;
        rectangleF.Y -= shapeBounds.Y;
        rectangleF.Height += shapeBounds.Y;
        return rectangleF;
    }

    /// <summary>
    /// The height consumed is the smaller of the space on the page and the part of the shape still
    /// left.
    /// </summary>
    private RectangleF GetOutOfBoundsSafe(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF rectangleF = bounds;
        rectangleF.Height = Math.Min(rectangleF.Height, shapeBounds.Height);
        return rectangleF;
    }

    /// <summary>
    /// The clip is set before any scale transform, so it stays in page units. Restoring in finally
    /// removes the clip and scale even if Draw throws.
    /// </summary>
    private void DrawOnCanvas(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("A_0");
        }
        PdfGraphicsState pdfGraphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            ShapeWidget.Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(pdfGraphicsState);
        }
    }

    /// <summary>
    /// Returns null when the widget does not raise end events. Callers treat null as no cancel and
    /// no chosen next page.
    /// </summary>
    private EndPageLayoutEventArgs EndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs result = null;
        if (ShapeWidget.RaiseEndPageLayout)
        {
            PdfLayoutResult result2 = GetLayoutResult(state);
            EndPageLayoutEventArgs endPageLayoutEventArgs = new EndPageLayoutEventArgs(result2);
            ShapeWidget.OnPageLayout(endPageLayoutEventArgs);
            result = endPageLayoutEventArgs;
        }
        return result;
    }

    /// <summary>
    /// A handler can cancel this page or replace the bounds through the ref parameter. Without the
    /// event, the result is always false and the bounds are left unchanged.
    /// </summary>
    private bool BeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        if (ShapeWidget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
            ShapeWidget.OnPageLayout(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }
        return result;
    }

    /// <summary>
    /// Default hook used when a slice runs past the page: it keeps the whole height. Subclasses can
    /// return less to make room.
    /// </summary>
    protected virtual float GetAvailableHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        return bounds.Height;
    }
}
