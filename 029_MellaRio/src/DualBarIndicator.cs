/*
 * Draws two thin vertical bars followed by a right-pointing block arrow inside the box at StartX,
 * StartY with the shape's size. Up to two canvas adjustments set how far the arrow head starts
 * along the width and how thick the bars and shaft are, and fixed fractions fill in any value that
 * is absent. The fill is drawn only when the selection handler is not visible, and the outline
 * only when the handle style is not active. Afterwards RenderContent from the base class runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DualBarIndicator : ShapeRenderer4
{
    internal DualBarIndicator(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        float x = StartX, y = StartY, width = Shape.getWidth(), height = Shape.getHeight();
        float limit = 0f;
        float adj2 = 0f;
        if (Shape.canvas.adjustments.Count == 2)
        {
            // The arrow head starts at adjustment/21600 of the width, since arrowX = width -
            // limit. Example: width 200 with value 10800 gives limit 100 and arrowX 100.
            limit = width - width * (Convert.ToSingle(((PathToken)Shape.canvas.adjustments[0]).Value) / 21600.0f);
            // The shaft thickness is adj2 = height - 2*height*value/21600, and barOffset below
            // comes to height*value/21600. Example: height 100 with value 5400 gives adj2 50,
            // offset 25 and bar height 50.
            adj2 = height - 2 * (height * Convert.ToSingle(((PathToken)Shape.canvas.adjustments[1]).Value)) / 21600.0f;
        }
        else if (Shape.canvas.adjustments.Count == 1)
        {
            // With one adjustment, the value 327 sets the arrow-head limit; any other value sets
            // adj2 from the height instead.
            if (((PathToken)Shape.canvas.adjustments[0]).Value != 327)
            {
                adj2 = height - 2 * (height * Convert.ToSingle(((PathToken)Shape.canvas.adjustments[0]).Value)) / 21600.0f;
                limit = width - width * 0.7558333f;
            }
            else
            {
                adj2 = height - 2 * (height * 0.27027777f);
                limit = width - width * (Convert.ToSingle(((PathToken)Shape.canvas.adjustments[0]).Value) / 21600.0f);
            }
        }
        else
        {
            limit = width - width * 0.7558333f;
            adj2 = height - 2 * (height * 0.27027777f);
        }
        RectangleF rect = new RectangleF(x, y, width, height);
        GraphicsPath path = new GraphicsPath();
        // This rectangle covering the whole box only feeds the fill brush, so a gradient spans the
        // full shape.
        path.AddRectangle(rect);
        Brush fill = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), path);
        System.Drawing.Pen stroke = GraphicsHelper.CreatePen(Shape.getHandleStyle());

        float arrowX = width - limit;
        float barOffset = (height - adj2) / 2;
        float barHeight = height - 2f * barOffset;
        // Every horizontal position of the bars and the shaft start is a fixed fraction of the
        // width only.
        float scale = width;
        float p2 = 0.03333f * scale;
        float p3 = 0.06065f * scale;
        RectangleF top = new RectangleF(x, y + barOffset, p2, barHeight);
        RectangleF bottom = new RectangleF(x + 0.06444f * scale, y + barOffset, p3, barHeight);
        PointF[] points = new PointF[7];
        // The polygon starts at the shaft's top left, rises to the top edge at arrowX, reaches the
        // tip at mid-height on the right edge, and returns along the shaft's bottom.
        points[0] = new PointF(x + 0.15777f * scale, y + barOffset);
        points[1] = new PointF(x + arrowX, y + barOffset);
        points[2] = new PointF(x + arrowX, y);
        points[3] = new PointF(x + width, y + height / 2);
        points[4] = new PointF(x + arrowX, y + height);
        points[5] = new PointF(x + arrowX, y + height - barOffset);
        points[6] = new PointF(x + 0.15777f * scale, y + height - barOffset);
        GraphicsPath arrow = new GraphicsPath();
        arrow.AddPolygon(points);
        if (!Shape.getSelectionHandler().IsVisible)
        {
            Canvas.FillRectangle(fill, top);
            Canvas.FillRectangle(fill, bottom);
            Canvas.FillPath(fill, arrow);
        }
        if (!Shape.getHandleStyle().IsActive())
        {
            Canvas.DrawRectangle(stroke, x, y + barOffset, p2, barHeight);
            Canvas.DrawRectangle(stroke, x + 0.06444f * scale, y + barOffset, p3, barHeight);
            Canvas.DrawPath(stroke, arrow);
        }
        arrow.Dispose();
        path.Dispose();
        if (!(fill is TextureBrush) && !(fill is HatchBrush))
        {
            fill.Dispose();
        }
        stroke.Dispose();
        base.RenderContent();
    }
}
