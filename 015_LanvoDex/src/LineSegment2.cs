/*
 * Models a straight 2D segment from Start to End, parameterised by t, where t = 0 gives Start and
 * t = 1 gives End. PointAt does the interpolation, and SubSegment, TrimStart, TrimEnd and Split
 * use it to build new segments, leaving this one unchanged. The Subdivide overloads instead write
 * the result into segments the caller supplies. The PathCollection overloads cast with "as", so an
 * argument that is not a LineSegment2 becomes null and is skipped.
 */
using System;
using System.Drawing;
using System.Linq;

internal class LineSegment2 : PathCollection
{
    /// <summary>
    /// These are public fields rather than properties, so Subdivide can assign first.Start.X on
    /// another segment in place; through a property, that assignment to a struct member would not
    /// compile.
    /// </summary>
    public PointF Start;
    public PointF End;

    public LineSegment2(float startX, float startY, float endX, float endY)
    {
        Start = new PointF(startX, startY);
        End = new PointF(endX, endY);
    }

    public LineSegment2(PointF start, PointF end)
    {
        Start = start;
        End = end;
    }

    public LineSegment2()
    {
        Start = new PointF();
        End = new PointF();
    }

    /// <summary>
    /// Builds a new segment with the endpoints swapped, so PointAt(t) on the result equals
    /// PointAt(1 - t) on this one.
    /// </summary>
    public virtual PathCollection Reverse()
    {
        return new LineSegment2(new PointF(End.X, End.Y), new PointF(Start.X, Start.Y));
    }

    public virtual float MinX()
    {
        if (Start.X < End.X)
            return Start.X;
        return End.X;
    }

    public virtual float MaxX()
    {
        if (Start.X > End.X)
            return Start.X;
        return End.X;
    }

    public virtual float MinY()
    {
        if (Start.Y < End.Y)
            return Start.Y;
        return End.Y;
    }

    /// <summary>
    /// Returns the smaller Y, which is the same result as MinY; when the two Y values are equal,
    /// both return that value.
    /// </summary>
    public virtual float LowerY()
    {
        if (Start.Y > End.Y)
            return End.Y;
        return Start.Y;
    }

    /// <summary>
    /// Width and height are never negative whichever endpoint comes first; for example, Start (5,1)
    /// and End (2,4) give x 2, y 1, width 3 and height 3.
    /// </summary>
    public virtual RectangleF Bounds
    {
        get
        {
            float x, y, width, height;
            if (Start.X < End.X)
            {
                x = Start.X;
                width = End.X - Start.X;
            }
            else
            {
                x = End.X;
                width = Start.X - End.X;
            }
            if (Start.Y < End.Y)
            {
                y = Start.Y;
                height = End.Y - Start.Y;
            }
            else
            {
                y = End.Y;
                height = Start.Y - End.Y;
            }

            return new RectangleF(x, y, width, height);
        }
    }

    /// <summary>
    /// This is the derivative of PointAt with respect to t, which is constant for a line, so t is
    /// ignored.
    /// </summary>
    public virtual PointF Delta(float t)
    {
        return new PointF(End.X - Start.X, End.Y - Start.Y);
    }

    /// <summary>
    /// A t outside 0..1 extrapolates past the endpoints along the same line.
    /// </summary>
    public virtual PointF PointAt(float t)
    {
        return new PointF(Start.X + t * (End.X - Start.X),
            Start.Y + t * (End.Y - Start.Y));
    }

    public virtual float Length
    {
        get
        {
            float dx = End.X - Start.X;
            float dy = End.Y - Start.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }

    /// <summary>
    /// The parameter is ignored, and the full segment length is returned for any t.
    /// </summary>
    public virtual float ComputeLength(float t)
    {
        return Length;
    }

    public override SplitPair Split(float y)
    {
        // Null is returned when y touches an endpoint or lies outside the open interval between
        // the two Y values, so a split only happens on a strict crossing, and End.Y can never
        // equal Start.Y in the division below.
        if (y == Start.Y)
            return null;
        if (y == End.Y)
            return null;
        if (y <= Start.Y && y <= End.Y)
            return null;
        if (y >= Start.Y && y >= End.Y)
            return null;
        // For example, Start (0,0), End (10,20) and y = 5 give a ratio of 0.25, so first runs from
        // (0,0) to (2.5,5) and second from (2.5,5) to (10,20).
        float ratio = (y - Start.Y) / (End.Y - Start.Y);
        PathCollection first = SubSegment(0f, ratio);
        PathCollection second = SubSegment(ratio, 1f);
        // The pair always puts the piece lying at Y values of y or above first: when End.Y is
        // below y, Start lies above, so the Start-side piece leads; otherwise the End-side piece
        // leads, as in the example above.
        if (End.Y < y)
            return new SplitPair(first, second);
        return new SplitPair(second, first);
    }

    public virtual PathCollection SubSegment(float from, float to)
    {
        PointF startPoint = PointAt(from);
        PointF endPoint = PointAt(to);
        return new LineSegment2(startPoint, endPoint);
    }

    public virtual PathCollection TrimEnd(float t)
    {
        return new LineSegment2(Start, PointAt(t));
    }

    public virtual PathCollection TrimStart(float t)
    {
        return new LineSegment2(PointAt(t), End);
    }

    public virtual void Subdivide(PathCollection first, PathCollection second)
    {
        // An argument of another PathCollection type casts to null and is treated like a null
        // argument.
        LineSegment2 firstSegment = first as LineSegment2;
        LineSegment2 secondSegment = second as LineSegment2;
        Subdivide(firstSegment, secondSegment);
    }

    public virtual void Subdivide(float t, PathCollection first, PathCollection second)
    {
        LineSegment2 firstSegment = first as LineSegment2;
        LineSegment2 secondSegment = second as LineSegment2;
        Subdivide(t, firstSegment, secondSegment);
    }

    public virtual void Subdivide(LineSegment2 first, LineSegment2 second)
    {
        // Either target may be null, in which case only the other half is written.
        if (first == null && second == null)
            return;

        // The split point is the midpoint, the same point as PointAt(0.5).
        float midX = (this.Start.X + this.End.X) * 0.5f;
        float midY = (this.Start.Y + this.End.Y) * 0.5f;

        if (first != null)
        {
            first.Start.X = this.Start.X;
            first.Start.Y = this.Start.Y;
            first.End.X = midX;
            first.End.Y = midY;
        }

        if (second != null)
        {
            second.Start.X = midX;
            second.Start.Y = midY;
            second.End.X = this.End.X;
            second.End.Y = this.End.Y;
        }
    }

    public virtual void Subdivide(float t, LineSegment2 first, LineSegment2 second)
    {
        if (first == null && second == null)
            return;

        // This computes the same point as PointAt(t) inline, so t outside 0..1 puts the shared
        // point beyond an endpoint.
        float splitX = Start.X + t * (End.X - Start.X);
        float splitY = Start.Y + t * (End.Y - Start.Y);

        if (first != null)
        {
            first.Start.X = Start.X;
            first.Start.Y = Start.Y;
            first.End.X = splitX;
            first.End.Y = splitY;
        }

        if (second != null)
        {
            second.Start.X = splitX;
            second.Start.Y = splitY;
            second.End.X = End.X;
            second.End.Y = End.Y;
        }
    }

}
