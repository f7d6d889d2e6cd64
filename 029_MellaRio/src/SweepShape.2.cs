/*
 * Outlines a 24-point star between the bounding ellipse and a smaller inner ellipse, and lays out
 * the text box for it. CreatePath stores innerRadius in a field, and RenderShape reads that field
 * to shrink and shift the text bounds. CreatePath must therefore run before RenderShape, or
 * innerRadius is still 0 and the text box is not shrunk.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
internal class SweepShape : ElementRenderer
{
  private float innerRadius;
  internal SweepShape(Canvas context, float offsetX, float offsetY, DiagramShape shape) : base(context, offsetX, offsetY, shape) { }
  internal override GraphicsPath CreatePath(RectangleF bounds)
  {
    float x = bounds.X;
    float y = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;
    // innerRadius = height / 2 * (1 - value / 10800); for example, a height of 200 and a value of
    // 2700 give 100 * 0.75 = 75.
    if (element.Geometry.Adjustments.Count > 0)
    {
      innerRadius = height / 2f * (1f - Convert.ToSingle(((ShapeProperty)element.Geometry.Adjustments[0]).Value()) / 10800f);
    }
    else
    {
      innerRadius = height / 2f * 0.7708333f;
    }
    // innerHeight works out to 2 * innerRadius, and innerWidth keeps the bounds' aspect ratio:
    // width 300, height 200 and innerRadius 75 give 150 by 225.
    float margin = bounds.Height / 2f - innerRadius;
    float innerHeight = height - 2f * margin;
    float innerWidth = innerHeight * width / height;
    GraphicsPath path = new GraphicsPath();
    PointF[] points = new PointF[3];
    // Each of the 24 steps spans 15 degrees: an outer point, an inner point 7.5 degrees later,
    // then the next outer point. The sine is negated because screen y grows downward, and the int
    // casts truncate each coordinate. Step 23 ends at 360 degrees, the starting angle.
    for (int index = 0; index < 24; index++)
    {
      points[0] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians(index * 15)) * width / 2d), (int)(y + height / 2f + -Math.Sin(AngleConverter.ToRadians(index * 15)) * height / 2d));
      points[2] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians((index + 1) * 15)) * width / 2d), (int)(y + height / 2f + -Math.Sin(AngleConverter.ToRadians((index + 1) * 15)) * height / 2d));
      points[1] = new PointF((int)(x + width / 2f + Math.Cos(AngleConverter.ToRadians(7.5 + index * 15)) * innerWidth / 2d), (int)(y + height / 2f + -Math.Sin(AngleConverter.ToRadians(7.5 + index * 15)) * innerHeight / 2d));
      path.AddLine(points[0], points[1]);
      path.AddLine(points[1], points[2]);
    }
    return path;
  }
  internal override void RenderShape()
  {
    // The text is placed in untransformed canvas coordinates, so any transform left on the canvas
    // is cleared first.
    canvas.ResetTransform();
    RectangleF textBounds = element.Bounds();
    // Width and height shrink by innerRadius, and X and Y later move by half of it, so the smaller
    // box stays centred. Half the line width is also trimmed when there is an outline.
    textBounds.Width -= innerRadius;
    textBounds.Height -= innerRadius;
    if (!element.Spacing().IsNone())
    {
      textBounds.Inflate(-(element.Spacing().LineWidth() / 2f), -(element.Spacing().LineWidth() / 2f));
    }
    float indent = ChartPainter3.GetFontScale(element.Font());
    if (element.Alignment() == ShapeKind2.Left || element.Alignment() == ShapeKind2.Justify)
    {
      textBounds.X += indent;
    }
    else if (element.Alignment() == ShapeKind2.Right || element.Alignment() == ShapeKind2.Distributed)
    {
      textBounds.Width -= indent;
    }
    textBounds.X += (float)element.Selection().OffsetX() + innerRadius / 2f;
    textBounds.Y += (float)element.Selection().OffsetY() + innerRadius / 2f;
    // A box shorter than the font is grown to the font height around its old middle: a height of
    // 10 with font height 16 gives a shift of 3, so Y moves up by 3.
    if (textBounds.Height < element.Font().Height)
    {
      float shift = (element.Font().Height - textBounds.Height) / 2f;
      textBounds = new RectangleF(textBounds.X, textBounds.Y - shift, textBounds.Width, element.Font().Height);
    }
    ChartPainter3.DrawAxisLabel(canvas, element, textBounds, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
  }
}
