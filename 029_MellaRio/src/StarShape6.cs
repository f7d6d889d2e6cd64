/*
 * Builds a vertical double-headed block arrow, with one head up and one head down, as a
 * GraphicsPath for the ShapeRenderer7 base. Shaft width and head length come from Shape.aorn.ktl
 * in units of 1/100000, with defaults when that list is missing or empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarShape6 : ShapeRenderer7
{
  internal StarShape6(Canvas canvas, float scaleX, float scaleY, ShapeStyle5 style)
    : base(canvas, scaleX, scaleY, style) { }

  internal override GraphicsPath CreateBasePath(RectangleF rect)
  {
    float shaftWidth;
    float headOffset;
    float ratio;
    // Positions come from OriginalLeft and OriginalTop rather than rect.X and rect.Y.
    float left = this.OriginalLeft;
    float top = this.OriginalTop;
    float w = rect.Width;
    float h = rect.Height;
    PointF[] points = new PointF[10];
    GraphicsPath path = new GraphicsPath();

    if (this.Shape.aorn == null || this.Shape.aorn.ktl.Count <= 0)
      {
      shaftWidth = w * 0.5f;
      // In this branch the ratio h/w is not clamped, whereas the ktl branch clamps it to at least
      // 1. For w=100, h=200, headOffset is 200*(1-0.25)=150, so each head is 50 tall.
      ratio = h / w;
      headOffset = h * (1f - 50000f / (100000f * ratio));
      }
    else
      {
      shaftWidth = w * Convert.ToSingle(this.Shape.aorn.ktl[0]) / 100000f;
      ratio = h > w ? h / w : 1f;
      headOffset = h * (1f - (this.Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(this.Shape.aorn.ktl[1]) : 50000f) / (100000f * ratio));
      }

    if (shaftWidth <= 0f && headOffset == w)
      {
      points[0] = new PointF(left, h / 2f + top);
      points[1] = new PointF(w + left, top);
      points[2] = new PointF(w + left, h / 2f + top);
      points[3] = new PointF(w + left, h + top);
      path.AddLine(points[0], points[2]);
      path.AddLine(points[1], points[2]);
      path.AddLine(points[2], points[3]);
      return path;
      }

    if (shaftWidth <= 0f && headOffset <= 0f)
      {
      points[0] = new PointF(left, top);
      points[1] = new PointF(w + left, h / 2f + top);
      points[2] = new PointF(left, h + top);
      path.AddLine(points[0], points[1]);
      path.AddLine(points[1], points[2]);
      path.AddLine(points[2], points[0]);
      return path;
      }

    switch (this.Shape.aora)
      {
      case 1:
      case 2:
      case 3:
      case 4:
        // The points trace the top tip, the shaft's right side, the bottom tip and back up the
        // left side. The top head spans top to h-headOffset, and the bottom head spans headOffset
        // to the bottom.
        points[0] = new PointF(left, h - headOffset + top);
        points[1] = new PointF(w / 2f + left, top);
        points[2] = new PointF(w + left, h - headOffset + top);
        points[3] = new PointF((w - shaftWidth) / 2f + shaftWidth + left, h - headOffset + top);
        points[4] = new PointF((w - shaftWidth) / 2f + shaftWidth + left, headOffset + top);
        points[5] = new PointF(w + left, headOffset + top);
        points[6] = new PointF(w / 2f + left, h + top);
        points[7] = new PointF(left, headOffset + top);
        points[8] = new PointF((w - shaftWidth) / 2f + left, headOffset + top);
        points[9] = new PointF((w - shaftWidth) / 2f + left, h - headOffset + top);
        break;
      default:
        break;
      }

    for (int i = 0; i < points.Length; i++)
      {
      path.AddLine(points[i], points[(i + 1) % points.Length]);
      }
    path.CloseFigure();
    return path;
  }
}
