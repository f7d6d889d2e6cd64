internal partial class PageLayouter : PageLayoutBase
{
    /// <summary>
    /// Creates a new instance of the <see cref="PageLayouter"/> class.
    /// </summary>
    public PageLayouter(LanvoDex.Graphics.PdfShapeWidget content)
        : base(content)
    {
    }
    /// <summary>
    /// Gets a shape to draw.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Graphics.PdfShapeWidget ShapeWidget()
    {
        // Every other method reaches the widget through this cast; if the widget is not a
        // PdfShapeWidget it returns null, and the first use throws NullReferenceException.
        return GetWidget() as LanvoDex.Graphics.PdfShapeWidget;
    }
    /// <summary>
    /// Performs the method actual layouting.
    /// </summary>
    /// <param name="param">Layouting parameters.</param>
    /// <returns>Layouting result.</returns>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutCore(LanvoDex.Graphics.PdfLayoutParams param)
    {
        // A null parameter set is rejected here because its Page, Bounds and Format are all read
        // below.
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        }
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF rectangleF = param.Bounds;
        System.Drawing.RectangleF rectangleF2 = ShapeWidget().GetBounds();
        LanvoDex.Graphics.PdfTemplate pdfTemplate = ShapeWidget() as LanvoDex.Graphics.PdfTemplate;
        if (pdfTemplate != null)
        {
            // For a template turned by 90 or 270 degrees, the source height is taken from
            // OriginalSize with width and height swapped, so pagination uses the drawn
            // orientation. For example, an original of 600 by 800 is laid out as 800 by 600. A
            // zero original width keeps the widget's own bounds.
            if ((pdfTemplate.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270
                    || pdfTemplate.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90)
                && pdfTemplate.OriginalSize.Width > 0f)
            {
                rectangleF2 = new System.Drawing.RectangleF(rectangleF2.X, rectangleF2.Y,
                        pdfTemplate.OriginalSize.Height, pdfTemplate.OriginalSize.Width);
            }
        }
        // The shape bounds start at the origin so that Y can count how much of the shape earlier
        // pages have already drawn.
        rectangleF2.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult pdfLayoutResult = null;
        // If the very first BeginPageLayout cancels, this default state is what ends up in the
        // result, so its Page is set in advance.
        PageLayouter.LayoutState state = default(PageLayouter.LayoutState);
        state.Page = page;

        while (true)
        {
            // A BeginPageLayout handler can cancel this page or replace the bounds through the ref
            // argument before anything is drawn.
            bool terminate = BeginPageLayout(page, ref rectangleF);
            LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = null;

            if (!terminate)
            {
                state = CreateState(page, rectangleF, rectangleF2, param);
                endPageLayoutEventArgs = EndPageLayout(state);

                terminate = endPageLayoutEventArgs == null ? false
                        : endPageLayoutEventArgs.Cancel;
            }

            // The loop ends when the remaining shape has been fully drawn, when the layout is one
            // page, or when either event handler cancels.
            if (state.Finish || terminate)
            {
                break;
            }

            // After the first page, the bounds come from GetPaginateBounds instead of the caller's
            // bounds. The shape window then moves past the height just drawn.
            rectangleF = GetPaginateBounds(param);
            rectangleF2 = GetNextShapeBounds(rectangleF2, state);

            // A NextPage supplied by the EndPageLayout handler takes priority; otherwise
            // FindNewPage picks the following page.
            LanvoDex.PdfNewPage newPage = endPageLayoutEventArgs == null ? null
                    : endPageLayoutEventArgs.NextPage;
            if (newPage == null)
            {
                newPage = FindNewPage(page);
            }
            page = newPage;
        }

        pdfLayoutResult = CreateResult(state);

        return pdfLayoutResult;
    }

    protected override LanvoDex.Graphics.PdfLayoutResult LayoutHtmlCore(LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams htmlParam)
    {
        if (htmlParam == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        // Creates an alternative PdfLayoutParams from HtmlToPdfLayoutParams.
        LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
        param.Bounds = htmlParam.Bounds;
        param.Format = htmlParam.Format;
        param.Page = htmlParam.Page;

        // With a single vertical offset there is nothing to split, so the ordinary page-by-page
        // layout runs on the converted parameters.
        if (htmlParam.VerticalOffsets.Length == 1)
        {
            return LayoutCore(param);
        }

        LanvoDex.PdfPageBase page = htmlParam.Page;
        System.Drawing.RectangleF rectangleF = htmlParam.Bounds;
        System.Drawing.RectangleF rectangleF2 = ShapeWidget().GetBounds();
        rectangleF2.Location = System.Drawing.PointF.Empty;

        LanvoDex.Graphics.PdfLayoutResult result = null;
        PageLayouter.LayoutState param2 = default(PageLayouter.LayoutState);
        param2.Page = page;

        // offsetIndex, lastOffsetReached and remainingHeight live on the instance and carry over
        // between calls. They are reset only while the section holds one page, which is the first
        // call for that section.
        if (htmlParam.Page.Section.Count == 1)
        {
            lastOffsetReached = false;
            offsetIndex = 0;
            remainingHeight = 0f;
        }

        int drawCount = 0;
        float marginOfTopAndButtom = 0f;
        float boundsHeight = 0f;
        float measuredHeight = 0f;
        int heightCount = htmlParam.VerticalOffsets.Length;
        float[] heightArray = htmlParam.VerticalOffsets;
        bool terminate = false;
        LanvoDex.Graphics.EndPageLayoutEventArgs endPageLayoutEventArgs = null;

        for (int j = 0; j < heightArray.Length; j++)
        {
            float currentPos = heightArray[j];

            // Each pass draws the slice that ends at the current offset, then advances
            // offsetIndex. Once the last offset is reached, offsetIndex stays on it and
            // lastOffsetReached is set.
            while (htmlParam.VerticalOffsets[offsetIndex] == currentPos)
            {
                if (drawCount == 0)
                {
                    // The first slice runs from the top of the caller's bounds down to the first
                    // offset. For example, Bounds.Y 100 and offset 500 give a slice 400 high.
                    rectangleF = new System.Drawing.RectangleF(0f, htmlParam.Bounds.Y, 0f, currentPos - htmlParam.Bounds.Y);
                    remainingHeight -= currentPos - htmlParam.Bounds.Y;
                }
                else if (!lastOffsetReached)
                {
                    rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, currentPos);
                }
                else
                {
                    // After the last offset, the rectangle is empty with zero width and height, so
                    // ResolveBounds stretches it to fill the rest of the page client area.
                    rectangleF = System.Drawing.RectangleF.Empty;
                }

                // Adds the rest part of the previous drawing.
                if (remainingHeight > 0f)
                {
                    rectangleF.Height += remainingHeight;
                }

                // A slice taller than the client area is clipped to it, and the excess is kept in
                // marginOfTopAndButtom. For example, 900 against a client height of 800 gives a
                // height of 800 and a margin of 100.
                if (rectangleF.Height > page.GetClientSize().Height)
                {
                    marginOfTopAndButtom = rectangleF.Height - page.GetClientSize().Height;
                    rectangleF.Height = page.GetClientSize().Height;
                }
                else
                {
                    marginOfTopAndButtom = 0f;
                }

                boundsHeight = rectangleF.Height;
                terminate = BeginPageLayout(page, ref rectangleF);
                endPageLayoutEventArgs = null;

                if (currentPos < page.GetClientSize().Height
                    && boundsHeight + marginOfTopAndButtom > page.GetClientSize().Height)
                {
                    // This sets the height to the measured height, because h minus (h minus m)
                    // equals m. The base MeasureHeight returns the height it receives, so only an
                    // override changes anything here.
                    measuredHeight = MeasureHeight(rectangleF, rectangleF2, page);
                    rectangleF.Height -= rectangleF.Height - measuredHeight;
                }

                if (!terminate)
                {
                    param2 = CreateState(page, rectangleF, rectangleF2, param);
                    endPageLayoutEventArgs = EndPageLayout(param2);

                    terminate = endPageLayoutEventArgs == null ? false
                            : endPageLayoutEventArgs.Cancel;
                }

                // remainingHeight becomes the part of the slice that was not drawn plus the
                // clipped excess, and it is added to the next slice.
                remainingHeight = rectangleF.Height - param2.Bounds.Height;
                remainingHeight += marginOfTopAndButtom;

                if (param2.Finish || terminate)
                {
                    result = CreateResult(param2);
                    break;
                }

                rectangleF = GetPaginateBounds(param);
                rectangleF2 = GetNextShapeBounds(rectangleF2, param2);

                LanvoDex.PdfNewPage newPage = endPageLayoutEventArgs == null ? null
                        : endPageLayoutEventArgs.NextPage;
                if (newPage == null)
                {
                    newPage = FindNewPage(page);
                }
                page = newPage;

                // When the slice overflowed the page, the leftover is drawn in chunks no taller
                // than the client height on as many following pages as it needs. No Begin or End
                // layout event is raised for those pages.
                if (currentPos < page.GetClientSize().Height
                    && boundsHeight + remainingHeight > page.GetClientSize().Height)
                {
                    remainingHeight += boundsHeight - measuredHeight;

                    // Draws the rest part of the shape on the following pages.
                    while (remainingHeight > 0f)
                    {
                        if (remainingHeight > page.GetClientSize().Height)
                        {
                            rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
                        }
                        else
                        {
                            rectangleF = new System.Drawing.RectangleF(0f, 0f, 0f, remainingHeight);
                        }

                        param2 = CreateState(page, rectangleF, rectangleF2, param);

                        // The shape window advances by each chunk's drawn height, the same way
                        // GetNextShapeBounds does, so each page continues where the previous one
                        // stopped.
                        rectangleF2.Y += param2.Bounds.Height;
                        rectangleF2.Height -= param2.Bounds.Height;

                        remainingHeight -= param2.Bounds.Height;

                        // 精度问题.
                        remainingHeight = (float)System.Math.Round(remainingHeight);

                        LanvoDex.PdfNewPage nextPage = endPageLayoutEventArgs == null ? null
                                : endPageLayoutEventArgs.NextPage;
                        if (nextPage == null)
                        {
                            nextPage = FindNewPage(page);
                        }
                        page = nextPage;
                    }

                    // The overflow has now been fully drawn, so nothing carries into the next
                    // slice.
                    remainingHeight = 0f;
                    marginOfTopAndButtom = 0f;
                }

                offsetIndex++;
                drawCount++;

                // offsetIndex is held on the last valid index so that VerticalOffsets[offsetIndex]
                // never reads past the end of the array.
                if (offsetIndex == heightCount)
                {
                    offsetIndex--;
                    lastOffsetReached = true;
                    remainingHeight = 0f;
                }
            }

            // param2 keeps the state of the last slice drawn, so a finished shape returns the
            // result made when the loop broke.
            if (param2.Finish)
            {
                return result;
            }
        }

        return result;
    }

    protected virtual System.Drawing.RectangleF ResolveBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }
        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        // A width or height that is zero or negative is filled with the rest of the page client
        // area from the bounds' origin. For example, a client width of 500 with X 50 and Width 0
        // gives 450.
        bounds.Width = bounds.Width > 0 ? bounds.Width : (clientSize.Width - bounds.X);
        bounds.Height = bounds.Height > 0 ? bounds.Height : (clientSize.Height - bounds.Y);
        return bounds;
    }
    /// <summary>
    /// Creates layout result.
    /// </summary>
    /// <param name="data"></param>.
    /// <returns></returns>
    private LanvoDex.Graphics.PdfLayoutResult CreateResult(PageLayouter.LayoutState data)
    {
        return new LanvoDex.Graphics.PdfLayoutResult(data.Page, data.Bounds);
    }

    /// <summary>
    /// Draws the shape on the page and creates the layout state.
    /// </summary>
    /// <param name="page">当前pdf页面，用于获取pdfpage的高和宽等信息</param>.
    /// <param name="bounds"></param>.
    /// <param name="shapeBounds">所画图片的原始信息:坐标，高，宽等</param>.
    /// <param name="param"></param>
    /// <returns></returns>
    private PageLayouter.LayoutState CreateState(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        PageLayouter.LayoutState retVal = default(PageLayouter.LayoutState);
        bounds = ResolveBounds(page, bounds, shapeBounds, param);
        float scaleX = 1;
        float scaleY = 1;
        // This records whether the rest of the shape fits the bounds, which is what lets
        // FitElement draw on the starting page.
        bool all = FitsBounds(bounds, shapeBounds);

        // Checks page format settings and page format settings from section.
        if (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage
            && page.Section != null
            && page.Section.PageSettings != null
            && page.Section.PageSettings.Margins != null
            && shapeBounds.Width > 0f
            && shapeBounds.Height > 0f)
        {
            // In one-page layout the shape is scaled into the page size minus the section margins.
            // For example, 595 minus 50 and 50 gives 495; with a shape 990 wide, scaleX is 0.5. X
            // and Y are scaled separately, so the aspect ratio can change.
            all = true;
            float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
            float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;

            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }

        // With the FitElement break, a shape that does not fit on the starting page is not drawn
        // there, and layout moves on to later pages. Bounds then stays empty, so the shape window
        // does not advance.
        bool draw = param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement
                || all
                || page != param.Page;
        bool writeAll = false;

        if (draw)
        {
            // The draw bounds are shifted up by the part of the shape already consumed, so only
            // the next portion falls inside the clip.
            System.Drawing.RectangleF actualBounds = GetDrawBounds(bounds, shapeBounds);
            Draw(page.Canvas, bounds, actualBounds, scaleX, scaleY);

            retVal.Bounds = GetLayoutBounds(bounds, shapeBounds);

            // Checks whether image fits the bound rectangle.
            writeAll = bounds.Height + 0.01f >= shapeBounds.Height;
        }

        retVal.Finish = writeAll || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        retVal.Page = page;
        return retVal;
    }
    private System.Drawing.RectangleF GetNextShapeBounds(System.Drawing.RectangleF shapeBounds, PageLayouter.LayoutState state)
    {
        // The shape window moves down and shrinks by the height actually laid out. For example, a
        // shape 1000 high with 700 laid out leaves Y 700 and Height 300.
        System.Drawing.RectangleF layoutRectangleF = state.Bounds;
        shapeBounds.Y += layoutRectangleF.Height;
        shapeBounds.Height -= layoutRectangleF.Height;

        return shapeBounds;
    }
    /// <summary>
    /// Checks whether the height of the shape fits the bounds.
    /// </summary>
    /// <param name="bounds">pdf页面上的图片所占位置的边框信息，主要用于获取高度</param>.
    /// <param name="shapeBounds">所画图片源文件的各种信息:坐标，高，宽等</param>.
    /// <returns></returns>
    private bool FitsBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        bool result = shapeBounds.Height <= bounds.Height + 0.01f;
        return result;
    }

    private System.Drawing.RectangleF GetDrawBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF result = bounds;

        // Moving Y up by the consumed amount and growing the height by the same amount keeps the
        // bottom edge fixed. For example, bounds Y 0 with shapeBounds.Y 300 give Y -300, so
        // drawing starts 300 units above the clip.
        result.Y -= shapeBounds.Y;
        result.Height += shapeBounds.Y;
        return result;
    }
    private System.Drawing.RectangleF GetLayoutBounds(System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds)
    {
        System.Drawing.RectangleF layoutRectangleF = bounds;

        // The reported height never exceeds what is left of the shape, so the last page shows only
        // the used space.
        layoutRectangleF.Height = System.Math.Min(layoutRectangleF.Height, shapeBounds.Height);
        return layoutRectangleF;
    }
    /// <summary>
    /// Draws shape.
    /// </summary>
    /// <param name="canvas">PDF画布</param>
    /// <param name="bounds">总边框</param>
    /// <param name="actualBounds">将要实际画图的所用边框</param>
    /// <param name="scaleX">pdf画布x坐标放缩因子.</param>
    /// <param name="scaleY">pdf画布y坐标放缩因子.</param>
    private void Draw(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds, System.Drawing.RectangleF actualBounds, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        // Saving the graphics state and restoring it in finally keeps the clip and scale from
        // leaking into later drawing on the same canvas, even if Draw throws.
        LanvoDex.Graphics.PdfGraphicsState pdfGraphicsState = canvas.Save();
        try
        {
            // Set clip area.
            canvas.SetClip(bounds);
            // The scale is applied after the clip, so the clip stays in unscaled page coordinates
            // while the shape is drawn scaled.
            if (scaleX != 1.0f || scaleY != 1.0f)
            {
                // Scaling transform is made to the whole canvas.
                canvas.ScaleTransform(scaleX, scaleY);
            }

            // Draws the source part of the shape to the destination part.
            ShapeWidget().Draw(canvas, actualBounds.Location);
        }
        finally
        {
            canvas.Restore(pdfGraphicsState);
        }
    }
    private LanvoDex.Graphics.EndPageLayoutEventArgs EndPageLayout(PageLayouter.LayoutState state)
    {
        // Raises the EndPageLayout event
        LanvoDex.Graphics.EndPageLayoutEventArgs result = null;
        // When the widget does not raise this event, null is returned. Callers read null as not
        // cancelled and no next page given.
        if (ShapeWidget().RaiseEndPageLayout)
        {
            // Handlers receive the same page and bounds that CreateResult would report for this
            // page.
            LanvoDex.Graphics.PdfLayoutResult res = CreateResult(state);
            LanvoDex.Graphics.EndPageLayoutEventArgs args = new LanvoDex.Graphics.EndPageLayoutEventArgs(res);

            ShapeWidget().OnPageLayout(args);
            result = args;
        }
        return result;
    }
    /// <summary>
    /// Raises BeginPageLayout event
    /// </summary>
    /// <param name="page">当前PDF页面。</param>
    /// <param name="bounds">页面用于绘图的范围。</param>
    /// <returns></returns>
    private bool BeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        bool result = false;
        if (ShapeWidget().RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);

            ShapeWidget().OnPageLayout(args);
            // Any bounds the handler assigns replace the caller's bounds through the ref
            // parameter.
            result = args.Cancel;
            bounds = args.Bounds;
        }
        return result;
    }
    /// <summary>
    /// Gets the full height required to draw element on each of pages.
    /// </summary>
    /// <param name="pagebounds"></param>
    /// <param name="currentbounds"></param>
    /// <param name="page"></param>
    /// <returns></returns>
    protected virtual float MeasureHeight(System.Drawing.RectangleF pagebounds, System.Drawing.RectangleF currentbounds, LanvoDex.PdfPageBase page)
    {
        // Gets the value
        float result = pagebounds.Height;
        // The base version returns the page bounds height unchanged; derived layouters can
        // override it to report the height they need.
        return result;
    }
}
