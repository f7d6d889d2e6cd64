/*
 * Lays out a shape widget across one or more PDF pages by drawing it repeatedly, each time clipped
 * to the current page's layout area and shifted up by the height already placed. Layout and
 * LayoutHtml both run per-page loops: fire the begin-page event, call ClipAndDraw, fire the
 * end-page event, then advance the widget region with CalculateNextLayoutArea and move to the next
 * page. LayoutHtml also slices the widget at caller-supplied vertical offsets, keeping its
 * position and leftover height in fields between calls. LayoutState carries the page, consumed
 * area and completion flag from each drawing pass back to the loops.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.IO;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Grid;
using LanvoDex.Interactive.Annotations;
using LanvoDex.Interactive.DocumentActions;
using LanvoDex.Interactive.DocumentNavigation;
using LanvoDex.Security;

using LanvoDex.Widget;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.HtmlToPdf;
using System.Drawing.Imaging;
using LanvoDex.Exporting.XPS;
using Color = System.Drawing.Color;
using System.Drawing.Drawing2D;

internal class ShapeWidgetLayouter : LayouterBase
{
    /// <summary>
    /// Index into the HTML vertical offsets; kept across LayoutHtml calls and reset only when the
    /// section has a single page.
    /// </summary>
    private int offsetIndex;
    /// <summary>
    /// Widget height still owed from earlier slices; it is added to the next slice's height and can
    /// go negative after the first slice.
    /// </summary>
    private float imageHeightLeft;
    /// <summary>
    /// Set once the last offset has been consumed, so later slices request an empty rectangle,
    /// which ResolveBounds expands to the full client area.
    /// </summary>
    private bool resumePaging;

    public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget item)
        : base(item)
    {
    }

    /// <summary>
    /// Null when the element given to the base class is not a PdfShapeWidget.
    /// </summary>
    public PdfShapeWidget Widget
    {
        get
        {
            return this.Element as PdfShapeWidget;
        }
    }

    /// <summary>
    /// Each pass draws one page's share of the widget and returns once ClipAndDraw reports
    /// completion or an event handler cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(SR.GetString("CanvasCanNotBeNull"));

        LanvoDex.PdfPageBase page = param.Page;
        RectangleF imageBounds = param.Bounds;
        RectangleF cairBounds = this.Widget.GetBounds();

        // A template rotated by 90 or 270 degrees occupies swapped dimensions, so a 200x100
        // template is laid out as 100 wide and 200 tall.
        if (this.Widget is PdfTemplate)
        {
            PdfTemplate template = this.Widget as PdfTemplate;
            if (template != null
                && (template.Rotation == PdfPageRotateAngle.RotateAngle270
                || template.Rotation == PdfPageRotateAngle.RotateAngle90))
            {
                if (template.TemplateSize.Width > 0)
                    cairBounds = new RectangleF(cairBounds.X, cairBounds.Y, template.TemplateSize.Height, template.TemplateSize.Width);
            }
        }
        // The widget region is tracked from the origin; its Y then counts how much widget height
        // has already been placed.
        cairBounds.Location = PointF.Empty;

        LayoutState state = default(LayoutState);
        state.Page2 = page;

        bool stop;
        for (; ; )
        {
            stop = BeginPageLayout(page, ref imageBounds);
            EndPageLayoutEventArgs endLayoutPage = null;
            if (!stop)
            {
                state = ClipAndDraw(page, imageBounds, cairBounds, param);
                endLayoutPage = EndPageLayout(state);
                stop = endLayoutPage != null && endLayoutPage.Cancel;
            }

            // SinglePage means the remaining widget fitted, or the format is one-page, so nothing
            // is left to paginate.
            if (state.SinglePage || stop)
                return CreateLayoutResult(state);

            imageBounds = GetPaginateBounds(param);
            // Moves the widget region down by the height just drawn, so the next page starts where
            // this one stopped.
            cairBounds = CalculateNextLayoutArea(cairBounds, state);

            // An end-page handler may choose the next page; otherwise the base class supplies one.
            if (endLayoutPage != null && endLayoutPage.NextPage != null)
                page = endLayoutPage.NextPage;
            else
                page = GetNextPage(page);
        }
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException(SR.GetString("CanvasCanNotBeNull"));

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;

        // With one offset there is nothing to slice, so the ordinary paginated layout is used.
        if (param.VerticalOffsets.Length == 1)
            return PerformLayout(layoutParams);

        //Layout area params
        PdfPageBase page = param.Page;
        RectangleF imageBounds = param.Bounds;

        //Cairo image bounds
        RectangleF cairBounds = this.Widget.GetBounds();
        cairBounds.Location = PointF.Empty;

        //Result
        PdfLayoutResult result = null;
        LayoutState state = default(LayoutState);
        state.Page2 = page;

        // A single-page section marks a fresh HTML layout, so the carried-over offset state is
        // cleared.
        if (param.Page.Section.Count == 1)
        {
            resumePaging = false;
            offsetIndex = 0;
            imageHeightLeft = 0;
        }

        int layoutedCount = 0;
        float overflowHeight = 0;
        float requestHeight = 0;
        float measuredHeight = 0;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;

        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            // Processes the offset at offsetIndex while it matches the current value; once the
            // index is pinned at the last offset, this keeps looping on full pages until the
            // widget is finished.
            while (param.VerticalOffsets[offsetIndex] == offset)
            {
                if (layoutedCount == 0)
                {
                    // The first slice runs from the layout top down to the offset, for example Y
                    // 50 to offset 300 gives height 250, and that height is subtracted from the
                    // carried-over amount.
                    imageBounds = new RectangleF(0, param.Bounds.Y, 0, offset - param.Bounds.Y);
                    imageHeightLeft = imageHeightLeft - (offset - param.Bounds.Y);
                }
                else if (resumePaging)
                {
                    imageBounds = RectangleF.Empty;
                }
                else
                {
                    // Later slices start at the page top and are as tall as the offset value.
                    imageBounds = new RectangleF(0, 0, 0, offset);
                }

                if (imageHeightLeft > 0)
                    imageBounds.Height += imageHeightLeft;

                // Caps the slice at the page's client height and remembers the excess, for example
                // 1000 on a 792-high page leaves an overflow of 208.
                if (imageBounds.Height > page.GetClientSize().Height)
                {
                    overflowHeight = imageBounds.Height - page.GetClientSize().Height;
                    imageBounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflowHeight = 0;
                }

                requestHeight = imageBounds.Height;
                bool stop = BeginPageLayout(page, ref imageBounds);
                EndPageLayoutEventArgs endLayoutPage = null;

                // When the offset lies on the page but the slice plus overflow exceeds it, the
                // height is replaced by MeasureHeight's result, which by default is the same
                // height.
                if (offset < page.GetClientSize().Height
                    && requestHeight + overflowHeight > page.GetClientSize().Height)
                {
                    measuredHeight = MeasureHeight(imageBounds, cairBounds, page);
                    imageBounds.Height -= imageBounds.Height - measuredHeight;
                }

                if (!stop)
                {
                    state = ClipAndDraw(page, imageBounds, cairBounds, layoutParams);
                    endLayoutPage = EndPageLayout(state);
                    stop = endLayoutPage != null && endLayoutPage.Cancel;
                }

                // Carries forward whatever part of the requested slice was not drawn, plus the
                // overflow that was cut off.
                imageHeightLeft = imageBounds.Height - state.Area.Height;
                imageHeightLeft += overflowHeight;

                if (state.SinglePage || stop)
                {
                    result = CreateLayoutResult(state);
                    break;
                }

                // Later pages take their bounds from the base class's pagination rules.
                imageBounds = GetPaginateBounds(layoutParams);
                cairBounds = CalculateNextLayoutArea(cairBounds, state);

                if (endLayoutPage != null && endLayoutPage.NextPage != null)
                    page = endLayoutPage.NextPage;
                else
                    page = GetNextPage(page);

                // The slice still exceeds the new page, so the remaining height is drawn page by
                // page before moving on to the next offset.
                if (offset < page.GetClientSize().Height
                    && requestHeight + imageHeightLeft > page.GetClientSize().Height)
                {
                    imageHeightLeft += requestHeight - measuredHeight;

                    // Each pass draws at most one client height, advances the widget region and
                    // subtracts what was placed.
                    while (imageHeightLeft > 0)
                    {
                        if (imageHeightLeft > page.GetClientSize().Height)
                            imageBounds = new RectangleF(0, 0, 0, page.GetClientSize().Height);
                        else
                            imageBounds = new RectangleF(0, 0, 0, imageHeightLeft);

                        state = ClipAndDraw(page, imageBounds, cairBounds, layoutParams);
                        cairBounds.Y += state.Area.Height;
                        cairBounds.Height -= state.Area.Height;
                        imageHeightLeft -= state.Area.Height;
                        // Rounding stops small floating-point leftovers from keeping this loop
                        // going.
                        imageHeightLeft = (float)Math.Round(imageHeightLeft);

                        if (endLayoutPage != null && endLayoutPage.NextPage != null)
                            page = endLayoutPage.NextPage;
                        else
                            page = GetNextPage(page);
                    }

                    imageHeightLeft = 0;
                    overflowHeight = 0;
                }

                offsetIndex++;
                layoutedCount++;
                // After the last offset the index is held there and resumePaging is set, so the
                // remaining widget is laid out on full pages.
                if (offsetIndex == offsetCount)
                {
                    offsetIndex--;
                    resumePaging = true;
                    imageHeightLeft = 0;
                }
            }

            // The inner loop exits on completion or cancellation; only completion ends the whole
            // layout here.
            if (state.SinglePage)
                return result;
        }

        return result;
    }

    //Return the actual bounds of which the layouter is drawn
    protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF layoutBounds, RectangleF cairBounds, PdfLayoutParams param)
    {
        if (page == null)
            throw new ArgumentNullException(SR.GetString("CanvasCanNotBeNull"));

        // A width or height of zero or less means the rest of the client area; on a 500x700
        // client, bounds (0,50,0,50) become (0,50,500,50).
        SizeF clientSize = page.Canvas.ClientSize;
        layoutBounds.Width = layoutBounds.Width > 0 ? layoutBounds.Width : clientSize.Width - layoutBounds.X;
        layoutBounds.Height = layoutBounds.Height > 0 ? layoutBounds.Height : clientSize.Height - layoutBounds.Y;

        return layoutBounds;
    }

    private PdfLayoutResult CreateLayoutResult(LayoutState state)
    {
        PdfLayoutResult result = new PdfLayoutResult(state.Page2, state.Area);

        return result;
    }

    /// <summary>
    /// Layout one element of one page
    /// </summary>
    /// <param name="page">Page to be layout</param>
    /// <param name="layoutBounds">The value to be used to recalculate the bounds of this layouter</param>
    /// <param name="cairBounds">Bounds of drawer</param>
    /// <param name="param">Parameter of layout</param>
    /// <returns>Layout state of one page</returns>
    private LayoutState ClipAndDraw(PdfPageBase page, RectangleF layoutBounds, RectangleF cairBounds, PdfLayoutParams param)
    {
        if (page == null)
            throw new ArgumentNullException(SR.GetString("CanvasCanNotBeNull"));

        if (param == null)
            throw new ArgumentNullException(SR.GetString("CanvasCanNotBeNull"));

        LayoutState result = default(LayoutState);

        //First notify layout bounds
        layoutBounds = ResolveBounds(page, layoutBounds, cairBounds, param);

        float scaleX = 1;
        float scaleY = 1;
        // The widget fits when its remaining height is within the layout height, allowing 0.01 for
        // rounding.
        bool fits = Fits(layoutBounds, cairBounds);

        // In one-page mode the widget is scaled to the page inside its margins, so it counts as
        // fitting.
        if (param.Format.Layout == PdfLayoutType.OnePage)
        {
            if (page.Section != null
                && page.Section.PageSettings != null
                && page.Section.PageSettings.Margins != null
                && cairBounds.Width > 0
                && cairBounds.Height > 0)
            {
                fits = true;
                float fullLayoutWidth = (page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right);
                float fullLayoutHeight = (page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom);

                // Scale factors are set per axis, for example a 540x720 margin area and a 1080x360
                // widget give scaleX 0.5 and scaleY 2.
                scaleX = fullLayoutWidth / cairBounds.Width;
                scaleY = fullLayoutHeight / cairBounds.Height;
            }
        }

        // With FitElement breaking, a widget that does not fit is not drawn on the starting page;
        // Area then stays empty, so the next page starts from the same part of the widget.
        bool draw = param.Format.Break != PdfLayoutBreakType.FitElement
            || fits
            || !object.ReferenceEquals(page, param.Page);
        bool end = false;

        if (draw)
        {
            //Draw image
            RectangleF drawBounds = AdjustLayoutBounds(layoutBounds, cairBounds);
            DrawImage(page.Canvas, layoutBounds, drawBounds, scaleX, scaleY);

            //Result
            result.Area = GetCompareBounds(layoutBounds, cairBounds);
            // The same 0.01 tolerance decides whether this page shows the last of the widget.
            end = layoutBounds.Height + 0.01F >= cairBounds.Height;
        }

        result.SinglePage = end || param.Format.Layout == PdfLayoutType.OnePage;
        result.Page2 = page;
        return result;
    }

    private RectangleF CalculateNextLayoutArea(RectangleF currentLayoutBounds, LayoutState state)
    {
        // The consumed height moves the region's top down and shrinks it, for example Y 0 and
        // height 1000 become Y 720 and height 280 after drawing 720.
        currentLayoutBounds.Y += state.Area.Height;
        currentLayoutBounds.Height -= state.Area.Height;

        return currentLayoutBounds;
    }

    private bool Fits(RectangleF layoutBounds, RectangleF cairBounds)
    {
        if (cairBounds.Height <= layoutBounds.Height + 0.01F)
            return true;
        return false;
    }

    private RectangleF AdjustLayoutBounds(RectangleF layoutBounds, RectangleF cairBounds)
    {
        while (true)
        {
            RectangleF tempBounds = layoutBounds;
            tempBounds.Y -= cairBounds.Y;
            tempBounds.Height += cairBounds.Y;

            return tempBounds;
        }
    }

    private RectangleF GetCompareBounds(RectangleF layoutBounds, RectangleF cairBounds)
    {
        while (true)
        {
            RectangleF cairLeft = layoutBounds;
            // The area consumed is the smaller of the layout height and the remaining widget
            // height, so 720 against 300 remaining gives 300.
            cairLeft.Height = Math.Min(cairLeft.Height, cairBounds.Height);
            return cairLeft;
        }
    }

    /// <summary>
    /// Only the location of the drawing bounds is used, as the point passed to the widget's Draw.
    /// </summary>
    private void DrawImage(PdfCanvas canvas, RectangleF layoutBounds, RectangleF cairBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
            throw new ArgumentNullException(SR.GetString("CanvasCanNotBeNull"));

        // The saved graphics state is restored in the finally block, so the clip and scaling do
        // not affect later drawing on the canvas.
        PdfGraphicsState state = canvas.Save();
        try
        {
            {
                //Set clip
                canvas.SetClip(layoutBounds);
                //Transform
                if (scaleX != 1.0f || scaleY != 1.0f)
                    canvas.ScaleTransform(scaleX, scaleY);
                //Draw
                this.Widget.Draw(canvas, cairBounds.Location);
                return;
            }
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    private EndPageLayoutEventArgs EndPageLayout(LayoutState state)
    {
        // Stays null when the widget does not raise the event; callers treat null as neither
        // cancelled nor redirected.
        EndPageLayoutEventArgs endLayoutPage = null;

        for (; ; )
        {
            if (this.Widget.RaiseEndPageLayout)
            {
                PdfLayoutResult result = CreateLayoutResult(state);
                endLayoutPage = new EndPageLayoutEventArgs(result);
                this.Widget.OnEndPageLayout(endLayoutPage);
                break;
            }

            break;
        }

        return endLayoutPage;
    }

    private bool BeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {

        bool cancel = false;
        for (; ; )
        {
            if (this.Widget.RaiseBeginPageLayout)
            {
                // A handler may change the bounds, which are written back through the ref
                // parameter, and may cancel the page.
                BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
                this.Widget.OnBeginPageLayout(args);
                cancel = args.Cancel;
                bounds = args.Bounds;
                break;
            }

            break;
        }

        return cancel;
    }

    #region Add for HTML

    /// <summary>
    /// Extension point for HTML layout; by default it returns the layout height unchanged, so
    /// LayoutHtml's height adjustment has no effect.
    /// </summary>
    protected virtual float MeasureHeight(RectangleF layoutBounds, RectangleF cairBounds, PdfPageBase page)
    {
        return layoutBounds.Height;
    }

    #endregion

    /// <summary>
    /// Result of one drawing pass.
    /// </summary>
    private struct LayoutState
    {
        /// <summary>
        /// Page the pass drew on, used as the page of the layout result.
        /// </summary>
        public PdfPageBase Page2;
        /// <summary>
        /// Bounds actually covered by the widget on that page; its height is what the loops
        /// subtract from the widget region.
        /// </summary>
        public RectangleF Area;
        /// <summary>
        /// True when layout is complete and no further pages are needed.
        /// </summary>
        public bool SinglePage;
    }
}
