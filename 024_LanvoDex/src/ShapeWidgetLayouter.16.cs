/*
 * Lays out a shape widget over one or more pages, drawing on each page the vertical slice of the
 * shape that fits the available bounds. LayoutPage and LayoutHtml both loop over pages, raising
 * the widget's begin and end page events around LayoutOnPage. After each page they shift the
 * shape-space rectangle down by the height just drawn, so the next page continues where the last
 * stopped. LayoutHtml follows a list of vertical offsets and carries leftover height across calls
 * in the fields ajfz, ajfy and ajga. LayoutOnPage clips the canvas, may scale it, and returns a
 * LayoutState whose ajgf flag ends the loops.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : GridLayouterBase
{
    public ShapeWidgetLayouter(PdfShapeWidget widget)
        : base(widget)
    {
    }

    public PdfShapeWidget ShapeWidget
    {
        get
        {
            return jcl() as PdfShapeWidget;
        }
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = ShapeWidget.GetBounds();

        // For a template rotated by 90 or 270 degrees with a positive bju width, the shape's width
        // and height come from bju swapped. For example, a bju of 200 by 100 gives a shape 100
        // wide and 200 high.
        PdfTemplate template = ShapeWidget as PdfTemplate;
        if (template != null
            && (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
            && template.bju.Width > 0f)
        {
            shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.bju.Height, template.bju.Width);
        }

        // The shape rectangle is kept in the shape's own coordinates, starting at 0,0, so its Y
        // tells how much of the shape has already been placed.
        shapeBounds.Location = PointF.Empty;
        LayoutState state = default(LayoutState);
        state.ajgd = page;

        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, shapeBounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // The loop stops when LayoutOnPage reports the shape finished (ajgf), or when either
            // event handler cancels.
            if (state.ajgf || cancel)
            {
                break;
            }

            bounds = jcl(param);
            shapeBounds = ShiftBounds(shapeBounds, state);

            // An end-page handler can choose the next page; otherwise jco supplies it.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = jco(page);
            }
        }

        return GetLayoutResult(state);
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;

        // With a single offset there is nothing to split, so layout goes through
        // jco(layoutParams).
        if (param.VerticalOffsets.Length == 1)
        {
            return jco(layoutParams);
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = ShapeWidget.GetBounds();
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.ajgd = page;

        // The carried fields are reset only when the section holds one page, so a later call in
        // the same section continues from the previous call's state.
        if (param.Page.Section.Count == 1)
        {
            ajga = false;
            ajfy = 0;
            ajfz = 0f;
        }

        int pageCount = 0;
        float overflow = 0f;
        float requestedHeight = 0f;
        float measuredHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;

        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];

            // The body runs only while the stored index ajfy points at an entry equal to the
            // current offset. Once ajfy is clamped at the last index, this repeats for the final
            // offset until the layout finishes or is cancelled.
            while (param.VerticalOffsets[ajfy] == offset)
            {
                if (pageCount != 0)
                {
                    // After the first page, ajga being set means every offset has been used, and
                    // empty bounds let ComputeBounds fill the whole client area.
                    bounds = ajga ? RectangleF.Empty : new RectangleF(0f, 0f, 0f, offset);
                }
                else
                {
                    // The first slice runs from param.Bounds.Y down to the offset. For example, Y
                    // 100 and offset 800 give a height of 700, and ajfz is lowered by that 700.
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    ajfz = ajfz - (offset - param.Bounds.Y);
                }

                if (ajfz > 0f)
                {
                    bounds.Height += ajfz;
                }

                // Height beyond the page's client height is kept in overflow and added back into
                // ajfz after drawing. For example, 1000 on a 792-high page draws 792 and keeps
                // 208.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }

                requestedHeight = bounds.Height;
                bool cancel = OnBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs endArgs = null;

                // This sets bounds.Height to the measured height. The base MeasureHeight returns
                // bounds.Height unchanged, so only an override alters it.
                if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
                {
                    measuredHeight = MeasureHeight(bounds, shapeBounds, page);
                    bounds.Height -= bounds.Height - measuredHeight;
                }

                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    endArgs = OnEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }

                // ajfz becomes whatever height was offered but not drawn, plus any clamped
                // overflow. This carries over to the next slice.
                ajfz = bounds.Height - state.ajge.Height;
                ajfz += overflow;

                if (state.ajgf || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                bounds = jcl(layoutParams);
                shapeBounds = ShiftBounds(shapeBounds, state);

                if (endArgs != null && endArgs.NextPage != null)
                {
                    page = endArgs.NextPage;
                }
                else
                {
                    page = jco(page);
                }

                // When the carried height no longer fits the new page, it is drawn out across
                // following pages in chunks of at most one client height. The shape rectangle is
                // advanced by each drawn height, and the remainder is rounded so the loop ends on
                // whole units.
                if (offset < page.GetClientSize().Height && requestedHeight + ajfz > page.GetClientSize().Height)
                {
                    ajfz += requestedHeight - measuredHeight;

                    while (ajfz > 0f)
                    {
                        if (ajfz > page.GetClientSize().Height)
                        {
                            bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            bounds = new RectangleF(0f, 0f, 0f, ajfz);
                        }

                        state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.ajge.Height;
                        shapeBounds.Height -= state.ajge.Height;
                        ajfz -= state.ajge.Height;
                        ajfz = (float)Math.Round(ajfz);

                        if (endArgs != null && endArgs.NextPage != null)
                        {
                            page = endArgs.NextPage;
                        }
                        else
                        {
                            page = jco(page);
                        }
                    }

                    ajfz = 0f;
                    overflow = 0f;
                }

                ajfy++;
                pageCount++;

                // Past the last offset, ajfy stays on the last index and ajga makes later slices
                // use full-page bounds.
                if (ajfy == offsetCount)
                {
                    ajfy--;
                    ajga = true;
                    ajfz = 0f;
                }
            }

            if (state.ajgf)
            {
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// Zero or negative width or height is replaced by the space left on the canvas from the
    /// bounds' origin. For example, client width 595 and X 20 give 575.
    /// </summary>
    protected virtual RectangleF ComputeBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.ajgd, state.ajge);
    }

    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        LayoutState state = default(LayoutState);
        bounds = ComputeBounds(page, bounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = FitsInBounds(bounds, shapeBounds);

        // One-page layout forces a draw and scales the shape to the page size less margins. For
        // example, a 612-wide page with 36 margins gives a width of 540, so a 1080-wide shape gets
        // a scaleX of 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f)
        {
            fits = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }

        // With FitElement, a shape that does not fit is skipped on the starting page. State then
        // keeps an empty drawn rectangle, so ShiftBounds moves nothing and the whole shape is
        // tried on the next page.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool complete = false;

        if (draw)
        {
            RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
            DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            state.ajge = ClipHeight(bounds, shapeBounds);
            // The 0.01 tolerance stops float rounding from leaving a sliver that would force one
            // more page.
            complete = bounds.Height + 0.01f >= shapeBounds.Height;
        }

        // One-page layout always counts as finished after one pass.
        state.ajgf = complete || param.Format.Layout == PdfLayoutType.OnePage;
        state.ajgd = page;
        return state;
    }

    /// <summary>
    /// This moves the shape window past what was drawn. For example, a 1000-high shape with 700
    /// drawn becomes Y 700 and Height 300.
    /// </summary>
    private RectangleF ShiftBounds(RectangleF shapeBounds, LayoutState state)
    {
        RectangleF drawn = state.ajge;
        shapeBounds.Y += drawn.Height;
        shapeBounds.Height -= drawn.Height;
        return shapeBounds;
    }

    private bool FitsInBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        return shapeBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// The drawing origin is moved up by the shape's consumed height so the next unplaced part
    /// lands at bounds.Y. For example, bounds Y 50 and shape Y 700 give a draw Y of -650, and the
    /// clip hides the part already placed.
    /// </summary>
    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }

    /// <summary>
    /// The reported drawn rectangle is never taller than what remains of the shape.
    /// </summary>
    private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Height = Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        // Saving the state and restoring it in finally keeps the clip and scale from affecting
        // later drawing on the same canvas, even if Draw throws. The clip is set before scaling,
        // so it uses unscaled page coordinates.
        PdfGraphicsState graphicsState = canvas.Save();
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
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Returns null when end events are not raised. Callers treat null as neither cancelled nor
    /// redirected.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndPageLayoutEventArgs args = null;

        if (ShapeWidget.RaiseEndPageLayout)
        {
            PdfLayoutResult result = GetLayoutResult(state);
            args = new EndPageLayoutEventArgs(result);
            ShapeWidget.bgz(args);
        }

        return args;
    }

    /// <summary>
    /// A begin-page handler may replace the bounds and cancel the page. When cancelled, the callers
    /// skip LayoutOnPage for that page.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;

        if (ShapeWidget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            ShapeWidget.bgz(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }

        return cancel;
    }

    /// <summary>
    /// The base version returns the offered height; LayoutHtml uses it to shrink the slice when the
    /// content exceeds the page.
    /// </summary>
    protected virtual float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        return bounds.Height;
    }
}
