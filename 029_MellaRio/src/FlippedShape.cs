/*
 * Mirrors the canvas according to the shape's level, and supplies the outline of a bent arrow with
 * two heads. The constructor multiplies a flip matrix into the canvas transform, so this
 * renderer's later drawing on that canvas is mirrored within the shape's width and height.
 * CreatePath reads up to three adjustment values by position, scales each by both width and height
 * over 21600, and builds a 12-point polygon from them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class FlippedShape : ShapeRenderer4
{
    internal FlippedShape(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
    {
        // Level 2 flips vertically, 3 flips both ways and 4 flips horizontally; any other level
        // leaves the canvas unchanged.
        switch (this.Shape.level)
        {
        case 2:
        {
            // y becomes height - y, so for a height of 80 the top edge at 0 maps to 80 and 80 maps
            // to 0.
            Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, this.Shape.getHeight());
            this.Canvas.MultiplyTransform(matrix);
            matrix.Dispose();
            return;
        }
        case 3:
        {
            Matrix bothFlip = new Matrix(-1f, 0f, 0f, -1f, this.Shape.getWidth(), this.Shape.getHeight());
            this.Canvas.MultiplyTransform(bothFlip);
            bothFlip.Dispose();
            return;
        }
        case 4:
        {
            // x becomes width - x, so for a width of 100 the left edge at 0 maps to 100.
            Matrix horizontalFlip = new Matrix(-1f, 0f, 0f, 1f, this.Shape.getWidth(), 0f);
            this.Canvas.MultiplyTransform(horizontalFlip);
            horizontalFlip.Dispose();
            return;
        }
        default:
            return;
        }
    }
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float offsetX = 0f;
        float rightX = 0f;
        float leftX = 0f;
        float offsetY = 0f;
        float bottomY = 0f;
        float topY = 0f;
        // Codes are not checked. One value sets offsetX and offsetY, and two values set
        // rightX/bottomY and leftX/topY while the offset keeps its default. Three values set all
        // three, and any other count uses the defaults. Each value applies to both axes, so 10800
        // gives half the width and half the height.
        if (this.Shape.canvas.adjustments.Count == 1)
        {
            offsetX = width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
            rightX = width * 18486f / 21600f;
            leftX = width * 6314f / 21600f;
            offsetY = height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
            bottomY = height * 18486f / 21600f;
            topY = height * 6314f / 21600f;
        }
        else
        {
            if (this.Shape.canvas.adjustments.Count != 2)
            {
                if (this.Shape.canvas.adjustments.Count != 3)
                {
                    offsetX = width * 9146f / 21600f;
                    rightX = width * 18486f / 21600f;
                    leftX = width * 6314f / 21600f;
                    offsetY = height * 9146f / 21600f;
                    bottomY = height * 18486f / 21600f;
                    topY = height * 6314f / 21600f;
                }
                else
                {
                    offsetX = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                    rightX = width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                    leftX = width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[2]).Value) / 21600f;
                    offsetY = height * (Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f);
                    bottomY = height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                    topY = height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[2]).Value) / 21600f;
                }
            }
            else
            {
                offsetX = width * 9146f / 21600f;
                rightX = width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
                leftX = width * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
                offsetY = height * 9146f / 21600f;
                bottomY = height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[0]).Value) / 21600f;
                topY = height * Convert.ToSingle(((PathToken)this.Shape.canvas.adjustments[1]).Value) / 21600f;
            }
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        // With the defaults on a 21600 square, the points trace an L-shaped band. One arrowhead
        // points left from its lower arm with its tip at y 15373, and one points up from its right
        // arm with its tip at x 15373.
        PointF[] points = new PointF[]
        {
			new PointF(x, y + (height - offsetY) / 2f + offsetY),
			new PointF(x + leftX, y + offsetY),
			new PointF(x + leftX, y + (height - bottomY) + offsetY),
			new PointF(x + offsetX + (width - rightX), y + (height - bottomY) + offsetY),
			new PointF(x + offsetX + (width - rightX), y + topY),
			new PointF(x + offsetX, y + topY),
			new PointF(x + offsetX + (width - offsetX) / 2f, y),
			new PointF(x + width, y + topY),
			new PointF(x + rightX, y + topY),
			new PointF(x + rightX, y + bottomY),
			new PointF(x + leftX, y + bottomY),
			new PointF(x + leftX, y + height)
        };
        // AddPolygon closes the figure from the last point back to the first.
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
