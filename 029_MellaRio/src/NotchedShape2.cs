/*
 * Builds an L-shaped outline: a band notchHeight tall along one horizontal edge joined to a column
 * notchWidth wide along one vertical edge. When both sizes are zero or below, it builds an open
 * corner instead. Both sizes are fractions of the shorter side, taken from the adjustments in
 * units of 1/100000. FlipMode picks which corner block is removed. Points are offset by
 * OriginalLeft and OriginalTop, so only the size of bounds is used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;

internal class NotchedShape2 : ShapeRenderer7
{
  internal NotchedShape2(Canvas canvas, float left, float top, ShapeStyle5 shape)
    : base(canvas, left, top, shape)
  {
  }

  internal override GraphicsPath CreateBasePath(RectangleF bounds)
  {
    GraphicsPath graphicsPath = new GraphicsPath();
    PointF[] points = new PointF[6];
    float notchHeight;
    float notchWidth;
    // With bounds 200 by 100 and values 50000 and 25000, the shorter side is 100, giving
    // notchHeight 50 and notchWidth 25. A missing second value means 50000, and no adjustments
    // give half the shorter side for both.
    if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
    {
      notchHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(this.Shape.Adjustments.Values[0]) / 100000f;
      notchWidth = Math.Min(bounds.Width, bounds.Height) * (this.Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(this.Shape.Adjustments.Values[1]) : 50000f) / 100000f;
    }
    else
    {
      notchHeight = Math.Min(bounds.Width, bounds.Height) * 0.5f;
      notchWidth = Math.Min(bounds.Width, bounds.Height) * 0.5f;
    }
    // Both sizes zero or below give an open path down the left edge and along the bottom. If only
    // one is zero, the switch below still runs.
    if (notchHeight <= 0f && notchWidth <= 0f)
    {
      points[0] = new PointF(this.OriginalLeft, this.OriginalTop);
      points[1] = new PointF(this.OriginalLeft, bounds.Height + this.OriginalTop);
      points[2] = new PointF(bounds.Width + this.OriginalLeft, bounds.Height + this.OriginalTop);
      graphicsPath.AddLine(points[0], points[1]);
      graphicsPath.AddLine(points[1], points[2]);
      return graphicsPath;
    }
    // Mode 1 removes the top-right block, 2 the bottom-right, 3 the bottom-left and 4 the
    // top-left. Any other mode leaves all six points at (0,0).
    switch (this.Shape.FlipMode)
    {
      case 1:
        points[0] = new PointF(this.OriginalLeft, this.OriginalTop);
        points[1] = new PointF(notchWidth + this.OriginalLeft, this.OriginalTop);
        points[2] = new PointF(notchWidth + this.OriginalLeft, bounds.Height - notchHeight + this.OriginalTop);
        points[3] = new PointF(bounds.Width + this.OriginalLeft, bounds.Height - notchHeight + this.OriginalTop);
        points[4] = new PointF(bounds.Width + this.OriginalLeft, bounds.Height + this.OriginalTop);
        points[5] = new PointF(this.OriginalLeft, bounds.Height + this.OriginalTop);
        break;
      case 2:
        points[0] = new PointF(this.OriginalLeft, this.OriginalTop);
        points[1] = new PointF(bounds.Width + this.OriginalLeft, this.OriginalTop);
        points[2] = new PointF(bounds.Width + this.OriginalLeft, notchHeight + this.OriginalTop);
        points[3] = new PointF(notchWidth + this.OriginalLeft, notchHeight + this.OriginalTop);
        points[4] = new PointF(notchWidth + this.OriginalLeft, bounds.Height + this.OriginalTop);
        points[5] = new PointF(this.OriginalLeft, bounds.Height + this.OriginalTop);
        break;
      case 3:
        points[0] = new PointF(this.OriginalLeft, this.OriginalTop);
        points[1] = new PointF(bounds.Width + this.OriginalLeft, this.OriginalTop);
        points[2] = new PointF(bounds.Width + this.OriginalLeft, bounds.Height + this.OriginalTop);
        points[3] = new PointF(bounds.Width - notchWidth + this.OriginalLeft, bounds.Height + this.OriginalTop);
        points[4] = new PointF(bounds.Width - notchWidth + this.OriginalLeft, notchHeight + this.OriginalTop);
        points[5] = new PointF(this.OriginalLeft, notchHeight + this.OriginalTop);
        break;
      case 4:
        points[0] = new PointF(bounds.Width - notchWidth + this.OriginalLeft, this.OriginalTop);
        points[1] = new PointF(bounds.Width + this.OriginalLeft, this.OriginalTop);
        points[2] = new PointF(bounds.Width + this.OriginalLeft, bounds.Height + this.OriginalTop);
        points[3] = new PointF(this.OriginalLeft, bounds.Height + this.OriginalTop);
        points[4] = new PointF(this.OriginalLeft, bounds.Height - notchHeight + this.OriginalTop);
        points[5] = new PointF(bounds.Width - notchWidth + this.OriginalLeft, bounds.Height - notchHeight + this.OriginalTop);
        break;
    }
    graphicsPath.AddLine(points[0], points[1]);
    graphicsPath.AddLine(points[1], points[2]);
    graphicsPath.AddLine(points[2], points[3]);
    graphicsPath.AddLine(points[3], points[4]);
    // AddLine joins each new segment to the previous end, so this call also adds the edge from
    // points[4] to points[5] before returning to points[0].
    graphicsPath.AddLine(points[5], points[0]);
    graphicsPath.CloseFigure();
    return graphicsPath;
  }
}
