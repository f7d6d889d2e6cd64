/*
 * Draws a curly-brace figure whose outer tip sits at a height set by the canvas guides, filling
 * and outlining it on the shape's canvas. Render takes the origin and bounds, derives two vertical
 * measures from the guides, and picks one of two mirror-image layouts by the shape level.
 * Anti-aliasing is switched on for the drawing and the earlier smoothing mode is put back at the
 * end. After the figure is drawn, the base class draws the content.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Scroll shape
/// </summary>
internal class ScrollShape : ShapeRenderer4
{
    /// <summary>
    /// Scroll shape
    /// </summary>
    /// <param name="canvas">canvas</param>
    /// <param name="x">x</param>
    /// <param name="y">y</param>
    /// <param name="shape">shape</param>
    internal ScrollShape(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
    {
    }

    ///<summary>
    ///Render
    ///</summary>
    internal override void Render()
    {
        float px = OriginX;
        float py = OriginY;
        float width = Shape.getBoundsRect().Width;
        float height = Shape.getBoundsRect().Height;

        // The saved mode is restored only after RenderContent, so the content is anti-aliased as
        // well.
        SmoothingMode pbak = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        RectangleF rectangle = new RectangleF(px, py, width, height);
        Brush FillBrush = GraphicsHelper.CreateFillBrushForRect(Shape.getSelectionHandler(), rectangle);
        Pen LinePen = GraphicsHelper.CreatePen(Shape.getHandleStyle());

        // round is the vertical extent of each quarter arc. calculround is the offset from the top
        // to the brace tip.
        float round = 0, calculround = 0;
        if (Shape.canvas.Guides.Count == 2)
        {
            // Guide values are fractions of 21600 of the height. For example, with height 100 and
            // value 10800, the measure is 100 * 10800 / 21600 = 50.
            round = height * Convert.ToSingle(((PathToken)Shape.canvas.Guides[0]).Value) / 21600;
            calculround = height * Convert.ToSingle(((PathToken)Shape.canvas.Guides[1]).Value) / 21600;
        }
        else if (Shape.canvas.Guides.Count == 1)
        {
            // With a single guide, its Code decides which measure it supplies, and the other
            // measure keeps its default. A Code that matches neither test leaves both at their
            // defaults.
            if (((PathToken)Shape.canvas.Guides[0]).Code != 327)
                round = height / 10;
            else
                round = height * Convert.ToSingle(((PathToken)Shape.canvas.Guides[0]).Value) / 21600;

            if (((PathToken)Shape.canvas.Guides[0]).Code != 328)
                calculround = 3 * height / 6;
            else
                calculround = height * Convert.ToSingle(((PathToken)Shape.canvas.Guides[0]).Value) / 21600;
        }
        else
        {
            // With height 120, round is 12 and the tip sits at 60, the vertical middle.
            calculround = 3 * height / 6;
            round = height / 10;
        }

        // Levels 1–2 put the tip on the right at px + width, and levels 3–4 mirror it to the left
        // at px. Any other level draws no figure, but content is still rendered below.
        switch (Shape.level)
        {
            case 1:
            case 2:
                if (!Shape.getSelectionHandler().IsVisible)
                {
                    GraphicsPath gp = new GraphicsPath();
                    // Each ellipse is width wide and offset by width / 2, so every arc ends on the
                    // vertical line x = px + width / 2. That is where the straight segments join.
                    gp.AddArc(px - width / 2, py, width, 2 * round, 270, 90);
                    gp.AddLine(px + width / 2, py + round, px + width / 2, py + calculround - round);
                    gp.AddArc(px + width / 2, py + calculround - 2 * round, width, 2 * round, 180, -90);
                    gp.AddArc(px + width / 2, py + calculround, width, 2 * round, 270, -90);
                    gp.AddLine(px + width / 2, py + calculround + round, px + width / 2, py + height - round);
                    gp.AddArc(px - width / 2, py + height - 2 * round, width, 2 * round, 0, 90);
                    // CloseFigure joins the last point (px, py + height) back to the start (px,
                    // py) so the fill region is closed.
                    gp.CloseFigure();
                    Canvas.FillPath(FillBrush, gp);
                    gp.Dispose();
                }
                if (!Shape.getHandleStyle().IsActive())
                {
                    // The outline is stroked as separate arcs and lines, so the closing segment
                    // added to the fill path is not drawn.
                    Canvas.DrawArc(LinePen, px - width / 2, py, width, 2 * round, 270, 90);
                    Canvas.DrawArc(LinePen, px + width / 2, py + calculround - 2 * round, width, 2 * round, 180, -90);
                    Canvas.DrawArc(LinePen, px + width / 2, py + calculround, width, 2 * round, 270, -90);
                    Canvas.DrawArc(LinePen, px - width / 2, py + height - 2 * round, width, 2 * round, 0, 90);
                    Canvas.DrawLine(LinePen, px + width / 2, py + round, px + width / 2, py + calculround - round);
                    Canvas.DrawLine(LinePen, px + width / 2, py + calculround + round, px + width / 2, py + height - round);
                }
                break;
            case 3:
            case 4:
                if (!Shape.getSelectionHandler().IsVisible)
                {
                    GraphicsPath gp1 = new GraphicsPath();
                    // This path starts at (px + width, py) and reaches the tip at (px, py +
                    // calculround).
                    gp1.AddArc(px + width / 2, py, width, 2 * round, 270, -90);
                    gp1.AddLine(px + width / 2, py + round, px + width / 2, py + calculround - round);
                    gp1.AddArc(px - width / 2, py + calculround - 2 * round, width, 2 * round, 0, 90);
                    gp1.AddArc(px - width / 2, py + calculround, width, 2 * round, 270, 90);
                    gp1.AddLine(px + width / 2, py + calculround + round, px + width / 2, py + height - round);
                    gp1.AddArc(px + width / 2, py + height - 2 * round, width, 2 * round, 180, -90);
                    gp1.CloseFigure();
                    Canvas.FillPath(FillBrush, gp1);
                    gp1.Dispose();
                }
                if (!Shape.getHandleStyle().IsActive())
                {
                    Canvas.DrawArc(LinePen, px + width / 2, py, width, 2 * round, 270, -90);
                    Canvas.DrawArc(LinePen, px - width / 2, py + calculround - 2 * round, width, 2 * round, 0, 90);
                    Canvas.DrawArc(LinePen, px - width / 2, py + calculround, width, 2 * round, 270, 90);
                    Canvas.DrawArc(LinePen, px + width / 2, py + height - 2 * round, width, 2 * round, 180, -90);
                    Canvas.DrawLine(LinePen, px + width / 2, py + round, px + width / 2, py + calculround - round);
                    Canvas.DrawLine(LinePen, px + width / 2, py + calculround + round, px + width / 2, py + height - round);
                }
                break;
        }
        if (LinePen != null) LinePen.Dispose();
        base.RenderContent();
        Canvas.SetSmoothingMode(pbak);
    }
}
