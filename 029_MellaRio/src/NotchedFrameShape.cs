/*
 * Draws a banner-like figure as five separate paths: a middle band, a notched tail on each side,
 * and a fold piece between the band and each tail. DrawShape asks CreatePartPath for each part by
 * index, fills all five and then strokes all five. It disposes the objects it created before
 * drawing the label. CreatePartPath recalculates the band size from the adjust values into two
 * fields each time it runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedFrameShape : ShapeRenderer7
{
    /// <summary>
    /// The band's half width and its height are overwritten by every CreatePartPath call, so they
    /// always reflect the latest adjust values.
    /// </summary>
    private float bandHalfWidth;
    private float bandHeight;

    internal NotchedFrameShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override void DrawShape()
    {
        // Position and size come from the shape itself rather than the constructor's left and top.
        // GetLeft becomes the x and GetTop the y of the rectangle and of every part.
        float top = Shape.GetLeft();
        float left = Shape.GetTop();
        float width = Shape.GetWidth();
        float height = Shape.GetHeight();
        RectangleF rectangle1 = new RectangleF(top, left, width, height);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rectangle1);
        Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), path);
        Pen pen = CapRenderer.CreatePen(Shape.GetLine());
        // Index 0 is the band, 1 and 2 are the left and right tails, and 3 and 4 are the left and
        // right folds.
        GraphicsPath graphicsPath1 = this.CreatePartPath(top, left, width, height, 0);
        GraphicsPath graphicsPath2 = this.CreatePartPath(top, left, width, height, 1);
        GraphicsPath graphicsPath3 = this.CreatePartPath(top, left, width, height, 2);
        GraphicsPath graphicsPath4 = this.CreatePartPath(top, left, width, height, 3);
        GraphicsPath graphicsPath5 = this.CreatePartPath(top, left, width, height, 4);
        // All fills go down before any outline is drawn, so no part's fill can cover another
        // part's stroke.
        if (!Shape.GetFill().IsNone())
        {
            Canvas.FillPath(brush, graphicsPath1);
            Canvas.FillPath(brush, graphicsPath2);
            Canvas.FillPath(brush, graphicsPath3);
            Canvas.FillPath(brush, graphicsPath4);
            Canvas.FillPath(brush, graphicsPath5);
        }
        if (!Shape.GetLine().IsNone())
        {
            Canvas.DrawPath(pen, graphicsPath1);
            Canvas.DrawPath(pen, graphicsPath2);
            Canvas.DrawPath(pen, graphicsPath3);
            Canvas.DrawPath(pen, graphicsPath4);
            Canvas.DrawPath(pen, graphicsPath5);
        }
        // The brush is left undisposed when it is a TextureBrush or HatchBrush; everything else
        // created here is disposed.
        path.Dispose();
        if (!(brush is TextureBrush) && !(brush is HatchBrush))
        {
            brush.Dispose();
        }
        pen.Dispose();
        graphicsPath1.Dispose();
        graphicsPath2.Dispose();
        graphicsPath3.Dispose();
        graphicsPath4.Dispose();
        graphicsPath5.Dispose();
        base.DrawLabel();
    }

    internal GraphicsPath CreatePartPath(float left, float top, float width, float height, int part)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // The sizes use the shape's own width and height, not the width and height arguments. The
        // second adjust value falls back to 50000 when only one is present.
        if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
        {
            this.bandHeight = Shape.GetHeight() * System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f;
            this.bandHalfWidth = Shape.GetWidth() / 2f * (Shape.Geometry.AdjustValues.Count > 1 ? System.Convert.ToSingle(Shape.Geometry.AdjustValues[1]) : 50000f) / 100000f;
        }
        else
        {
            // By default the band height is 16667/100000 of the height and the half width is a
            // quarter of the width, so a 200 by 120 shape gives about 20 and 50.
            this.bandHeight = Shape.GetHeight() * 16667f / 100000f;
            this.bandHalfWidth = Shape.GetWidth() / 2f * 50000f / 100000f;
        }
        // num1 is the gap from each side to the band, num2 is the y offset of the lower strip, and
        // num3 equals the band height. For 200 by 120 these are 50, about 100 and about 20.
        float num1 = width / 2f - this.bandHalfWidth;
        float num2 = height - this.bandHeight;
        float num3 = height - num2;
        switch (part)
        {
            case 0:
                // The band's lower edge has rounded ends at top + num2. A separate figure then
                // traces the right side, the rounded top edge and the left side. Each arc is
                // 0.0555 of the width wide, and straight edges meet it at 0.0277.
                graphicsPath.AddArc(left + num1, top + num2, 0.0555f * width, num3 / 2f, 180f, 90f);
                graphicsPath.AddLine(left + num1 + 0.0277f * width, top + num2, left + width - 0.0277f * width - num1, top + num2);
                graphicsPath.AddArc(left + width - 0.0555f * width - num1, top + num2, 0.0555f * width, num3 / 2f, -90f, 90f);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(left + width - num1, top + height - 3f * num3 / 4f, left + width - num1, top + num3 / 4f);
                graphicsPath.AddArc(left + width - 0.0555f * width - num1, top, 0.0555f * width, num3 / 2f, 0.0f, -90f);
                graphicsPath.AddLine(left + width - num1 - 0.0277f * width, top, left + num1 + 0.0277f * width, top);
                graphicsPath.AddArc(left + num1, top, 0.0555f * width, num3 / 2f, 270f, -90f);
                graphicsPath.AddLine(left + num1, top + num3 / 4f, left + num1, top + height - 3f * num3 / 4f);
                break;
            case 1:
                // The left tail runs from the band's left edge out to the shape's left side, then
                // closes through a notch whose inner point is at 12.5% of the width.
                graphicsPath.AddLine(left, top + num3, left + num1, top + num3);
                graphicsPath.AddLine(left + num1, top + num3, left + num1, top + height - 3f * num3 / 4f);
                graphicsPath.AddArc(left + num1, top + num2, 0.0555f * width, num3 / 2f, 180f, -90f);
                graphicsPath.AddLine(left + num1 + 0.0277f * width, top + height - num3 / 2f, left + num1 + 0.1f * width, top + height - num3 / 2f);
                graphicsPath.AddArc(left + num1 + 0.0722f * width, top + num2 + num3 / 2f, 0.0555f * width, num3 / 2f, 270f, 180f);
                graphicsPath.AddLine(left, top + height, left + 0.125f * width, top + num3 + num2 / 2f);
                graphicsPath.AddLine(left + 0.125f * width, top + num3 + num2 / 2f, left, top + num3);
                graphicsPath.CloseFigure();
                break;
            case 2:
                // The right tail mirrors part 1, with its notch point at 87.5% of the width.
                graphicsPath.AddLine(left + width, top + num3, left + width - num1, top + num3);
                graphicsPath.AddLine(left + width - num1, top + num3, left + width - num1, top + height - 3f * num3 / 4f);
                graphicsPath.AddArc(left + width - 0.0555f * width - num1, top + num2, 0.0555f * width, num3 / 2f, 0.0f, 90f);
                graphicsPath.AddArc(left + width - num1 - 0.1277f * width, top + num2 + num3 / 2f, 0.0555f * width, num3 / 2f, 270f, -180f);
                graphicsPath.AddLine(left + width, top + height, left + 0.875f * width, top + num3 + num2 / 2f);
                graphicsPath.AddLine(left + 0.875f * width, top + num3 + num2 / 2f, left + width, top + num3);
                graphicsPath.CloseFigure();
                break;
            case 3:
                // The left fold is two arcs plus a separate open figure for its straight edges,
                // and it is not closed.
                graphicsPath.AddArc(left + num1, top + num2, 0.0555f * width, num3 / 2f, 270f, -180f);
                graphicsPath.AddArc(left + num1 + 0.0722f * width, top + num2 + num3 / 2f, 0.0555f * width, num3 / 2f, 270f, 90f);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(left + num1 + 0.1277f * width, top + height - num3 / 4f, left + num1 + 0.1277f * width, top + num2);
                graphicsPath.AddLine(left + num1 + 0.1277f * width, top + num2, left + num1 + 0.0277f * width, top + num2);
                break;
            default:
                // Any index other than 0 to 3 draws the right fold.
                graphicsPath.AddArc(left + width - 0.0555f * width - num1, top + num2, 0.0555f * width, num3 / 2f, 270f, 180f);
                graphicsPath.AddArc(left + width - num1 - 0.1277f * width, top + num2 + num3 / 2f, 0.0555f * width, num3 / 2f, 270f, -90f);
                graphicsPath.StartFigure();
                graphicsPath.AddLine(left + width - num1 - 0.1277f * width, top + height - num3 / 4f, left + width - num1 - 0.1277f * width, top + num2);
                graphicsPath.AddLine(left + width - num1 - 0.1277f * width, top + num2, left + width - num1 - 0.0277f * width, top + num2);
                break;
        }
        return graphicsPath;
    }
}
