/*
 * Lays out a shape widget across one or more PDF pages, drawing one vertical slice per page. Both
 * layout entry points run the same loop: raise the begin-page event, call LayoutOnPage (which
 * widens the paint bounds, decides whether to draw, draws clipped and scaled, and records the used
 * bounds and a finished flag in a LayoutState), raise the end-page event, then shift the remaining
 * shape bounds down and move to the next page. The HTML-to-PDF overload drives this loop from a
 * list of vertical offsets. It carries its offset index, leftover height and an end flag between
 * calls in the fields acdh, acdi and acdj.
 */
using System;
using System.Linq;
using LanvoDex.Widget;
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Barcode;
using LanvoDex.Tables;
using System.Drawing.Drawing2D;

internal partial class ShapeWidgetLayouter : ElementLayouter
{
    public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget element)
        : base(element)
    {
    }

    /// <summary>
    /// Returns the element from gft() cast to a shape widget, or null when it is some other type.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget Shape()
    {
        return (object)gft() as LanvoDex.Graphics.PdfShapeWidget;
    }

    /// <summary>
    /// Repeats per-page layout until LayoutOnPage reports the shape finished or an event handler
    /// cancels, then returns the last page and used bounds.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF currentBounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = Shape().GetBounds();
        // For a template rotated 90 or 270 degrees, the bounds take alul's width and height
        // swapped, but only when alul.Width is positive; alul 200 wide by 100 high gives bounds
        // 100 wide by 200 high.
        if ((object)Shape() is LanvoDex.Graphics.PdfTemplate)
        {
            LanvoDex.Graphics.PdfTemplate template = (object)Shape() as LanvoDex.Graphics.PdfTemplate;
            if (template != null
                && (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270 || template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90)
                && template.alul.Width > 0f)
            {
                shapeBounds = new System.Drawing.RectangleF(shapeBounds.X, shapeBounds.Y, template.alul.Height, template.alul.Width);
            }
        }
        // The location is zeroed so that shapeBounds.Y measures how much of the shape earlier
        // pages have already consumed.
        shapeBounds.Location = System.Drawing.PointF.Empty;
        // The state starts with the first page so that a cancel before any drawing still yields a
        // result naming that page, with empty bounds.
        LayoutState state = default(LayoutState);
        state.acdm = page;
        while (true)
        {
            // A begin-page handler may replace currentBounds through the ref parameter or cancel
            // the page.
            bool cancel = OnBeginPageLayout(page, ref currentBounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, currentBounds, shapeBounds, param);
                args = OnEndPageLayout(state);
                cancel = args != null && args.Cancel;
            }
            if (state.acdo || cancel)
            {
                break;
            }
            // The next page's bounds come from gft(param), and the shape is shifted by the used
            // height: a 500-high shape with 300 used becomes Y 300, height 200.
            currentBounds = gft(param);
            shapeBounds = ShiftBounds(shapeBounds, state);
            // A NextPage set by the end-page handler takes precedence over the page from gfw.
            if (args == null || args.NextPage == null)
            {
                page = gfw(page);
            }
            else
            {
                page = args.NextPage;
            }
        }
        return GetLayoutResult(state);
    }

    /// <summary>
    /// Copies bounds, format and page into plain layout params; with exactly one vertical offset it
    /// hands off to gfw instead of slicing.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        if (param.VerticalOffsets.Length == 1)
        {
            return gfw(layoutParams);
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF currentBounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = Shape().GetBounds();
        shapeBounds.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.acdm = page;
        // The carried fields are reset only when the section holds one page, so later pages
        // continue from the values left by the previous call.
        if (param.Page.Section.Count == 1)
        {
            acdj = false;
            acdh = 0;
            acdi = 0f;
        }
        int processed = 0;
        float overflow = 0f;
        float startHeight = 0f;
        float layoutHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = (float)offsets[index];
            // Lays out one piece per pass while the offset at index acdh equals the current
            // offset; acdh advances after each piece.
            while (param.VerticalOffsets[acdh] == offset)
            {
                // The first piece starts at param.Bounds.Y and reaches the offset. Bounds.Y 50 and
                // offset 700 give Y 50 and height 650, and acdi is reduced by 650. Later pieces
                // start at 0 with the offset as height, or are empty once acdj is set, which
                // GetPaintBounds widens to the full client area.
                if (processed != 0)
                {
                    if (acdj)
                    {
                        currentBounds = System.Drawing.RectangleF.Empty;
                    }
                    else
                    {
                        currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
                    }
                }
                else
                {
                    currentBounds = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    acdi = acdi - (offset - param.Bounds.Y);
                }
                // Positive height left over from the previous piece lengthens this one.
                if (acdi > 0f)
                {
                    currentBounds.Height += acdi;
                }
                // Height beyond the page's client area is clamped and remembered as overflow; 900
                // on an 800-high page gives height 800 and overflow 100.
                if (currentBounds.Height > page.GetClientSize().Height)
                {
                    overflow = currentBounds.Height - page.GetClientSize().Height;
                    currentBounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }
                startHeight = currentBounds.Height;
                bool cancel = OnBeginPageLayout(page, ref currentBounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
                // When the offset lies on the page but the piece plus overflow would not fit,
                // GetLayoutHeight supplies the height; the subtraction below sets Height to that
                // value, which is unchanged by default.
                if (offset < page.GetClientSize().Height && startHeight + overflow > page.GetClientSize().Height)
                {
                    layoutHeight = GetLayoutHeight(currentBounds, shapeBounds, page);
                    currentBounds.Height -= currentBounds.Height - layoutHeight;
                }
                if (!cancel)
                {
                    state = LayoutOnPage(page, currentBounds, shapeBounds, layoutParams);
                    args = OnEndPageLayout(state);
                    cancel = args != null && args.Cancel;
                }
                // The unused part of this piece plus the clamped overflow is carried to the next
                // piece.
                acdi = currentBounds.Height - state.acdn.Height;
                acdi += overflow;
                if (state.acdo || cancel)
                {
                    result = GetLayoutResult(state);
                    break;
                }
                currentBounds = gft(layoutParams);
                shapeBounds = ShiftBounds(shapeBounds, state);
                if (args == null || args.NextPage == null)
                {
                    page = gfw(page);
                }
                else
                {
                    page = args.NextPage;
                }
                // If the carried height still exceeds the page, the rest is drawn on following
                // pages, one page-high piece at a time. With acdi 1700 on 800-high pages the
                // pieces are 800, 800 and 100, and the shape is shifted after each.
                if (offset < page.GetClientSize().Height && startHeight + acdi > page.GetClientSize().Height)
                {
                    acdi += startHeight - layoutHeight;
                    while (acdi > 0f)
                    {
                        if (acdi > page.GetClientSize().Height)
                        {
                            currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            currentBounds = new System.Drawing.RectangleF(0f, 0f, 0f, acdi);
                        }
                        state = LayoutOnPage(page, currentBounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.acdn.Height;
                        shapeBounds.Height -= state.acdn.Height;
                        acdi -= state.acdn.Height;
                        // Rounding to whole units stops the loop from running on fractional
                        // leftovers under 0.5.
                        acdi = (float)System.Math.Round((double)acdi);
                        if (args == null || args.NextPage == null)
                        {
                            page = gfw(page);
                        }
                        else
                        {
                            page = args.NextPage;
                        }
                    }
                    acdi = 0f;
                    overflow = 0f;
                }
                acdh++;
                processed++;
                // Once every offset is used, acdh stays on the last index and acdj is set, so any
                // further pieces get empty bounds and no carried height.
                if (acdh == offsetCount)
                {
                    acdh--;
                    acdj = true;
                    acdi = 0f;
                }
            }
            // Stops the outer loop as soon as a piece reports the shape finished.
            if (state.acdo)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// A zero or negative width or height means "to the edge of the canvas"; X 20 with width 0 on a
    /// 500-wide client area gives width 480.
    /// </summary>
    protected virtual System.Drawing.RectangleF GetPaintBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    /// <summary>
    /// Wraps the state's page and used bounds into the result passed to callers and end-page
    /// handlers.
    /// </summary>
    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(state.acdm, state.acdn);
        return result;
    }

    /// <summary>
    /// Draws the part of the shape that fits in these bounds and reports the used area and whether
    /// layout is done.
    /// </summary>
    private LayoutState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams layoutParams)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        if (layoutParams == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        LayoutState state = default(LayoutState);
        bounds = GetPaintBounds(page, bounds, shapeBounds, layoutParams);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = FitsInBounds(bounds, shapeBounds);
        // In one-page layout the shape is scaled to the page size minus the margins, and fits is
        // forced. A 612-wide page with 36 margins on each side gives 540, so a 1080-wide shape
        // gets scaleX 0.5. X and Y are scaled independently.
        if (layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage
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
        // Drawing is skipped only under the FitElement break when the shape does not fit and this
        // is still the starting page; on later pages it is drawn regardless.
        bool draw = layoutParams.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement
            || fits
            || !ReferenceEquals(page, layoutParams.Page);
        bool finished = false;
        if (draw)
        {
            System.Drawing.RectangleF location = OffsetBounds(bounds, shapeBounds);
            DrawShape(page.Canvas, bounds, location, scaleX, scaleY);
            state.acdn = GetUsedBounds(bounds, shapeBounds);
            // Done when the bounds cover the shape's remaining height within 0.01. When nothing is
            // drawn, the used bounds stay empty, so the caller moves on without shifting the
            // shape.
            finished = bounds.Height + 0.01f >= shapeBounds.Height;
        }
        // One-page layout always ends after this page.
        state.acdo = finished || layoutParams.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        state.acdm = page;
        return state;
    }

    private System.Drawing.RectangleF ShiftBounds(System.Drawing.RectangleF bounds, LayoutState state)
    {
        System.Drawing.RectangleF used = state.acdn;
        bounds.Y += used.Height;
        bounds.Height -= used.Height;
        return bounds;
    }

    private bool FitsInBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        // The 0.01 tolerance keeps float rounding from pushing an exactly fitting shape to another
        // page.
        bool fits = shapeBounds.Height <= bounds.Height + 0.01f;
        return fits;
    }

    /// <summary>
    /// Moves the drawing origin up by the already consumed height, so the next slice lines up with
    /// the top of the bounds. Bounds Y 0 with shapeBounds.Y 300 draws at Y −300, and the clip hides
    /// the part already shown.
    /// </summary>
    private System.Drawing.RectangleF OffsetBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF result = bounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }

    /// <summary>
    /// The used height never exceeds the shape height still remaining, so a short final slice
    /// reports only what it drew.
    /// </summary>
    private System.Drawing.RectangleF GetUsedBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF result = bounds;
        result.Height = System.Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds, System.Drawing.RectangleF location, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        // Saving and restoring in finally keeps the clip and scale from affecting later drawing on
        // the canvas, even when Draw throws. The clip is set before scaling, so it is in unscaled
        // page units.
        LanvoDex.Graphics.PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(bounds);
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            Shape().Draw(canvas, location.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    /// <summary>
    /// Returns null when the shape does not raise this event; callers treat null as no cancel and
    /// no chosen next page.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
        if (Shape().RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
            Shape().but(args);
        }
        return args;
    }

    /// <summary>
    /// The handler's bounds always replace the caller's, even when unchanged.
    /// </summary>
    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        bool cancel = false;
        if (Shape().RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Shape().but(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// Hook for subclasses to trim the height of a piece that would overrun the page; by default it
    /// keeps the given height.
    /// </summary>
    protected virtual float GetLayoutHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        return bounds.Height;
    }
}
