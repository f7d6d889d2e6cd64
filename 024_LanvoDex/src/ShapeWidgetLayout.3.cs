    /*
     * Lays out a shape widget over one or more PDF pages, drawing on each page the slice of the
     * shape that fits and moving on until its full height is placed. LayoutPage loops page by
     * page: it raises the begin-page event, lets LayoutOnPage draw the slice that fits, raises the
     * end-page event, then shifts the shape's remaining region down by the height just drawn.
     * LayoutHtml runs the same per-page drawing from a list of vertical offsets. It carries
     * leftover height between pages in amhv and tracks its place in that list with amhu and amhw,
     * fields that keep their values across calls. Each slice is drawn by DrawShape inside a saved
     * canvas state with a clip rectangle and optional scaling.
     */
    using System;
    using System.Drawing;
    using LanvoDex.Graphics;
    using LanvoDex;
    using LanvoDex.HtmlToPdf;

    internal partial class ShapeWidgetLayout : GridLayouterBase {
        public ShapeWidgetLayout(PdfShapeWidget widget)
            : base(widget) {
        }

        /// <summary>
        /// Returns the element from jnf() cast with "as", so it is null when that element is not a
        /// PdfShapeWidget; the methods below call members on it without checking.
        /// </summary>
        public PdfShapeWidget Widget() {
            return this.jnf() as PdfShapeWidget;
        }

        /// <summary>
        /// Loops until LayoutOnPage reports the shape finished (amib) or a handler cancels; the
        /// result holds the last page used and the last slice drawn.
        /// </summary>
        protected override PdfLayoutResult LayoutPage(PdfLayoutParams param) {
            PdfPageBase layoutPage;
            RectangleF bounds;
            RectangleF shallow;
            PdfTemplate t;
            ShapeWidgetLayout.PageLayoutInfo context;
            bool cancel;
            EndPageLayoutEventArgs e;

            if (param == null)
                throw new ArgumentNullException("param");

            layoutPage = param.Page;
            bounds = param.Bounds;

            shallow = this.Widget().GetBounds();

            if (this.Widget() is PdfTemplate) {
                t = this.Widget() as PdfTemplate;

                // For a template rotated by 90 or 270 degrees, width and height are taken swapped
                // from bva, so paging runs over the rotated height; this only happens when
                // bva.Width is positive.
                if (t != null && (t.Rotation == PdfPageRotateAngle.RotateAngle270 || t.Rotation == PdfPageRotateAngle.RotateAngle90)) {
                    if (t.bva.Width > 0.0f) {
                        shallow = new RectangleF(shallow.X, shallow.Y, t.bva.Height, t.bva.Width);
                    }
                }
            }

            // Zeroing the location puts shallow in the shape's own coordinates, so its Y becomes
            // the distance already drawn. Example: a 500-high shape on a page fitting 300 draws
            // Y=0..300, then ShiftBounds gives Y=300, Height=200.
            shallow.Location = PointF.Empty;

            context = new ShapeWidgetLayout.PageLayoutInfo();
            context.amhz = layoutPage;

            while (true) {
                // A handler may replace bounds through the ref argument or cancel; when cancelled
                // nothing is drawn and the context from the previous pass is returned.
                cancel = this.OnBeginPageLayout(layoutPage, ref bounds);
                e = null;

                if (!cancel) {
                    context = this.LayoutOnPage(layoutPage, bounds, shallow, param);
                    e = this.OnEndPageLayout(context);
                    cancel = e != null && e.Cancel;
                }

                if (context.amib || cancel)
                    return this.GetLayoutResult(context);

                // Pages after the first take their bounds from jnf(param) instead of param.Bounds.
                bounds = this.jnf(param);
                shallow = this.ShiftBounds(shallow, context);

                // A NextPage set by the end-page handler takes precedence over the page from jni.
                if (e != null && e.NextPage != null)
                    layoutPage = e.NextPage;
                else
                    layoutPage = this.jni(layoutPage);
            }
        }

        protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param) {
            PdfLayoutParams layoutParams;
            PdfPageBase layoutPage;
            RectangleF bounds;
            RectangleF shallow;
            PdfLayoutResult result;
            ShapeWidgetLayout.PageLayoutInfo context;
            int pageIndex;
            float heightDiscard;
            float initHeight;
            float height;
            int offsetCount;
            float offset;
            bool cancel;
            EndPageLayoutEventArgs e;
            float[] columnCollection;
            int offsetIndex;

            if (param == null)
                throw new ArgumentNullException("params");

            layoutParams = new PdfLayoutParams();
            layoutParams.Bounds = param.Bounds;
            layoutParams.Format = param.Format;
            layoutParams.Page = param.Page;

            // With a single offset the work goes to jni(layoutParams) instead of the offset loop
            // below.
            if (param.VerticalOffsets.Length == 1)
                return this.jni(layoutParams);

            layoutPage = param.Page;
            bounds = param.Bounds;

            shallow = this.Widget().GetBounds();
            shallow.Location = PointF.Empty;

            result = null;
            context = new ShapeWidgetLayout.PageLayoutInfo();
            context.amhz = layoutPage;

            // The carried state is reset only when the section holds exactly one page; otherwise
            // values left by an earlier call continue.
            if (param.Page.Section.Count == 1) {
                this.amhw = false;
                this.amhu = 0;
                this.amhv = 0f;
            }

            pageIndex = 0;
            heightDiscard = 0f;
            initHeight = 0f;
            height = 0f;
            offsetCount = param.VerticalOffsets.Length;
            columnCollection = param.VerticalOffsets;

            for (offsetIndex = 0; offsetIndex < columnCollection.Length; offsetIndex++) {
                offset = columnCollection[offsetIndex];

                // Repeats while the offset at index amhu equals the current one; amhu advances
                // each pass, and the loop does not run when they differ.
                while (param.VerticalOffsets[this.amhu] == offset) {
                    if (pageIndex == 0) {
                        // The first band runs from param.Bounds.Y down to the offset, and its
                        // height is taken off amhv. Example: Y=100, offset=700 gives a 600-high
                        // band and amhv -= 600.
                        bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                        this.amhv -= offset - param.Bounds.Y;
                    }
                    else if (this.amhw)
                        bounds = RectangleF.Empty;
                    else
                        bounds = new RectangleF(0f, 0f, 0f, offset);

                    // A positive amhv is height left over from the previous page, added onto this
                    // band.
                    if (this.amhv > 0f)
                        bounds.Height += this.amhv;

                    // The band is capped at the page's client height and the excess kept in
                    // heightDiscard. Example: band 900 on client 800 leaves height 800 and discard
                    // 100.
                    if (bounds.Height > layoutPage.GetClientSize().Height) {
                        heightDiscard = bounds.Height - layoutPage.GetClientSize().Height;
                        bounds.Height = layoutPage.GetClientSize().Height;
                    }
                    else
                        heightDiscard = 0f;

                    initHeight = bounds.Height;
                    cancel = this.OnBeginPageLayout(layoutPage, ref bounds);
                    e = null;

                    // When the band overflowed the page, MeasureHeight may shorten it; the next
                    // line sets the height to the measured value, which with the base
                    // MeasureHeight is unchanged.
                    if (offset < layoutPage.GetClientSize().Height && initHeight + heightDiscard > layoutPage.GetClientSize().Height) {
                        height = this.MeasureHeight(bounds, shallow, layoutPage);
                        bounds.Height -= bounds.Height - height;
                    }

                    if (!cancel) {
                        context = this.LayoutOnPage(layoutPage, bounds, shallow, layoutParams);
                        e = this.OnEndPageLayout(context);
                        cancel = e != null && e.Cancel;
                    }

                    // The new carry is the part of the band the slice did not use plus the excess
                    // cut off above.
                    this.amhv = bounds.Height - context.amia.Height;
                    this.amhv += heightDiscard;

                    if (context.amib || cancel) {
                        result = this.GetLayoutResult(context);
                        break;
                    }

                    bounds = this.jnf(layoutParams);
                    shallow = this.ShiftBounds(shallow, context);

                    if (e != null && e.NextPage != null)
                        layoutPage = e.NextPage;
                    else
                        layoutPage = this.jni(layoutPage);

                    // When the carry still exceeds the next page, extra slices of at most one
                    // client height each are drawn page after page until it reaches zero. Rounding
                    // stops small float remainders from keeping the loop running.
                    if (offset < layoutPage.GetClientSize().Height && initHeight + this.amhv > layoutPage.GetClientSize().Height) {
                        // initHeight - height adds back what MeasureHeight removed; it is zero
                        // with the base measure.
                        this.amhv += initHeight - height;

                        while (this.amhv > 0f) {
                            if (this.amhv > layoutPage.GetClientSize().Height)
                                bounds = new RectangleF(0f, 0f, 0f, layoutPage.GetClientSize().Height);
                            else
                                bounds = new RectangleF(0f, 0f, 0f, this.amhv);

                            context = this.LayoutOnPage(layoutPage, bounds, shallow, layoutParams);
                            shallow.Y += context.amia.Height;
                            shallow.Height -= context.amia.Height;

                            this.amhv -= context.amia.Height;
                            this.amhv = (float)Math.Round(this.amhv);

                            if (e != null && e.NextPage != null)
                                layoutPage = e.NextPage;
                            else
                                layoutPage = this.jni(layoutPage);
                        }

                        this.amhv = 0f;
                        heightDiscard = 0f;
                    }

                    this.amhu++;
                    pageIndex++;

                    // At the end of the list amhu stays on the last index and amhw is set, so
                    // later pages get empty bounds, which ResolveBounds widens to the full client
                    // area.
                    if (this.amhu == offsetCount) {
                        this.amhu--;
                        this.amhw = true;
                        this.amhv = 0f;
                    }
                }

                // Stops once the last LayoutOnPage reported the shape finished.
                if (context.amib)
                    return result;
            }

            return result;
        }

        /// <summary>
        /// A width or height of zero or less is replaced by what remains of the client area past X
        /// or Y. Example: client 595x842 and bounds (50,100,0,0) become (50,100,545,742).
        /// </summary>
        protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF shallow, PdfLayoutParams param) {
            SizeF clientSize;

            if (page == null)
                throw new ArgumentNullException("page");

            clientSize = page.Canvas.ClientSize;

            bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
            bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;

            return bounds;
        }

        /// <summary>
        /// The base keeps the height as given; overrides can return a shorter one.
        /// </summary>
        protected virtual float MeasureHeight(RectangleF rect, RectangleF shallow, PdfPageBase page) {
            return rect.Height;
        }

        private PdfLayoutResult GetLayoutResult(ShapeWidgetLayout.PageLayoutInfo context) {
            return new PdfLayoutResult(context.amhz, context.amia);
        }

        private ShapeWidgetLayout.PageLayoutInfo LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shallow, PdfLayoutParams param) {
            ShapeWidgetLayout.PageLayoutInfo context;

            bool ss;
            bool draw;
            bool fitted;
            bool finished;
            float fitW;
            float fitH;
            float clientWidth;
            float clientHeight;

            if (page == null)
                throw new ArgumentNullException("page");

            if (param == null)
                throw new ArgumentNullException("page");

            context = new ShapeWidgetLayout.PageLayoutInfo();
            bounds = this.ResolveBounds(page, bounds, shallow, param);

            fitW = 1.0f;
            fitH = 1.0f;
            // Fits when the remaining shape height is within the bounds height, with a 0.01
            // tolerance.
            fitted = this.FitsInBounds(bounds, shallow);

            // For OnePage layout the shape is scaled to the page area inside the margins. Example:
            // page 600x800 with 50 margins gives 500x700; a 1000x700 shape gets fitW 0.5 and fitH
            // 1.0.
            if (param.Format.Layout == PdfLayoutType.OnePage
                && page.Section != null
                && page.Section.PageSettings != null
                && page.Section.PageSettings.Margins != null
                && shallow.Width > 0.0f && shallow.Height > 0.0f) {
                fitted = true;
                clientWidth = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
                clientHeight = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
                fitW = clientWidth / shallow.Width;
                fitH = clientHeight / shallow.Height;
            }

            // Under FitElement a shape that does not fit is not drawn on the starting page, only
            // on a later one.
            if (param.Format.Break != PdfLayoutBreakType.FitElement || fitted)
                draw = true;
            else
                draw = !object.ReferenceEquals(page, param.Page);

            finished = false;

            if (draw) {
                this.DrawShape(page.Canvas, bounds, this.GetDrawBounds(bounds, shallow), fitW, fitH);
                // The slice height recorded in amia is capped at the remaining shape height;
                // ShiftBounds uses it to advance.
                context.amia = this.ClipBounds(bounds, shallow);

                // Finished when the bounds cover the rest of the shape; it stays false when
                // nothing was drawn.
                finished = bounds.Height + 0.01f >= shallow.Height;
            }

            // OnePage layout always ends after this page, even when the shape is not finished.
            if (finished)
                ss = true;
            else
                ss = param.Format.Layout == PdfLayoutType.OnePage;

            context.amib = ss;
            context.amhz = page;

            return context;
        }

        /// <summary>
        /// Moves the drawing origin up by the height already drawn, so that part lies above the
        /// clip. Example: fragment Y=0 with shallow Y=300 draws the shape at Y=-300.
        /// </summary>
        private RectangleF GetDrawBounds(RectangleF fragment, RectangleF pageBounds) {
            return new RectangleF(fragment.X, fragment.Y - pageBounds.Y, fragment.Width, fragment.Height + pageBounds.Y);
        }

        private RectangleF ShiftBounds(RectangleF bounds, ShapeWidgetLayout.PageLayoutInfo context) {
            RectangleF res = context.amia;

            bounds.Y += res.Height;
            bounds.Height -= res.Height;

            return bounds;
        }

        private RectangleF ClipBounds(RectangleF bounds, RectangleF shallow) {
            RectangleF t;
            t = bounds;
            t.Height = Math.Min(t.Height, shallow.Height);

            return t;
        }

        private bool FitsInBounds(RectangleF bounds, RectangleF shallow) {
            return shallow.Height <= (bounds.Height + 0.01f);
        }

        /// <summary>
        /// The clip and the scale apply to this one draw; restoring in finally removes them even
        /// when Draw throws.
        /// </summary>
        private void DrawShape(PdfCanvas canvas, RectangleF clip, RectangleF drawBounds, float scaleX, float scaleY) {
            if (canvas == null)
                throw new ArgumentNullException("Canvas");

            PdfGraphicsState state = canvas.Save();

            try {
                canvas.SetClip(clip);

                if (scaleX != 1.0f || scaleY != 1.0f)
                    canvas.ScaleTransform(scaleX, scaleY);

                this.Widget().Draw(canvas, drawBounds.Location);
            }
            finally {
                canvas.Restore(state);
            }
        }

        /// <summary>
        /// Returns null when the widget does not raise the event; callers read null as not
        /// cancelled and no next page.
        /// </summary>
        private EndPageLayoutEventArgs OnEndPageLayout(ShapeWidgetLayout.PageLayoutInfo context) {
            if (this.Widget().RaiseEndPageLayout) {
                PdfLayoutResult res = this.GetLayoutResult(context);
                EndPageLayoutEventArgs args = new EndPageLayoutEventArgs(res);
                this.Widget().bso(args);

                return args;
            }

            return null;
        }

        /// <summary>
        /// The handler's Bounds are copied back even when unchanged, so a handler can move or
        /// resize the area for this page.
        /// </summary>
        private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds) {
            bool cancel;
            BeginPageLayoutEventArgs args;

            cancel = false;

            if (this.Widget().RaiseBeginPageLayout) {
                args = new BeginPageLayoutEventArgs(bounds, page);
                this.Widget().bso(args);

                cancel = args.Cancel;
                bounds = args.Bounds;
            }
            return cancel;
        }
    }
