/*
 * Builds the outline path for a box whose corners are quarter circles. The radius comes from the
 * first adjust value on the shape's canvas, scaled against the shorter side, or from the box
 * height when no adjust value is given. The corner geometry is placed from StartX and StartY
 * rather than from the position of the passed bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using System.Linq;

internal class RoundedRectangleShape2 : ShapeRenderer4
{
    internal RoundedRectangleShape2(Canvas canvas, float startX, float startY, Shape shape)
        : base(canvas, startX, startY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[8];
        float radius = 0f;
        // Example: a 200 by 100 box with a first adjust value of 5400 gives a radius of 100 × 5400
        // / 21600 = 25; with no adjust values it gives 100 × 0.13 = 13.
        if (Shape.canvas.AdjustValues.Count <= 0)
        {
            radius = bounds.Height * 0.13f;
        }
        else
        {
            radius = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((PathToken)Shape.canvas.AdjustValues[0]).Value) / 21600f;
        }
        // A zero or negative radius, for example from an adjust value of 0, falls back to a plain
        // rectangle at the passed bounds.
        if (radius <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        float diameter = radius * 2f;
        SizeF sizeF = new SizeF(diameter, diameter);
        // Shifting the box up and left by the radius puts the centre of the 2r-sized arc rectangle
        // exactly on the top-left corner (StartX, StartY); bounds.Right and bounds.Bottom then
        // place the arc rectangles for the other corners.
        bounds.X = (0f - radius) + StartX;
        bounds.Y = (0f - radius) + StartY;
        RectangleF rect = new RectangleF(bounds.Location, sizeF);
        points[0] = new PointF(radius + StartX, StartY);
        points[1] = new PointF(bounds.Width - radius + StartX, StartY);
        points[2] = new PointF(bounds.Width + StartX, radius + StartY);
        points[3] = new PointF(bounds.Width + StartX, bounds.Height - radius + StartY);
        points[4] = new PointF(bounds.Width - radius + StartX, bounds.Height + StartY);
        points[5] = new PointF(radius + StartX, bounds.Height + StartY);
        points[6] = new PointF(StartX, bounds.Height - radius + StartY);
        points[7] = new PointF(StartX, radius + StartY);
        graphicsPath.AddLine(points[6], points[7]);
        // With the centre on the corner, sweeping from 90 to 0 degrees runs from points[7] to
        // points[0], so each arc joins the end of one edge line to the start of the next.
        graphicsPath.AddArc(rect, 90f, -90f);
        graphicsPath.AddLine(points[0], points[1]);
        rect.X = bounds.Right;
        graphicsPath.AddArc(rect, 180f, -90f);
        graphicsPath.AddLine(points[2], points[3]);
        rect.Y = bounds.Bottom;
        graphicsPath.AddArc(rect, 270f, -90f);
        graphicsPath.AddLine(points[4], points[5]);
        rect.X = bounds.Left;
        graphicsPath.AddArc(rect, 360f, -90f);
        graphicsPath.AddLine(points[6], points[7]);
        return graphicsPath;
    }
}
