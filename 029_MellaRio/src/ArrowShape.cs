/*
 * Builds a horizontal block-arrow outline inside a rectangle as a GraphicsPath for the
 * ShapeRenderer7 base. Shaft thickness and head length come from Shape.aorn.ktl in units of
 * 1/100000, with defaults when that list is null or empty. Shape.aora makes the head point right
 * (1, 2) or left (3, 4).
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape : ShapeRenderer7
{
  internal ArrowShape(Canvas canvas, float scaleX, float scaleY, ShapeStyle5 style)
    : base(canvas, scaleX, scaleY, style) { }

  internal override GraphicsPath CreateBasePath(RectangleF rect)
  {
    float shaftHeight;
    float headOffset;
    float x = rect.X;
    float y = rect.Y;
    float w = rect.Width;
    float h = rect.Height;
    PointF[] points = new PointF[7];
    GraphicsPath path = new GraphicsPath();
    // The aspect ratio is clamped to at least 1, so the head length is w*0.5/ratio. With the
    // default 50000 and w=200, h=100, that gives headOffset 150 and a head 50 long, which is h/2.
    float ratio = w < h ? 1f : w / h;

    if (this.Shape.aorn == null || this.Shape.aorn.ktl.Count <= 0)
      {
      shaftHeight = h * 0.5f;
      headOffset = w * (1f - 50000f / (100000f * ratio));
      }
    else
      {
      // ktl[0] sets the shaft height as a fraction of h, where 50000 means half. A ktl[1] of 0
      // makes headOffset equal w.
      shaftHeight = h * Convert.ToSingle(this.Shape.aorn.ktl[0]) / 100000f;
      headOffset = w * (1f - (this.Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(this.Shape.aorn.ktl[1]) : 50000f) / (100000f * ratio));
      }

    // With no shaft and no head length, the result is an open path: a centre line plus a vertical
    // bar at the right edge.
    if (shaftHeight <= 0f && headOffset == w)
      {
      points[0] = new PointF(x, h / 2f + y);
      points[1] = new PointF(w + x, y);
      points[2] = new PointF(w + x, h / 2f + y);
      points[3] = new PointF(w + x, h + y);
      path.AddLine(points[0], points[2]);
      path.AddLine(points[1], points[2]);
      path.AddLine(points[2], points[3]);
      return path;
      }

    // With no shaft and headOffset at or below 0, the result is a closed triangle whose tip is at
    // the middle of the right edge.
    if (shaftHeight <= 0f && headOffset <= 0f)
      {
      points[0] = new PointF(x, y);
      points[1] = new PointF(w + x, h / 2f + y);
      points[2] = new PointF(x, h + y);
      path.AddLine(points[0], points[1]);
      path.AddLine(points[1], points[2]);
      path.AddLine(points[2], points[0]);
      return path;
      }

    switch (this.Shape.aora)
      {
      case 1:
      case 2:
        points[0] = new PointF(x, (h - shaftHeight) / 2f + y);
        points[1] = new PointF(headOffset + x, (h - shaftHeight) / 2f + y);
        points[2] = new PointF(headOffset + x, y);
        points[3] = new PointF(w + x, h / 2f + y);
        points[4] = new PointF(headOffset + x, h + y);
        points[5] = new PointF(headOffset + x, h - (h - shaftHeight) / 2f + y);
        points[6] = new PointF(x, h - (h - shaftHeight) / 2f + y);
        break;
      case 3:
      case 4:
        // This mirrors the right-pointing case: the tip is at the left middle, and the head keeps
        // the width w-headOffset.
        points[0] = new PointF(x, h / 2f + y);
        points[1] = new PointF(w - headOffset + x, y);
        points[2] = new PointF(w - headOffset + x, (h - shaftHeight) / 2f + y);
        points[3] = new PointF(w + x, (h - shaftHeight) / 2f + y);
        points[4] = new PointF(w + x, (h - shaftHeight) / 2f + shaftHeight + y);
        points[5] = new PointF(w - headOffset + x, h - (h - shaftHeight) / 2f + y);
        points[6] = new PointF(w - headOffset + x, h + y);
        break;
      default:
        break;
      }

    // The modulo joins the last point back to the first.
    for (int i = 0; i < points.Length; i++)
      {
      path.AddLine(points[i], points[(i + 1) % points.Length]);
      }
    path.CloseFigure();
    return path;
  }
}
