/*
 * Lays out a shape widget over one or more PDF pages: each pass clips the drawing to the page's
 * bounds, and the next pass continues on another page with the part not yet drawn. Both layout
 * overloads share one per-page cycle: OnBeginPageLayout may cancel or change the bounds,
 * LayoutOnPage draws and reports the height used, OnEndPageLayout may cancel or supply the next
 * page, and ShrinkBy removes the used height from the shape rectangle. The HTML overload also
 * walks a list of vertical offsets and keeps an offset index, a carried height and a flag in the
 * fields ajgf, ajgg and ajgh, which persist between calls.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;

internal partial class ShapeWidgetLayouter : LayouterBase
{
    public ShapeWidgetLayouter(PdfShapeWidget element)
      : base(element)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfShapeWidget ShapeWidget()
    {
      // The "as" cast yields null when the element is not a PdfShapeWidget.
      return this.jcw() as PdfShapeWidget;
    }

    /// <summary>
    /// Loops page by page until LayoutOnPage reports the shape finished or a handler cancels; after
    /// the first page, bounds come from jcw(param) and the page comes from the end event's NextPage
    /// or else from jcz.
    /// </summary>
    protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(PdfLayoutParams param)
    {
      if (param == null)
        throw new ArgumentNullException("page");
      PdfPageBase pdfPageBase = param.Page;
      RectangleF bounds = param.Bounds;
      RectangleF rectangleF = this.ShapeWidget().GetBounds();
      if (this.ShapeWidget() is PdfTemplate)
      {
        PdfTemplate pdfTemplate = this.ShapeWidget() as PdfTemplate;
        // For templates rotated 90 or 270 degrees, bju's width and height are swapped, so the
        // vertical flow uses the rotated height; this happens only when bju.Width is positive.
        if (pdfTemplate != null
            && (pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle270 || pdfTemplate.Rotation == PdfPageRotateAngle.RotateAngle90)
            && pdfTemplate.bju.Width > 0f)
          rectangleF = new RectangleF(rectangleF.X, rectangleF.Y, pdfTemplate.bju.Height, pdfTemplate.bju.Width);
      }
      // With the location zeroed, shape Y counts how much of the shape is already drawn; ShrinkBy
      // advances it.
      rectangleF.Location = PointF.Empty;
      LayoutState state = default(LayoutState);
      // Setting Page2 first means a cancel before any drawing still gives a result on the starting
      // page, with empty bounds.
      state.Page2 = pdfPageBase;
      while (true)
      {
        bool cancel = this.OnBeginPageLayout(pdfPageBase, ref bounds);
        EndPageLayoutEventArgs pageLayoutEventArgs = null;
        if (!cancel)
        {
          state = this.LayoutOnPage(pdfPageBase, bounds, rectangleF, param);
          pageLayoutEventArgs = this.OnEndPageLayout(state);
          cancel = pageLayoutEventArgs != null && pageLayoutEventArgs.Cancel;
        }
        if (state.IsSinglePage || cancel)
          return this.CreateResult(state);
        bounds = this.jcw(param);
        // Example: with a shape height of 500 and 300 used on this page, the rectangle becomes Y
        // 300 and height 200.
        rectangleF = this.ShrinkBy(rectangleF, state);
        pdfPageBase = pageLayoutEventArgs != null && pageLayoutEventArgs.NextPage != null
          ? pageLayoutEventArgs.NextPage
          : this.jcz(pdfPageBase);
      }
    }

    protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(HtmlToPdfLayoutParams param)
    {
      if (param == null)
        throw new ArgumentNullException("page");
      PdfLayoutParams layoutParams = new PdfLayoutParams();
      layoutParams.Bounds = param.Bounds;
      layoutParams.Format = param.Format;
      layoutParams.Page = param.Page;
      // With exactly one offset, the converted parameters go to jcz and the offset walk below is
      // skipped.
      if (param.VerticalOffsets.Length == 1)
        return this.jcz(layoutParams);

      PdfPageBase pdfPageBase = param.Page;
      RectangleF bounds = param.Bounds;
      RectangleF shapeBounds = this.ShapeWidget().GetBounds();
      shapeBounds.Location = PointF.Empty;
      PdfLayoutResult pdfLayoutResult = null;
      LayoutState state = default(LayoutState);
      state.Page2 = pdfPageBase;
      // The fields are reset only when the section has one page; otherwise the index, carried
      // height and flag from an earlier call are kept.
      if (param.Page.Section.Count == 1)
      {
        this.ajgh = false;
        this.ajgf = 0;
        this.ajgg = 0f;
      }

      int processed = 0;
      float overflow = 0f;
      float requestedHeight = 0f;
      float layoutHeight = 0f;
      int offsetCount = param.VerticalOffsets.Length;
      float[] verticalOffsets = param.VerticalOffsets;
      for (int index = 0; index < verticalOffsets.Length; index++)
      {
        float offset = (float) verticalOffsets[index];
        // The inner loop keeps running while the offset at the stored index equals the current
        // one, so equal consecutive offsets are handled in the same outer pass.
        while (param.VerticalOffsets[this.ajgf] == offset)
        {
          if (processed == 0)
          {
            // The first band runs from param.Bounds.Y down to the offset; for example, Y 100 and
            // offset 700 give height 600, and 600 is taken from the carried height.
            bounds = new RectangleF(0f, param.Bounds.Y, 0f, offset - param.Bounds.Y);
            this.ajgg = this.ajgg - (offset - param.Bounds.Y);
          }
          else if (this.ajgh)
            bounds = RectangleF.Empty;
          else
            bounds = new RectangleF(0f, 0f, 0f, offset);

          // Only a positive carried height extends the band.
          if (this.ajgg > 0f)
            bounds.Height += this.ajgg;

          // Example: a band of 900 on a client height of 800 becomes 800, and overflow keeps the
          // extra 100.
          if (bounds.Height > pdfPageBase.GetClientSize().Height)
          {
            overflow = bounds.Height - pdfPageBase.GetClientSize().Height;
            bounds.Height = pdfPageBase.GetClientSize().Height;
          }
          else
            overflow = 0f;

          requestedHeight = bounds.Height;
          bool cancel = this.OnBeginPageLayout(pdfPageBase, ref bounds);
          EndPageLayoutEventArgs pageLayoutEventArgs = null;
          if (offset < pdfPageBase.GetClientSize().Height && requestedHeight + overflow > pdfPageBase.GetClientSize().Height)
          {
            layoutHeight = this.GetLayoutHeight(bounds, shapeBounds, pdfPageBase);
            bounds.Height -= bounds.Height - layoutHeight;
          }

          if (!cancel)
          {
            state = this.LayoutOnPage(pdfPageBase, bounds, shapeBounds, layoutParams);
            pageLayoutEventArgs = this.OnEndPageLayout(state);
            cancel = pageLayoutEventArgs != null && pageLayoutEventArgs.Cancel;
          }

          // The carry-over is the unused part of the bounds plus the overflow; for example, bounds
          // 800, used 750 and overflow 100 give 150.
          this.ajgg = bounds.Height - state.Bounds2.Height;
          this.ajgg += overflow;
          if (state.IsSinglePage || cancel)
          {
            pdfLayoutResult = this.CreateResult(state);
            break;
          }

          bounds = this.jcw(layoutParams);
          shapeBounds = this.ShrinkBy(shapeBounds, state);
          pdfPageBase = pageLayoutEventArgs != null && pageLayoutEventArgs.NextPage != null
            ? pageLayoutEventArgs.NextPage
            : this.jcz(pdfPageBase);

          // If the carried remainder still exceeds the new page, this loop draws it across further
          // pages without raising layout events, moving the shape rectangle down each time.
          if (offset < pdfPageBase.GetClientSize().Height && requestedHeight + this.ajgg > pdfPageBase.GetClientSize().Height)
          {
            this.ajgg += requestedHeight - layoutHeight;
            while (this.ajgg > 0f)
            {
              if (this.ajgg > pdfPageBase.GetClientSize().Height)
                bounds = new RectangleF(0f, 0f, 0f, pdfPageBase.GetClientSize().Height);
              else
                bounds = new RectangleF(0f, 0f, 0f, this.ajgg);
              state = this.LayoutOnPage(pdfPageBase, bounds, shapeBounds, layoutParams);
              shapeBounds.Y += state.Bounds2.Height;
              shapeBounds.Height -= state.Bounds2.Height;
              this.ajgg -= state.Bounds2.Height;
              // Rounding ends the loop on a small remainder; for example, 0.3 rounds to 0.
              this.ajgg = (float) Math.Round((double) this.ajgg);
              pdfPageBase = pageLayoutEventArgs != null && pageLayoutEventArgs.NextPage != null
                ? pageLayoutEventArgs.NextPage
                : this.jcz(pdfPageBase);
            }
            this.ajgg = 0f;
            overflow = 0f;
          }

          this.ajgf++;
          processed++;
          // At the end of the offsets the index steps back to the last entry and the flag is set,
          // so later passes use empty bounds.
          if (this.ajgf == offsetCount)
          {
            this.ajgf--;
            this.ajgh = true;
            this.ajgg = 0f;
          }
        }
        if (state.IsSinglePage)
          return pdfLayoutResult;
      }
      return pdfLayoutResult;
    }

    /// <summary>
    /// A width or height of zero or less is replaced by the rest of the canvas client size from the
    /// bounds' origin; for example, client width 595 and X 40 give width 555.
    /// </summary>
    protected virtual RectangleF GetPaintBounds(
      PdfPageBase page,
      RectangleF bounds,
      RectangleF shapeBounds,
      PdfLayoutParams param)
    {
      if (page == null)
        throw new ArgumentNullException("page");
      SizeF clientSize = page.Canvas.ClientSize;
      bounds.Width = bounds.Width > 0f ? bounds.Width : clientSize.Width - bounds.X;
      bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
      return bounds;
    }

    private PdfLayoutResult CreateResult(LayoutState state)
    {
      return new PdfLayoutResult(state.Page2, state.Bounds2);
    }

    /// <summary>
    /// Draws the visible part of the shape on one page and returns the page, the height used and
    /// whether layout is finished.
    /// </summary>
    private LayoutState LayoutOnPage(
      PdfPageBase page,
      RectangleF bounds,
      RectangleF shapeBounds,
      PdfLayoutParams param)
    {
      if (page == null)
        throw new ArgumentNullException(PdfNamedAction.b("", 6));
      if (param == null)
        throw new ArgumentNullException(PdfNamedAction.b("", 6));
      LayoutState state = default(LayoutState);
      bounds = this.GetPaintBounds(page, bounds, shapeBounds, param);
      float myScaleX = 1f;
      float myScaleY = 1f;
      bool fits = this.FitsHeight(bounds, shapeBounds);
      // In one-page layout with margins and a positive shape size, scale factors fit the shape
      // into the margin area; for example, a usable width of 500 and a shape width of 1000 give
      // 0.5, and fits is forced true.
      if (param.Format.Layout == PdfLayoutType.OnePage
          && page.Section != null
          && page.Section.PageSettings != null
          && page.Section.PageSettings.Margins != null
          && shapeBounds.Width > 0f
          && shapeBounds.Height > 0f)
      {
        fits = true;
        float width = page.ActualSize.Width - page.Section.PageSettings.Margins.Left - page.Section.PageSettings.Margins.Right;
        float height = page.ActualSize.Height - page.Section.PageSettings.Margins.Top - page.Section.PageSettings.Margins.Bottom;
        myScaleX = width / shapeBounds.Width;
        myScaleY = height / shapeBounds.Height;
      }
      // With the FitElement break, a shape that does not fit is not drawn on the starting page;
      // Bounds2 stays empty and the caller moves to another page without shrinking the shape.
      bool draw = param.Format.Break != PdfLayoutBreakType.FitElement || fits || page != param.Page;
      bool finished = false;
      if (draw)
      {
        RectangleF rectangleF = this.OffsetBounds(bounds, shapeBounds);
        this.DrawShape(page.Canvas, bounds, rectangleF, myScaleX, myScaleY);
        state.Bounds2 = this.ClampHeight(bounds, shapeBounds);
        // The 0.01 tolerance absorbs float rounding when the remaining shape height equals the
        // available height.
        finished = bounds.Height + 0.01f >= shapeBounds.Height;
      }
      // One-page layout always stops after this page.
      state.IsSinglePage = finished || param.Format.Layout == PdfLayoutType.OnePage;
      state.Page2 = page;
      return state;
    }

    private RectangleF ShrinkBy(
      RectangleF bounds,
      LayoutState state)
    {
      RectangleF layoutBounds = state.Bounds2;
      bounds.Y += layoutBounds.Height;
      bounds.Height -= layoutBounds.Height;
      return bounds;
    }

    private bool FitsHeight(RectangleF bounds, RectangleF shapeBounds)
    {
      return shapeBounds.Height <= bounds.Height + 0.01f;
    }

    /// <summary>
    /// The draw origin is moved up by the height already drawn, so that part lies above the clip;
    /// for example, with shape Y 300 drawing starts 300 above bounds.Y.
    /// </summary>
    private RectangleF OffsetBounds(RectangleF bounds, RectangleF shapeBounds)
    {
      RectangleF rectangleF = bounds;
      rectangleF.Y -= shapeBounds.Y;
      rectangleF.Height += shapeBounds.Y;
      return rectangleF;
    }

    /// <summary>
    /// The reported height is never more than the shape height still left.
    /// </summary>
    private RectangleF ClampHeight(
      RectangleF bounds,
      RectangleF shapeBounds)
    {
      RectangleF rectangleF = bounds;
      rectangleF.Height = Math.Min(rectangleF.Height, shapeBounds.Height);
      return rectangleF;
    }

    /// <summary>
    /// Save and Restore in finally keep the clip and scale from reaching later drawing, even if
    /// Draw throws.
    /// </summary>
    private void DrawShape(
      PdfCanvas canvas,
      RectangleF clip,
      RectangleF bounds,
      float scaleX,
      float scaleY)
    {
      if (canvas == null)
        throw new ArgumentNullException("canvas");
      PdfGraphicsState pdfGraphicsState = canvas.Save();
      try
      {
        canvas.SetClip(clip);
        if (scaleX != 1f || scaleY != 1f)
          canvas.ScaleTransform(scaleX, scaleY);
        this.ShapeWidget().Draw(canvas, bounds.Location);
      }
      finally
      {
        canvas.Restore(pdfGraphicsState);
      }
    }

    /// <summary>
    /// Returns null when RaiseEndPageLayout is off; callers then treat the page as not cancelled
    /// and with no next page given.
    /// </summary>
    private EndPageLayoutEventArgs OnEndPageLayout(
      LayoutState state)
    {
      EndPageLayoutEventArgs layoutEventArgs = null;
      if (this.ShapeWidget().RaiseEndPageLayout)
      {
        PdfLayoutResult pdfLayoutResult = this.CreateResult(state);
        layoutEventArgs = new EndPageLayoutEventArgs(pdfLayoutResult);
        this.ShapeWidget().bhh(layoutEventArgs);
      }
      return layoutEventArgs;
    }

    /// <summary>
    /// A handler can replace the bounds through the ref parameter as well as cancel.
    /// </summary>
    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
      bool cancel = false;
      if (this.ShapeWidget().RaiseBeginPageLayout)
      {
        BeginPageLayoutEventArgs pageLayoutEventArgs = new BeginPageLayoutEventArgs(bounds, page);
        this.ShapeWidget().bhh(pageLayoutEventArgs);
        cancel = pageLayoutEventArgs.Cancel;
        bounds = pageLayoutEventArgs.Bounds;
      }
      return cancel;
    }

    /// <summary>
    /// The default returns the bounds' height, so the trim in the HTML overload changes nothing
    /// unless this is overridden.
    /// </summary>
    protected virtual float GetLayoutHeight(
      RectangleF bounds,
      RectangleF shapeBounds,
      PdfPageBase page)
    {
      return bounds.Height;
    }
}
