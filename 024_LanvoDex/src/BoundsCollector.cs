/*
 * Computes one axis-aligned box around every element an export visitor passes over. Text elements
 * add their position plus size, point paths add each point, and Bezier segments add both end
 * points and both control points. GetBounds reads the result after the visits.
 */
using System;
using System.Drawing;

internal class BoundsCollector : ExportState
{
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;
    /// <summary>
    /// Set on the first Extend call, so the zero defaults of the min and max fields never count as
    /// a real point.
    /// </summary>
    private bool hasBounds;

    public RectangleF GetBounds()
    {
        // If nothing was visited, this returns an empty rectangle at the origin.
        return new RectangleF(this.minX, this.minY, this.maxX - this.minX, this.maxY - this.minY);
    }

    public override void Visit(TextElement2 element)
    {
        this.Extend(element.jav().X, element.jav().Y, element.jav().X + element.jbd().Width, element.jav().Y + element.jbd().Height);
        base.Visit(element);
    }

    public override void Visit(PointPath path)
    {
        foreach (PointF point in path.Points())
        {
            this.Extend(point.X, point.Y, point.X, point.Y);
        }
        base.Visit(path);
    }

    /// <summary>
    /// The two control points count as well as the end points.
    /// </summary>
    public override void Visit(BezierSegment segment)
    {
        PointF tf;
        tf = segment.aqdr().StartPoint();
        this.Extend(tf.X, tf.Y, tf.X, tf.Y);
        tf = segment.aqdr().EndPoint();
        this.Extend(tf.X, tf.Y, tf.X, tf.Y);
        tf = segment.aqdr().FirstControl();
        this.Extend(tf.X, tf.Y, tf.X, tf.Y);
        tf = segment.aqdr().SecondControl();
        this.Extend(tf.X, tf.Y, tf.X, tf.Y);
        base.Visit(segment);
    }

    private void Extend(float left, float top, float right, float bottom)
    {
        // For example, points (5,5) then (10,2) leave min (5,2) and max (10,5), so GetBounds gives
        // x 5, y 2, width 5, height 3.
        if (!this.hasBounds)
        {
            this.minX = left;
            this.maxX = right;
            this.minY = top;
            this.maxY = bottom;
            this.hasBounds = true;
            return;
        }
        this.minX = Math.Min(this.minX, left);
        this.maxX = Math.Max(this.maxX, right);
        this.minY = Math.Min(this.minY, top);
        this.maxY = Math.Max(this.maxY, bottom);
    }
}
