/*
 * Draws a shape widget across one or more PDF pages, one clipped vertical slice per page, until
 * all of its height has been drawn or layout is cancelled. Layout and LayoutHtml both repeat the
 * same page cycle: a begin-page event that may cancel or change the bounds, then LayoutOnPage to
 * draw a slice, then an end-page event that may cancel or supply the next page, then ShiftBounds
 * to move the remaining shape window down. LayoutHtml also walks a list of vertical offsets. It
 * carries the offset index and the leftover height between slices in the instance fields anjn,
 * anjo and anjp, and resets them only when the section has exactly one page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : GridLayouterBase
{
    public ShapeWidgetLayouter(PdfShapeWidget widget)
        : base(widget)
    {
    }

    /// <summary>
    /// Returns the widget from jtu() as a PdfShapeWidget, or null if it is some other type.
    /// </summary>
    public PdfShapeWidget GetWidget()
    {
        return (this.jtu() as PdfShapeWidget);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        PdfPageBase pdfPageBase = param.Page;
        RectangleF bounds = param.Bounds;
        // For a template rotated 90 or 270 degrees whose bvc width is positive, width and height
        // are taken swapped from bvc: bvc 100x300 gives a shape 300 wide and 100 tall.
        RectangleF shapeBounds = this.GetWidget().GetBounds();
        PdfTemplate pdfTemplate = this.GetWidget() as PdfTemplate;
        if (pdfTemplate != null
            && (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90)
            && pdfTemplate.bvc.Width > 0f)
        {
            shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, pdfTemplate.bvc.Height, pdfTemplate.bvc.Width);
        }
        // The location is zeroed so that shapeBounds.Y counts how much of the shape has already
        // been drawn; ShiftBounds advances it after each page.
        shapeBounds.Location = PointF.Empty;
        // The page is preset so that if the first begin-page event cancels, the result still names
        // the starting page.
        LayoutState state = default(LayoutState);
        state.anjs = pdfPageBase;
        while (true)
        {
            bool cancel = this.OnBeginPageLayout(pdfPageBase, ref bounds);
            EndPageLayoutEventArgs endPageLayoutEventArgs = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(pdfPageBase, bounds, shapeBounds, param);
                endPageLayoutEventArgs = this.OnEndPageLayout(state);
                cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
            }
            // If the begin event cancelled, state still holds the previous page's values, and
            // those values form the result.
            if (state.anju || cancel)
            {
                break;
            }
            // The shape window moves down by the height drawn: a shape 500 tall with 300 drawn
            // becomes Y 300, Height 200.
            bounds = this.jtu(param);
            shapeBounds = this.ShiftBounds(shapeBounds, state);
            // A NextPage supplied by the end-page handler takes precedence over the page from jtx.
            if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
            {
                pdfPageBase = endPageLayoutEventArgs.NextPage;
            }
            else
            {
                pdfPageBase = this.jtx(pdfPageBase);
            }
        }
        return this.GetLayoutResult(state);
    }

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
        // With a single offset, layout is delegated to jtx with plain layout parameters.
        if (param.VerticalOffsets.Length == 1)
        {
            return this.jtx(pdfLayoutParams);
        }
        PdfPageBase pdfPageBase = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = this.GetWidget().GetBounds();
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.anjs = pdfPageBase;
        if (param.Page.Section.Count == 1)
        {
            this.anjp = false;
            this.anjn = 0;
            this.anjo = 0f;
        }
        int processed = 0;
        float overflow = 0f;
        float boundsHeight = 0f;
        float layoutHeight = 0f;
        int count = param.VerticalOffsets.Length;
        float[] verticalOffsets = param.VerticalOffsets;
        EndPageLayoutEventArgs endPageLayoutEventArgs = null;
        for (int index = 0; index < verticalOffsets.Length; index++)
        {
            float offset = verticalOffsets[index];
            // Each pass advances anjn, so this inner loop runs while the offset at the current
            // index equals this offset.
            while (param.VerticalOffsets[this.anjn] == offset)
            {
                // The first slice spans from the top of the bounds down to the offset, for example
                // Y 50 and offset 400 give height 350, and anjo is reduced by the same 350.
                if (processed == 0)
                {
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    this.anjo -= offset - param.Bounds.Y;
                }
                else if (this.anjp)
                {
                    // Empty bounds make ComputeBounds fill the slice to the page's full client
                    // area.
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF(0f, 0f, 0f, offset);
                }
                if (this.anjo > 0f)
                {
                    bounds.Height += this.anjo;
                }
                // The height is capped to the page's client height and the excess is kept as
                // overflow: 900 against 800 gives height 800 and overflow 100.
                if (bounds.Height > pdfPageBase.GetClientSize().Height)
                {
                    overflow = bounds.Height - pdfPageBase.GetClientSize().Height;
                    bounds.Height = pdfPageBase.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }
                boundsHeight = bounds.Height;
                bool cancel = this.OnBeginPageLayout(pdfPageBase, ref bounds);
                endPageLayoutEventArgs = null;
                // GetHeight may shorten a slice that, with its overflow, exceeds the page; the
                // base version returns bounds.Height, so the height stays unchanged.
                if (offset < pdfPageBase.GetClientSize().Height && boundsHeight + overflow > pdfPageBase.GetClientSize().Height)
                {
                    layoutHeight = this.GetHeight(bounds, shapeBounds, pdfPageBase);
                    bounds.Height -= bounds.Height - layoutHeight;
                }
                if (!cancel)
                {
                    state = this.LayoutOnPage(pdfPageBase, bounds, shapeBounds, pdfLayoutParams);
                    endPageLayoutEventArgs = this.OnEndPageLayout(state);
                    cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
                }
                // The carry-over becomes the undrawn part of the slice plus the overflow: a slice
                // of 800 with 600 drawn and overflow 100 gives 300.
                this.anjo = bounds.Height - state.anjt.Height;
                this.anjo += overflow;
                if (state.anju || cancel)
                {
                    // result is assigned only here, so the method returns null unless a slice
                    // finishes or is cancelled.
                    result = this.GetLayoutResult(state);
                    break;
                }
                bounds = this.jtu(pdfLayoutParams);
                shapeBounds = this.ShiftBounds(shapeBounds, state);
                if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
                {
                    pdfPageBase = endPageLayoutEventArgs.NextPage;
                }
                else
                {
                    pdfPageBase = this.jtx(pdfPageBase);
                }
                // When the carried height still exceeds the new page, it is drawn in chunks no
                // taller than one page, and no begin or end events are raised for them.
                if (offset < pdfPageBase.GetClientSize().Height && boundsHeight + this.anjo > pdfPageBase.GetClientSize().Height)
                {
                    this.anjo += boundsHeight - layoutHeight;
                    while (this.anjo > 0f)
                    {
                        if (this.anjo > pdfPageBase.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0f, 0f, 0f, pdfPageBase.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0f, 0f, 0f, this.anjo);
                        }
                        state = this.LayoutOnPage(pdfPageBase, bounds, shapeBounds, pdfLayoutParams);
                        shapeBounds.Y += state.anjt.Height;
                        shapeBounds.Height -= state.anjt.Height;
                        this.anjo -= state.anjt.Height;
                        // Rounding ends the loop once less than half a point remains, for example
                        // 0.3 rounds to 0.
                        this.anjo = (float)Math.Round((double)this.anjo);
                        if (endPageLayoutEventArgs != null && endPageLayoutEventArgs.NextPage != null)
                        {
                            pdfPageBase = endPageLayoutEventArgs.NextPage;
                        }
                        else
                        {
                            pdfPageBase = this.jtx(pdfPageBase);
                        }
                    }
                    this.anjo = 0f;
                    overflow = 0f;
                }
                this.anjn++;
                processed++;
                // Past the last offset, the index is held at the last entry and anjp is set, so
                // later slices use empty bounds with no carry-over.
                if (this.anjn == count)
                {
                    this.anjn--;
                    this.anjp = true;
                    this.anjo = 0f;
                }
            }
            if (state.anju)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Non-positive width or height is replaced by the canvas client size left after the bounds
    /// origin: client height 800 and Y 100 give 700. The base version does not use shapeBounds or
    /// param.
    /// </summary>
    protected virtual RectangleF ComputeBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        SizeF sizeF;
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        sizeF = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0f ? bounds.Width : sizeF.Width - bounds.X;
        bounds.Height = bounds.Height > 0f ? bounds.Height : sizeF.Height - bounds.Y;
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfLayoutResult result = new PdfLayoutResult(state.anjs, state.anjt);
        return result;
    }

    /// <summary>
    /// Fills in the bounds, decides whether and how to draw, draws the slice, and reports the page,
    /// the drawn rectangle in anjt and whether the shape is done in anju.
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
        LayoutState result = default(LayoutState);
        bounds = this.ComputeBounds(page, bounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = this.FitsBounds(bounds, shapeBounds);
        // For one-page layout, the shape is scaled to the page minus margins and is treated as
        // fitting: a page 612 wide with 36 margins each side gives 540, so a shape 1080 wide gets
        // scaleX 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f)
        {
            fits = true;
            SizeF sizeF = page.ActualSize;
            float width = sizeF.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = sizeF.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }
        // With FitElement break, a shape that does not fit is skipped on the starting page but
        // drawn on later pages. A skipped slice leaves anjt empty and anju false, so the next page
        // retries with the same shape window.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool finished = false;
        if (draw)
        {
            this.DrawShape(page.Canvas, bounds, this.GetDrawBounds(bounds, shapeBounds), scaleX, scaleY);
            result.anjt = this.ClipHeight(bounds, shapeBounds);
            // The 0.01 tolerance keeps a float rounding shortfall from forcing an extra page.
            finished = (bounds.Height + 0.01f >= shapeBounds.Height);
        }
        // One-page layout always ends after the first page, drawn or not.
        result.anju = finished || param.Format.Layout == PdfLayoutType.OnePage;
        result.anjs = page;
        return result;
    }

    /// <summary>
    /// Advances the remaining shape window by the height drawn on the page just laid out.
    /// </summary>
    private RectangleF ShiftBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF layoutBounds = state.anjt;
        bounds.Y += layoutBounds.Height;
        bounds.Height -= layoutBounds.Height;
        return bounds;
    }

    private bool FitsBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        bool result = shapeBounds.Height <= bounds.Height + 0.01f;
        return result;
    }

    /// <summary>
    /// Moves the drawing origin up by the part already drawn, so the next part lands at the top of
    /// the clip: bounds Y 0 and shape Y 300 draw the shape at Y -300.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF rectangleF = bounds;
        rectangleF.Y -= shapeBounds.Y;
        rectangleF.Height += shapeBounds.Y;
        return rectangleF;
    }

    /// <summary>
    /// The drawn height is the smaller of the slice and the shape left: bounds 800 and 200
    /// remaining give 200.
    /// </summary>
    private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Height = Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    /// <summary>
    /// The clip is set before the scale, so it is in unscaled page coordinates. Restore in finally
    /// removes both the clip and the scale even if Draw throws.
    /// </summary>
    private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }

        PdfGraphicsState state = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.GetWidget().Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when the widget does not raise end-page events; callers treat null as no cancel
    /// and no next page.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs result = null;
        if (this.GetWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult layoutResult = this.GetLayoutResult(state);
            result = new EndPageLayoutEventArgs(layoutResult);
            this.GetWidget().bsu(result);
        }
        return result;
    }

    /// <summary>
    /// The handler can replace the bounds through the ref parameter as well as cancel the page.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        if (this.GetWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs beginPageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
            this.GetWidget().bsu(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }
        return result;
    }

    /// <summary>
    /// Hook for shortening an overflowing slice in LayoutHtml; the base version keeps the full
    /// height.
    /// </summary>
    protected virtual float GetHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        float height = bounds.Height;
        return height;
    }
}
