/*
 * Geometry helpers for drawing rotated cell text. They rotate a point by any angle around a
 * center, or by a quarter turn inside a square of a given extent. They map a cell's text direction
 * to separate angles for the text and its box. For vertical directions, they shift a position so
 * it is relative to the cell bounds, using the cell's alignment.
 */
using System;

internal partial class DocumentPainter : DocumentLayouter, System.IDisposable
{
    private System.Drawing.PointF RotatePoint(System.Drawing.PointF point, System.Drawing.PointF center, double angle)
    {
        System.Drawing.PointF result = new System.Drawing.PointF();
        // Angle is in degrees. With y pointing down, a positive angle turns the point
        // counterclockwise on screen. For example, (10,0) around (0,0) at 90 gives about (0,-10),
        // since cos(pi/2) is not exactly zero.
        double radians = angle * Math.PI / 180.0;
        double rotatedX = (point.X - center.X) * Math.Cos(radians) + (point.Y - center.Y) * Math.Sin(radians) + center.X;
        double rotatedY = (point.Y - center.Y) * Math.Cos(radians) - (point.X - center.X) * Math.Sin(radians) + center.Y;
        result.X = (float)rotatedX;
        result.Y = (float)rotatedY;
        return result;
    }

    private System.Drawing.PointF RotatePointQuarterTurn(System.Drawing.PointF point, float extent, int angle)
    {
        System.Drawing.PointF result = point;
        // Only 90 and 270 remap the point; 0, 180 and any other value return it unchanged. With
        // extent 100, (10,20) at 90 gives (20,90), and at 270 gives (80,10).
        switch (angle)
        {
            case 90:
                result = new System.Drawing.PointF(point.Y, extent - point.X);
                break;
            case 270:
                result = new System.Drawing.PointF(extent - point.Y, point.X);
                break;
        }
        return result;
    }

    private void GetDirectionAngles(CellLayoutInfo2 layout, ref float textAngle, ref float boxAngle)
    {
        // Directions not listed here leave both ref values as the caller passed them, so callers
        // should set defaults first.
        switch (layout.TextDirection)
        {
            case WelriTec.Rendering.DrawingTextDirection.Horizontal:
                textAngle = 0.0f;
                boxAngle = 0.0f;
                break;
            case WelriTec.Rendering.DrawingTextDirection.HorizontalEastAsiaRotation:
                textAngle = 270f;
                boxAngle = 0.0f;
                break;
            case WelriTec.Rendering.DrawingTextDirection.BottomToTop:
                textAngle = 270f;
                boxAngle = 270f;
                break;
            case WelriTec.Rendering.DrawingTextDirection.Vertical:
                textAngle = 0.0f;
                boxAngle = 90f;
                break;
            case WelriTec.Rendering.DrawingTextDirection.TopToBottom:
                textAngle = 90f;
                boxAngle = 90f;
                break;
        }
    }

    private System.Drawing.PointF ComputeAlignedPosition(CellLayoutInfo2 layout, float x, float y)
    {
        float left = 0.0f;
        float top = 0.0f;
        // Margins are applied only when set, and only in the Left-Top and Left-Middle cases below.
        if (!layout.Margins.IsEmpty)
        {
            top = layout.Margins.Top;
            left = layout.Margins.Left;
        }
        float resultX = x;
        float resultY = y;
        // Empty bounds, or a direction that is not vertical, return the position unchanged.
        if (layout.Bounds.IsEmpty)
        {
            return new System.Drawing.PointF(resultX, resultY);
        }
        WelriTec.Rendering.DrawingTextDirection direction = layout.TextDirection;
        if (direction != WelriTec.Rendering.DrawingTextDirection.Vertical
            && direction != WelriTec.Rendering.DrawingTextDirection.TopToBottom
            && direction != WelriTec.Rendering.DrawingTextDirection.BottomToTop)
        {
            return new System.Drawing.PointF(resultX, resultY);
        }
        // The offset is positive when the cell is wider than tall and negative otherwise. For
        // example, width 100 and height 40 give 60, so Middle adds 30 and Bottom adds 60. Width 30
        // and height 80 give -50.
        float offset = Math.Abs(layout.Bounds.Width - layout.Bounds.Height);
        if (!(layout.Bounds.Width > layout.Bounds.Height))
        {
            offset = -offset;
        }
        WelriTec.Documents.HorizontalAlignment horizontal = layout.HorizontalAlign;
        WelriTec.Documents.VerticalAlignment vertical = layout.VerticalAlign;
        if (horizontal == WelriTec.Documents.HorizontalAlignment.Left)
        {
            if (vertical == WelriTec.Documents.VerticalAlignment.Top)
            {
                // Each handled case makes the position relative to the bounds origin by
                // subtracting Bounds.X and Bounds.Y.
                resultX = x - layout.Bounds.X + left;
                resultY = y - layout.Bounds.Y + top;
            }
            else if (vertical == WelriTec.Documents.VerticalAlignment.Middle)
            {
                resultX = x - layout.Bounds.X + left;
                resultY = y - layout.Bounds.Y + offset / 2f;
            }
            else if (vertical == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                // Left-Bottom adds no left margin, unlike Left-Top and Left-Middle.
                resultX = x - layout.Bounds.X;
                resultY = y - layout.Bounds.Y + offset;
            }
        }
        else if (horizontal == WelriTec.Documents.HorizontalAlignment.Center
            || horizontal == WelriTec.Documents.HorizontalAlignment.Right
            || horizontal == WelriTec.Documents.HorizontalAlignment.Justify)
        {
            if (vertical == WelriTec.Documents.VerticalAlignment.Top)
            {
                // Center, Right and Justify share these results and use no margins.
                resultX = x - layout.Bounds.X;
                resultY = y - layout.Bounds.Y;
            }
            else if (vertical == WelriTec.Documents.VerticalAlignment.Middle)
            {
                resultX = x - layout.Bounds.X;
                resultY = y - layout.Bounds.Y + offset / 2f;
            }
            else if (vertical == WelriTec.Documents.VerticalAlignment.Bottom)
            {
                resultX = x - layout.Bounds.X;
                resultY = y - layout.Bounds.Y + offset;
            }
        }
        // Alignment combinations not matched above fall through with the absolute x and y.
        return new System.Drawing.PointF(resultX, resultY);
    }
}
