/*
 * Lays out a shape widget across PDF pages: each page gets the slice of the shape that fits its
 * bounds, and the rest goes on to later pages. Each page pass raises an optional begin event,
 * which can cancel or change the bounds. It then calls LayoutOnPage to clip, maybe scale and draw
 * the shape, and raises an optional end event, which can cancel or pick the next page. After each
 * pass, shapeBounds moves down by the height drawn so far. The HTML variant slices pages at
 * vertical offsets, using the instance fields abrd, abre and abrf as offset index, carried height
 * and exhausted flag, and these persist between calls.
 */
using System;
using System.Drawing;

internal partial class ShapeWidgetLayout : BaseTableLayouter
{
    public ShapeWidgetLayout(LanvoDex.Graphics.PdfShapeWidget widget) : base(widget)
    {
    }

    /// <summary>
    /// The as-cast yields null when gaz() returns something that is not a PdfShapeWidget.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget ShapeWidget
    {
        get
        {
            return gaz() as LanvoDex.Graphics.PdfShapeWidget;
        }
    }

    /// <summary>
    /// Repeats page passes until LayoutOnPage sets abrk (shape finished or one-page layout) or an
    /// event cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        LanvoDex.PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        // With the location zeroed, Y measures how much of the shape is already drawn and Height
        // how much remains, e.g. a 500-high shape after a 300-high page becomes Y=300, Height=200.
        RectangleF shapeBounds = this.ShapeWidget.GetBounds();
        shapeBounds.Location = PointF.Empty;
        // Seeding abri means a cancel in the first begin event still yields a result that names
        // the starting page, with an empty rectangle.
        PageLayoutState state = default(PageLayoutState);
        state.abri = page;
        for (;;)
        {
            bool cancel = this.RaiseBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(page, bounds, shapeBounds, param);
                endPageLayoutEventArgs = this.RaiseEndPageLayout(state);
                cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
            }
            if (state.abrk || cancel)
            {
                break;
            }
            bounds = gaz(param);
            shapeBounds = this.ShiftBounds(shapeBounds, state);
            // A NextPage from the end event overrides the page that gbc would supply.
            if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
            {
                page = gbc(page);
            }
            else
            {
                page = endPageLayoutEventArgs.NextPage;
            }
        }
        return this.BuildResult(state);
    }

    /// <summary>
    /// Turns each vertical offset into a page slice height, then drains any height that did not fit
    /// onto following pages before moving to the next offset.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        // With exactly one offset, the copied params go to gbc and the offset walk below is
        // skipped.
        if (param.VerticalOffsets.Length == 1)
        {
            return gbc(layoutParams);
        }
        LanvoDex.PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = this.ShapeWidget.GetBounds();
        shapeBounds.Location = PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        PageLayoutState state = default(PageLayoutState);
        state.abri = page;
        // The carried index, height and flag are reset only when the section count is one;
        // otherwise they continue from earlier calls.
        if (param.Page.Section.Count == 1)
        {
            abrf = false;
            abrd = 0;
            abre = 0f;
        }
        int laidOutCount = 0;
        float overflow = 0f;
        float requestedHeight = 0f;
        float availableHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] verticalOffsets = param.VerticalOffsets;
        for (int i = 0; i < verticalOffsets.Length; i++)
        {
            float offset = verticalOffsets[i];
            // abrd advances after each slice, so consecutive equal offsets are handled by this
            // same inner loop.
            while (param.VerticalOffsets[abrd] == offset)
            {
                if (laidOutCount == 0)
                {
                    // The first slice runs from Bounds.Y down to the offset, e.g. Y=50 and offset
                    // 700 give height 650, and abre is reduced by that amount.
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    abre -= offset - param.Bounds.Y;
                }
                else if (abrf)
                {
                    // Empty bounds let CalculateBounds fill in the whole client area once the
                    // offsets are exhausted.
                    bounds = RectangleF.Empty;
                }
                else
                {
                    // Later slices start at the page top and end at the offset.
                    bounds = new RectangleF(0f, 0f, 0f, offset);
                }
                if (abre > 0f)
                {
                    bounds.Height += abre;
                }
                // Caps the slice at the client height and keeps the excess in overflow, e.g. 900
                // on an 800-high page gives 800 plus overflow 100.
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
                bool cancel = this.RaiseBeginPageLayout(page, ref bounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = null;
                // When the offset is on this page but the slice plus overflow would not fit,
                // GetLayoutHeight sets the usable height; the next line's subtraction simply makes
                // Height equal availableHeight.
                if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
                {
                    availableHeight = this.GetLayoutHeight(bounds, shapeBounds, page);
                    bounds.Height -= bounds.Height - availableHeight;
                }
                if (!cancel)
                {
                    state = this.LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    endPageLayoutEventArgs = this.RaiseEndPageLayout(state);
                    cancel = endPageLayoutEventArgs != null && endPageLayoutEventArgs.Cancel;
                }
                // Height that was offered but not drawn, plus the clipped overflow, is carried to
                // the following pages.
                abre = bounds.Height - state.abrj.Height;
                abre += overflow;
                if (state.abrk || cancel)
                {
                    result = this.BuildResult(state);
                    break;
                }
                bounds = gaz(layoutParams);
                shapeBounds = this.ShiftBounds(shapeBounds, state);
                if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
                {
                    page = gbc(page);
                }
                else
                {
                    page = endPageLayoutEventArgs.NextPage;
                }
                // Adds back the height that GetLayoutHeight trimmed, so that it is drawn on later
                // pages too.
                if (offset < page.GetClientSize().Height && requestedHeight + abre > page.GetClientSize().Height)
                {
                    abre += requestedHeight - availableHeight;
                }
                // Spreads the carried height over pages at most one client height each, e.g. 1000
                // on 800-high pages draws 800 and then 200.
                while (abre > 0f)
                {
                    if (abre > page.GetClientSize().Height)
                    {
                        bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                    }
                    else
                    {
                        bounds = new RectangleF(0f, 0f, 0f, abre);
                    }
                    state = this.LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    shapeBounds.Y += state.abrj.Height;
                    shapeBounds.Height -= state.abrj.Height;
                    abre -= state.abrj.Height;
                    // Rounding drops fractional residue, so a remainder below 0.5 ends the loop.
                    abre = (float)Math.Round(abre);
                    // Reuses the NextPage from the last end event, because these passes raise no
                    // events of their own.
                    if (endPageLayoutEventArgs == null || endPageLayoutEventArgs.NextPage == null)
                    {
                        page = gbc(page);
                    }
                    else
                    {
                        page = endPageLayoutEventArgs.NextPage;
                    }
                }
                abre = 0f;
                overflow = 0f;
                abrd++;
                laidOutCount++;
                // After the last offset the index is kept on it and abrf switches later slices to
                // full-page bounds.
                if (abrd == offsetCount)
                {
                    abrd--;
                    abrf = true;
                    abre = 0f;
                }
            }
            // result is assigned only where the inner loop breaks, so a null is returned when no
            // pass stopped it.
            if (state.abrk)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// A zero or negative width or height becomes the canvas client size minus the bounds origin,
    /// e.g. X=20 with client width 500 gives width 480.
    /// </summary>
    protected virtual RectangleF CalculateBounds(LanvoDex.PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
        bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));
        return bounds;
    }

    private LanvoDex.Graphics.PdfLayoutResult BuildResult(PageLayoutState state)
    {
        return new LanvoDex.Graphics.PdfLayoutResult(state.abri, state.abrj);
    }

    /// <summary>
    /// Builds the per-page state: abrj is the drawn rectangle, abrk marks completion and abri the
    /// page.
    /// </summary>
    private PageLayoutState LayoutOnPage(LanvoDex.PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        if (param == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        PageLayoutState result = default(PageLayoutState);
        bounds = this.CalculateBounds(page, bounds, shapeBounds, param);
        float x = 1f;
        float y = 1f;
        bool flag = this.FitsInBounds(bounds, shapeBounds);
        // A one-page layout scales the shape to the page size minus margins, e.g. 600 wide with 50
        // margins on each side, for a 1000-wide shape, gives x=0.5; it also counts as fitting.
        if (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && shapeBounds.Width > 0f && shapeBounds.Height > 0f)
        {
            flag = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            x = width / shapeBounds.Width;
            y = height / shapeBounds.Height;
        }
        // Skips drawing only on the starting page, with the FitElement break type, when the
        // remaining shape is taller than the bounds; a later page always draws.
        bool draw = param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || flag || !object.ReferenceEquals(page, param.Page);
        bool finished = false;
        if (draw)
        {
            this.DrawShape(page.Canvas, bounds, this.RebaseBounds(bounds, shapeBounds), x, y);
            result.abrj = this.ClipHeight(bounds, shapeBounds);
            // Done once the bounds hold all of the remaining shape height.
            finished = bounds.Height >= shapeBounds.Height;
        }
        // A one-page layout always stops after this page, even if part of the shape is cut off.
        result.abrk = finished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        result.abri = page;
        return result;
    }

    private RectangleF ShiftBounds(RectangleF bounds, PageLayoutState state)
    {
        RectangleF result = bounds;
        RectangleF abrj = state.abrj;
        result.Y += abrj.Height;
        result.Height -= abrj.Height;
        return result;
    }

    private bool FitsInBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        return shapeBounds.Height <= bounds.Height;
    }

    /// <summary>
    /// Moves the drawing origin up by the height already drawn, so that part lies above the clip,
    /// e.g. bounds Y=0 with shape Y=300 draws at -300.
    /// </summary>
    private RectangleF RebaseBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }

    /// <summary>
    /// The reported height never exceeds what remains of the shape, so ShiftBounds cannot move past
    /// its end.
    /// </summary>
    private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF result = bounds;
        result.Height = Math.Min(result.Height, shapeBounds.Height);
        return result;
    }

    private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        // Restore in finally keeps the clip and scale from leaking into later drawing on the
        // canvas, even if Draw throws.
        LanvoDex.Graphics.PdfGraphicsState state = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            // The scale is applied after the clip, so the clip rectangle stays in unscaled page
            // units.
            if (scaleX != 1f || scaleY != 1f)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.ShapeWidget.Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when the widget does not ask for the event; callers read that as no cancel and
    /// no chosen next page.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state)
    {
        LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = null;
        if (this.ShapeWidget.RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult args = this.BuildResult(state);
            endPageLayoutEventArgs = new LanvoDex.Graphics.EndPageLayoutEventArgs(args);
            this.ShapeWidget.bqk(endPageLayoutEventArgs);
        }
        return endPageLayoutEventArgs;
    }

    /// <summary>
    /// The handler may replace the bounds through the ref parameter, even when it does not cancel.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref RectangleF bounds)
    {
        bool result = false;
        if (this.ShapeWidget.RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs beginPageLayoutEventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            this.ShapeWidget.bqk(beginPageLayoutEventArgs);
            result = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }
        return result;
    }

    /// <summary>
    /// The base version returns the bounds height unchanged, so the trim in the offset layout
    /// changes nothing unless a subclass overrides this.
    /// </summary>
    protected virtual float GetLayoutHeight(RectangleF bounds, RectangleF shapeBounds, LanvoDex.PdfPageBase page)
    {
        return bounds.Height;
    }
}
