/*
 * Draws a bracket outline whose two vertical strokes at mid-width are joined by quarter arcs: one
 * pair runs out to an edge at the top and bottom, and a second pair meets at a tip on the opposite
 * edge at yCrop. Render reads the arc depth and the tip height from the shape's adjustments. It
 * fills the closed figure unless the selection handler is visible, strokes it unless the handle
 * style is active, and then draws the base content.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CanShape : ShapeRenderer4
{
    internal CanShape(Canvas canvas, float originX, float originY, Shape shape)
        : base(canvas, originX, originY, shape)
    {
    }
    /// <summary>
    /// Position comes from OriginX/OriginY while size comes from the shape's bounds rectangle.
    /// Smoothing is switched to antialias and restored only after RenderContent, so the content is
    /// antialiased too.
    /// </summary>
    internal override void Render()
    {
        float left;
        float top;
        float width;
        float totalHeight;
        SmoothingMode originalMode;
        RectangleF rect;
        Brush brush;
        Pen pen;
        left = OriginX;
        top = OriginY;
        width = Shape.getBoundsRect().Width;
        totalHeight = Shape.getBoundsRect().Height;
        originalMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        rect = new RectangleF(OriginX, OriginY, width, totalHeight);
        brush = GraphicsHelper.CreateFillBrushForRect(Shape.getSelectionHandler(), rect);
        pen = GraphicsHelper.CreatePen(Shape.getHandleStyle());
        // height is half the height of every arc's ellipse, since each ellipse is 2*height tall.
        // yCrop is the distance from top to the tip. Both are fractions of 21600 scaled to
        // totalHeight.
        float height = 0;
        float yCrop = 0;
        // With two adjustments the first sets height and the second sets yCrop. For example,
        // totalHeight 200 with values 1800 and 10800 gives height 200*1800/21600 ≈ 16.7 and yCrop
        // 100.
        if (Shape.canvas.Adjustments.Count == 2)
        {
            height = totalHeight * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600;
            yCrop = totalHeight * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[1]).Value) / 21600;
        }
        else if (Shape.canvas.Adjustments.Count == 1)
        {
            // A single adjustment's Code decides which value it replaces: 327 sets height and 328
            // sets yCrop, and the other value keeps its default. Any other code leaves both
            // defaults.
            if (((PathToken)Shape.canvas.Adjustments[0]).Code == 327)
            {
                height = totalHeight * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600;
                yCrop = 3 * totalHeight / 6;
            }
            else
            {
                height = totalHeight / 10;
                if (((PathToken)Shape.canvas.Adjustments[0]).Code == 328)
                {
                    yCrop = totalHeight * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600;
                }
                else
                {
                    yCrop = 3 * totalHeight / 6;
                }
            }
        }
        else
        {
            // With no adjustments, or more than two, height is a tenth of the total and the tip
            // sits halfway down, e.g. 20 and 100 for totalHeight 200.
            height = totalHeight / 10;
            yCrop = 3 * totalHeight / 6;
        }
        // Levels 1 and 2 end the top and bottom arcs on the right edge and put the tip on the left
        // edge; levels 3 and 4 mirror this. Any other level draws no outline, only the content.
        switch (Shape.level)
        {
            case 1:
            case 2:
                if (!Shape.getSelectionHandler().IsVisible)
                {
                    // Segments are added top to bottom so each arc and line starts where the last
                    // one ended. The vertical lines stop height short of yCrop and of each end,
                    // where the arcs take over.
                    GraphicsPath finalpath = new GraphicsPath();
                    finalpath.AddArc(left + width / 2, top, width, 2 * height, 270, -90);
                    finalpath.AddLine(left + width / 2, top + height, left + width / 2, top + yCrop - height);
                    finalpath.AddArc(left - width / 2, top + yCrop - 2 * height, width, 2 * height, 0, 90);
                    finalpath.AddArc(left - width / 2, top + yCrop, width, 2 * height, 270, 90);
                    finalpath.AddLine(left + width / 2, top + yCrop + height, left + width / 2, top + totalHeight - height);
                    finalpath.AddArc(left + width / 2, top + totalHeight - 2 * height, width, 2 * height, 180, -90);
                    finalpath.CloseFigure();
                    Canvas.FillPath(brush, finalpath);
                    finalpath.Dispose();
                }
                if (!Shape.getHandleStyle().IsActive())
                {
                    // The outline is stroked as separate arcs and lines rather than as the path,
                    // so the straight closing edge that CloseFigure adds for the fill is never
                    // drawn.
                    Canvas.DrawArc(pen, left + width / 2, top, width, 2 * height, 270, -90);
                    Canvas.DrawArc(pen, left - width / 2, top + yCrop - 2 * height, width, 2 * height, 0, 90);
                    Canvas.DrawArc(pen, left - width / 2, top + yCrop, width, 2 * height, 270, 90);
                    Canvas.DrawArc(pen, left + width / 2, top + totalHeight - 2 * height, width, 2 * height, 180, -90);
                    Canvas.DrawLine(pen, left + width / 2, top + height, left + width / 2, top + yCrop - height);
                    Canvas.DrawLine(pen, left + width / 2, top + yCrop + height, left + width / 2, top + totalHeight - height);
                }
                break;
            case 3:
            case 4:
                if (!Shape.getSelectionHandler().IsVisible)
                {
                    GraphicsPath finalpath1 = new GraphicsPath();
                    finalpath1.AddArc(left - width / 2, top, width, 2 * height, 270, 90);
                    finalpath1.AddLine(left + width / 2, top + height, left + width / 2, top + yCrop - height);
                    finalpath1.AddArc(left + width / 2, top + yCrop - 2 * height, width, 2 * height, 180, -90);
                    finalpath1.AddArc(left + width / 2, top + yCrop, width, 2 * height, 270, -90);
                    finalpath1.AddLine(left + width / 2, top + yCrop + height, left + width / 2, top + totalHeight - height);
                    finalpath1.AddArc(left - width / 2, top + totalHeight - 2 * height, width, 2 * height, 0, 90);
                    finalpath1.CloseFigure();
                    Canvas.FillPath(brush, finalpath1);
                    finalpath1.Dispose();
                }
                if (!Shape.getHandleStyle().IsActive())
                {
                    Canvas.DrawArc(pen, left - width / 2, top, width, 2 * height, 270, 90);
                    Canvas.DrawArc(pen, left + width / 2, top + yCrop - 2 * height, width, 2 * height, 180, -90);
                    Canvas.DrawArc(pen, left + width / 2, top + yCrop, width, 2 * height, 270, -90);
                    Canvas.DrawArc(pen, left - width / 2, top + totalHeight - 2 * height, width, 2 * height, 0, 90);
                    Canvas.DrawLine(pen, left + width / 2, top + height, left + width / 2, top + yCrop - height);
                    Canvas.DrawLine(pen, left + width / 2, top + yCrop + height, left + width / 2, top + totalHeight - height);
                }
                break;
        }
        base.RenderContent();
        Canvas.SetSmoothingMode(originalMode);
        pen.Dispose();
    }
}
