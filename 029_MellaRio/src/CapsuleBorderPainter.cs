/// <summary>
/// Draws a shape as a cylinder-like figure: a body whose two ends are ellipses capHeight tall, with
/// one end shown as a full ellipse, and then lays out the shape's label over it. Render works out
/// capHeight from the first entry of Shape.canvas.aefw, fills the figure and strokes its outline.
/// It then calls RenderContent, which reads the same capHeight field to push the text below the top
/// end. Shape.level picks the full end: levels 1 and 4 put it on top, levels 2 and 3 at the bottom.
/// Smoothing is forced to anti-aliasing for the whole call and restored afterwards.
/// </summary>
internal class CapsuleBorderPainter : ShapeRenderer4
{
    /// <summary>
    /// Render sets this on every call and RenderContent reads it, so RenderContent gives the
    /// intended layout only after Render has computed it, which is why Render calls it last.
    /// </summary>
    private float capHeight;

    internal CapsuleBorderPainter(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        // The figure is placed at StartX/StartY with the size of the shape's bounds, so the
        // bounds' own location is ignored here, unlike in RenderContent.
        float x = StartX;
        float y = StartY;
        System.Drawing.RectangleF bounds = Shape.getBoundsRect();
        float wid = bounds.Width;
        System.Drawing.RectangleF bounds_ = Shape.getBoundsRect();
        float hgt = bounds_.Height;
        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(x, y, wid, hgt);

        // The caller's mode is saved and put back at the very end, after the label has also been
        // drawn with anti-aliasing.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        System.Drawing.Drawing2D.GraphicsPath graphicsPath_1 = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath_1.AddRectangle(rectangle);

        System.Drawing.Brush brush_fill = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), graphicsPath_1);
        System.Drawing.Pen pen_frame = GraphicsHelper.CreatePen(Shape.arxi());

        // Cap height from the first adjustment value, or a quarter of the height by default
        if (Shape.canvas.aefw.Count > 0)
        {
            // The adjustment value is read as a fraction of 21600, so a height of 80 with a value
            // of 5400 gives 80 * 5400 / 21600 = 20; a value of zero makes capHeight zero and
            // selects the plain rectangle and ellipse branches below.
            capHeight = rectangle.Height * ((PathToken)Shape.canvas.aefw[0]).Value / 21600f;
        }
        else
        {
            capHeight = rectangle.Height * 0.25f;
        }

        System.Drawing.PointF[] points = new System.Drawing.PointF[4];

        // Fill
        if (!Shape.getSelectionHandler().IsVisible)
        {
            if (capHeight == 0f)
            {
                Canvas.FillRectangle(brush_fill, rectangle);
            }
            else
            {
                // A level outside 1 to 4 matches no case, so with a nonzero capHeight nothing is
                // filled.
                switch (Shape.level)
                {
                    case 1:
                    case 4:
                    {
                        System.Drawing.RectangleF rectangleF_top = new System.Drawing.RectangleF(rectangle.Location, new System.Drawing.SizeF(rectangle.Width, capHeight));
                        // A second copy is needed because its Y is moved to the bottom band at the
                        // arc step; RectangleF is a struct, so that change leaves rectangleF_top
                        // as it is.
                        System.Drawing.RectangleF rectangleF_top2 = new System.Drawing.RectangleF(rectangle.Location, new System.Drawing.SizeF(rectangle.Width, capHeight));
                        // The side lines join the vertical centers of the two end bands; with
                        // StartY 10, height 100 and capHeight 20, points[0].Y is 20 and
                        // points[3].Y is 20 + 60 + 10 + 10 = 100, the middle of the bottom band
                        // from 90 to 110.
                        points[0] = new System.Drawing.PointF(StartX, capHeight / 2f + StartY);
                        points[1] = new System.Drawing.PointF(rectangle.Width + StartX, capHeight / 2f + StartY);
                        points[2] = new System.Drawing.PointF(rectangle.Width + StartX, capHeight + (rectangle.Height - 2f * capHeight) + capHeight / 2f + StartY);
                        points[3] = new System.Drawing.PointF(StartX, capHeight + (rectangle.Height - 2f * capHeight) + capHeight / 2f + StartY);

                        System.Drawing.Brush brush;
                        if (Shape.getSelectionHandler().HasFill())
                        {
                            brush = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), graphicsPath_1, 0.8f, 0f);
                        }
                        else
                        {
                            System.Drawing.Color color_fg = Shape.getSelectionHandler().OutlineColor;
                            // Comparing ARGB values lets a white built from components still count
                            // as white; in that case the top face reuses the body's fill brush.
                            if (color_fg.ToArgb() != System.Drawing.Color.White.ToArgb())
                                brush = GraphicsHelper.CreateFillBrushForRectScaled(Shape.getSelectionHandler(), rectangleF_top, 0.8f, 80f);
                            else
                                brush = brush_fill;
                        }

                        Canvas.FillEllipse(brush, rectangleF_top);

                        System.Drawing.Drawing2D.GraphicsPath graphicsPath_2 = new System.Drawing.Drawing2D.GraphicsPath();
                        // GDI+ angles run clockwise with Y pointing down, so this is the lower
                        // half of the top ellipse, from right to left; the body therefore begins
                        // where the full ellipse filled just before ends.
                        graphicsPath_2.AddArc(rectangleF_top2, 0f, 180f);
                        graphicsPath_2.AddLine(points[0], points[3]);
                        rectangleF_top2.Y = capHeight + (rectangle.Height - 2f * capHeight + StartY);
                        // Sweeping -180 from 180 traces the lower half of the bottom ellipse from
                        // left to right, so the closing line runs up the right side.
                        graphicsPath_2.AddArc(rectangleF_top2, 180f, -180f);
                        graphicsPath_2.AddLine(points[2], points[1]);
                        graphicsPath_2.CloseFigure();

                        Canvas.FillPath(brush_fill, graphicsPath_2);
                        break;
                    }

                    case 2:
                    case 3:
                    {
                        System.Drawing.RectangleF rectangleFBottomTop = new System.Drawing.RectangleF(x, y + hgt - capHeight, wid, capHeight);
                        System.Drawing.RectangleF rectangleF_bottom = new System.Drawing.RectangleF(x, y + hgt - capHeight, wid, capHeight);
                        points[0] = new System.Drawing.PointF(StartX, hgt - capHeight / 2f + StartY);
                        points[1] = new System.Drawing.PointF(rectangle.Width + StartX, hgt - capHeight / 2f + StartY);
                        points[2] = new System.Drawing.PointF(rectangle.Width + StartX, capHeight / 2f + StartY);
                        points[3] = new System.Drawing.PointF(StartX, capHeight / 2f + StartY);

                        System.Drawing.Brush brush_candidate;
                        if (Shape.getSelectionHandler().HasFill())
                        {
                            brush_candidate = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), graphicsPath_1, 0.8f, 0f);
                        }
                        else
                        {
                            System.Drawing.Color color_bg = Shape.getSelectionHandler().OutlineColor;
                            if (color_bg.ToArgb() != System.Drawing.Color.White.ToArgb())
                                brush_candidate = GraphicsHelper.CreateFillBrushForRectScaled(Shape.getSelectionHandler(), rectangleFBottomTop, 0.8f, 80f);
                            else
                                brush_candidate = brush_fill;
                        }

                        Canvas.FillEllipse(brush_candidate, rectangleFBottomTop);

                        System.Drawing.Drawing2D.GraphicsPath graphicsPath_3 = new System.Drawing.Drawing2D.GraphicsPath();
                        // Sweeping -180 from 0 traces the upper half of the bottom ellipse from
                        // right to left, so the body stops where the full bottom ellipse begins.
                        graphicsPath_3.AddArc(rectangleF_bottom, 0f, -180f);
                        graphicsPath_3.AddLine(points[0], points[3]);
                        rectangleF_bottom.Y = StartY;
                        // With the rectangle moved to the top band, this traces the upper half of
                        // the top ellipse, so at these levels the top end is only a curved edge of
                        // the body.
                        graphicsPath_3.AddArc(rectangleF_bottom, 180f, 180f);
                        graphicsPath_3.AddLine(points[2], points[1]);
                        graphicsPath_3.CloseFigure();

                        Canvas.FillPath(brush_fill, graphicsPath_3);
                        break;
                    }
                }
            }
        }

        // Outline
        if (!Shape.arxi().avic())
        {
            if (capHeight == 0f)
            {
                Canvas.DrawEllipse(pen_frame, (int)x, (int)y, (int)wid, (int)hgt);
            }
            else
            {
                switch (Shape.level)
                {
                    case 1:
                    case 4:
                    {
                        System.Drawing.RectangleF ellipseTop = new System.Drawing.RectangleF(rectangle.Location, new System.Drawing.SizeF(rectangle.Width, capHeight));
                        System.Drawing.RectangleF arcTop = new System.Drawing.RectangleF(rectangle.Location, new System.Drawing.SizeF(rectangle.Width, capHeight));
                        points[0] = new System.Drawing.PointF(StartX, capHeight / 2f + StartY);
                        points[1] = new System.Drawing.PointF(rectangle.Width + StartX, capHeight / 2f + StartY);
                        points[2] = new System.Drawing.PointF(rectangle.Width + StartX, capHeight + (rectangle.Height - 2f * capHeight) + capHeight / 2f + StartY);
                        points[3] = new System.Drawing.PointF(StartX, capHeight + (rectangle.Height - 2f * capHeight) + capHeight / 2f + StartY);

                        // The outline follows the fill path of levels 1 and 4: the full top
                        // ellipse, the lower half of that ellipse again, the left side, the lower
                        // half of the bottom ellipse and the right side.
                        Canvas.DrawEllipse(pen_frame, ellipseTop);
                        Canvas.DrawArc(pen_frame, arcTop, 0f, 180f);
                        Canvas.DrawLine(pen_frame, points[0], points[3]);
                        arcTop.Y = capHeight + (rectangle.Height - 2f * capHeight + StartY);
                        Canvas.DrawArc(pen_frame, arcTop, 180f, -180f);
                        Canvas.DrawLine(pen_frame, points[2], points[1]);
                        break;
                    }

                    case 2:
                    case 3:
                    {
                        System.Drawing.RectangleF ellipseBottom = new System.Drawing.RectangleF(x, y + hgt - capHeight, wid, capHeight);
                        System.Drawing.RectangleF arcBottom = new System.Drawing.RectangleF(x, y + hgt - capHeight, wid, capHeight);
                        points[0] = new System.Drawing.PointF(StartX, hgt - capHeight / 2f + StartY);
                        points[1] = new System.Drawing.PointF(rectangle.Width + StartX, hgt - capHeight / 2f + StartY);
                        points[2] = new System.Drawing.PointF(rectangle.Width + StartX, capHeight / 2f + StartY);
                        points[3] = new System.Drawing.PointF(StartX, capHeight / 2f + StartY);

                        // The order here matches the bottom-anchored fill: the full bottom
                        // ellipse, its upper half, the left side, the upper half of the top
                        // ellipse, then the right side.
                        Canvas.DrawEllipse(pen_frame, ellipseBottom);
                        Canvas.DrawArc(pen_frame, arcBottom, 0f, -180f);
                        Canvas.DrawLine(pen_frame, points[0], points[3]);
                        arcBottom.Y = StartY;
                        Canvas.DrawArc(pen_frame, arcBottom, 180f, 180f);
                        Canvas.DrawLine(pen_frame, points[2], points[1]);
                        break;
                    }
                }
            }
        }

        RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Lays the label out in the shape's bounds instead of at StartX/StartY, after clearing the
    /// canvas transform, and moves it down by the capHeight left by the last Render.
    /// </summary>
    internal override void RenderContent()
    {
        Canvas.ResetTransform();
        System.Drawing.RectangleF rectangle = Shape.getBoundsRect();

        if (!Shape.arxi().avic())
        {
            // Each side shrinks by half of avij() under the same condition that lets Render draw
            // the outline; otherwise the full bounds are kept.
            rectangle.Inflate(-(Shape.arxi().avij() / 2f), -(Shape.arxi().avij() / 2f));
        }

        float line_thickness = GraphicsHelper.GetFontScale(Shape.getFont());

        // LeftPadded and JustifyPadded move the left edge right by the font-scale amount, while 0
        // and RightPadded shrink the width by it instead; any other start cap leaves the rectangle
        // unchanged.
        if (Shape.getStartCap() == ShapeStyleKind.LeftPadded || Shape.getStartCap() == ShapeStyleKind.JustifyPadded)
        {
            rectangle.X += line_thickness;
        }
        else if (Shape.getStartCap() == 0 || Shape.getStartCap() == ShapeStyleKind.RightPadded)
        {
            rectangle.Width -= line_thickness;
        }

        rectangle.X += (float)Shape.getShadow().GetLeft();
        // The top also moves down by capHeight so the text starts below the top end, but the
        // height is reduced only by the bottom inset.
        rectangle.Y += (float)Shape.getShadow().GetTop() + capHeight;
        rectangle.Width -= (float)Shape.getShadow().GetRight();
        rectangle.Height -= (float)Shape.getShadow().GetBottom();

        // A box shorter than the font is grown to one font height around its old center: height 10
        // and font height 16 give offsetY 3, so Y moves up by 3 and the height becomes 16.
        if (rectangle.Height < Shape.getFont().Height)
        {
            float offsetY = (Shape.getFont().Height - rectangle.Height) / 2f;
            rectangle = new System.Drawing.RectangleF(rectangle.X, rectangle.Y - offsetY, rectangle.Width, Shape.getFont().Height);
        }

        GraphicsHelper.DrawTextInBounds(Canvas, Shape, rectangle, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
    }
}
