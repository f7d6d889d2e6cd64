/*
 * Splits a shape widget's drawing across one or more PDF pages by clipping it to the free area of
 * each page and moving a vertical window down the shape as each page is filled. LayoutPage repeats
 * begin-event, LayoutOnPage and end-event until LayoutOnPage sets state.xiv or a handler cancels,
 * and each step's used height moves shapeBounds down for the next page. LayoutHtml follows the
 * same cycle but takes its slice heights from the VerticalOffsets array. It carries leftover
 * height in the fields xip, xio and xiq, which keep their values between calls. Event handlers may
 * change the bounds, cancel layout or supply the next page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

    /// <summary>
    /// Class for PDF widget paginator.
    /// </summary>
    internal partial class PageLayouter : GridLayouterBase
    {
        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PageLayouter"/> class.
        /// </summary>
        /// <param name="widget">The PDF widget.</param>
        public PageLayouter(PdfShapeWidget widget)
            : base(widget)
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the PDF widget.
        /// </summary>
        /// <value>PDF widget.</value>
        public PdfShapeWidget ShapeWidget
        {
            get
            {
                // The as cast yields null for any other widget type, and the layout methods here
                // dereference this property without a null check.
                return bmq() as PdfShapeWidget;
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Returns the last page touched and the bounds used on it. After each page that is not the
        /// last, bounds become bmu's result and the next page is the end handler's NextPage or,
        /// failing that, bmt's result.
        /// </summary>
        protected override PdfLayoutResult LayoutPage(PdfLayoutParams layoutParams)
        {
            PdfPageBase page = null;
            RectangleF bounds;
            RectangleF shapeBounds;
            PdfTemplate template = null;
            LayoutState state;
            bool cancel;

            if (layoutParams != null)
            {
                page = layoutParams.Page;
                bounds = layoutParams.Bounds;
                shapeBounds = ShapeWidget.GetBounds();
                // Stays null unless the widget is a PdfTemplate, which is the only case where
                // rotation is considered.
                template = (ShapeWidget as PdfTemplate);
            }
            else
            {
                throw new ArgumentNullException("layoutParams");
            }

            if (template != null)
            {
                // For a quarter or three-quarter turn the size comes from akue with width and
                // height swapped, so an akue of 100 by 40 gives shape bounds 40 wide and 100 tall;
                // a zero akue width keeps the widget's own bounds.
                if (template.Rotation == PdfPageRotateAngle.RotateAngle90
                    || template.Rotation == PdfPageRotateAngle.RotateAngle270)
                {
                    if (template.akue.Width > 0f)
                    {
                        shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y,
                            template.akue.Height, template.akue.Width);
                    }
                }
            }

            // Zeroing the location lets shapeBounds.Y count how far into the shape layout has
            // progressed, starting at 0.
            shapeBounds.Location = PointF.Empty;
            state = new LayoutState();
            // Set before the loop so that a cancel from the very first begin event still reports
            // the starting page.
            state.xit = page;

            while (true)
            {
                // A handler may rewrite bounds through the ref argument; a cancel skips
                // LayoutOnPage, so state keeps its previous value.
                cancel = FireBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs e = null;

                if (!cancel)
                {
                    state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    e = FireEndPageLayout(state);
                    cancel = (e != null) && e.Cancel;
                }

                if (state.xiv || cancel)
                {
                    break;
                }

                bounds = bmu(layoutParams);
                // Moves the shape window past the height just drawn so the next page starts where
                // this one stopped.
                shapeBounds = GetNextShapeBounds(shapeBounds, state);

                if (e != null && e.NextPage != null)
                {
                    page = e.NextPage;
                }
                else
                {
                    page = bmt(page);
                }
            }

            PdfLayoutResult result = GetLayoutResult(state);
            return result;
        }

        /// <summary>
        /// A single entry in VerticalOffsets is handed straight to bmt(pageParams); otherwise each
        /// offset sets the height of one page slice.
        /// </summary>
        protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams layoutParams)
        {
            PdfLayoutParams pageParams;
            PdfPageBase page;
            RectangleF bounds;
            RectangleF shapeBounds;
            PdfLayoutResult currentResult;
            LayoutState state;
            EndPageLayoutEventArgs e;
            float overflowHeight;
            float requestedHeight;
            float measuredHeight;
            int index;
            int pageCount;
            float[] virtualOffset;
            int j;
            bool cancel;
            float fixedVirtualHeight;

            if (layoutParams != null)
            {
                // LayoutOnPage and bmu take a PdfLayoutParams, so the HTML parameters are copied
                // into one.
                pageParams = new PdfLayoutParams();
                pageParams.Bounds = layoutParams.Bounds;
                pageParams.Format = layoutParams.Format;
                pageParams.Page = layoutParams.Page;
            }
            else
            {
                throw new ArgumentNullException("layoutParams");
            }

            if (layoutParams.VerticalOffsets.Length == 1)
            {
                return bmt(pageParams);
            }

            page = layoutParams.Page;
            bounds = layoutParams.Bounds;
            shapeBounds = ShapeWidget.GetBounds();
            shapeBounds.Location = PointF.Empty;
            currentResult = null;
            state = new LayoutState();
            state.xit = page;

            // The offset index xio, carried height xip and flag xiq are reset only when the page's
            // section holds exactly one page.
            if (layoutParams.Page.Section.Count == 1)
            {
                xiq = false;
                xio = 0;
                xip = 0f;
            }

            index = 0;
            overflowHeight = 0.0f;
            requestedHeight = 0.0f;
            measuredHeight = 0.0f;
            pageCount = layoutParams.VerticalOffsets.Length;
            virtualOffset = layoutParams.VerticalOffsets;

            for (j = 0; j < virtualOffset.Length; j++)
            {
                fixedVirtualHeight = (float)virtualOffset[j];

                // Because xio advances on each pass, equal consecutive offsets are all consumed by
                // this inner loop.
                while (layoutParams.VerticalOffsets[xio] == fixedVirtualHeight)
                {
                    if (index == 0)
                    {
                        // The first slice runs from Bounds.Y down to the first break; with
                        // Bounds.Y 50 and offset 700 it is 650 tall, and xip drops by 650.
                        bounds = new RectangleF(0f, layoutParams.Bounds.Y, 0f, fixedVirtualHeight - layoutParams.Bounds.Y);
                        xip -= fixedVirtualHeight - layoutParams.Bounds.Y;
                    }
                    else if (xiq)
                    {
                        // Once the offsets are used up, empty bounds make ResolveBounds expand the
                        // slice to the whole client area.
                        bounds = RectangleF.Empty;
                    }
                    else
                    {
                        // Zero width lets ResolveBounds fill the client width, and the slice
                        // starts at the top of the page.
                        bounds = new RectangleF(0f, 0f, 0f, fixedVirtualHeight);
                    }

                    if (xip > 0f)
                    {
                        bounds.Height += xip;
                    }

                    // A slice taller than the client area is clamped and the excess kept; 900 on
                    // an 800 client gives height 800 and overflow 100.
                    if (bounds.Height > page.GetClientSize().Height)
                    {
                        overflowHeight = bounds.Height - page.GetClientSize().Height;
                        bounds.Height = page.GetClientSize().Height;
                    }
                    else
                    {
                        overflowHeight = 0f;
                    }

                    requestedHeight = bounds.Height;
                    cancel = FireBeginPageLayout(page, ref bounds);
                    e = null;

                    // Only for a short offset whose requested height plus overflow exceeds the
                    // page is the slice trimmed to MeasureHeight's value.
                    if (fixedVirtualHeight < page.GetClientSize().Height
                        && requestedHeight + overflowHeight > page.GetClientSize().Height)
                    {
                        measuredHeight = MeasureHeight(bounds, shapeBounds, page);
                        // Net effect is Height = measuredHeight.
                        bounds.Height -= bounds.Height - measuredHeight;
                    }

                    if (!cancel)
                    {
                        state = LayoutOnPage(page, bounds, shapeBounds, pageParams);
                        e = FireEndPageLayout(state);
                        cancel = (e != null) && e.Cancel;
                    }

                    // Leftover for the next page is the slice height minus the height actually
                    // used, plus any clamped overflow.
                    xip = bounds.Height - state.xiu.Height;
                    xip += overflowHeight;

                    if (state.xiv || cancel)
                    {
                        currentResult = GetLayoutResult(state);
                        break;
                    }

                    bounds = bmu(pageParams);
                    shapeBounds = GetNextShapeBounds(shapeBounds, state);

                    if (e != null && e.NextPage != null)
                    {
                        page = e.NextPage;
                    }
                    else
                    {
                        page = bmt(page);
                    }

                    // When the carried height still overflows the next page, it is drawn here in
                    // page-sized chunks without raising page events.
                    if (fixedVirtualHeight < page.GetClientSize().Height
                        && requestedHeight + xip > page.GetClientSize().Height)
                    {
                        // Adds back the height that MeasureHeight trimmed off.
                        xip += requestedHeight - measuredHeight;

                        while (xip > 0f)
                        {
                            if (xip > page.GetClientSize().Height)
                            {
                                bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                            }
                            else
                            {
                                bounds = new RectangleF(0f, 0f, 0f, xip);
                            }

                            state = LayoutOnPage(page, bounds, shapeBounds, pageParams);
                            shapeBounds.Y += state.xiu.Height;
                            shapeBounds.Height -= state.xiu.Height;
                            xip -= state.xiu.Height;
                            // Rounding to whole points lets the loop end instead of chasing a tiny
                            // positive remainder.
                            xip = (float)System.Math.Round(xip);

                            if (e != null && e.NextPage != null)
                            {
                                page = e.NextPage;
                            }
                            else
                            {
                                page = bmt(page);
                            }
                        }

                        xip = 0f;
                        overflowHeight = 0f;
                    }

                    xio++;
                    index++;

                    // Past the last offset xio stays on the final index, xiq switches later slices
                    // to full pages and the carried height is dropped.
                    if (xio == pageCount)
                    {
                        xio--;
                        xiq = true;
                        xip = 0f;
                    }
                }

                if (state.xiv)
                {
                    return currentResult;
                }
            }

            // Null when every offset was processed without completion or a cancel.
            return currentResult;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A zero or negative width or height is filled from the canvas client size minus the
        /// origin; X 20 on a 500-wide client gives width 480.
        /// </summary>
        protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams layoutParams)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            SizeF clientSize = page.Canvas.ClientSize;
            bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
            bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
            return bounds;
        }

        private PdfLayoutResult GetLayoutResult(LayoutState state)
        {
            return new PdfLayoutResult(state.xit, state.xiu);
        }

        /// <summary>
        /// Resolves the page bounds, draws the visible part of the shape when allowed, and returns
        /// a state holding the page, the used bounds and whether the shape is complete.
        /// </summary>
        private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams layoutParams)
        {
            LayoutState result;
            bool shapeFits;
            bool drawNeeded;
            bool finished = false;

            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            if (layoutParams == null)
            {
                throw new ArgumentNullException("layoutParams");
            }

            result = new LayoutState();
            bounds = ResolveBounds(page, bounds, shapeBounds, layoutParams);

            float scalingX = 1.0f;
            float scalingY = 1.0f;
            shapeFits = FitsHeight(bounds, shapeBounds);

            // In one-page mode the shape is scaled to the page minus margins; a 600-wide page with
            // 50 margins and a 1000-wide shape gives scalingX 0.5.
            if (layoutParams.Format.Layout == PdfLayoutType.OnePage
                && page.Section != null
                && page.Section.PageSettings != null
                && page.Section.PageSettings.Margins != null
                && shapeBounds.Width > 0f
                && shapeBounds.Height > 0f)
            {
                // Fit in the page area.
                shapeFits = true;
                float availableWidth = page.ActualSize.Width - page.Section.PageSettings.Margins.Left
                    - page.Section.PageSettings.Margins.Right;
                float availableHeight = page.ActualSize.Height - page.Section.PageSettings.Margins.Top
                    - page.Section.PageSettings.Margins.Bottom;
                scalingX = availableWidth / shapeBounds.Width;
                scalingY = availableHeight / shapeBounds.Height;
            }

            // Drawing is skipped only with FitElement breaks when the rest does not fit and this
            // is still the starting page, so the element moves whole to a later page.
            drawNeeded = layoutParams.Format.Break != PdfLayoutBreakType.FitElement
                || shapeFits
                || page != layoutParams.Page;

            if (drawNeeded)
            {
                RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
                DrawShape(page.Canvas, bounds, drawBounds, scalingX, scalingY);
                result.xiu = GetUsedBounds(bounds, shapeBounds);
                // The 0.01 tolerance counts a shape that fits to within rounding as complete.
                finished = bounds.Height + 0.01f >= shapeBounds.Height;
            }

            // One-page layout always finishes after a single call, drawn or not.
            result.xiv = finished || (layoutParams.Format.Layout == PdfLayoutType.OnePage);
            result.xit = page;
            return result;
        }

        private RectangleF GetNextShapeBounds(RectangleF bounds, LayoutState state)
        {
            // Moves the window down by the used height; Y 0, height 1500 and used 700 give Y 700,
            // height 800.
            RectangleF remain = state.xiu;
            bounds.Y += remain.Height;
            bounds.Height -= remain.Height;
            return bounds;
        }

        private bool FitsHeight(RectangleF bounds, RectangleF shapeBounds)
        {
            return shapeBounds.Height <= bounds.Height + 0.01f;
        }

        private RectangleF GetDrawBounds(RectangleF bounds, RectangleF shapeBounds)
        {
            // Shifting the origin up by shapeBounds.Y places the already drawn part above the
            // clip; bounds Y 0 and shape Y 700 draw at Y -700.
            RectangleF clipBounds = bounds;
            clipBounds.Y -= shapeBounds.Y;
            clipBounds.Height += shapeBounds.Y;
            return clipBounds;
        }

        private RectangleF GetUsedBounds(RectangleF bounds, RectangleF shapeBounds)
        {
            RectangleF clipBounds = bounds;
            // The used height is the smaller of the available height and the remaining shape
            // height.
            clipBounds.Height = System.Math.Min(clipBounds.Height, shapeBounds.Height);
            return clipBounds;
        }

        private void DrawShape(PdfCanvas canvas, RectangleF cropBox, RectangleF bounds, float scalingX, float scalingY)
        {
            if (canvas == null)
            {
                throw new ArgumentNullException("canvas");
            }

            // The saved state is restored in finally so the clip and scale never carry over into
            // later drawing, even if Draw throws.
            PdfGraphicsState state = canvas.Save();

            try
            {
                // Clip the part of widget to be shown on current page.
                canvas.SetClip(cropBox);

                // Scale drawing surface.
                if (scalingX != 1.0f || scalingY != 1.0f)
                {
                    canvas.ScaleTransform(scalingX, scalingY);
                }

                // Draw widget to the page graphics context.
                ShapeWidget.Draw(canvas, bounds.Location);
            }
            finally
            {
                canvas.Restore(state);
            }
        }

        /// <summary>
        /// Returns null when the widget does not raise the event; callers read null as no cancel
        /// and no NextPage.
        /// </summary>
        private EndPageLayoutEventArgs FireEndPageLayout(LayoutState layoutInfo)
        {
            EndPageLayoutEventArgs args = null;

            if (ShapeWidget.RaiseEndPageLayout)
            {
                PdfLayoutResult result = GetLayoutResult(layoutInfo);
                args = new EndPageLayoutEventArgs(result);
                ShapeWidget.bct(args);
            }

            return args;
        }

        private bool FireBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
        {
            bool cancel1 = false;

            if (ShapeWidget.RaiseBeginPageLayout)
            {
                BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
                ShapeWidget.bct(args);
                cancel1 = args.Cancel;
                // The handler's bounds replace the caller's through the ref parameter.
                bounds = args.Bounds;
            }

            return cancel1;
        }

        /// <summary>
        /// By default returns the height unchanged, so the trim in LayoutHtml has no effect unless
        /// a subclass overrides this.
        /// </summary>
        protected virtual float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
        {
            return bounds.Height;
        }

        #endregion
    }
