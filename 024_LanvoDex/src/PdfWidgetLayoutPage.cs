/*
 * Lays out a shape widget across one or more PDF pages by drawing it once per page, clipped to
 * that page's bounds and shifted up by the height already placed. Layout runs a loop for each
 * page: it raises the begin event, draws through LayoutOnPage, raises the end event, then moves to
 * a new page or a handler-supplied page with the size that is still left. LayoutHtml drives the
 * same per-page step from a list of vertical offsets. It keeps remainingHeight, offsetIndex and
 * useEmptyBounds in instance fields, so their values carry over between calls on pages of the same
 * section.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PdfWidgetLayoutPage : LayoutElementBase
{
    public PdfShapeWidget Widget
    {
        get
        {
            // The as cast yields null when Source is not a PdfShapeWidget, so the members below
            // that read Widget fail in that case.
            PdfShapeWidget widget = this.Source as PdfShapeWidget;
            return widget;
        }
    }

    public PdfWidgetLayoutPage(PdfShapeWidget widget) : base(widget)
    {
    }

    #region Overrides
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        PdfPageBase currentPage;
        RectangleF currentBounds;
        RectangleF size;

        PdfLayoutResult result;
        bool isTemplate;
        if (param != null)
        {
            currentPage = param.Page;
            currentBounds = param.Bounds;
            // size holds the whole widget extent; its Y later tracks how far into the widget
            // earlier pages have already drawn.
            size = Widget.GetBounds();
        }
        else
        {
            throw new ArgumentNullException();
        }

        isTemplate = this.Widget is PdfTemplate;
        if (isTemplate)
        {
            PdfTemplate template = this.Widget as PdfTemplate;
            if (template != null
                && (template.Rotation == PdfPageRotateAngle.RotateAngle270 || template.Rotation == PdfPageRotateAngle.RotateAngle90)
                && template.OriginalSize.Width > 0)
            {
                // A template rotated by 90 or 270 degrees takes its unrotated size with width and
                // height swapped, so a 200x100 original is paginated as 100 tall and 200 wide.
                size = new RectangleF(size.X, size.Y, template.OriginalSize.Height, template.OriginalSize.Width);
            }
        }

        // The origin is reset so that size.Y starts at 0 and means only the offset into the
        // widget.
        size.Location = PointF.Empty;
        result = null;
        // The state starts with the current page, so if the first begin event cancels, the result
        // still names that page and has empty bounds.
        LayoutState state = default(LayoutState);
        state.Page2 = currentPage;

        bool isAbort = false;
        EndPageLayoutEventArgs e = null;

        while (true)
        {
            isAbort = RaiseBeginPageLayout(currentPage, ref currentBounds);
            e = null;

            if (!isAbort)
            {
                state = LayoutOnPage(currentPage, currentBounds, size, param);
                e = RaiseEndPageLayout(state);
                isAbort = e != null && e.Cancel;
            }

            if (state.Completed || isAbort)
                break;

            // Pages after the first use the pagination bounds instead of the caller's bounds.
            currentBounds = GetPaginateBounds(param);
            size = GetRemainingSize(size, state);

            // A fresh page is created unless an end-event handler supplied NextPage.
            if (e == null || e.NextPage == null)
            {
                PdfNewPage newpage = CreateNewPage(currentPage);
                currentPage = newpage;
            }
            else
            {
                currentPage = e.NextPage;
            }
        }

        result = GetLayoutResult(state);
        return result;
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        RectangleF currentBounds;
        RectangleF size;
        PdfPageBase currentPage;

        PdfLayoutResult result = null;
        EndPageLayoutEventArgs e = null;
        LayoutState state;

        int count = 0;
        float overflowHeight = 0;
        float boundsHeight = 0;
        float pageHeight = 0;

        if (param == null)
        {
            throw new ArgumentNullException();
        }

        // The HTML parameters are copied into a PdfLayoutParams because LayoutOnPage and
        // GetPaginateBounds take that type.
        PdfLayoutParams editedParam = new PdfLayoutParams();
        editedParam.Bounds = param.Bounds;
        editedParam.Format = param.Format;
        editedParam.Page = param.Page;

        if (param.VerticalOffsets.Length == 1)
        {
            // With a single offset there is nothing to split, so the work goes to DoLayout with
            // the copied parameters.
            return DoLayout(editedParam);
        }

        currentPage = param.Page;
        currentBounds = param.Bounds;
        size = Widget.GetBounds();
        size.Location = PointF.Empty;
        result = null;
        state = default(LayoutState);
        state.Page2 = currentPage;

        // On the first page of a section, the offset cursor and any height carried over from an
        // earlier call are cleared.
        if (param.Page.Section.Count == 1)
        {
            useEmptyBounds = false;
            offsetIndex = 0;
            remainingHeight = 0;
        }

        int offsetsCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;

        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];

            // The inner loop runs for as long as the offset at the shared cursor equals the
            // current offset.
            while (param.VerticalOffsets[offsetIndex] == offset)
            {
                if (count == 0)
                {
                    // The first slice starts at the caller's Y and reaches down to the offset;
                    // with Y=100 and offset=800 the height is 700, and remainingHeight drops by
                    // 700.
                    currentBounds = new RectangleF(0, param.Bounds.Y, 0, offset - param.Bounds.Y);
                    remainingHeight -= offset - param.Bounds.Y;
                }
                else if (useEmptyBounds)
                {
                    currentBounds = RectangleF.Empty;
                }
                else
                {
                    // A width of 0 makes GetPageBounds widen the slice to the page's client width.
                    currentBounds = new RectangleF(0, 0, 0, offset);
                }

                if (remainingHeight > 0)
                {
                    currentBounds.Height += remainingHeight;
                }

                // A slice taller than the page is clamped, and the excess is kept as overflow; for
                // example, 900 on an 800-high page gives height 800 and overflow 100.
                if (currentBounds.Height > currentPage.GetClientSize().Height)
                {
                    overflowHeight = currentBounds.Height - currentPage.GetClientSize().Height;
                    currentBounds.Height = currentPage.GetClientSize().Height;
                }
                else
                {
                    overflowHeight = 0;
                }

                boundsHeight = currentBounds.Height;
                bool isAbort = RaiseBeginPageLayout(currentPage, ref currentBounds);
                e = null;

                // When the offset lies inside the page but the slice plus its overflow is taller
                // than the page, the height becomes GetPageHeight's value. The base version
                // returns the height unchanged, and overrides can return a smaller one.
                if (offset < currentPage.GetClientSize().Height
                    && boundsHeight + overflowHeight > currentPage.GetClientSize().Height)
                {
                    pageHeight = GetPageHeight(currentBounds, size, currentPage);
                    currentBounds.Height -= currentBounds.Height - pageHeight;
                }

                if (!isAbort)
                {
                    state = LayoutOnPage(currentPage, currentBounds, size, editedParam);
                    e = RaiseEndPageLayout(state);
                    isAbort = e != null && e.Cancel;
                }

                // The unplaced part of this slice plus any clamped overflow is carried into the
                // next slice.
                remainingHeight = currentBounds.Height - state.Bounds2.Height;
                remainingHeight += overflowHeight;

                if (state.Completed || isAbort)
                {
                    result = GetLayoutResult(state);
                    break;
                }

                currentBounds = GetPaginateBounds(editedParam);
                size = GetRemainingSize(size, state);

                if (e == null || e.NextPage == null)
                {
                    currentPage = CreateNewPage(currentPage);
                }
                else
                {
                    currentPage = e.NextPage;
                }

                // If the carried height still exceeds the new page, it is drawn on further pages
                // in slices of at most one page height until none is left.
                if (offset < currentPage.GetClientSize().Height
                    && boundsHeight + remainingHeight > currentPage.GetClientSize().Height)
                {
                    remainingHeight += boundsHeight - pageHeight;

                    while (remainingHeight > 0)
                    {
                        if (remainingHeight > currentPage.GetClientSize().Height)
                        {
                            currentBounds = new RectangleF(0, 0, 0, currentPage.GetClientSize().Height);
                        }
                        else
                        {
                            currentBounds = new RectangleF(0, 0, 0, remainingHeight);
                        }

                        state = LayoutOnPage(currentPage, currentBounds, size, editedParam);
                        // Each slice advances the widget offset the same way GetRemainingSize
                        // does.
                        size.Y += state.Bounds2.Height;
                        size.Height -= state.Bounds2.Height;
                        remainingHeight -= state.Bounds2.Height;
                        // Rounding keeps small float leftovers from forcing one more page.
                        remainingHeight = (float)Math.Round(remainingHeight);

                        if (e == null || e.NextPage == null)
                        {
                            currentPage = CreateNewPage(currentPage);
                        }
                        else
                        {
                            currentPage = e.NextPage;
                        }
                    }

                    remainingHeight = 0;
                    overflowHeight = 0;
                }

                offsetIndex++;
                count++;

                // Once every offset has been used, the cursor steps back to the last entry, and
                // later slices use empty bounds, which GetPageBounds expands to the full client
                // area.
                if (offsetIndex == offsetsCount)
                {
                    offsetIndex--;
                    useEmptyBounds = true;
                    remainingHeight = 0;
                }
            }

            // The outer loop stops as soon as the widget has been fully placed.
            if (state.Completed)
            {
                return result;
            }
        }

        return result;
    }

    protected virtual RectangleF GetPageBounds(PdfPageBase page, RectangleF bounds, RectangleF size, PdfLayoutParams param)
    {
        SizeF pageSize;
        if (page != null)
        {
            pageSize = page.Canvas.ClientSize;
        }
        else
        {
            throw new ArgumentNullException();
        }

        // A non-positive width or height is filled from the page's client size minus the origin;
        // for example, X=20 on a 500-wide page gives width 480.
        bounds.Width = (bounds.Width) > 0 ? (bounds.Width) : (pageSize.Width - bounds.X);

        bounds.Height = (bounds.Height) > 0 ? (bounds.Height) : (pageSize.Height - bounds.Y);

        return bounds;
    }

    protected virtual float GetPageHeight(RectangleF bounds, RectangleF size, PdfPageBase page)
    {
        return bounds.Height;
    }
    #endregion

    private PdfLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfLayoutResult result = new PdfLayoutResult(state.Page2, state.Bounds2);
        return result;
    }

    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF size, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException();
        }
        if (param == null)
        {
            throw new ArgumentNullException();
        }

        LayoutState state = default(LayoutState);
        bounds = GetPageBounds(page, bounds, size, param);
        float scaledRatio_x = 1;
        float scaledRatio_y = 1;
        // The widget fits when its remaining height is within the bounds, allowing a 0.01
        // tolerance.
        bool isFit = IsFit(bounds, size);

        // In one-page layout the whole widget is scaled to the page area inside the margins; a
        // 600-wide page with 50 margins gives 500, so a 1000-wide widget scales by 0.5.
        if (param.Format.Layout == PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && size.Width > 0
            && size.Height > 0)
        {
            isFit = true;
            SizeF actualSize = page.ActualSize;
            float usageWidth = actualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float usageHeight = actualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaledRatio_x = usageWidth / size.Width;
            scaledRatio_y = usageHeight / size.Height;
        }

        bool draw;
        // With the FitElement break, an element that does not fit is not drawn on the starting
        // page. Completed then stays false and Bounds2 stays empty, so the caller moves to another
        // page without reducing size.
        if (param.Format.Break == PdfLayoutBreakType.FitElement && !isFit)
        {
            draw = page != param.Page;
        }
        else
        {
            draw = true;
        }

        bool afterAddNewPage = false;
        if (draw)
        {
            // The draw origin is shifted up by size.Y, so the part of the widget starting at that
            // offset lands at the top of the clip.
            RectangleF drawBounds = GetDrawBounds(bounds, size);
            DrawShape(page.Canvas, bounds, drawBounds, scaledRatio_x, scaledRatio_y);
            state.Bounds2 = GetLayoutedBounds(bounds, size);
            // The widget is complete when its remaining height fits on this page.
            afterAddNewPage = bounds.Height + 0.01f >= size.Height;
        }

        // One-page layout always finishes after a single page.
        state.Completed = afterAddNewPage || param.Format.Layout == PdfLayoutType.OnePage;
        state.Page2 = page;
        return state;
    }

    private RectangleF GetRemainingSize(RectangleF size, LayoutState state)
    {
        RectangleF layoutedBounds = state.Bounds2;
        // For example, a 1000-high widget that had 700 placed moves to Y=700 with 300 left.
        size.Y += layoutedBounds.Height;
        size.Height -= layoutedBounds.Height;
        return size;
    }

    private bool IsFit(RectangleF bounds, RectangleF size)
    {
        return size.Height <= bounds.Height + 0.01f;
    }

    private RectangleF GetDrawBounds(RectangleF bounds, RectangleF size)
    {
        RectangleF result = bounds;
        result.Y -= size.Y;
        // Height grows by the same amount Y moved up, so the bottom edge stays at the page bounds'
        // bottom.
        result.Height += size.Y;
        return result;
    }

    private RectangleF GetLayoutedBounds(RectangleF bounds, RectangleF size)
    {
        RectangleF result = bounds;
        // The reported height is the smaller of the page slice and what was left to draw.
        result.Height = Math.Min(result.Height, size.Height);
        return result;
    }

    private void DrawShape(PdfCanvas canvas, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException();
        }

        // The graphics state is restored in finally, so the clip and scale never carry over to
        // later drawing on this canvas, even if Draw throws.
        PdfGraphicsState graphicsState = canvas.Save();
        try
        {
            canvas.SetClip(clipBounds);
            if (scaleX != 1 || scaleY != 1)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            Widget.Draw(canvas, drawBounds.Location);
        }
        finally
        {
            canvas.Restore(graphicsState);
        }
    }

    private EndPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        // The result is null when the widget does not raise the event; callers treat null as no
        // cancel and no next page.
        EndPageLayoutEventArgs e = null;
        if (Widget.RaiseEndPageLayout)
        {
            PdfLayoutResult result = GetLayoutResult(state);
            e = new EndPageLayoutEventArgs(result);
            Widget.OnEndPageLayout(e);
        }
        return e;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
            Widget.OnBeginPageLayout(e);
            cancel = e.Cancel;
            // The handler may change the bounds through this ref, and the caller then lays out
            // into the changed bounds.
            bounds = e.Bounds;
        }
        return cancel;
    }
}
