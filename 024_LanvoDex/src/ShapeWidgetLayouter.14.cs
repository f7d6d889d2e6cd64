internal partial class ShapeWidgetLayouter : GridLayouterBase {
    public ShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget widget) : base(widget) {
    }
    /// <summary>
    /// Uses an `as` cast, so it returns null when the element held by the base class is not a
    /// PdfShapeWidget.
    /// </summary>
    public LanvoDex.Graphics.PdfShapeWidget GetWidget() {
        return GetElement() as LanvoDex.Graphics.PdfShapeWidget;
    }
    /// <summary>
    /// Lays the shape out page by page. Each pass raises the begin event, which may cancel or
    /// replace the bounds. It then draws the part of the shape that fits and raises the end event.
    /// It stops once a pass places the rest of the shape or is cancelled. Otherwise it moves the
    /// shape window down by the placed height and continues on the event's NextPage or the next
    /// page.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutInternal(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(".?A0xce7db2cd");
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = GetWidget().GetBounds();
        if (GetWidget() is LanvoDex.Graphics.PdfTemplate) {
            LanvoDex.Graphics.PdfTemplate template = GetWidget() as LanvoDex.Graphics.PdfTemplate;
            if (template != null) {
                // A template rotated by 90 or 270 degrees occupies its size turned sideways. For
                // example, a 200 by 100 template is laid out as 100 wide and 200 tall. The swap
                // happens only when the template has a positive width.
                if (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270 || template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90) {
                    if (template.TemplateSize.Width > 0f) {
                        shapeBounds = new System.Drawing.RectangleF(shapeBounds.X, shapeBounds.Y, template.TemplateSize.Height, template.TemplateSize.Width);
                    }
                }
            }
        }
        // With the location zeroed, shapeBounds.Y counts how much of the shape has already been
        // placed. ShiftBounds raises it, and GetDrawBounds uses it to pull the drawing upward.
        shapeBounds.Location = System.Drawing.PointF.Empty;
        // The state starts with the starting page, so a cancel on the very first begin event still
        // yields a result for that page with empty bounds.
        ShapeWidgetLayouter.LayoutState state = default(ShapeWidgetLayouter.LayoutState);
        state.Page2 = page;
        while (true) {
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
            if (!cancel) {
                state = LayoutOnPage(page, bounds, shapeBounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // A cancel from the begin event skips LayoutOnPage, leaving state as it was, and the
            // loop ends here.
            if (state.IsOnePage || cancel) {
                break;
            }
            // Every page after the first uses the paginate bounds, not the caller's bounds.
            bounds = GetPaginateBounds(param);
            shapeBounds = ShiftBounds(shapeBounds, state);
            if (endArgs == null || endArgs.NextPage == null) {
                page = GetNextPage(page);
            } else {
                page = endArgs.NextPage;
            }
        }
        return GetLayoutResult(state);
    }
    /// <summary>
    /// HTML variant: each vertical offset marks where the shape's slice on one page ends. With a
    /// single offset it delegates to the ordinary Layout path. Otherwise it builds each page's
    /// slice from the offset plus any height carried over from the page before.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutInternal(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(".?A0xce7db2cd");
        }
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        if (param.VerticalOffsets.Length == 1) {
            return Layout(layoutParams);
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = GetWidget().GetBounds();
        shapeBounds.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        ShapeWidgetLayouter.LayoutState state = default(ShapeWidgetLayouter.LayoutState);
        state.Page2 = page;
        // The offset index, the last-offset flag and the carried height are fields. They are reset
        // only while the section holds a single page, so later pages continue from the values left
        // by earlier calls.
        if (param.Page.Section.Count == 1) {
            isLastOffset = false;
            offsetIndex = 0;
            remainingHeight = 0f;
        }
        int pageCount = 0;
        float overflow = 0f;
        float pageHeight = 0f;
        float fitHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        for (int index = 0; index < offsets.Length; index++) {
            float offset = offsets[index];
            // The index advances after each pass, so normally one pass runs per offset. Once the
            // last offset is reached, the index is held there, so passes repeat until one finishes
            // or is cancelled.
            while (param.VerticalOffsets[offsetIndex] == offset) {
                if (pageCount == 0) {
                    // On the first page the slice runs from the caller's top to the offset. For
                    // example, top 50 and offset 300 give a height of 250, and 250 is taken from
                    // the carried height.
                    bounds = new System.Drawing.RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    remainingHeight = remainingHeight - (offset - param.Bounds.Y);
                } else if (isLastOffset) {
                    // After the last offset the bounds are empty, so FitBounds widens them to the
                    // rest of the page's client area.
                    bounds = System.Drawing.RectangleF.Empty;
                } else {
                    bounds = new System.Drawing.RectangleF(0f, 0f, 0f, offset);
                }
                if (remainingHeight > 0f) {
                    bounds.Height += remainingHeight;
                }
                // A slice taller than the client area is clamped, and the excess is kept in
                // overflow. For example, a height of 900 on an 800 client gives 800 plus an
                // overflow of 100.
                if (bounds.Height > page.GetClientSize().Height) {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                } else {
                    overflow = 0f;
                }
                pageHeight = bounds.Height;
                bool cancel = RaiseBeginPageLayout(page, ref bounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
                // When the offset lies within the page but the wanted height exceeds it, the slice
                // is set to GetFitHeight's value. The default returns the height unchanged.
                if (offset < page.GetClientSize().Height && pageHeight + overflow > page.GetClientSize().Height) {
                    fitHeight = GetFitHeight(bounds, shapeBounds, page);
                    bounds.Height -= bounds.Height - fitHeight;
                }
                if (!cancel) {
                    state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                    endArgs = RaiseEndPageLayout(state);
                    cancel = endArgs != null && endArgs.Cancel;
                }
                // The part of the slice the shape did not use, plus the clamped overflow, is
                // carried to the next pass.
                remainingHeight = bounds.Height - state.Bounds2.Height;
                remainingHeight += overflow;
                // Only a finished or cancelled pass stores a result. A cancel without a finished
                // slice leaves the outer loop to go on to the next offset.
                if (state.IsOnePage || cancel) {
                    result = GetLayoutResult(state);
                    break;
                }
                bounds = GetPaginateBounds(layoutParams);
                shapeBounds = ShiftBounds(shapeBounds, state);
                if (endArgs == null || endArgs.NextPage == null) {
                    page = GetNextPage(page);
                } else {
                    page = endArgs.NextPage;
                }
                // If the carried height would not fit on the new page, it is drained here across
                // as many pages as needed. Each page takes at most a full client height, and the
                // shape window is advanced by what each page placed.
                if (offset < page.GetClientSize().Height && pageHeight + remainingHeight > page.GetClientSize().Height) {
                    remainingHeight += pageHeight - fitHeight;
                    while (remainingHeight > 0f) {
                        if (remainingHeight > page.GetClientSize().Height) {
                            bounds = new System.Drawing.RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        } else {
                            bounds = new System.Drawing.RectangleF(0f, 0f, 0f, remainingHeight);
                        }
                        state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.Bounds2.Height;
                        shapeBounds.Height -= state.Bounds2.Height;
                        remainingHeight -= state.Bounds2.Height;
                        // Rounding to whole points lets a fractional leftover such as 0.4 become 0
                        // and end the loop.
                        remainingHeight = (float)System.Math.Round((double)remainingHeight);
                        if (endArgs == null || endArgs.NextPage == null) {
                            page = GetNextPage(page);
                        } else {
                            page = endArgs.NextPage;
                        }
                    }
                    remainingHeight = 0f;
                    overflow = 0f;
                }
                // Reaching the end of the offsets steps the index back to the last entry, sets the
                // last-offset flag and drops any carried height.
                offsetIndex++;
                pageCount++;
                if (offsetIndex == offsetCount) {
                    offsetIndex--;
                    isLastOffset = true;
                    remainingHeight = 0f;
                }
            }
            if (state.IsOnePage) {
                return result;
            }
        }
        // This is null when no pass finished or was cancelled.
        return result;
    }
    /// <summary>
    /// A width or height of zero or less is filled to reach the canvas client edge. For example, X
    /// 20, width 0 and client width 500 give a width of 480.
    /// </summary>
    protected virtual System.Drawing.RectangleF FitBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (page == null) {
            throw new System.ArgumentNullException(".?A0xce7db2cd");
        }
        System.Drawing.SizeF size = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0f ? bounds.Width : size.Width - bounds.X;
        bounds.Height = bounds.Height > 0f ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }
    private LanvoDex.Graphics.PdfLayoutResult GetLayoutResult(ShapeWidgetLayouter.LayoutState state) {
        LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(state.Page2, state.Bounds2);
        return result;
    }
    /// <summary>
    /// Draws one page's part of the shape and reports what it placed. For OnePage layout with known
    /// margins, the shape is scaled to the page size minus the margins. For example, a 600-wide
    /// page with 50 and 50 margins and a 250-wide shape gives scaleX 2.4. A FitElement break skips
    /// drawing only on the starting page when the shape does not fit. When nothing is drawn,
    /// Bounds2 stays empty, so ShiftBounds moves nothing and the whole shape goes to the next page.
    /// </summary>
    private ShapeWidgetLayouter.LayoutState LayoutOnPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (page == null) {
            throw new System.ArgumentNullException(".?A0xce7db2cd");
        }
        if (param == null) {
            throw new System.ArgumentNullException(".?A0xce7db2cd");
        }
        ShapeWidgetLayouter.LayoutState state = default(ShapeWidgetLayouter.LayoutState);
        bounds = FitBounds(page, bounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = IsShapeFit(bounds, shapeBounds);
        if (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f) {
            fits = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }
        bool draw = param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || fits || page != param.Page;
        bool fitted = false;
        if (draw) {
            System.Drawing.RectangleF drawBounds = GetDrawBounds(bounds, shapeBounds);
            DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            state.Bounds2 = GetLayoutBounds(bounds, shapeBounds);
            // The 0.01 tolerance treats a slice that falls short only by float rounding as
            // covering the rest of the shape.
            fitted = bounds.Height + 0.01f >= shapeBounds.Height;
        }
        // OnePage layout always ends after one pass, whether or not everything fitted.
        state.IsOnePage = fitted || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        state.Page2 = page;
        return state;
    }
    /// <summary>
    /// Moves the shape window past the placed part. For example, a shape height of 1000 with 700
    /// placed becomes Y 700 and height 300.
    /// </summary>
    private System.Drawing.RectangleF ShiftBounds(System.Drawing.RectangleF shapeBounds, ShapeWidgetLayouter.LayoutState state) {
        System.Drawing.RectangleF result = state.Bounds2;
        shapeBounds.Y += result.Height;
        shapeBounds.Height -= result.Height;
        return shapeBounds;
    }
    private bool IsShapeFit(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds) {
        bool result = shapeBounds.Height <= bounds.Height + 0.01f;
        return result;
    }
    /// <summary>
    /// Shifts the drawing up by the height already placed, so that part falls above the clip. For
    /// example, bounds Y 0 with shape Y 700 draw at Y -700.
    /// </summary>
    private System.Drawing.RectangleF GetDrawBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds) {
        System.Drawing.RectangleF result = bounds;
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }
    /// <summary>
    /// The reported height never exceeds what is left of the shape.
    /// </summary>
    private System.Drawing.RectangleF GetLayoutBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds) {
        System.Drawing.RectangleF result = bounds;
        result.Height = System.Math.Min(result.Height, shapeBounds.Height);
        return result;
    }
    /// <summary>
    /// Saving and restoring in finally keeps the clip and the scale from staying on the canvas,
    /// even if Draw throws. The clip is set before scaling, so it stays in unscaled page units,
    /// while the scale also multiplies the draw location.
    /// </summary>
    private void DrawShape(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clipBounds, System.Drawing.RectangleF drawBounds, float scaleX, float scaleY) {
        if (canvas == null) {
            throw new System.ArgumentNullException(".?A0xce7db2cd");
        }
        LanvoDex.Graphics.PdfGraphicsState graphicsState = canvas.Save();
        try {
            canvas.SetClip(clipBounds);
            if (scaleX != 1f || scaleY != 1f) {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            GetWidget().Draw(canvas, drawBounds.Location);
        } finally {
            canvas.Restore(graphicsState);
        }
    }
    /// <summary>
    /// Returns null when the widget does not raise end events. Callers read null as no cancel and
    /// no chosen next page.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs RaiseEndPageLayout(ShapeWidgetLayouter.LayoutState state) {
        LanvoDex.Graphics.EndPageLayoutEventArgs args = null;
        if (GetWidget().RaiseEndPageLayout) {
            LanvoDex.Graphics.PdfLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndPageLayoutEventArgs(result);
            GetWidget().OnPageLayout(args);
        }
        return args;
    }
    /// <summary>
    /// A handler may replace the bounds, so the event's bounds are copied back through the ref
    /// parameter.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds) {
        bool result = false;
        if (GetWidget().RaiseBeginPageLayout) {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            GetWidget().OnPageLayout(args);
            result = args.Cancel;
            bounds = args.Bounds;
        }
        return result;
    }
    /// <summary>
    /// Returns the slice height unchanged, so by default the trim in the HTML layout does nothing.
    /// </summary>
    protected virtual float GetFitHeight(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.PdfPageBase page) {
        float result = bounds.Height;
        return result;
    }
}
