internal
partial class
PdfShapeWidgetLayouter : ElementLayouter
{ 
    /// <summary>
    /// Uses an `as` cast, so this returns null when the object from jkh() is not a PdfShapeWidget.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Graphics.PdfShapeWidget Widget() { return (object)jkh() as LanvoDex.Graphics.PdfShapeWidget; } 
    /// <summary>
    /// Hands the widget to the base layouter, and Widget() later reads it back.
    /// </summary>
    public PdfShapeWidgetLayouter(LanvoDex.Graphics.PdfShapeWidget widget) : base(widget) { } 
    /// <summary>
    /// Lays the shape out page by page. Each pass raises the begin event, draws the part of the
    /// shape still left, and raises the end event. It stops once state.amfu is set or a handler
    /// cancels. Otherwise it moves to fresh bounds from jkh(param), the shrunken remaining shape
    /// and the next page.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutPage
    (
        LanvoDex.Graphics.PdfLayoutParams param
    ) {
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = Widget().GetBounds();
        // For a template turned 90 or 270 degrees, the width and height of bux are swapped into
        // the shape bounds, so the vertical extent matches the rotated drawing. This only happens
        // when bux has a positive width.
        if ((object)Widget() is LanvoDex.Graphics.PdfTemplate)
        {
            LanvoDex.Graphics.PdfTemplate template = (object)Widget() as LanvoDex.Graphics.PdfTemplate;
            if
            (
              template != null &&
              (template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle270 ||
               template.Rotation == LanvoDex.PdfPageRotateAngle.RotateAngle90) &&
              template.bux.Width > 0F
            )
            {
                shapeBounds = new System.Drawing.RectangleF(shapeBounds.X, shapeBounds.Y, template.bux.Height, template.bux.Width);
            }
        }
        // Putting the origin at zero makes shapeBounds.Y count how much of the shape has already
        // been placed; GetRemainingBounds advances it.
        shapeBounds.Location = System.Drawing.PointF.Empty;
        
        // The state starts with the current page, so if the very first begin event cancels,
        // CreateResult still reports that page with an empty rectangle.
        PageLayoutState state = new PageLayoutState();
        state.amfs = page;
        
        while (true)
        {
            // A begin-layout handler can replace bounds through the ref parameter before anything
            // is drawn.
            bool cancel = OnBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(page, bounds, shapeBounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            
            if (state.amfu || cancel)
                break;
            
            bounds = jkh(param);
            // For example, a 500-high shape that placed 300 on this page becomes Y 300 and height
            // 200 for the next page.
            shapeBounds = GetRemainingBounds(shapeBounds, state);
            // A NextPage supplied by the end-event handler takes priority over jkk(page).
            page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jkk(page);
        }
        
        return CreateResult(state);
    } 
    /// <summary>
    /// Splits the shape into vertical slices at param.VerticalOffsets and lays out one slice per
    /// offset. amfn, amfo and amfp are fields, so their values carry over between calls.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutHtml
    (
        LanvoDex.HtmlToPdf.HtmlToPdfLayoutParams param
    ) {
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 4));
        
        LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
        layoutParams.Bounds = param.Bounds;
        layoutParams.Format = param.Format;
        layoutParams.Page = param.Page;
        // A single offset means there is nothing to split, so normal page layout is done through
        // jkk.
        if (param.VerticalOffsets.Length == 1)
            return jkk(layoutParams);
        
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        System.Drawing.RectangleF shapeBounds = Widget().GetBounds();
        shapeBounds.Location = System.Drawing.PointF.Empty;
        LanvoDex.Graphics.PdfLayoutResult result = null;
        PageLayoutState state = new PageLayoutState();
        state.amfs = page;
        
        // These carried-over fields are reset only when the section holds exactly one page.
        if (param.Page.Section.Count == 1)
        {
            amfp = false;
            amfn = 0;
            amfo = 0F;
        }
        
        int laidOut = 0;
        float overflow = 0F;
        float startHeight = 0F;
        float measuredHeight = 0F;
        int offsetCount = param.VerticalOffsets.Length;
        float[] offsets = param.VerticalOffsets;
        
        for (int index = 0; index < offsets.Length; index++)
        {
            float offset = offsets[index];
            
            // Repeats while the offset at position amfn equals the current offset. Since amfn is
            // pinned at the last index once the offsets run out, the final offset can loop until
            // the layout finishes.
            while (param.VerticalOffsets[amfn] == offset)
            {
                // The first slice starts at param.Bounds.Y. For example, Y 100 and offset 700 give
                // a height of 600, and 600 is taken off amfo. Later slices start at 0 with height
                // equal to the offset, or use Empty once amfp is set, so ResolveBounds fills the
                // whole page.
                if (laidOut != 0)
                {
                    if (amfp)
                        bounds = System.Drawing.RectangleF.Empty;
                    else
                        bounds = new System.Drawing.RectangleF(0F, 0F, 0F, offset);
                }
                else
                {
                    bounds = new System.Drawing.RectangleF(0F, param.Bounds.Y, 0F, offset - param.Bounds.Y);
                    amfo = amfo - (offset - param.Bounds.Y);
                }
                
                // Height left unused by the previous slice (a positive amfo) is added to this
                // slice.
                if (amfo > 0F)
                    bounds.Height += amfo;
                
                System.Drawing.SizeF clientSize = page.GetClientSize();
                // Clips the slice to the page client height and keeps the excess. For example, a
                // height of 900 on an 800 client gives overflow 100 and height 800.
                if (bounds.Height > clientSize.Height)
                {
                    overflow = bounds.Height - clientSize.Height;
                    bounds.Height = clientSize.Height;
                }
                else
                {
                    overflow = 0F;
                }
                
                startHeight = bounds.Height;
                bool cancel = OnBeginPageLayout(page, ref bounds);
                LanvoDex.Graphics.EndPageLayoutEventArgs endArgs = null;
                
                // When the offset lies on the page but the slice plus overflow exceeds it, the
                // height is reset to MeasureHeight. The base version returns the height unchanged.
                if (offset < page.GetClientSize().Height &&
                    startHeight + overflow > page.GetClientSize().Height)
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
                
                // The unused part of the bounds plus any clipped overflow becomes amfo, which the
                // next slice or the spill loop consumes.
                amfo = bounds.Height - state.amft.Height;
                amfo += overflow;
                
                if (state.amfu || cancel)
                {
                    result = CreateResult(state);
                    break;
                }
                
                bounds = jkh(layoutParams);
                shapeBounds = GetRemainingBounds(shapeBounds, state);
                page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jkk(page);
                
                // If the leftover still exceeds a page, it is placed on further pages. Each chunk
                // is at most one client height, and shapeBounds advances by what was laid out.
                if (offset < page.GetClientSize().Height &&
                    startHeight + amfo > page.GetClientSize().Height)
                {
                    amfo += startHeight - measuredHeight;
                    while (amfo > 0F)
                    {
                        clientSize = page.GetClientSize();
                        if (amfo > clientSize.Height)
                            bounds = new System.Drawing.RectangleF(0F, 0F, 0F, clientSize.Height);
                        else
                            bounds = new System.Drawing.RectangleF(0F, 0F, 0F, amfo);
                        
                        state = LayoutOnPage(page, bounds, shapeBounds, layoutParams);
                        shapeBounds.Y += state.amft.Height;
                        shapeBounds.Height -= state.amft.Height;
                        amfo -= state.amft.Height;
                        // Rounding to whole units stops small fractional remainders, such as 0.4
                        // becoming 0, from keeping the loop going.
                        amfo = (float)System.Math.Round(amfo);
                        // endArgs comes from this slice's end event and is reused for each spilled
                        // page.
                        page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jkk(page);
                    }
                    amfo = 0F;
                    overflow = 0F;
                }
                
                // Moving past the last offset pins amfn at the last index, sets amfp so later
                // slices get Empty bounds, and drops any carried height.
                amfn++;
                laidOut++;
                if (amfn == offsetCount)
                {
                    amfn--;
                    amfp = true;
                    amfo = 0F;
                }
            }
            
            if (state.amfu)
                return result;
        }
        
        return result;
    }
    /// <summary>
    /// A width or height of zero or less is replaced by the canvas client space left after X or Y.
    /// For example, a 600×800 client with bounds (50,100,0,0) gives width 550 and height 700.
    /// </summary>
    protected virtual System.Drawing.RectangleF ResolveBounds
    (
        LanvoDex.PdfPageBase page
        , System.Drawing.RectangleF bounds
        , System.Drawing.RectangleF shapeBounds
        , LanvoDex.Graphics.PdfLayoutParams param
    ) {
        if (page == null)
            throw new System.ArgumentNullException
            (
              LanvoDex.Actions.PdfNamedAction.b("", 0)
            );
        System.Drawing.SizeF size = page.Canvas.ClientSize;
        bounds.Width = bounds.Width > 0F ? bounds.Width : size.Width - bounds.X;
        bounds.Height = bounds.Height > 0F ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    } 
    private LanvoDex.Graphics.PdfLayoutResult CreateResult
    (
        PageLayoutState state
    ) {
        return new LanvoDex.Graphics.PdfLayoutResult
           (
               state.amfs, state.amft
           );
    } 
    /// <summary>
    /// Draws the remaining shape on one page and returns the page, the rectangle actually used
    /// (amft) and whether the layout is complete (amfu).
    /// </summary>
    private PageLayoutState LayoutOnPage
    (
        LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds,
        System.Drawing.RectangleF shapeBounds
      , LanvoDex.Graphics.PdfLayoutParams param
    ) {
        if (page == null)
            throw new System.ArgumentNullException
            (
              LanvoDex.Actions.PdfNamedAction.b("", 19)
            );
        if (param == null)
            throw new System.ArgumentNullException
            (
              LanvoDex.Actions.PdfNamedAction.b("", 19)
            );
        
        PageLayoutState state = new PageLayoutState();
        bounds = ResolveBounds(page, bounds, shapeBounds, param);
        float scaleX = 1F;
        float scaleY = 1F;
        bool fits = FitsHeight(bounds, shapeBounds);
        
        // In OnePage layout with margins and a non-empty shape, the shape is forced to fit and
        // scaled to the page area inside the margins. Each axis is scaled separately, for example
        // a page 612 wide with 36 margins and a shape 1080 wide gives scaleX 0.5.
        if
        (
          param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage &&
          page.Section != null &&
          page.Section.PageSettings != null &&
          page.Section.PageSettings.Margins != null &&
          shapeBounds.Width > 0F &&
          shapeBounds.Height > 0F
        )
        {
            fits = true;
            System.Drawing.SizeF pageSize = page.ActualSize;
            float width = pageSize.Width
                - page.Section.PageSettings.Margins.Left
                - page.Section.PageSettings.Margins.Right;
            pageSize = page.ActualSize;
            float height = pageSize.Height
                - page.Section.PageSettings.Margins.Top
                - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }
        
        bool draw;
        // With FitElement and a shape that does not fit, nothing is drawn on the starting
        // param.Page, so the whole shape moves to a later page. Any other page is always drawn on.
        if (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || fits)
            draw = true;
        else
            draw = !object.ReferenceEquals(page, param.Page);
        
        bool finished = false;
        if (draw)
        {
            System.Drawing.RectangleF drawBounds = OffsetBounds(bounds, shapeBounds);
            DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);
            state.amft = ClampHeight(bounds, shapeBounds);
            // The 0.01 tolerance stops float rounding from forcing an extra page when the bounds
            // almost exactly cover the rest of the shape.
            finished = bounds.Height + 0.01F >= shapeBounds.Height;
        }
        
        // OnePage layout always ends after this page, even if part of the shape was cut off.
        state.amfu = finished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        state.amfs = page;
        return state;
    } 
    private System.Drawing.RectangleF GetRemainingBounds
    (
        System.Drawing.RectangleF shapeBounds
      , PageLayoutState state
    ) {
        System.Drawing.RectangleF bg = state.amft;
        shapeBounds.Y += bg.Height;
        shapeBounds.Height -= bg.Height;
        return shapeBounds;
    }
    private bool FitsHeight
    (
        System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds
    ) {
        return shapeBounds.Height <= bounds.Height + 0.01F;
    }
    /// <summary>
    /// Moves the draw origin up by the part already placed, so that part falls above the clip. For
    /// example, bounds Y 50 and height 700 with shape Y 300 give Y -250 and height 1000.
    /// </summary>
    private System.Drawing.RectangleF OffsetBounds
    (
        System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds
    ) {
        System.Drawing.RectangleF r = bounds;
        r.Y -= shapeBounds.Y;
        r.Height += shapeBounds.Y;
        return r;
    }
    /// <summary>
    /// The height used on the page is the smaller of the available height and the remaining shape
    /// height.
    /// </summary>
    private System.Drawing.RectangleF ClampHeight
    (
        System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds
    ) {
        System.Drawing.RectangleF r = bounds;
        r.Height = System.Math.Min(r.Height, shapeBounds.Height);
        return r;
    }
    /// <summary>
    /// Clips to the page bounds, optionally scales, and draws the widget at the shifted location.
    /// The restore in finally keeps the clip and transform from affecting later drawing, even if
    /// Draw throws.
    /// </summary>
    private void DrawWidget
    (
        LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF clip,
        System.Drawing.RectangleF bounds, float scaleX,
        float scaleY
    ) {
        if (canvas == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        
        LanvoDex.Graphics.PdfGraphicsState bgr = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            if (scaleX != 1F || scaleY != 1F)
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            Widget().Draw(canvas, bounds.Location);
        }
        finally
        {
            canvas.Restore(bgr);
        }
    }
    /// <summary>
    /// Returns null unless RaiseEndPageLayout is set, which is why callers check for null before
    /// reading Cancel or NextPage.
    /// </summary>
    private LanvoDex.Graphics.EndPageLayoutEventArgs OnEndPageLayout
    (
        PageLayoutState state
    ) {
        LanvoDex.Graphics.EndPageLayoutEventArgs o = null;
        if (Widget().RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfLayoutResult i = CreateResult(state);
            o = new LanvoDex.Graphics.EndPageLayoutEventArgs(i);
            Widget().bsh(o);
        }
        return o;
    } 
    /// <summary>
    /// A handler can cancel this page and can replace the bounds that the caller then uses.
    /// </summary>
    private bool OnBeginPageLayout
    (
        LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds
    ) {
        bool cancel = false;
        if (Widget().RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs beginPageLayoutEventArgs = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Widget().bsh(beginPageLayoutEventArgs);
            cancel = beginPageLayoutEventArgs.Cancel;
            bounds = beginPageLayoutEventArgs.Bounds;
        }
        return cancel;
    } 
    /// <summary>
    /// The base version keeps the given height; overrides can shrink the slice used in LayoutHtml.
    /// </summary>
    protected virtual float MeasureHeight
    (
        System.Drawing.RectangleF bounds, System.Drawing.RectangleF shapeBounds,
        LanvoDex.PdfPageBase page
    ) {
        return bounds.Height;
    } 
}
