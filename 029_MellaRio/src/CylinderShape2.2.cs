/*
 * Draws a cylinder in a box placed at StartX/StartY and sized by the shape's offset bounds. It
 * fills the shape first, then outlines it, then renders the shape's content. Both passes use the
 * same cap height. The shape's Orientation value puts the full cap ellipse at the top (1 or 4) or
 * at the bottom (2 or 3). A zero cap height draws a plain rectangle instead. Anti-aliasing is on
 * while drawing, and the earlier smoothing mode is restored after the content is rendered.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderShape2 : ShapeRenderer3
{
    internal CylinderShape2(Canvas context, float x, float y, LayoutItem shape) : base(context, x, y, shape)
    {
    }

    internal override void Draw()
    {
        float x = StartX;
        float y = StartY;
        RectangleF widthBounds = Shape.OffsetBounds();
        float width = widthBounds.Width;
        RectangleF heightBounds = Shape.OffsetBounds();
        float height = heightBounds.Height;
        // Width and height come from the offset bounds, but the origin is StartX/StartY, so the
        // bounds' own location is not used.
        RectangleF bounds = new RectangleF(x, y, width, height);
        SmoothingMode oldMode = Target.SmoothingMode();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath boundsPath = new GraphicsPath();
        boundsPath.AddRectangle(bounds);
        // The rectangle path only gives the brush its extent. It is disposed at the end, after
        // every fill that uses the brush.
        Brush brush = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), boundsPath);
        Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        float capHeight = 0f;
        // Cap height is the full height of a cap ellipse. With no adjustments it is 17% of the box
        // height. Otherwise the first adjustment scales the shorter side out of 100000: for a
        // 200×100 box with adjustment 25000, 100 × 25000 / 100000 = 25.
        if (Shape.placement == null || Shape.placement.Adjustments.Count <= 0)
        {
            capHeight = bounds.Height * 0.17f;
        }
        else
        {
            capHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000f;
        }
        PointF[] points = new PointF[4];

        // Filling comes before outlining so the pen strokes lie on top of the filled body.
        if (!Shape.LayoutHandler().IsEmpty())
        {
            if (capHeight != 0f)
            {
                int fillOrientation = Shape.Orientation();
                // Orientation values other than 1 to 4 match no case, so neither cap nor body is
                // filled for them.
                switch (fillOrientation)
                {
                    case 1:
                    case 4:
                        {
                            // The cap ellipse lies along the top of the box. arcRect starts in the
                            // same place and is moved down later to trace the bottom curve.
                            RectangleF capRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
                            RectangleF arcRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
                            points[0].X = StartX;
                            points[0].Y = capHeight / 2f + StartY;
                            points[1].X = bounds.Width + StartX;
                            points[1].Y = capHeight / 2f + StartY;
                            points[2].X = bounds.Width + StartX;
                            // This reduces to Height − capHeight/2 + StartY, the vertical middle
                            // of the bottom ellipse. With StartY 10, height 100 and cap 20 it
                            // gives 100.
                            points[2].Y = capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + StartY;
                            points[3].X = StartX;
                            points[3].Y = capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + StartY;
                            Target.FillEllipse(brush, capRect);
                            GraphicsPath bodyPath = new GraphicsPath();
                            // Screen angles run clockwise, so the 0→180 sweep goes from the right
                            // point through the lowest point. The body's top edge therefore
                            // follows the lower half of the cap.
                            bodyPath.AddArc(arcRect, 0f, 180f);
                            bodyPath.AddLine(points[0], points[3]);
                            // Moves the ellipse rectangle down so its bottom touches the box
                            // bottom: Height − capHeight + StartY, which is 90 in the example
                            // above.
                            arcRect.Y = capHeight + (bounds.Height - 2f * capHeight + StartY);
                            // The negative sweep from 180 back to 0 traces the lower half of the
                            // bottom ellipse from left to right. It links points[3] to points[2]
                            // so the figure closes.
                            bodyPath.AddArc(arcRect, 180f, -180f);
                            bodyPath.AddLine(points[2], points[1]);
                            bodyPath.CloseFigure();
                            Target.FillPath(brush, bodyPath);
                            bodyPath.Dispose();
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            // Mirror case: the full cap ellipse lies along the bottom of the box,
                            // and the rounded far end is at the top.
                            RectangleF capRect = new RectangleF(x, y + height - capHeight, width, capHeight);
                            RectangleF arcRect = new RectangleF(x, y + height - capHeight, width, capHeight);
                            points[0].X = StartX;
                            points[0].Y = height - capHeight / 2f + StartY;
                            points[1].X = bounds.Width + StartX;
                            points[1].Y = height - capHeight / 2f + StartY;
                            points[2].X = bounds.Width + StartX;
                            points[2].Y = capHeight / 2f + StartY;
                            points[3].X = StartX;
                            points[3].Y = capHeight / 2f + StartY;
                            Target.FillEllipse(brush, capRect);
                            GraphicsPath bodyPath = new GraphicsPath();
                            // Sweeping 0→−180 follows the upper half of the bottom cap from right
                            // to left, so the body meets the cap along its rim.
                            bodyPath.AddArc(arcRect, 0f, -180f);
                            bodyPath.AddLine(points[0], points[3]);
                            arcRect.Y = StartY;
                            // With arcRect moved to the top edge, this traces the upper half of
                            // the top ellipse from left to right.
                            bodyPath.AddArc(arcRect, 180f, 180f);
                            bodyPath.AddLine(points[2], points[1]);
                            bodyPath.CloseFigure();
                            Target.FillPath(brush, bodyPath);
                            bodyPath.Dispose();
                            break;
                        }
                }
            }
            else
            {
                Target.FillRectangle(brush, bounds);
            }
        }

        // The outline repeats the fill's point and rectangle math, so the strokes line up with the
        // filled edges.
        if (!Shape.PaddingCalc().IsNone())
        {
            if (capHeight != 0f)
            {
                int lineOrientation = Shape.Orientation();
                switch (lineOrientation)
                {
                    case 1:
                    case 4:
                        {
                            RectangleF capRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
                            RectangleF arcRect = new RectangleF(bounds.Location, new SizeF(bounds.Width, capHeight));
                            points[0].X = StartX;
                            points[0].Y = capHeight / 2f + StartY;
                            points[1].X = bounds.Width + StartX;
                            points[1].Y = capHeight / 2f + StartY;
                            points[2].X = bounds.Width + StartX;
                            points[2].Y = capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + StartY;
                            points[3].X = StartX;
                            points[3].Y = capHeight + (bounds.Height - 2f * capHeight) + capHeight / 2f + StartY;
                            Target.DrawEllipse(pen, capRect);
                            Target.DrawArc(pen, arcRect, 0f, 180f);
                            Target.DrawLine(pen, points[0], points[3]);
                            arcRect.Y = capHeight + (bounds.Height - 2f * capHeight + StartY);
                            Target.DrawArc(pen, arcRect, 180f, -180f);
                            Target.DrawLine(pen, points[2], points[1]);
                            break;
                        }
                    case 2:
                    case 3:
                        {
                            RectangleF capRect = new RectangleF(x, y + height - capHeight, width, capHeight);
                            RectangleF arcRect = new RectangleF(x, y + height - capHeight, width, capHeight);
                            points[0].X = StartX;
                            points[0].Y = height - capHeight / 2f + StartY;
                            points[1].X = bounds.Width + StartX;
                            points[1].Y = height - capHeight / 2f + StartY;
                            points[2].X = bounds.Width + StartX;
                            points[2].Y = capHeight / 2f + StartY;
                            points[3].X = StartX;
                            points[3].Y = capHeight / 2f + StartY;
                            Target.DrawEllipse(pen, capRect);
                            Target.DrawArc(pen, arcRect, 0f, -180f);
                            Target.DrawLine(pen, points[0], points[3]);
                            arcRect.Y = StartY;
                            Target.DrawArc(pen, arcRect, 180f, 180f);
                            Target.DrawLine(pen, points[2], points[1]);
                            break;
                        }
                }
            }
            else
            {
                // This integer overload truncates the float position and size toward zero.
                Target.DrawRectangle(pen, (int)x, (int)y, (int)width, (int)height);
            }
        }

        // Content is drawn after both passes and before the smoothing mode is restored, so it is
        // also anti-aliased.
        base.RenderContent();
        Target.SetSmoothingMode(oldMode);
        boundsPath.Dispose();
        pen.Dispose();
    }
}
