/*
 * Lays out one shape widget over one or more PDF pages, drawing on each page the slice that fits
 * and moving on to the next page until the widget's full height is used. LayoutPage and
 * LayoutHtmlPage both loop over pages. Each pass raises an optional begin event that may change
 * the bounds or cancel, calls LayoutOnPage to clip and draw, and raises an optional end event that
 * may cancel or supply the next page. AdvanceBounds then moves the widget bounds past the drawn
 * height. LayoutHtmlPage also splits the widget at the given vertical offsets, carrying leftover
 * height between passes in alpc, alpd and alpe. LayoutState carries the page, the used rectangle
 * and the finished flag between these methods.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

partial class PageLayoutEngine : GridLayoutBase {
  public PageLayoutEngine(PdfShapeWidget widget)
    : base(widget) {
  }

  public PdfShapeWidget ShapeWidget() {
    // Because this is an as cast, a widget of another type gives null.
    return jlb() as PdfShapeWidget;
  }

  protected override PdfLayoutResult LayoutPage(PdfLayoutParams param) {
    if (param == null) {
      throw new ArgumentNullException();
    }

    PdfPageBase page = param.Page;
    RectangleF bounds = param.Bounds;
    RectangleF widgetBounds = ShapeWidget().GetBounds();
    PdfTemplate template = ShapeWidget() as PdfTemplate;
    // For a template rotated 90 or 270 degrees whose bmh width is positive, bmh's height and width
    // are swapped in, so 200 by 100 becomes 100 by 200.
    if (template != null
        && (template.Rotation == PdfPageRotateAngle.RotateAngle270
            || template.Rotation == PdfPageRotateAngle.RotateAngle90)
        && template.bmh.Width > 0f) {
      widgetBounds = new RectangleF(widgetBounds.X, widgetBounds.Y, template.bmh.Height, template.bmh.Width);
    }

    // With the location zeroed, Y counts how much of the widget is already drawn and Height how
    // much remains.
    widgetBounds.Location = PointF.Empty;
    LayoutState state = default(LayoutState);
    state.alph = page;
    // There is one iteration per page, and the loop ends only when LayoutOnPage reports finished
    // or an event cancels.
    while (true) {
      bool cancel = OnBeginPageLayout(page, ref bounds);
      EndPageLayoutEventArgs endArgs = null;
      if (!cancel) {
        state = LayoutOnPage(page, bounds, widgetBounds, param);
        endArgs = OnEndPageLayout(state);
        cancel = endArgs != null && endArgs.Cancel;
      }

      // On a begin cancel the state is the previous pass's, or on the first pass only the start
      // page with an empty rectangle.
      if (state.alpj || cancel) {
        return CreateResult(state);
      }

      bounds = jlb(param);
      widgetBounds = AdvanceBounds(widgetBounds, state);
      // A next page supplied by the end event wins over jle(page).
      page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : jle(page);
    }
  }

  protected override PdfLayoutResult LayoutHtmlPage(HtmlToPdfLayoutParams param) {
    if (param == null) {
      throw new ArgumentNullException("param");
    }

    PdfLayoutParams layoutParams = new PdfLayoutParams();
    layoutParams.Bounds = param.Bounds;
    layoutParams.Format = param.Format;
    layoutParams.Page = param.Page;
    // A single offset means there is nothing to split, so the converted params go straight to jle.
    if (param.VerticalOffsets.Length == 1) {
      return jle(layoutParams);
    }

    PdfPageBase page = param.Page;
    RectangleF bounds = param.Bounds;
    RectangleF widgetBounds = this.ShapeWidget().GetBounds();
    widgetBounds.Location = PointF.Empty;
    PdfLayoutResult result = null;
    LayoutState state = default(LayoutState);
    state.alph = page;
    // These fields are reset only for a one-page section, so otherwise values left by an earlier
    // call carry over.
    if (param.Page.Section.Count == 1) {
      alpe = false;
      alpc = 0;
      alpd = 0f;
    }

    int pass = 0;
    float overflow = 0f;
    float requestedHeight = 0f;
    float measuredHeight = 0f;
    int offsetCount = param.VerticalOffsets.Length;
    float[] offsets = param.VerticalOffsets;
    for (int index = 0; index < offsets.Length; index++) {
      float offset = offsets[index];
      // Each pass advances alpc by one, so equal consecutive offsets each get their own pass until
      // alpc reaches a different value.
      while (param.VerticalOffsets[alpc] == offset) {
        if (pass != 0) {
          // Once alpe is set the bounds are empty; otherwise the pass starts at the top with the
          // offset as its height.
          bounds = alpe ? RectangleF.Empty : new RectangleF(0f, 0f, 0f, offset);
        }
        else {
          // For example, Bounds.Y 50 and offset 300 give height 250, and alpd drops by 250.
          bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
          alpd -= offset - param.Bounds.Y;
        }

        // Only a positive carry from the previous pass enlarges the slice.
        if (alpd > 0f) {
          bounds.Height += alpd;
        }

        // The height is capped at the page's client height and the excess is kept; for example,
        // 900 on an 800 page gives overflow 100.
        if (bounds.Height > page.GetClientSize().Height) {
          overflow = bounds.Height - page.GetClientSize().Height;
          bounds.Height = page.GetClientSize().Height;
        }
        else {
          overflow = 0f;
        }

        requestedHeight = bounds.Height;
        bool cancel = OnBeginPageLayout(page, ref bounds);
        EndPageLayoutEventArgs endArgs = null;
        // When the offset lies on this page but the request plus overflow exceeds it,
        // MeasureHeight picks the height, and the next line sets bounds.Height to that value.
        if (offset < page.GetClientSize().Height
            && requestedHeight + overflow > page.GetClientSize().Height) {
          measuredHeight = MeasureHeight(bounds, widgetBounds, page);
          bounds.Height -= bounds.Height - measuredHeight;
        }

        if (!cancel) {
          state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
          endArgs = OnEndPageLayout(state);
          cancel = endArgs != null && endArgs.Cancel;
        }

        // The carry is the unused part of the slice plus the overflow; for example, 800 offered,
        // 700 drawn and overflow 100 give 200.
        alpd = bounds.Height - state.alpi.Height;
        alpd += overflow;
        if (state.alpj || cancel) {
          result = CreateResult(state);
          break;
        }

        bounds = jlb(layoutParams);
        widgetBounds = AdvanceBounds(widgetBounds, state);
        page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : jle(page);
        // This spill loop draws the remaining carry on following pages in chunks of at most one
        // page height.
        if (offset < page.GetClientSize().Height
            && requestedHeight + alpd > page.GetClientSize().Height) {
          alpd += requestedHeight - measuredHeight;
          while (alpd > 0f) {
            if (alpd > page.GetClientSize().Height) {
              bounds = new RectangleF(0f, 0f, 0f, page.GetClientSize().Height);
            }
            else {
              bounds = new RectangleF(0f, 0f, 0f, alpd);
            }

            state = LayoutOnPage(page, bounds, widgetBounds, layoutParams);
            widgetBounds.Y += state.alpi.Height;
            widgetBounds.Height -= state.alpi.Height;
            alpd -= state.alpi.Height;
            // Rounding makes a small remainder such as 0.3 become 0, which ends the loop.
            alpd = (float)Math.Round(alpd);
            page = (endArgs != null && endArgs.NextPage != null) ? endArgs.NextPage : jle(page);
          }

          alpd = 0f;
          overflow = 0f;
        }

        alpc++;
        pass++;
        // At the last offset alpc stays on the final index and alpe makes later passes use empty
        // bounds.
        if (alpc == offsetCount) {
          alpc--;
          alpe = true;
          alpd = 0f;
        }
      }

      if (state.alpj) {
        return result;
      }
    }
    return result;
  }

  protected virtual RectangleF ResolveBounds(PdfPageBase pageBase, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param)
  {
    if (pageBase == null) {
      throw new ArgumentNullException("pageBase");
    }

    SizeF clientSize = pageBase.Canvas.ClientSize;

    // A nonpositive width or height means the rest of the client area; for example, X 20 on a
    // 595-wide page gives 575.
    bounds.Width = ((bounds.Width > 0f) ? bounds.Width : (clientSize.Width - bounds.X));
    bounds.Height = ((bounds.Height > 0f) ? bounds.Height : (clientSize.Height - bounds.Y));

    return bounds;
  }

  private PdfLayoutResult CreateResult(LayoutState state) {
    return new PdfLayoutResult(state.alph, state.alpi);
  }

  private LayoutState LayoutOnPage(PdfPageBase page, RectangleF bounds, RectangleF widgetBounds, PdfLayoutParams param) {
    if (page == null) {
      throw new ArgumentNullException();
    }

    if (param == null) {
      throw new ArgumentNullException();
    }

    LayoutState state = default(LayoutState);
    bounds = ResolveBounds(page, bounds, widgetBounds, param);
    float scaleX = 1f;
    float scaleY = 1f;
    bool fits = FitsInBounds(bounds, widgetBounds);
    // In one-page mode with margins and a positive widget size, the widget is scaled to the area
    // inside the margins and is treated as fitting; for example, 500 over 1000 gives 0.5.
    if (param.Format.Layout == PdfLayoutType.OnePage
        && page.Section != null
        && page.Section.PageSettings != null
        && page.Section.PageSettings.Margins != null
        && widgetBounds.Width > 0f
        && widgetBounds.Height > 0f) {
      fits = true;
      float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left
          - page.Section.PageSettings.Margins.Right;
      float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top
          - page.Section.PageSettings.Margins.Bottom;
      scaleX = width / widgetBounds.Width;
      scaleY = height / widgetBounds.Height;
    }

    // With FitElement break, a widget that does not fit is skipped on the start page, leaving alpi
    // empty so AdvanceBounds moves nothing.
    bool draw = param.Format.Break != PdfLayoutBreakType.FitElement
        || fits
        || !ReferenceEquals(page, param.Page);
    bool finished = false;
    if (draw) {
      RectangleF drawBounds = GetDrawBounds(bounds, widgetBounds);
      DrawShape(page.Canvas, bounds, drawBounds, scaleX, scaleY);
      state.alpi = ClipHeight(bounds, widgetBounds);
      // The 0.01 tolerance absorbs float rounding in the comparison.
      finished = bounds.Height + 0.01f >= widgetBounds.Height;
    }

    // In one-page mode layout always ends after this page.
    state.alpj = finished || param.Format.Layout == PdfLayoutType.OnePage;
    state.alph = page;
    return state;
  }

  private RectangleF AdvanceBounds(RectangleF bounds, LayoutState state) {
    RectangleF used = state.alpi;
    bounds.Y += used.Height;
    bounds.Height -= used.Height;
    return bounds;
  }

  private bool FitsInBounds(RectangleF bounds, RectangleF widgetBounds) {
    return widgetBounds.Height <= bounds.Height + 0.01f;
  }

  private RectangleF GetDrawBounds(RectangleF bounds, RectangleF widgetBounds) {
    RectangleF result;
    result = bounds;
    // Shifting up by the drawn height puts the part already drawn above the clip; for example,
    // widget Y 700 draws at -700.
    result.Y -= widgetBounds.Y;
    result.Height += widgetBounds.Y;
    return result;
  }

  private RectangleF ClipHeight(RectangleF bounds, RectangleF widgetBounds) {
    RectangleF result;
    result = bounds;
    // The used height is the smaller of the space offered and the part still remaining.
    result.Height = Math.Min(result.Height, widgetBounds.Height);
    return result;
  }

  private void DrawShape(PdfCanvas graphics, RectangleF clipBounds, RectangleF drawBounds, float scaleX, float scaleY) {
    PdfGraphicsState state;
    if (graphics == null)
      throw new System.ArgumentNullException();
    // Restoring in finally keeps the clip and scale from reaching later drawing, even when Draw
    // throws.
    state = graphics.Save();
    try {
      graphics.SetClip(clipBounds);
      if (scaleX != 1f || scaleY != 1f)
        graphics.ScaleTransform(scaleX, scaleY);
      ShapeWidget().Draw(graphics, drawBounds.Location);
    }
    finally {
      graphics.Restore(state);
    }
  }

  private EndPageLayoutEventArgs OnEndPageLayout(LayoutState state) {
    // Callers treat null as no cancel and no next page.
    if (!ShapeWidget().RaiseEndPageLayout) {
      return null;
    }
    PdfLayoutResult result = this.CreateResult(state);
    EndPageLayoutEventArgs args = new EndPageLayoutEventArgs(result);
    this.ShapeWidget().bjo(args);
    return args;
  }

  private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds) {
    bool cancel = false;
    if (!ShapeWidget().RaiseBeginPageLayout) {
      return cancel;
    }
    BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
    this.ShapeWidget().bjo(args);
    cancel = args.Cancel;
    // A handler may replace the bounds, and the change reaches the caller through ref.
    bounds = args.Bounds;
    return cancel;
  }

  /// <summary>
  /// This returns the offered height unchanged, so without an override the trimming in
  /// LayoutHtmlPage leaves the bounds as they are.
  /// </summary>
  protected virtual float MeasureHeight(RectangleF bounds, RectangleF widgetBounds, PdfPageBase page) {
    return bounds.Height;
  }

}
