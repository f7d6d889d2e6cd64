/*
 * Lays out a shape widget across one or more PDF pages, drawing only the part that fits on each
 * page and carrying the rest forward. LayoutPage and LayoutHtml both loop through the same steps:
 * raise the begin event, lay out on the page with LayoutOnPage, raise the end event, then move to
 * the next bounds and page. Between pages, shapeBounds holds the part of the shape not yet drawn,
 * in shape-local coordinates, and ShiftBounds moves it down by the height just drawn. LayoutHtml
 * also keeps its position in the offset list and any leftover height in the fields ajfb, ajfc and
 * ajfd across calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class PageLayout : GridLayouterBase
{
    public PageLayout(PdfShapeWidget widget) : base(widget)
    {
    }

    public PdfShapeWidget ShapeWidget()
    {
        // The `as` cast yields null when the base object is not a PdfShapeWidget.
        return (base.jcg() as PdfShapeWidget);
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(@"ࠌ嵎䵐噒ࡔ啖䑘楚਼樾澀损斂䍄䅆晈缊浌李眐算晒畔摖砘ࡨࡪ晬樮㹰", 0));
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = this.ShapeWidget().GetBounds();
        // For a template turned 90 or 270 degrees, the width and height of bjf are swapped into
        // the shape size, so paging runs along the turned height. This is skipped when bjf has no
        // positive width.
        if (this.ShapeWidget() is PdfTemplate)
        {
            PdfTemplate template = this.ShapeWidget() as PdfTemplate;
            if ((template != null)
                && ((template.Rotation == PdfPageRotateAngle.RotateAngle270) || (template.Rotation == PdfPageRotateAngle.RotateAngle90))
                && (template.bjf.Width > 0f))
            {
                shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.bjf.Height, template.bjf.Width);
            }
        }
        // Zeroing the location lets shapeBounds.Y count how far into the shape drawing has got. It
        // starts at 0 and grows on each page.
        shapeBounds.Location = PointF.Empty;
        LayoutState state = new LayoutState();
        state.ajfg = page;
        while (true)
        {
            bool cancel = this.OnBeginPageLayout(page, ref bounds);
            EndPageLayoutEventArgs args = null;
            // If the begin handler cancels, nothing is laid out and the state returned is the
            // initial one, which holds only the current page.
            if (!cancel)
            {
                state = this.LayoutOnPage(page, bounds, shapeBounds, param);
                args = this.OnEndPageLayout(state);
                cancel = (args != null) && args.Cancel;
            }
            if (state.ajfi || cancel)
            {
                return this.ToLayoutResult(state);
            }
            bounds = this.jcg(param);
            shapeBounds = this.ShiftBounds(shapeBounds, state);
            // A NextPage supplied by the end handler takes precedence over jcj(page).
            page = ((args != null) && (args.NextPage != null)) ? args.NextPage : this.jcj(page);
        }
    }

    protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(@"ࠌ嵎䵐噒ࡔ啖䑘楚਼樾澀损斂䍄䅆晈缊浌李眐算晒畔摖砘ࡨࡪ晬樮㹰", 0x12));
        }
        PdfLayoutParams args = new PdfLayoutParams
        {
            Bounds = param.Bounds,
            Format = param.Format,
            Page = param.Page
        };
        // With a single offset, there is nothing to split, so layout goes to the jcj overload
        // instead.
        if (param.VerticalOffsets.Length == 1)
        {
            return this.jcj(args);
        }
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        RectangleF shapeBounds = this.ShapeWidget().GetBounds();
        shapeBounds.Location = PointF.Empty;
        PdfLayoutResult result = null;
        LayoutState state = new LayoutState();
        state.ajfg = page;
        // When the section has only one page, the carried offset index, the leftover height and
        // the flag are reset, so state from an earlier call does not leak in.
        if (param.Page.Section.Count == 1)
        {
            this.ajfd = false;
            this.ajfb = 0;
            this.ajfc = 0f;
        }
        int pass = 0;
        float overflow = 0f;
        float startHeight = 0f;
        float measuredHeight = 0f;
        int offsetCount = param.VerticalOffsets.Length;
        float[] verticalOffsets = param.VerticalOffsets;
        for (int index = 0; index < verticalOffsets.Length; index++)
        {
            float offset = verticalOffsets[index];
            // The inner loop runs while the entry at the shared index ajfb equals the current
            // offset. Equal neighbouring offsets are therefore used up in one outer pass, and
            // later passes for them are skipped.
            while (param.VerticalOffsets[this.ajfb] == offset)
            {
                if (pass == 0)
                {
                    // The first pass starts at the caller's Y and runs down to the offset. Its
                    // height is taken from the leftover in ajfc.
                    bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
                    this.ajfc -= offset - param.Bounds.Y;
                }
                else if (this.ajfd)
                {
                    // Once every offset is used, empty bounds let NormalizeBounds fill the whole
                    // client area on each further page.
                    bounds = RectangleF.Empty;
                }
                else
                {
                    bounds = new RectangleF(0f, 0f, 0f, offset);
                }
                if (this.ajfc > 0f)
                {
                    bounds.Height += this.ajfc;
                }
                // Clamp to the page and keep the excess. Example: height 1200 on an 800-high
                // client area gives overflow 400 and height 800.
                if (bounds.Height > page.GetClientSize().Height)
                {
                    overflow = bounds.Height - page.GetClientSize().Height;
                    bounds.Height = page.GetClientSize().Height;
                }
                else
                {
                    overflow = 0f;
                }
                startHeight = bounds.Height;
                bool cancel = this.OnBeginPageLayout(page, ref bounds);
                EndPageLayoutEventArgs endArgs = null;
                if ((offset < page.GetClientSize().Height) && ((startHeight + overflow) > page.GetClientSize().Height))
                {
                    measuredHeight = this.MeasureHeight(bounds, shapeBounds, page);
                    // This sets the height to measuredHeight. With the base MeasureHeight, the
                    // height does not change.
                    bounds.Height -= bounds.Height - measuredHeight;
                }
                if (!cancel)
                {
                    state = this.LayoutOnPage(page, bounds, shapeBounds, args);
                    endArgs = this.OnEndPageLayout(state);
                    cancel = (endArgs != null) && endArgs.Cancel;
                }
                // Leftover is the space given minus the height drawn, plus any clamped overflow.
                // It is carried to the next pass.
                this.ajfc = bounds.Height - state.ajfh.Height;
                this.ajfc += overflow;
                if (state.ajfi || cancel)
                {
                    result = this.ToLayoutResult(state);
                    break;
                }
                bounds = this.jcg(args);
                shapeBounds = this.ShiftBounds(shapeBounds, state);
                page = ((endArgs != null) && (endArgs.NextPage != null)) ? endArgs.NextPage : this.jcj(page);
                // When the leftover still spills past a page, it is drawn in chunks of at most one
                // client height on following pages. It is rounded each time so fractional residue
                // ends the loop.
                if ((offset < page.GetClientSize().Height) && ((startHeight + this.ajfc) > page.GetClientSize().Height))
                {
                    this.ajfc += startHeight - measuredHeight;
                    while (this.ajfc > 0f)
                    {
                        float height = (this.ajfc > page.GetClientSize().Height) ? page.GetClientSize().Height : this.ajfc;
                        bounds = new RectangleF(0f, 0f, 0f, height);
                        state = this.LayoutOnPage(page, bounds, shapeBounds, args);
                        shapeBounds.Y += state.ajfh.Height;
                        shapeBounds.Height -= state.ajfh.Height;
                        this.ajfc -= state.ajfh.Height;
                        this.ajfc = (float) Math.Round(this.ajfc);
                        page = ((endArgs != null) && (endArgs.NextPage != null)) ? endArgs.NextPage : this.jcj(page);
                    }
                    this.ajfc = 0f;
                    overflow = 0f;
                }
                this.ajfb++;
                pass++;
                // At the end of the list, the index stays on the last offset and the flag is set.
                // From then on, passes use full-page bounds until layout finishes or is cancelled.
                if (this.ajfb == offsetCount)
                {
                    this.ajfb--;
                    this.ajfd = true;
                    this.ajfc = 0f;
                }
            }
            if (state.ajfi)
            {
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// A zero or negative width or height means "to the edge of the client area". Example: width 0,
    /// client width 500 and X 20 give width 480.
    /// </summary>
    protected virtual RectangleF NormalizeBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(@"ࠌ挎桐攒", 11));
        }
        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Width = (bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X);
        bounds.Height = (bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y);
        return bounds;
    }

    private PdfLayoutResult ToLayoutResult(LayoutState state)
    {
        return new PdfLayoutResult(state.ajfg, state.ajfh);
    }

    /// <summary>
    /// Draws the part of the shape that lies within bounds. Returns the page, the drawn rectangle
    /// and whether the shape is finished.
    /// </summary>
    private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(@"ࠌ嵎䵐噒ࡔ啖䑘楚਼樾澀损斂䍄䅆晈缊浌李眐算晒畔摖砘ࡨࡪ晬樮㹰", 9));
        }
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(@"ࠌ樎攐搒研ࡖࡘ࡚杜ࡠ爢桤", 9));
        }
        LayoutState result = new LayoutState();
        bounds = this.NormalizeBounds(page, bounds, shapeBounds, param);
        float scaleX = 1f;
        float scaleY = 1f;
        bool fits = this.FitsInBounds(bounds, shapeBounds);
        // One-page layout scales the whole shape into the page size minus margins, and always
        // counts as fitting. Example: area 500x700 and shape 1000x700 give scaleX 0.5 and scaleY
        // 1.
        if ((param.Format.Layout == PdfLayoutType.OnePage)
            && (page.Section != null)
            && (page.Section.PageSettings != null)
            && (page.Section.PageSettings.Margins != null)
            && (shapeBounds.Width > 0f)
            && (shapeBounds.Height > 0f))
        {
            fits = true;
            float width = (page.ActualSize.Width - page.Section.PageSettings.Margins.Left) - page.Section.PageSettings.Margins.Right;
            float height = (page.ActualSize.Height - page.Section.PageSettings.Margins.Top) - page.Section.PageSettings.Margins.Bottom;
            scaleX = width / shapeBounds.Width;
            scaleY = height / shapeBounds.Height;
        }
        // Drawing is skipped only under FitElement, when the rest does not fit and the page is
        // still the starting one. The caller then moves to the next page without shifting
        // shapeBounds.
        bool draw = (param.Format.Break != PdfLayoutBreakType.FitElement) || fits || !ReferenceEquals(page, param.Page);
        bool finished = false;
        if (draw)
        {
            RectangleF layoutRectangle = this.AdjustForOffset(bounds, shapeBounds);
            this.DrawShape(page.Canvas, bounds, layoutRectangle, scaleX, scaleY);
            result.ajfh = this.ClipHeight(bounds, shapeBounds);
            // The 0.01 tolerance stops float rounding from forcing an almost-empty extra page.
            finished = (bounds.Height + 0.01f) >= shapeBounds.Height;
        }
        // One-page layout always ends after this page, even if the shape was clipped.
        result.ajfi = finished || (param.Format.Layout == PdfLayoutType.OnePage);
        result.ajfg = page;
        return result;
    }

    /// <summary>
    /// Example: remaining Y 0 and height 1000, with 700 drawn, gives Y 700 and height 300.
    /// </summary>
    private RectangleF ShiftBounds(RectangleF bounds, LayoutState state)
    {
        RectangleF drawnBounds = state.ajfh;
        bounds.Y += drawnBounds.Height;
        bounds.Height -= drawnBounds.Height;
        return bounds;
    }

    /// <summary>
    /// The remainder fits when its height is at most the available height plus 0.01.
    /// </summary>
    private bool FitsInBounds(RectangleF bounds, RectangleF shapeBounds)
    {
        bool result = shapeBounds.Height <= (bounds.Height + 0.01f);
        return result;
    }

    /// <summary>
    /// The shape is drawn shifted up by the part already placed, so that part falls above the clip.
    /// Example: bounds Y 50 and shape Y 700 give draw Y -650, with the height grown by 700.
    /// </summary>
    private RectangleF AdjustForOffset(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF local0 = bounds;
        local0.Y -= shapeBounds.Y;
        local0.Height += shapeBounds.Y;
        return local0;
    }

    /// <summary>
    /// The height used is the smaller of the available space and the remaining shape. This becomes
    /// the drawn height that ShiftBounds and the leftover count subtract.
    /// </summary>
    private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
    {
        RectangleF local0 = bounds;
        local0.Height = Math.Min(local0.Height, shapeBounds.Height);
        return local0;
    }

    private void DrawShape(PdfCanvas canvas, RectangleF clip, RectangleF layoutRectangle, float scaleX, float scaleY)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b(@"ࠌ挎桐攒", 9));
        }
        // Saving and restoring in finally keeps the clip and scale from affecting later drawing on
        // the canvas, even if Draw throws.
        PdfGraphicsState state = canvas.Save();
        try
        {
            canvas.SetClip(clip);
            if ((scaleX != 1f) || (scaleY != 1f))
            {
                canvas.ScaleTransform(scaleX, scaleY);
            }
            this.ShapeWidget().Draw(canvas, layoutRectangle.Location);
        }
        finally
        {
            canvas.Restore(state);
        }
    }

    /// <summary>
    /// Returns null when the event is not raised. Callers treat null as not cancelled and as having
    /// no NextPage.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        if (this.ShapeWidget().RaiseEndPageLayout)
        {
            PdfLayoutResult layoutResult = this.ToLayoutResult(state);
            EndPageLayoutEventArgs e = new EndPageLayoutEventArgs(layoutResult);
            this.ShapeWidget().bgp(e);
            return e;
        }
        return null;
    }

    /// <summary>
    /// The handler may cancel or replace the bounds, which are written back through ref.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (this.ShapeWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs e = new BeginPageLayoutEventArgs(bounds, page);
            this.ShapeWidget().bgp(e);
            cancel = e.Cancel;
            bounds = e.Bounds;
        }
        return cancel;
    }

    /// <summary>
    /// The base version returns the height unchanged. An override can return a smaller height for
    /// LayoutHtml to use when a page is overfilled.
    /// </summary>
    protected virtual float MeasureHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
    {
        return bounds.Height;
    }
}
