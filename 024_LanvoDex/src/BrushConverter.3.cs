/*
 * Replays GDI+ style drawing, transform, clip and state calls onto a PDF canvas, while a private
 * GDI+ Graphics mirrors the same transform and clip so GDI+ can do the geometry. Each fill method
 * first runs ProcessPending, converts the brush with ToPdfBrush, draws on the canvas and then
 * calls ResetState2. Clip methods change only the GDI+ Graphics and set clipChanged; ApplyClip
 * later turns the GDI+ clip into a canvas clip. SaveState and RestoreState keep the two sides in
 * step through savedStates, which maps each GDI+ GraphicsState to the canvas state saved with it.
 * InitializeGraphics must run before the other calls, because it creates the GDI+ Graphics they
 * use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class BrushConverter : IDisposable
{
  public void FillPath(Brush brush, GraphicsPath path)
  {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (path == null)
      throw new ArgumentNullException("path");
    this.ProcessPending();
    PdfBrush pdfBrush = this.ToPdfBrush(brush);
    PdfPath pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
    // A texture brush becomes a tiling pattern, and the pattern needs its own matrix built from
    // the canvas matrix, the brush offset and the image height.
    if (pdfBrush is PdfTilingBrush && brush is TextureBrush)
    {
      TextureBrush textureBrush = brush as TextureBrush;
      pdfPath.GetBounds();
      // The matrix is cloned so that the Translate and Scale below leave the canvas matrix
      // unchanged.
      System.Drawing.Drawing2D.Matrix transform = this.GetCanvas().Matrix.abds().Clone();
      // Elements[3] is the brush transform's vertical scale, so an image 50 high with a scale of 2
      // gives a tile height of 100.
      float height = (float) textureBrush.Image.Height * textureBrush.Transform.Elements[3];
      switch (textureBrush.WrapMode)
      {
        // The flipped-Y modes repeat every two images, so the pattern is shifted by twice the
        // height. With OffsetY 10 and height 100, the Y shift is -210 here and -110 in the default
        // case.
        case WrapMode.TileFlipY:
        case WrapMode.TileFlipXY:
          transform.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - 2f * height);
          break;
        default:
          transform.Translate(textureBrush.Transform.OffsetX, -textureBrush.Transform.OffsetY - height);
          break;
      }
      // Elements[0] and Elements[3] are the brush's horizontal and vertical scale, applied after
      // the translation.
      transform.Scale(textureBrush.Transform.Elements[0], textureBrush.Transform.Elements[3]);
      ((PdfTilingBrush) pdfBrush).cmt(transform);
    }
    this.GetCanvas().DrawPath(pdfBrush, pdfPath);
    this.ResetState2();
  }

  public void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
  {
    if (brush == null)
      throw new ArgumentNullException("brush");
    this.ProcessPending();
    RectangleF rectangle = new RectangleF(x, y, width, height);
    PdfBrush pdfBrush = this.ToPdfBrush(brush);
    this.GetCanvas().DrawPie(pdfBrush, rectangle, startAngle, sweepAngle);
    this.ResetState2();
  }

  public void FillPolygon(Brush brush, PointF[] points)
  {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (points == null)
      throw new ArgumentNullException("points");
    this.ProcessPending();
    PdfBrush pdfBrush = this.ToPdfBrush(brush);
    this.GetCanvas().DrawPolygon(pdfBrush, points);
    this.ResetState2();
  }

  public void FillRectangles(Brush brush, RectangleF[] rects)
  {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (rects == null)
      throw new ArgumentNullException("rects");
    this.ProcessPending();
    PdfBrush pdfBrush = this.ToPdfBrush(brush);
    // An empty array draws nothing, but ProcessPending and ResetState2 still run.
    for (int index = 0; index < rects.Length; ++index)
    {
      RectangleF rect = rects[index];
      this.GetCanvas().DrawRectangle(pdfBrush, rect);
    }
    this.ResetState2();
  }

  public void FillRegion(Brush brush, Region region)
  {
    if (brush == null)
      throw new ArgumentNullException("brush");
    if (region == null)
      throw new ArgumentNullException("region");
    this.ProcessPending();
    System.Drawing.Drawing2D.Matrix transform = this.GetGraphics().Transform;
    // The scans are rectangles that cover the region under the current GDI+ transform.
    // FillRectangles repeats ProcessPending and ResetState2 itself, so both run twice for one
    // region fill.
    RectangleF[] regionScans = region.GetRegionScans(transform);
    this.FillRectangles(brush, regionScans);
    this.ResetState2();
  }

  public void MultiplyTransform2(System.Drawing.Drawing2D.Matrix matrix, MatrixOrder order)
  {
    if (matrix == null)
      throw new ArgumentNullException("matrix");
    // GDI+ combines the matrix with the given order, but the canvas receives the matrix from
    // CreateFlippedMatrix rather than the raw one.
    this.GetGraphics().MultiplyTransform(matrix, order);
    this.GetCanvas().cfm(spr2642.wtg.wzv);
    TransformMatrix transform = this.CreateFlippedMatrix(matrix);
    this.GetCanvas().cfl(transform);
  }

  public void TranslateClip2(float dx, float dy)
  {
    Graphics graphics = this.GetGraphics();
    graphics.TranslateClip(dx, dy);
    // Only the flag is set here; the canvas clip changes when ApplyClip later reads the GDI+ clip.
    this.clipChanged = true;
  }

  public void ResetClip2() => this.GetGraphics().ResetClip();

  public void ResetTransform2()
  {
    this.GetCanvas().cfm(spr2642.wtg.wzv);
    this.ResetState();
    // SyncGraphicsState pops the canvas state and pushes a fresh one before the GDI+ transform is
    // cleared.
    this.SyncGraphicsState();
    this.GetGraphics().ResetTransform();
  }

  public void RotateTransform2(float angle, MatrixOrder order)
  {
    this.GetCanvas().cfm(spr2642.wtg.wzw);
    this.GetGraphics().RotateTransform(angle, order);
    this.GetCanvas().RotateTransform(angle);
  }

  public GraphicsState SaveState()
  {
    this.GetCanvas().cfm(spr2642.wtg.wzx);
    this.ResetState();
    this.Dispose2();
    // The canvas state is saved before the GDI+ state, and the GDI+ state object becomes the
    // lookup key for RestoreState.
    PdfGraphicsState pdfGraphicsState = this.GetCanvas().Save();
    GraphicsState key = this.GetGraphics().Save();
    this.savedStates[(object) key] = (object) pdfGraphicsState;
    return key;
  }

  public void RestoreState(GraphicsState state)
  {
    this.GetCanvas().cfm(spr2642.wtg.wzu);
    PdfGraphicsState pdfState = this.savedStates[(object) state] as PdfGraphicsState;
    // The canvas is restored only when a matching saved canvas state was found; the GDI+ state is
    // restored in every case.
    if (pdfState != null)
      this.GetCanvas().Restore(pdfState);
    this.GetGraphics().Restore(state);
    this.clipChanged = true;
    this.graphicsDirty = true;
    this.isContainerClosed = false;
    // restorePending tells the next SyncGraphicsState that the canvas was already restored, so it
    // skips its own Restore.
    this.restorePending = true;
  }

  public void ScaleTransform2(float sx, float sy, MatrixOrder order)
  {
    this.GetCanvas().cfm(spr2642.wtg.wzv);
    this.GetGraphics().ScaleTransform(sx, sy, order);
    this.GetCanvas().ScaleTransform(sx, sy);
  }

  public void SetClipPath(GraphicsPath path, CombineMode combineMode)
  {
    Graphics graphics = this.GetGraphics();
    graphics.SetClip(path, combineMode);
    this.MarkClipChanged();
  }

  public void SetClipRect(RectangleF rect, CombineMode combineMode)
  {
    Region region = this.GetGraphics().Clip.Clone();
    try
    {
      // clipEmpty is computed before the new clip is applied. It is true when the rectangle is
      // invisible under the current clip while both the clip bounds and the rectangle are
      // non-empty.
      bool visible = region.IsVisible(rect, this.GetGraphics());
      RectangleF clipBounds = this.GetGraphics().ClipBounds;
      this.clipEmpty = !visible && !clipBounds.IsEmpty && !rect.IsEmpty;
    }
    finally
    {
      // The cloned region is disposed even when the visibility test throws.
      if (region != null)
        region.Dispose();
    }
    Graphics graphics = this.GetGraphics();
    graphics.SetClip(rect, combineMode);
    this.UpdateClipBounds(rect);
    this.MarkClipChanged();
  }

  public void SetClipRegion(Region region, CombineMode combineMode)
  {
    Graphics graphics = this.GetGraphics();
    graphics.SetClip(region, combineMode);
    this.MarkClipChanged();
  }

  public void ExcludeClipRect(Rectangle rect)
  {
    Graphics graphics = this.GetGraphics();
    graphics.ExcludeClip(rect);
    this.MarkClipChanged();
  }

  public void ExcludeClipRegion(Region region)
  {
    Graphics graphics = this.GetGraphics();
    graphics.ExcludeClip(region);
    this.MarkClipChanged();
  }

  public void IntersectClipRect(RectangleF rect)
  {
    Graphics graphics = this.GetGraphics();
    graphics.IntersectClip(rect);
    this.MarkClipChanged();
  }

  public void IntersectClipRegion(Region region)
  {
    Graphics graphics = this.GetGraphics();
    graphics.IntersectClip(region);
    this.MarkClipChanged();
  }

  public void TransformPoints2(
    CoordinateSpace destSpace,
    CoordinateSpace srcSpace,
    PointF[] points)
  {
    Graphics graphics = this.GetGraphics();
    graphics.TransformPoints(destSpace, srcSpace, points);
  }

  public void SetRenderingOrigin(Point origin)
  {
    this.GetCanvas().cfm(spr2642.wtg.wzv);
    this.GetGraphics().RenderingOrigin = origin;
    // The canvas is moved by the negated origin, so an origin of (10, 20) translates it by (-10,
    // -20).
    this.GetCanvas().TranslateTransform(-origin.X, -origin.Y);
    this.SyncGraphicsState();
  }

  public void SetTransform(System.Drawing.Drawing2D.Matrix matrix)
  {
    if (matrix == null)
      throw new ArgumentNullException("matrix");
    this.GetCanvas().cfm(spr2642.wtg.wzu);
    this.ResetState();
    this.ApplyMatrix(matrix);
  }

  public void TranslateTransform2(float dx, float dy, MatrixOrder order)
  {
    this.GetCanvas().cfm(spr2642.wtg.wzw);
    // The GDI+ side is skipped when no Graphics exists, but the canvas is still translated.
    if (this.GetGraphics() != null)
      this.GetGraphics().TranslateTransform(dx, dy, order);
    this.GetCanvas().TranslateTransform(dx, dy);
  }

  public void InitializeGraphics()
  {
    // A 1x1 bitmap is enough, because this Graphics only tracks transform and clip state and is
    // never the drawing output.
    this.gdiGraphics = Graphics.FromImage((Image) new Bitmap(1, 1));
    this.GetCanvas().cfm(spr2642.wtg.wzx);
    // The saved canvas state is what ReleaseGraphics restores. A pattern offset set through
    // SetPatternOffset before this call is applied here.
    this.savedState = this.GetCanvas().Save();
    if (this.patternTransform != null)
      this.GetCanvas().cfl(this.patternTransform);
  }

  public void ReleaseGraphics()
  {
    if (this.savedState != null)
    {
      this.GetCanvas().cfm(spr2642.wtg.wzx);
      this.GetCanvas().Restore(this.savedState);
    }
    if (this.gdiGraphics == null)
      return;
    this.gdiGraphics.Dispose();
  }

  /// <summary>
  /// Any error falls back to the same cleanup as a normal release; the exception itself is not
  /// used.
  /// </summary>
  public void HandleError(Exception exception) => this.ReleaseGraphics();

  public void Dispose()
  {
    this.canvas = (PdfCanvas) null;
    if (this.gdiGraphics != null)
      this.gdiGraphics.Dispose();
    this.gdiGraphics = (Graphics) null;
    this.graphicsDirty = true;
    if (this.resourceNames != null)
      this.resourceNames = (string[]) null;
    if (this.registryKey != null)
      this.registryKey.Close();
    if (this.resourceCache != null)
    {
      this.resourceCache.Clear();
      this.resourceCache = null;
    }
    if (this.patternTransform != null)
    {
      this.patternTransform.Dispose();
      this.patternTransform = (TransformMatrix) null;
    }
  }

  internal void SetPatternOffset(PointF offset, SizeF scale)
  {
    // Each call replaces the earlier matrix. A non-empty scale is applied first, then the offset
    // with Y negated, so (5, 8) becomes a translation of (5, -8).
    this.patternTransform = new TransformMatrix();
    if (!scale.IsEmpty)
      this.patternTransform.abdr(scale);
    // An empty offset leaves the matrix with only the scale, or with no change at all.
    if (offset.IsEmpty)
      return;
    this.patternTransform.abdt(offset.X, -offset.Y);
  }

  internal void SetPageBounds(RectangleF bounds) => this.canvas.cfg(bounds);

  private void SyncGraphicsState()
  {
    this.ResetState();
    this.GetCanvas().cfm(spr2642.wtg.wzu);
    // After a restore or a closed container, the canvas has already been popped, so only the flags
    // are cleared before a new state is saved.
    if (this.isContainerClosed || this.restorePending)
    {
      this.isContainerClosed = false;
      this.restorePending = false;
    }
    else
      this.GetCanvas().Restore();
    this.GetCanvas().Save();
  }

  private void MarkClipChanged() => this.clipChanged = true;

  private void ApplyClip()
  {
    GraphicsPath clipPath = this.GetCurrentClipPath();
    if (clipPath != null)
    {
      byte[] pathTypes = clipPath.PathTypes;
      LanvoDex.Graphics.PdfFillMode fillMode = this.ToPdfFillMode(clipPath);
      PdfPath pdfPath = new PdfPath(clipPath.PathPoints, pathTypes);
      this.GetCanvas().SetClip(pdfPath, fillMode);
    }
    else if (this.clipEmpty && this.GetGraphics().IsVisibleClipEmpty)
    {
      // All four points sit at the origin, so this clip path has no area.
      PdfPath pdfPath = new PdfPath(new PointF[4]
      {
        new PointF(0.0f, 0.0f),
        new PointF(0.0f, 0.0f),
        new PointF(0.0f, 0.0f),
        new PointF(0.0f, 0.0f)
      }, new byte[4]{ (byte) 0, (byte) 1, (byte) 1, (byte) 129 });
      this.GetCanvas().SetClip(pdfPath, LanvoDex.Graphics.PdfFillMode.Winding);
    }
  }

  private LanvoDex.Graphics.PdfFillMode ToPdfFillMode(GraphicsPath path)
  {
    if (path == null)
      throw new ArgumentNullException("path");
    // Winding maps to Winding, and every other GDI+ fill mode maps to Alternate.
    return path.FillMode == System.Drawing.Drawing2D.FillMode.Winding ? LanvoDex.Graphics.PdfFillMode.Winding : LanvoDex.Graphics.PdfFillMode.Alternate;
  }

  private GraphicsPath GetCurrentClipPath()
  {
    GraphicsPath path = (GraphicsPath) null;
    Region clip = this.GetGraphics().Clip;
    // An empty or infinite clip gives null. Any other clip is reduced to its bounding rectangle,
    // so non-rectangular clips reach the canvas as their bounds.
    if (!clip.IsEmpty(this.GetGraphics()) && !clip.IsInfinite(this.GetGraphics()))
    {
      path = new GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
      RectangleF bounds = clip.GetBounds(this.GetGraphics());
      path.AddRectangle(bounds);
    }
    return path;
  }
}
