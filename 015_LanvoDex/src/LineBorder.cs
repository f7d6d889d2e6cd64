/*
 * Builds a four-point path between a line and the band's edges and stores the line's two endpoints
 * in points. The constructor snaps near-zero deltas to zero, so Draw can choose a vertical,
 * horizontal or sloped line. When bordersDraw is set, the path and a solid brush in lineColor are
 * queued on the renderer.
 */
using LanvoDex.General.Render.ViewLayer;
using System;
using System.Drawing;

class LineBorder
{
    protected const float Epsilon = 0.001f;
    protected float left;
    protected float top;
    protected float right;
    protected float bottom;
    protected float deltaX;
    protected float deltaY;
    protected System.Drawing.Color lineColor;

    public IDrawPath Path
    {
        get
        {
            return drawPath;
        }
    }

    /// <summary>
    /// With A=right, B=bottom, C=deltaX, Z=deltaY, this is the constant term of deltaX*x + deltaY*y
    /// + cross = 0. That line passes through (right, bottom) with normal (deltaX, deltaY).
    /// </summary>
    protected float ComputeCross(float A, float B, float C, float Z)
    {
        return -(B * Z + A * C);
    }

    protected IDrawPath drawPath = DrawPathFactory.Create(LayerType.GDIPlus);
    public System.Drawing.PointF[] points = new System.Drawing.PointF[2];

    public LineBorder(float left, float top, float right, float bottom, float deltaX, float deltaY, System.Drawing.Color lineColor)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;

        // A magnitude under 0.001 becomes exactly 0. Then the == 0 tests in Draw pick the axis
        // cases, and the sloped case never divides by a tiny deltaY.
        if (Math.Abs(deltaX) < Epsilon)
            this.deltaX = 0;
        else
            this.deltaX = deltaX;

        if (Math.Abs(deltaY) < Epsilon)
            this.deltaY = 0;
        else
            this.deltaY = deltaY;

        this.lineColor = lineColor;
    }

    public virtual void Draw(GlyphRenderer renderer, float Width, float Height, bool bordersDraw)
    {
        // deltaY 0 gives a vertical line at x=right. The path runs down it, across to left and
        // back up.
        if (deltaY == 0)
        {
            points[0] = new System.Drawing.PointF(right, 0f);
            points[1] = new System.Drawing.PointF(right, Height);
            drawPath.MoveTo(right, 0f);
            drawPath.LineTo(right, Height);
            drawPath.LineTo(left, Height);
            drawPath.LineTo(left, 0f);
        }
        else if (deltaX == 0)
        {
            points[0] = new System.Drawing.PointF(0f, bottom);
            points[1] = new System.Drawing.PointF(Width, bottom);
            drawPath.MoveTo(0f, bottom);
            drawPath.LineTo(Width, bottom);
            drawPath.LineTo(Width, top);
            drawPath.LineTo(0f, top);
        }
        else
        {
            // Example: right=10, bottom=5, deltaX=1, deltaY=1, Width=20 gives cross=-15, startY=15
            // at x=0 and endY=-5 at x=20.
            float cross = ComputeCross(right, bottom, deltaX, deltaY);
            float startY = -cross / deltaY;
            float endY = -(cross + Width * deltaX) / deltaY;
            points[0] = new System.Drawing.PointF(0f, (float)Math.Round((double)startY));
            points[1] = new System.Drawing.PointF(Width, (float)Math.Round((double)endY));

            // The sloped edge of the path is moved by -1 when top is nonzero, else +1. The stored
            // points keep the unshifted, rounded values.
            float offset = top != 0f ? -1f : 1f;
            drawPath.MoveTo(0f, startY + offset);
            drawPath.LineTo(Width, endY + offset);
            drawPath.LineTo(Width, top);
            drawPath.LineTo(0f, top);
        }

        if (bordersDraw)
        {
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(lineColor);
            renderer.DrawObjects.Add(drawPath.Value);
            renderer.DrawObjects.Add(brush);
        }
    }
}
