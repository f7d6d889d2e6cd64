/*
 * Draws a cylinder-like figure inside the shape's bounds: a full ellipse of height height1 at one
 * end, straight side lines, and half an ellipse at the other end. DrawShape first works out
 * height1 from the first adjustment, then fills and strokes in two separate passes. Each pass
 * picks the top or bottom ellipse from Shape.Rotation(). The canvas smoothing mode is set to
 * anti-alias while drawing and is restored only after the label is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcOutlineShape : ShapeRenderer7
{
    internal ArcOutlineShape(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape)
    {
    }

    #region Methods
    /// <summary>
    /// The fill pass runs before the outline pass, so the pen stroke lands on top of the fill. When
    /// height1 is non-zero and the rotation is not 1, 2, 3 or 4, neither pass paints anything, but
    /// the label is still drawn.
    /// </summary>
    internal override void DrawShape()
    {
        System.Drawing.PointF[] points;
        int rotation = 0;
        float x = this.OriginalLeft;
        float y = this.OriginalTop;
        float width = this.Shape.GetBounds().Width;
        float height = this.Shape.GetBounds().Height;
        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x, y, width, height);

        //Enable anti-alias
        System.Drawing.Drawing2D.SmoothingMode mode = this.Canvas.SmoothingMode();
        // The previous mode is kept in mode and set back at the end, so the canvas is not left in
        // anti-alias after this shape.
        this.Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        // The brush is given a path covering the whole bounding rectangle. The rotation 1/4 fill
        // branch later replaces gp with a new path, and the Dispose at the end releases whichever
        // path gp then holds.
        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        gp.AddRectangle(rect);
        System.Drawing.Brush sbr = CapRenderer.CreatePathBrush(this.Shape.GetFill(), gp);
        System.Drawing.Pen pen = CapRenderer.CreatePen(this.Shape.GetLineFormat());

        // The default end-ellipse height is 17% of the shape height, for example 17 for a 200x100
        // rectangle.
        float height1 = rect.Height * 0.17F;

        if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
        {
            // The adjustment scales the smaller side in units of 1/100000. With bounds 200x100 and
            // a value of 25000, height1 = 100 * 25000 / 100000 = 25. A value of 0 gives height1
            // zero, which selects the plain rectangle fill and the full-ellipse outline below.
            height1 = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(this.Shape.Adjustments.Values[0]) / 100000F;
        }

        points = new System.Drawing.PointF[4];

        if (!this.Shape.GetFill().IsNoFill())
        {
            if (height1 != 0)
            {
                rotation = this.Shape.Rotation();
                switch (rotation)
                {
                    // For rotation 1 or 4 the full ellipse sits at the top. The body path runs
                    // along the lower half of that ellipse, down the left side, along the lower
                    // half of a bottom ellipse, and back up the right side. For example, with x=0,
                    // y=0, height 100 and height1 25, the side lines run from y=12.5 to y=87.5,
                    // and the bottom arc's box starts at y=75.
                    case 1:
                    case 4:
                        {
                            RectangleF topRect = new RectangleF(rect.Location, new SizeF(rect.Width, height1));
                            RectangleF arcRect2 = new RectangleF(rect.Location, new SizeF(rect.Width, height1));
                            points[0] = new PointF(x, height1 / 2 + y);
                            points[1] = new PointF(rect.Width + x, height1 / 2 + y);
                            points[2] = new PointF(rect.Width + x, height1 + (rect.Height - 2 * height1) + height1 / 2 + y);
                            points[3] = new PointF(x, height1 + (rect.Height - 2 * height1) + height1/2 + y);
                            this.Canvas.FillEllipse(sbr, topRect);
                            // The rectangle path is not needed past this point. Its replacement
                            // holds the body outline and is disposed at the end of the method.
                            gp.Dispose();
                            gp = new GraphicsPath();
                            gp.AddArc(arcRect2, 0F, 180F);
                            gp.AddLine(points[0], points[3]);
                            // This moves the arc box down to y + height - height1, so the second
                            // arc touches the bottom edge.
                            arcRect2.Y = height1 + (rect.Height - 2 * height1 + y);
                            // Sweeping -180 from 180 degrees passes through 90, the lower half.
                            // The arc starts at points[3], where the left line ended, and finishes
                            // at points[2], so the figure stays continuous.
                            gp.AddArc(arcRect2, 180F, -180F);
                            gp.AddLine(points[2], points[1]);
                            gp.CloseFigure();
                            this.Canvas.FillPath(sbr, gp);
                        }
                        break;
                    // Rotation 2 or 3 mirrors the first case: the full ellipse sits at the bottom.
                    // The body uses the upper halves of both end ellipses, because sweeping -180
                    // from 0 and +180 from 180 both pass through 270.
                    case 2:
                    case 3:
                        {
                            //bottom part
                            var bottompart = new RectangleF(x, y + height - height1, width, height1);
                            var bottomarc = new RectangleF(x, y + height - height1, width, height1);
                            points[0] = new PointF(x, height - height1 / 2 + y);
                            points[1] = new PointF(rect.Width + x, height - height1 / 2 + y);
                            points[2] = new PointF(rect.Width + x, height1 / 2 + y);
                            points[3] = new PointF(x, height1 / 2 + y);
                            this.Canvas.FillEllipse(sbr, bottompart);
                            var arcPath = new System.Drawing.Drawing2D.GraphicsPath();
                            arcPath.AddArc(bottomarc, 0, -180);
                            arcPath.AddLine(points[0], points[3]);
                            bottomarc.Y = y;
                            arcPath.AddArc(bottomarc, 180, 180);
                            arcPath.AddLine(points[2], points[1]);
                            arcPath.CloseFigure();
                            this.Canvas.FillPath(sbr, arcPath);
                            arcPath.Dispose();
                        }
                        break;
                }
            }
            else
            {
                // With a zero end height there are no ellipses, so the fill covers the whole
                // bounding rectangle.
                this.Canvas.FillRectangle(sbr, rect);
            }
        }

        if (!this.Shape.GetLineFormat().IsNoLine())
        {
            if (height1 == 0)
            {
                // With a zero end height the outline is an ellipse over the whole bounds, with its
                // coordinates truncated to integers.
                this.Canvas.DrawEllipse(pen, (int)x, (int)y, (int)width, (int)height);
            }
            else
            {
                rotation = this.Shape.Rotation();
                // This strokes the whole top ellipse so its far rim shows. It then traces the same
                // lower-half arcs and side lines as the filled path for rotation 1 or 4.
                if (rotation == 1 || rotation == 4)
                {
                    RectangleF bottomRect = new RectangleF(rect.Location, new SizeF(rect.Width, height1));
                    RectangleF arcRect = new RectangleF(rect.Location, new SizeF(rect.Width, height1));
                    points[0] = new PointF(x, height1 / 2 + y);
                    points[1] = new PointF(rect.Width + x, height1 / 2 + y);
                    points[2] = new PointF(rect.Width + x, height1 + (rect.Height - 2 * height1) + height1 / 2 + y);
                    points[3] = new PointF(x, height1 + (rect.Height - 2 * height1) + height1/2 + y);
                    this.Canvas.DrawEllipse(pen, bottomRect);
                    this.Canvas.DrawArc(pen, arcRect, 0, 180);
                    this.Canvas.DrawLine(pen, points[0], points[3]);
                    arcRect.Y = height1 + (rect.Height - 2 * height1 + y);
                    this.Canvas.DrawArc(pen, arcRect, 180, -180);
                    this.Canvas.DrawLine(pen, points[2], points[1]);
                }
                else if (rotation == 2 || rotation == 3)
                {
                    //bottom part
                    var bottompart = new RectangleF(x, y + height - height1, width, height1);
                    var bottomarc = new RectangleF(x, y + height - height1, width, height1);
                    points[0] = new PointF(x, height - height1 / 2 + y);
                    points[1] = new PointF(rect.Width + x, height - height1 / 2 + y);
                    points[2] = new PointF(rect.Width + x, height1 / 2 + y);
                    points[3] = new PointF(x, height1 / 2 + y);
                    this.Canvas.DrawEllipse(pen, bottompart);
                    this.Canvas.DrawArc(pen, bottomarc, 0, -180);
                    this.Canvas.DrawLine(pen, points[0], points[3]);
                    bottomarc.Y = y;
                    this.Canvas.DrawArc(pen, bottomarc, 180, 180);
                    this.Canvas.DrawLine(pen, points[2], points[1]);
                }
            }
        }

        //Restore default setting
        base.DrawLabel();
        // The label is drawn while anti-alias is still on. Only after that is the saved mode
        // restored and the path and pen released.
        this.Canvas.SetSmoothingMode(mode);
        gp.Dispose();
        pen?.Dispose();
    }
    #endregion
}
