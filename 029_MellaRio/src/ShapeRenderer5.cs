/*
 * Draws a rectangle-backed text shape in two passes: DrawBackground fills and outlines the shape's
 * rectangle, then DrawShape fits a text area and hands it to CapRenderer.DrawRotatedText. When
 * Shape.Rotation() is non-zero and Shape.flipped is set, both passes replace the rectangle with
 * the axis-aligned box around its rotated corners. While outlining, DrawBackground changes two
 * values on the aosk() object and puts them back afterward.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer5 : ShapeRenderer7
{
    internal ShapeRenderer5(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape) { }

    internal override void DrawShape()
    {
        DrawBackground(Canvas, Shape);
        RectangleF bounds = Shape.aosi();
        if (!Shape.aosk().aihl())
        {
            // Shrinks the text area by half of aihs() on every side, so 4 gives 2 per side. This
            // step is skipped when aihl() is true.
            bounds.Inflate(-(Shape.aosk().aihs() / 2f), -(Shape.aosk().aihs() / 2f));
        }
        // Grows a too-short area to the height of aosl() while keeping its centre: a height of 10
        // against 16 moves the top up by 3.
        if (bounds.Height < Shape.aosl().Height)
        {
            float shift = (Shape.aosl().Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, Shape.aosl().Height);
        }
        float padding = CapRenderer.MeasureFontPadding(Shape.aosl());
        // aosn() values 7 and 9 move the area right by the measured padding, keeping its width.
        // Values 0 and 8 cut the width by the padding instead, and other values leave the area
        // unchanged.
        if ((int)Shape.aosn() == 7 || (int)Shape.aosn() == 9)
        {
            bounds.X += padding;
        }
        else if (Shape.aosn() == 0 || (int)Shape.aosn() == 8)
        {
            bounds.Width -= padding;
        }
        bounds.X += (float)Shape.aorv().absj();
        bounds.Y += (float)Shape.aorv().absl();
        // Takes the bounding box of the four rotated corners, so the text area covers the whole
        // rotated rectangle.
        if (Shape.Rotation() != 0 && Shape.flipped)
        {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            PointF[] corners = new PointF[4]
            {
                PointGeometry.RotatePoint(Shape.Rotation(), new PointF(bounds.X, bounds.Y), new PointF(centerX, centerY)),
                PointGeometry.RotatePoint(Shape.Rotation(), new PointF(bounds.X + bounds.Width, bounds.Y), new PointF(centerX, centerY)),
                PointGeometry.RotatePoint(Shape.Rotation(), new PointF(bounds.X, bounds.Y + bounds.Height), new PointF(centerX, centerY)),
                PointGeometry.RotatePoint(Shape.Rotation(), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), new PointF(centerX, centerY))
            };
            PointF topLeft = PointGeometry.GetTopLeftCorner(corners);
            PointF bottomRight = PointGeometry.GetBottomRightCorner(corners);
            bounds = new RectangleF(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
        }
        CapRenderer.DrawRotatedText(Canvas, Shape, bounds, Shape.aosw(), Shape.aosr(), Shape.aosl(), Shape.aosm(), Shape.aosn(), Shape.aoso());
    }

    private void DrawBackground(Canvas canvas, ShapeStyle5 shape)
    {
        RectangleF bounds = Shape.aosi();
        bool rotated = false;
        if (Shape.Rotation() != 0 && Shape.flipped)
        {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            PointF[] corners = new PointF[4]
            {
                PointGeometry.RotatePoint(Shape.Rotation(), new PointF(bounds.X, bounds.Y), new PointF(centerX, centerY)),
                PointGeometry.RotatePoint(Shape.Rotation(), new PointF(bounds.X + bounds.Width, bounds.Y), new PointF(centerX, centerY)),
                PointGeometry.RotatePoint(Shape.Rotation(), new PointF(bounds.X, bounds.Y + bounds.Height), new PointF(centerX, centerY)),
                PointGeometry.RotatePoint(Shape.Rotation(), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), new PointF(centerX, centerY))
            };
            PointF topLeft = PointGeometry.GetTopLeftCorner(corners);
            PointF bottomRight = PointGeometry.GetBottomRightCorner(corners);
            bounds = new RectangleF(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
            rotated = true;
        }
        // The brush is built from a path of the unrotated aosi() rectangle but fills bounds, which
        // may be the rotated box. Texture and hatch brushes are left undisposed; every other brush
        // is disposed here.
        if (!shape.aosj().absu())
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddRectangle(shape.aosi());
            Brush brush = CapRenderer.CreatePathBrush(shape.aosj(), graphicsPath);
            canvas.FillRectangle(brush, bounds);
            if (!(brush is TextureBrush) && !(brush is HatchBrush))
            {
                brush.Dispose();
            }
            graphicsPath.Dispose();
        }
        if (shape.aosk().aihl())
        {
            return;
        }
        // The values read by aiht() and aihw() are reset to default before CreatePen and restored
        // afterward. The pen is built without them, while the shape keeps its stored values.
        StateKind savedStart = shape.aosk().aiht();
        StateKind savedEnd = shape.aosk().aihw();
        shape.aosk().aihm(default(StateKind));
        shape.aosk().aihp(default(StateKind));
        Pen pen = CapRenderer.CreatePen(shape.aosk());
        // An unrotated outline starts at aotf() when aihs() is at most 1 and at aosf(), aosg()
        // otherwise, sized aosb() by aosd() in both cases. A rotated shape outlines the box
        // computed above.
        if (shape.aosk().aihs() <= 1f)
        {
            if (rotated)
            {
                canvas.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            else
            {
                canvas.DrawRectangle(pen, shape.aotf().X, shape.aotf().Y, shape.aosb(), shape.aosd());
            }
        }
        else
        {
            if (rotated)
            {
                canvas.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            else
            {
                canvas.DrawRectangle(pen, shape.aosf(), shape.aosg(), shape.aosb(), shape.aosd());
            }
        }
        pen.Dispose();
        shape.aosk().aihm(savedStart);
        shape.aosk().aihp(savedEnd);
    }
}
