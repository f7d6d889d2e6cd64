/*
 * Lays out a shape widget onto one or more PDF pages, clipping it to the height available on each
 * page and carrying the rest onto following pages. LayoutPage and LayoutHtml both loop over pages,
 * calling OnBeginPageLayout, then LayoutOnPage, then OnEndPageLayout, and OffsetBounds moves the
 * shape's bounds past the height already drawn. LayoutOnPage resolves the bounds, decides whether
 * to draw, and passes a clip and an offset to DrawWidget. LayoutHtml also keeps the instance
 * fields ajjb, ajjc and ajjd between calls to track its place in the vertical offsets and any
 * height carried over.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : ElementLayouter
{
  public ShapeWidgetLayouter(PdfShapeWidget element)
    : base(element)
  {
  }

  /// <summary>
  /// The `as` cast yields null when the element from jfe is not a PdfShapeWidget.
  /// </summary>
  public PdfShapeWidget ShapeWidget()
  {
    return this.jfe() as PdfShapeWidget;
  }

  protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
  {
    if (param == null)
      throw new ArgumentNullException(PdfNamedAction.b("odiwrd\x007Docohfbim}~", 19));
    PdfPageBase page = param.Page;
    RectangleF bounds = param.Bounds;
    RectangleF shapeBounds = this.ShapeWidget().GetBounds();
    if (this.ShapeWidget() is PdfTemplate)
    {
      PdfTemplate template = this.ShapeWidget() as PdfTemplate;
      // For a template rotated 90 or 270 degrees, the width and height of blc are swapped, so a
      // 200x100 blc gives shape bounds 100 wide and 200 tall.
      if (template != null && (template.Rotation == PdfPageRotateAngle.RotateAngle90 || template.Rotation == PdfPageRotateAngle.RotateAngle270))
      {
        if (template.blc.Width > 0f)
          shapeBounds = new RectangleF(shapeBounds.X, shapeBounds.Y, template.blc.Height, template.blc.Width);
      }
    }
    // With the location at zero, shapeBounds.Y counts how far into the shape layout has got and
    // Height is what remains.
    shapeBounds.Location = PointF.Empty;
    LayoutState state = new LayoutState();
    state.ajjg = page;
    // The loop ends only when a page reports ajji or a handler cancels; otherwise the next page is
    // the handler's NextPage if given, else jfh(page).
    while (true)
    {
      bool cancel = this.OnBeginPageLayout(page, ref bounds);
      EndPageLayoutEventArgs endArgs = null;
      if (!cancel)
      {
        state = this.LayoutOnPage(page, bounds, shapeBounds, param);
        endArgs = this.OnEndPageLayout(state);
        cancel = endArgs != null && endArgs.Cancel;
      }
      // If the begin handler cancels, state is the one from the previous page, or the initial
      // state holding only the page.
      if (state.ajji || cancel)
        return this.GetLayoutResult(state);
      bounds = this.jfe(param);
      // For example, a shape 500 tall with 300 drawn moves to Y 300 with Height 200.
      shapeBounds = this.OffsetBounds(shapeBounds, state);
      page = endArgs == null || endArgs.NextPage == null ? this.jfh(page) : endArgs.NextPage;
    }
  }

  protected override PdfLayoutResult LayoutHtml(HtmlToPdfLayoutParams param)
  {
    if (param == null)
      throw new ArgumentNullException(PdfNamedAction.b("odiwrd\x007Docohfbim}~", 1));
    PdfLayoutParams layoutParams = new PdfLayoutParams();
    layoutParams.Bounds = param.Bounds;
    layoutParams.Format = param.Format;
    layoutParams.Page = param.Page;
    // A single vertical offset is laid out by jfh(layoutParams) instead of this loop.
    if (param.VerticalOffsets.Length == 1)
      return this.jfh(layoutParams);
    PdfPageBase page = param.Page;
    RectangleF bounds = param.Bounds;
    RectangleF shapeBounds = this.ShapeWidget().GetBounds();
    shapeBounds.Location = PointF.Empty;
    PdfLayoutResult result = null;
    LayoutState state = new LayoutState();
    state.ajjg = page;
    // The carried fields are reset only when the section has one page; otherwise values from the
    // earlier call continue.
    if (param.Page.Section.Count == 1)
    {
      this.ajjd = false;
      this.ajjb = 0;
      this.ajjc = 0f;
    }
    int pass = 0;
    float overflow = 0f;
    float requestedHeight = 0f;
    float pageHeight = 0f;
    int count = param.VerticalOffsets.Length;
    float[] offsets = param.VerticalOffsets;
    for (int index = 0; index < offsets.Length; ++index)
    {
      float offset = offsets[index];
      // Repeats while the offset at index ajjb equals the current one; because ajjb is clamped to
      // the last index below, the last offset can repeat.
      while (param.VerticalOffsets[this.ajjb] == offset)
      {
        if (pass == 0)
        {
          // The first pass spans from the start Y to the offset, e.g. Y 100 and offset 700 give
          // 600, and that amount is subtracted from the carried height.
          bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
          this.ajjc -= offset - param.Bounds.Y;
        }
        else if (!this.ajjd)
          bounds = new RectangleF(0f, 0f, 0f, offset);
        else
          bounds = RectangleF.Empty;
        if (this.ajjc > 0f)
          bounds.Height += this.ajjc;
        // Height above the client height is clamped and kept as overflow, e.g. 900 against 800
        // leaves overflow 100.
        if (bounds.Height > page.GetClientSize().Height)
        {
          overflow = bounds.Height - page.GetClientSize().Height;
          bounds.Height = page.GetClientSize().Height;
        }
        else
          overflow = 0f;
        requestedHeight = bounds.Height;
        bool cancel = this.OnBeginPageLayout(page, ref bounds);
        EndPageLayoutEventArgs endArgs = null;
        // When the offset lies on this page but the requested height plus overflow exceeds it,
        // this statement sets bounds.Height to GetPageHeight's value.
        if (offset < page.GetClientSize().Height && requestedHeight + overflow > page.GetClientSize().Height)
        {
          pageHeight = this.GetPageHeight(bounds, shapeBounds, page);
          bounds.Height -= bounds.Height - pageHeight;
        }
        if (!cancel)
        {
          state = this.LayoutOnPage(page, bounds, shapeBounds, layoutParams);
          endArgs = this.OnEndPageLayout(state);
          cancel = endArgs != null && endArgs.Cancel;
        }
        // The unused height on this page plus overflow is carried into the next pass.
        this.ajjc = bounds.Height - state.ajjh.Height;
        this.ajjc += overflow;
        if (state.ajji || cancel)
        {
          result = this.GetLayoutResult(state);
          break;
        }
        bounds = this.jfe(layoutParams);
        shapeBounds = this.OffsetBounds(shapeBounds, state);
        page = endArgs == null || endArgs.NextPage == null ? this.jfh(page) : endArgs.NextPage;
        // Lays out the carried height in chunks of at most one page each on successive pages,
        // moving shapeBounds down each time.
        if (offset < page.GetClientSize().Height && requestedHeight + this.ajjc > page.GetClientSize().Height)
        {
          this.ajjc += requestedHeight - pageHeight;
          while (this.ajjc > 0f)
          {
            if (this.ajjc > page.GetClientSize().Height)
              bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
            else
              bounds = new RectangleF(0f, 0f, 0f, this.ajjc);
            state = this.LayoutOnPage(page, bounds, shapeBounds, layoutParams);
            shapeBounds.Y += state.ajjh.Height;
            shapeBounds.Height -= state.ajjh.Height;
            this.ajjc -= state.ajjh.Height;
            // Rounding to a whole number lets a remainder below 0.5 end the loop.
            this.ajjc = (float) Math.Round(this.ajjc);
            page = endArgs == null || endArgs.NextPage == null ? this.jfh(page) : endArgs.NextPage;
          }
          this.ajjc = 0f;
          overflow = 0f;
        }
        ++this.ajjb;
        ++pass;
        // Once every offset is used, ajjb steps back to the last index and ajjd makes later passes
        // use empty bounds.
        if (this.ajjb == count)
        {
          --this.ajjb;
          this.ajjd = true;
          this.ajjc = 0f;
        }
      }
      if (state.ajji)
        return result;
    }
    return result;
  }

  /// <summary>
  /// A zero or negative width or height becomes the client space left after X or Y; client width
  /// 595 with X 50 gives 545.
  /// </summary>
  protected virtual RectangleF ResolveBounds(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
  {
    if (page == null)
      throw new ArgumentNullException(PdfNamedAction.b("odiwrd\x007Docohfbim}~", 4));
    SizeF sizeF = page.Canvas.ClientSize;
    bounds.Width = bounds.Width > 0f ? bounds.Width : sizeF.Width - bounds.X;
    bounds.Height = bounds.Height > 0f ? bounds.Height : sizeF.Height - bounds.Y;
    return bounds;
  }

  private PdfLayoutResult GetLayoutResult(LayoutState state)
  {
    PdfLayoutResult result = new PdfLayoutResult(state.ajjg, state.ajjh);
    return result;
  }

  private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF shapeBounds, PdfLayoutParams param)
  {
    if (page == null)
      throw new ArgumentNullException(PdfNamedAction.b("odiwrd\x007Docohfbim}~", 18));
    if (param == null)
      throw new ArgumentNullException(PdfNamedAction.b("odiwrd\x007Docohfbim}~", 18));
    LayoutState state = new LayoutState();
    bounds = this.ResolveBounds(page, bounds, shapeBounds, param);
    float scaleX = 1f;
    float scaleY = 1f;
    bool fits = this.FitsHeight(bounds, shapeBounds);
    // In OnePage layout the shape counts as fitting and is scaled to the area inside the margins;
    // a page 600 tall with 50 top and bottom margins and a shape 1000 tall gives scaleY 0.5.
    if (param.Format.Layout == PdfLayoutType.OnePage && page.Section != null && page.Section.PageSettings != null && page.Section.PageSettings.Margins != null && shapeBounds.Width > 0f && shapeBounds.Height > 0f)
    {
      fits = true;
      float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
      float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
      scaleX = width / shapeBounds.Width;
      scaleY = height / shapeBounds.Height;
    }
    // With FitElement, a shape that does not fit is not drawn on the starting page, though it is
    // drawn on any other page.
    bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
    bool finished = false;
    if (draw)
    {
      RectangleF drawBounds = this.AdjustBounds(bounds, shapeBounds);
      this.DrawWidget(page.Canvas, bounds, drawBounds, scaleX, scaleY);
      state.ajjh = this.ClipHeight(bounds, shapeBounds);
      // The 0.01 tolerance lets the page finish when bounds cover the remaining height despite
      // float rounding.
      finished = bounds.Height + 0.01f >= shapeBounds.Height;
    }
    // OnePage layout ends after a single page whether or not the shape is finished.
    state.ajji = finished || param.Format.Layout == PdfLayoutType.OnePage;
    state.ajjg = page;
    return state;
  }

  private RectangleF OffsetBounds(RectangleF bounds, LayoutState state)
  {
    RectangleF used = state.ajjh;
    bounds.Y += used.Height;
    bounds.Height -= used.Height;
    return bounds;
  }

  private bool FitsHeight(RectangleF bounds, RectangleF shapeBounds)
  {
    return shapeBounds.Height <= bounds.Height + 0.01f;
  }

  /// <summary>
  /// Shifting the origin up by the height already drawn puts the next slice at the top of the clip;
  /// shape Y 300 draws from bounds.Y minus 300.
  /// </summary>
  private RectangleF AdjustBounds(RectangleF bounds, RectangleF shapeBounds)
  {
    RectangleF result = bounds;
    result.Y -= shapeBounds.Y;
    result.Height += shapeBounds.Y;
    return result;
  }

  /// <summary>
  /// The used height is the smaller of the available height and the shape height left.
  /// </summary>
  private RectangleF ClipHeight(RectangleF bounds, RectangleF shapeBounds)
  {
    RectangleF result = bounds;
    result.Height = Math.Min(result.Height, shapeBounds.Height);
    return result;
  }

  private void DrawWidget(PdfCanvas canvas, RectangleF clip, RectangleF drawBounds, float scaleX, float scaleY)
  {
    if (canvas == null)
      throw new ArgumentNullException(PdfNamedAction.b("odiwrd\x007Docohfbim}~", 15));
    // Saving before and restoring in finally keeps the clip and scale from reaching later drawing,
    // even when Draw throws.
    PdfGraphicsState graphicsState = canvas.Save();
    try
    {
      canvas.SetClip(clip);
      if (scaleX != 1f || scaleY != 1f)
        canvas.ScaleTransform(scaleX, scaleY);
      this.ShapeWidget().Draw(canvas, drawBounds.Location);
    }
    finally
    {
      canvas.Restore(graphicsState);
    }
  }

  /// <summary>
  /// Returns null when the flag is off, which callers read as no cancel and no next page.
  /// </summary>
  private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state)
  {
    EndPageLayoutEventArgs args = null;
    if (this.ShapeWidget().RaiseEndPageLayout)
    {
      PdfLayoutResult result = this.GetLayoutResult(state);
      args = new EndPageLayoutEventArgs(result);
      this.ShapeWidget().bir(args);
    }
    return args;
  }

  /// <summary>
  /// A handler may replace the bounds and cancel the page.
  /// </summary>
  private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
  {
    bool flag = false;
    if (this.ShapeWidget().RaiseBeginPageLayout)
    {
      BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
      this.ShapeWidget().bir(args);
      flag = args.Cancel;
      bounds = args.Bounds;
    }
    return flag;
  }

  /// <summary>
  /// Returns the available height unchanged; LayoutHtml uses it to trim the height on a page.
  /// </summary>
  protected virtual float GetPageHeight(RectangleF bounds, RectangleF shapeBounds, PdfPageBase page)
  {
    return bounds.Height;
  }
}
