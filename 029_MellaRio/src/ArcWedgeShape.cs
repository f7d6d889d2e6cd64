/*
 * Draws a face in the shape's bounds: an ellipse head, two eye ellipses, and a mouth that curves
 * up, curves down or stays straight according to the sign of a value from Shape.aorn.ktl. That
 * value becomes a circle radius and sweep so the arc spans the mouth width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcWedgeShape : ShapeRenderer7
{
  internal ArcWedgeShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
    : base(canvas, left, top, shape)
  {
  }

  internal override void DrawShape()
  {
    SmoothingMode oldMode = this.Canvas.SmoothingMode();
    this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
    RectangleF bounds = new RectangleF(this.Left, this.Top, this.Shape.aosi().Width, this.Shape.aosi().Height);
    GraphicsPath path = new GraphicsPath();
    path.AddRectangle(bounds);
    Brush brush = CapRenderer.CreatePathBrush(this.Shape.aosj(), path);
    Pen pen = CapRenderer.CreatePen(this.Shape.aosk());
    this.Canvas.FillEllipse(brush, bounds);
    this.Canvas.DrawEllipse(pen, bounds);
    this.Shape.aosj().GetTint();

    float width = this.Shape.aosi().Width;
    float height = this.Shape.aosi().Height;
    float offsetX = this.Shape.aosf();
    float offsetY = this.Shape.aosg();

    // Eyes sit 30% and 60% across and 30% down from the aosf()/aosg() offset plus padding, each a
    // tenth of the width and height.
    float eyeTop = offsetY + height * 0.3f + this.Padding;
    float eyeWidth = width * 0.1f;
    float eyeHeight = height * 0.1f;
    float leftEyeX = offsetX + width * 0.3f + this.Padding;
    float rightEyeX = offsetX + width * 0.6f + this.Padding;
    this.Canvas.FillEllipse(brush, leftEyeX, eyeTop, eyeWidth, eyeHeight);
    this.Canvas.DrawEllipse(pen, leftEyeX, eyeTop, eyeWidth, eyeHeight);
    this.Canvas.FillEllipse(brush, rightEyeX, eyeTop, eyeWidth, eyeHeight);
    this.Canvas.DrawEllipse(pen, rightEyeX, eyeTop, eyeWidth, eyeHeight);

    // The mouth box spans 2/9 to 7/9 of the width and 70% to 80% of the height; the arcs bend
    // around its middle line at 75%.
    float mouthLeft = 2f * width / 9f;
    float mouthTop = 7f * height / 10f;
    float mouthWidth = 5f * width / 9f;
    float mouthHeight = 1f * height / 10f;

    float smile;
    // A raw value of 10000 gives a depth of one mouth height and negative values draw a frown;
    // with no entry the depth is half the height, the same as a value of 5000.
    if (this.Shape.aorn == null || this.Shape.aorn.ktl.Count <= 0)
      smile = 0.5f * mouthHeight;
    else
      smile = Convert.ToSingle(this.Shape.aorn.ktl[0]) / 10000f * mouthHeight;

    float depth = Math.Abs(smile);
    float radius = 0f;
    float sweep = 0f;
    if (depth != 0f)
    {
      // This is the radius of a circle whose chord is the mouth width and whose bulge is twice the
      // depth, which holds while depth is under a quarter of the width; width 50 and depth 5 give
      // (400 + 2500) / 16 / 5 = 36.25 and a half-sweep of asin(25 / 36.25), about 43.6 degrees.
      radius = (16f * depth * depth + mouthWidth * mouthWidth) / 16f / depth;
      sweep = Convert.ToSingle(180d * Math.Asin((double) (mouthWidth / 2f / radius)) / Math.PI);
    }

    float arcX = mouthLeft + mouthWidth / 2f - radius + this.Padding + offsetX;
    // Positive depth draws the bottom of the circle (centred at 90 degrees) with its lowest point
    // depth below the middle line, and negative depth draws the top; zero skips the radius step,
    // which would divide by zero, and draws a straight line.
    if (smile < 0f)
      this.Canvas.DrawArc(pen, arcX, mouthTop + mouthHeight / 2f - depth + this.Padding + offsetY, 2f * radius, 2f * radius, 270f - sweep, 2f * sweep);
    else if (smile > 0f)
      this.Canvas.DrawArc(pen, arcX, mouthTop + mouthHeight / 2f + depth - 2f * radius + this.Padding + offsetY, 2f * radius, 2f * radius, 90f - sweep, 2f * sweep);
    else
      this.Canvas.DrawLine(pen, mouthLeft + this.Padding + offsetX, mouthTop + mouthHeight / 2f + this.Padding + offsetY, mouthLeft + mouthWidth + this.Padding + offsetX, mouthTop + mouthHeight / 2f + this.Padding + offsetY);

    base.DrawLabel();
    this.Canvas.SetSmoothingMode(oldMode);
  }
}
