/*
 * Draws a horizontal bar with one circle centred above it and one below, then the label. All three
 * parts use one brush and one pen. Bar height, gap and radius are fractions of the shorter side in
 * units of 1/100000, and the canvas is anti-aliased while drawing and restored at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;

internal class TripleBarRenderer : ShapeRenderer7
{
  internal TripleBarRenderer(Canvas canvas, float left, float top, ShapeStyle5 shape)
    : base(canvas, left, top, shape)
  {
  }

  internal override void DrawShape()
  {
    SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
    this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
    float barRatio;
    float gapRatio;
    float radiusRatio;
    // All three adjustments must be present; with two or fewer, every ratio takes its default.
    if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 2)
    {
      barRatio = Convert.ToSingle(this.Shape.Adjustments.Values[0]);
      gapRatio = Convert.ToSingle(this.Shape.Adjustments.Values[1]);
      radiusRatio = Convert.ToSingle(this.Shape.Adjustments.Values[2]);
    }
    else
    {
      barRatio = 23520f;
      gapRatio = 2930f;
      radiusRatio = 11760f;
    }
    float barHeight = Math.Min(this.Shape.GetWidth(), this.Shape.GetHeight()) * barRatio / 100000f;
    float gap = Math.Min(this.Shape.GetWidth(), this.Shape.GetHeight()) * gapRatio / 100000f;
    float radius = Math.Min(this.Shape.GetWidth(), this.Shape.GetHeight()) * radiusRatio / 100000f;
    float diameter = 2f * radius;
    // For a 100 by 80 shape with defaults, the shorter side 80 gives a bar of 18.816, a gap of
    // 2.344, a radius of 9.408 and a stack 61.136 high.
    float stackHeight = barHeight + diameter * 2f + gap * 2f;
    // The bar starts 13.5% in from the left, spans 73% of the width and is centred vertically.
    float x1 = this.OriginalLeft + 0.135f * this.Shape.GetBounds().Width;
    float y1 = this.OriginalTop + (this.Shape.GetBounds().Height - barHeight) / 2f;
    RectangleF barBounds = new RectangleF(x1, y1, 0.73f * this.Shape.GetBounds().Width, barHeight);
    GraphicsPath barPath = new GraphicsPath();
    barPath.AddRectangle(barBounds);
    // The brush is shaped from the bar's path but also fills both circles.
    Brush brush = CapRenderer.CreatePathBrush(this.Shape.GetFill(), barPath);
    Pen pen = CapRenderer.CreatePen(this.Shape.GetLine());
    this.Canvas.FillRectangle(brush, barBounds);
    this.Canvas.DrawRectangle(pen, this.OriginalLeft + 0.135f * this.Shape.GetBounds().Width, this.OriginalTop + (this.Shape.GetBounds().Height - barHeight) / 2f, 0.73f * this.Shape.GetBounds().Width, barHeight);
    // The top circle starts at the top of the centred stack, (80 - 61.136) / 2 = 9.432 in the
    // example. The bottom one ends at the stack's bottom, 80 - 18.816 - 9.432 = 51.752, leaving
    // one gap on each side of the bar.
    this.Canvas.FillEllipse(brush, this.OriginalLeft + this.Shape.GetBounds().Width / 2f - radius, this.OriginalTop + (this.Shape.GetBounds().Height - stackHeight) / 2f, diameter, diameter);
    this.Canvas.DrawEllipse(pen, this.OriginalLeft + this.Shape.GetBounds().Width / 2f - radius, this.OriginalTop + (this.Shape.GetBounds().Height - stackHeight) / 2f, diameter, diameter);
    this.Canvas.FillEllipse(brush, this.OriginalLeft + this.Shape.GetBounds().Width / 2f - radius, this.OriginalTop + this.Shape.GetBounds().Height - diameter - (this.Shape.GetBounds().Height - stackHeight) / 2f, diameter, diameter);
    this.Canvas.DrawEllipse(pen, this.OriginalLeft + this.Shape.GetBounds().Width / 2f - radius, this.OriginalTop + this.Shape.GetBounds().Height - diameter - (this.Shape.GetBounds().Height - stackHeight) / 2f, diameter, diameter);
    base.DrawLabel();
    this.Canvas.SetSmoothingMode(smoothingMode);
  }
}
