/*
 * Builds a closed six-sided outline: the top and bottom edges are inset from both sides by a clip
 * amount, and the left and right edges come to points at mid-height. When the clip is zero or
 * negative the outline is a plain rectangle.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape4 : ShapeRenderer4
{
    internal HexagonShape4(Canvas canvas, float originX, float originY, Shape shape)
        : base(canvas, originX, originY, shape)
    {
    }
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath shapePath;
        shapePath = new GraphicsPath();
        float tempClip = 0;
        // The clip is the smaller side times the first adjustment over 21600. For example, 100x60
        // bounds with 5400 gives 60*5400/21600 = 15. Without adjustments it is 24% of the smaller
        // side, which is 14.4 here.
        if (Shape.canvas.Adjustments.Count > 0)
        {
            tempClip = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600;
        }
        else
        {
            tempClip = Math.Min(bounds.Width, bounds.Height) * 0.24f;
        }
        if (tempClip <= 0)
        {
            shapePath.AddRectangle(bounds);
            shapePath.CloseFigure();
            return shapePath;
        }
        // Points are placed from StartX/StartY and use only the size of bounds, going clockwise
        // from the top-left inset.
        PointF[] tempPts = new PointF[6];
        tempPts[0] = new PointF(tempClip + StartX, StartY);
        tempPts[1] = new PointF(bounds.Width - tempClip + StartX, StartY);
        tempPts[2] = new PointF(bounds.Width + StartX, bounds.Height / 2 + StartY);
        tempPts[3] = new PointF(bounds.Width - tempClip + StartX, bounds.Height + StartY);
        tempPts[4] = new PointF(tempClip + StartX, bounds.Height + StartY);
        tempPts[5] = new PointF(StartX, bounds.Height / 2 + StartY);
        shapePath.AddLine(tempPts[0], tempPts[1]);
        shapePath.AddLine(tempPts[1], tempPts[2]);
        shapePath.AddLine(tempPts[2], tempPts[3]);
        shapePath.AddLine(tempPts[3], tempPts[4]);
        shapePath.AddLine(tempPts[4], tempPts[5]);
        shapePath.AddLine(tempPts[5], tempPts[0]);
        shapePath.CloseFigure();
        return shapePath;
    }
}
