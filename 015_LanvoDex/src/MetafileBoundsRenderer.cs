/*
 * Computes the bounding rectangle of everything a metafile draws, by overriding the renderer's
 * drawing callbacks so that they measure instead of paint. Each callback reduces its shape to a
 * few key points: rectangle corners, polyline vertices, arc endpoints and extremes, or text box
 * corners. Those points are mapped through the player state's world transform, or through the text
 * transform for text, and the four running edges are widened to include them, padded by half the
 * current pen width. Path operations and raster images throw InvalidOperationException. Bounds is
 * meant to be read once playback has finished.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileBoundsRenderer : MetafileRendererBase
{
  /// <summary>
  /// The edges start at the opposite float extremes, so the first AddPoint replaces all four. If
  /// nothing is drawn, left stays above right and Bounds gets a negative width that overflows to
  /// negative infinity.
  /// </summary>
  private float bottom = -3.4028235E+38f;
  private float left = 3.4028235E+38f;
  private float right = -3.4028235E+38f;
  private float top = 3.4028235E+38f;

  /// <summary>
  /// Built with FromLTRB, so the width and height are right minus left and bottom minus top of
  /// every point added so far.
  /// </summary>
  internal RectangleF Bounds
  {
    get
    {
      return RectangleF.FromLTRB(this.left, this.top, this.right, this.bottom);
    }
  }

  /// <summary>
  /// Passes both arguments unchanged to the base renderer.
  /// </summary>
  internal MetafileBoundsRenderer(ByteReader reader, bool flag)
    : base(reader, flag)
  {
  }

  internal override void DrawText(PointF loc, string s, SizeF[] layout, GdiGraphicsMode mode, float factor, float units)
  {
    this.AddTextBounds(loc, s, layout, mode, factor, units);
  }

  internal override void SetPixel(PointF location, Color2 color)
  {
    this.AddTransformedPoint(location, this.GetHalfPenWidth());
  }

  internal override void LineTo(PointF p)
  {
    // The line runs from the player's current position to p, so both ends are measured with the
    // pen margin.
    float width = this.GetHalfPenWidth();
    this.AddTransformedPoints(new PointF[2]
    {
      this.GetPlayer().GetCurrentPosition(),
      p
    }, width);
  }

  /// <summary>
  /// An ellipse is measured by its bounding rectangle, which contains it.
  /// </summary>
  internal override void DrawEllipse(RectangleF rect)
  {
    this.AddRectangle(rect);
  }

  internal override void DrawRectangle(RectangleF rect)
  {
    this.AddRectangle(rect);
  }

  internal override void FillRectangle(RectangleF rect)
  {
    this.AddRectangle(rect);
  }

  internal override void DrawBitmap(BitmapInfo ps, ElementStyle tb, TransformMatrix2 t)
  {
    this.AddRectangle(ps.GetBounds());
  }

  internal override void DrawPolyline(PointF[] p)
  {
    this.AddTransformedPoints(p, this.GetHalfPenWidth());
  }

  internal override void DrawPolygon(PointF[] p)
  {
    this.AddTransformedPoints(p, this.GetHalfPenWidth());
  }

  internal override void DrawPolyPolyline(PointF[][] p)
  {
    this.AddTransformedPoints(p, this.GetHalfPenWidth());
  }

  internal override void DrawBeziers(PointF[] p)
  {
    this.AddTransformedPoints(p, this.GetHalfPenWidth());
  }

  internal override void DrawPolyPolygon(PointF[][] p)
  {
    this.AddTransformedPoints(p, this.GetHalfPenWidth());
  }

  internal override void DrawPie(RectangleF src, PointF ptDest1, PointF ptDest2)
  {
    this.AddArcBounds(src, ptDest1, ptDest2);
  }

  internal override void InvertRectangle(RectangleF dest)
  {
    this.AddRectangle(dest);
  }

  internal override void DrawChord(RectangleF src, PointF ptDest1, PointF ptDest2)
  {
    this.AddArcBounds(src, ptDest1, ptDest2);
  }

  internal override void DrawArc(RectangleF src, PointF ptDest1, PointF ptDest2)
  {
    this.AddArcBounds(src, ptDest1, ptDest2);
  }

  internal override void DrawRoundRectangle(RectangleF dest, SizeF srcSize)
  {
    this.AddRectangle(dest);
  }

  internal override void DrawImage(RectangleF dest, RectangleF src, byte[] png)
  {
    this.AddRectangle(src);
  }

  internal override void DrawRasterImage(RectangleF rect, RectangleF src, TransformMatrix2 win32Rop, byte[] bitmap)
  {
    // Throws, so a metafile that uses this record cannot be measured by this renderer.
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void BeginPath()
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void EndPath()
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void CloseFigure()
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void FillPath()
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void StrokePath()
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void StrokeAndFillPath()
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void AbortPath()
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void SelectClipPath(GdiRegionMode mode)
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  internal override void SetPathFillMode(GdiFillMode mode)
  {
    MetafileBoundsRenderer.ThrowNotSupported();
  }

  /// <summary>
  /// Empty, so clipping never shrinks the accumulated bounds.
  /// </summary>
  public override void SetClip(bool isClip)
  {
  }

  private static void ThrowNotSupported()
  {
    int num = 8;
    throw new InvalidOperationException(PdfNamedAction.DecodeString("\0", num));
  }

  /// <summary>
  /// The text box is measured in text space, then only its four corners are mapped through the text
  /// transform. GetWorldTransform is not applied here, and the points are added with zero margin
  /// because the pen is not used.
  /// </summary>
  private void AddTextBounds(PointF loc, string s, SizeF[] layout, GdiGraphicsMode mode, float factor, float units)
  {
    SizeF size = layout != null ? this.SumSizes(layout) : this.GetPlayer().GetState().MeasureString(s);
    TransformMatrix2 matrix = this.GetPlayer().GetState().GetTextTransform(loc, size, mode, factor, units);
    PointF[] p = new PointF[4]
    {
      new PointF(0.0f, 0.0f),
      new PointF(size.Width, 0.0f),
      new PointF(0.0f, size.Height),
      new PointF(size.Width, size.Height)
    };
    matrix.TransformPoints(p);
    this.AddPoints(p, 0.0f);
  }

  /// <summary>
  /// Adds every width and every height, then adds the font descent to the height. For example,
  /// layout sizes (5,10) and (7,10) give (12, 20 + descent).
  /// </summary>
  private SizeF SumSizes(SizeF[] layout)
  {
    SizeF empty = new SizeF(0.0f, 0.0f);
    for (int index = 0; index < layout.Length; ++index)
      empty = empty + layout[index];
    return new SizeF(empty.Width, empty.Height + this.GetPlayer().GetState().GetFont().GetDescent());
  }

  private void AddRectangle(RectangleF rect)
  {
    float width = this.GetHalfPenWidth();
    // Only the corners (X,Y) and (X+Width, Y+Height) are transformed and added.
    this.AddTransformedPoints(new PointF[2]
    {
      new PointF(rect.X, rect.Y),
      new PointF(rect.X + rect.Width, rect.Y + rect.Height)
    }, width);
  }

  private void AddArcBounds(RectangleF rect, PointF ptDest1, PointF ptDest2)
  {
    float width = this.GetHalfPenWidth();
    // The array holds copies of the two PointF structs, so transforming it leaves ptDest1 and
    // ptDest2 in the same untransformed space as rect for the quadrant tests below.
    this.AddTransformedPoints(new PointF[2] { ptDest1, ptDest2 }, width);
    PointF pointF1 = new PointF(rect.X, rect.Y);
    PointF pointF2 = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
    // The endpoints are re-expressed relative to the rectangle's center, and the midpoints of its
    // four sides are the extreme points the arc might pass through.
    PointF center = new PointF((pointF1.X + pointF2.X) / 2f, (pointF1.Y + pointF2.Y) / 2f);
    ptDest1 = new PointF(ptDest1.X - center.X, ptDest1.Y - center.Y);
    ptDest2 = new PointF(ptDest2.X - center.X, ptDest2.Y - center.Y);
    int startQuadrant = MetafileBoundsRenderer.GetQuadrant(ptDest1);
    int endQuadrant = MetafileBoundsRenderer.GetQuadrant(ptDest2);
    PointF leftMiddle = new PointF(pointF1.X, center.Y);
    PointF topMiddle = new PointF(center.X, pointF1.Y);
    PointF rightMiddle = new PointF(pointF2.X, center.Y);
    PointF bottomMiddle = new PointF(center.X, pointF2.Y);
    // Each start and end quadrant pair adds the side midpoints listed for that pair. For example,
    // with rect (0,0,10,10) the center is (5,5). ptDest1 (8,7) gives delta (3,2), quadrant 1, and
    // ptDest2 (2,9) gives delta (-3,4), quadrant 2, so only topMiddle (5,0) is added.
    switch (startQuadrant)
    {
      case 1:
        switch (endQuadrant)
        {
          case 1:
            // Both ends are in quadrant 1. With deltas (4,3) and then (3,2), the test holds and
            // only the endpoints count. Otherwise all four midpoints are added.
            if (ptDest2.X < ptDest1.X && ptDest2.Y < ptDest1.Y)
              return;
            this.AddTransformedPoint(rightMiddle, width);
            this.AddTransformedPoint(bottomMiddle, width);
            this.AddTransformedPoint(leftMiddle, width);
            this.AddTransformedPoint(topMiddle, width);
            return;
          case 2:
            this.AddTransformedPoint(topMiddle, width);
            return;
          case 3:
            this.AddTransformedPoint(leftMiddle, width);
            this.AddTransformedPoint(topMiddle, width);
            return;
          case 4:
            this.AddTransformedPoint(bottomMiddle, width);
            this.AddTransformedPoint(leftMiddle, width);
            this.AddTransformedPoint(topMiddle, width);
            return;
        }
        break;
      case 2:
        switch (endQuadrant)
        {
          case 1:
            this.AddTransformedPoint(rightMiddle, width);
            this.AddTransformedPoint(bottomMiddle, width);
            this.AddTransformedPoint(leftMiddle, width);
            return;
          case 2:
            // Same-quadrant case for quadrant 2: the coordinate test chooses between no midpoints
            // and all four.
            if (ptDest2.X < ptDest1.X && ptDest2.Y > ptDest1.Y)
              return;
            this.AddTransformedPoint(topMiddle, width);
            this.AddTransformedPoint(rightMiddle, width);
            this.AddTransformedPoint(bottomMiddle, width);
            this.AddTransformedPoint(leftMiddle, width);
            return;
          case 3:
            this.AddTransformedPoint(leftMiddle, width);
            return;
          case 4:
            this.AddTransformedPoint(bottomMiddle, width);
            this.AddTransformedPoint(leftMiddle, width);
            return;
        }
        break;
      case 3:
        switch (endQuadrant)
        {
          case 1:
            this.AddTransformedPoint(rightMiddle, width);
            this.AddTransformedPoint(bottomMiddle, width);
            return;
          case 2:
            this.AddTransformedPoint(topMiddle, width);
            this.AddTransformedPoint(rightMiddle, width);
            this.AddTransformedPoint(bottomMiddle, width);
            return;
          case 3:
            // Same-quadrant case for quadrant 3, with the comparisons mirrored.
            if (ptDest2.X > ptDest1.X && ptDest2.Y > ptDest1.Y)
              return;
            this.AddTransformedPoint(leftMiddle, width);
            this.AddTransformedPoint(topMiddle, width);
            this.AddTransformedPoint(rightMiddle, width);
            this.AddTransformedPoint(bottomMiddle, width);
            return;
          case 4:
            this.AddTransformedPoint(bottomMiddle, width);
            return;
        }
        break;
      case 4:
        switch (endQuadrant)
        {
          case 1:
            this.AddTransformedPoint(rightMiddle, width);
            return;
          case 2:
            this.AddTransformedPoint(topMiddle, width);
            this.AddTransformedPoint(rightMiddle, width);
            return;
          case 3:
            this.AddTransformedPoint(leftMiddle, width);
            this.AddTransformedPoint(topMiddle, width);
            this.AddTransformedPoint(rightMiddle, width);
            return;
          case 4:
            // Same-quadrant case for quadrant 4, with the comparisons mirrored.
            if (ptDest2.X > ptDest1.X && ptDest2.Y < ptDest1.Y)
              return;
            this.AddTransformedPoint(bottomMiddle, width);
            this.AddTransformedPoint(leftMiddle, width);
            this.AddTransformedPoint(topMiddle, width);
            this.AddTransformedPoint(rightMiddle, width);
            return;
        }
        break;
    }
    throw new InvalidOperationException(PdfNamedAction.DecodeString("漸簣逯輔輼濽凈", 0));
  }

  /// <summary>
  /// Each delta falls into exactly one of the quadrants 1 to 4. Points on an axis go to the
  /// quadrant whose test admits zero, and the center (0,0) falls through to 4. NaN coordinates fail
  /// every comparison and also give 4.
  /// </summary>
  private static int GetQuadrant(PointF delta)
  {
    if (delta.X > 0.0f && delta.Y >= 0.0f)
      return 1;
    if (delta.X <= 0.0f && delta.Y > 0.0f)
      return 2;
    if (delta.X < 0.0f && delta.Y <= 0.0f)
      return 3;
    return 4;
  }

  /// <summary>
  /// With no pen, the margin is zero. A pen of width 3 widens each point by 1.5 on every side.
  /// </summary>
  private float GetHalfPenWidth()
  {
    ElementStyle pen = this.GetPlayer().GetState().GetPen();
    if (pen == null)
      return 0.0f;
    return pen.GetWidth() / 2f;
  }

  /// <summary>
  /// The point goes into a one-element array for the transform call, and the mapped coordinates are
  /// read back from that array.
  /// </summary>
  internal void AddTransformedPoint(PointF p, float width)
  {
    PointF[] points = new PointF[1]{ p };
    this.GetPlayer().GetState().GetWorldTransform().TransformPoints(points);
    PointF p1 = points[0];
    this.AddPoint(p1, width);
  }

  /// <summary>
  /// The caller's array is handed to the transform call, and the mapped coordinates are read back
  /// from it before being added.
  /// </summary>
  internal void AddTransformedPoints(PointF[] p, float width)
  {
    this.GetPlayer().GetState().GetWorldTransform().TransformPoints(p);
    for (int index = 0; index < p.Length; ++index)
      this.AddPoint(p[index], width);
  }

  /// <summary>
  /// Each sub-array is transformed and added on its own. An empty outer array adds nothing.
  /// </summary>
  internal void AddTransformedPoints(PointF[][] p, float width)
  {
    for (int index = 0; index < p.Length; ++index)
      this.AddTransformedPoints(p[index], width);
  }

  /// <summary>
  /// Adds points as given, with no transform. AddTextBounds uses this after it has already applied
  /// the text transform.
  /// </summary>
  internal void AddPoints(PointF[] p, float width)
  {
    for (int index = 0; index < p.Length; ++index)
      this.AddPoint(p[index], width);
  }

  /// <summary>
  /// Grows the box to a square of side 2*width around p. For example, p (10,20) with width 1.5
  /// ensures left ≤ 8.5, top ≤ 18.5, right ≥ 11.5 and bottom ≥ 21.5.
  /// </summary>
  private void AddPoint(PointF p, float width)
  {
    this.left = Math.Min(this.left, p.X - width);
    this.top = Math.Min(this.top, p.Y - width);
    this.right = Math.Max(this.right, p.X + width);
    this.bottom = Math.Max(this.bottom, p.Y + width);
  }
}
