/*
 * Models a straight segment between two PointF fields and gives the geometric operations a path
 * piece needs: bounds, length, evaluation at a parameter t, reversal, sub-segments and splitting.
 * Positions are linear in t, with t = 0 at StartPoint and t = 1 at EndPoint, and PointAt underlies
 * Subsegment, Head and Tail. Split(float y) cuts at a horizontal line and returns new segments,
 * while the Split and SplitAt overloads taking two segments overwrite those segments' points in
 * place.
 */
using System;
using System.Drawing;

internal class LineSegment2 : PathCollection
{
    /// <summary>
    /// Public fields, not properties, so the in-place Split overloads can assign their X and Y
    /// members directly, which C# only allows on a struct-typed field.
    /// </summary>
    public PointF StartPoint = new PointF();
    public PointF EndPoint = new PointF();
    public LineSegment2(float startX, float startY, float endX, float endY)
    {
        StartPoint = new PointF(startX, startY);
        EndPoint = new PointF(endX, endY);
    }
    public LineSegment2(PointF start, PointF end)
    {
        StartPoint = start;
        EndPoint = end;
    }
    public LineSegment2()
    {
        StartPoint = new PointF();
        EndPoint = new PointF();
    }
    /// <summary>
    /// Builds a new segment with the endpoints swapped and leaves this one unchanged.
    /// </summary>
    public virtual PathCollection Reverse()
    {
        return new LineSegment2(new PointF(EndPoint.X, EndPoint.Y), new PointF(StartPoint.X, StartPoint.Y));
    }
    public virtual float MinX()
    {
        if (StartPoint.X < EndPoint.X)
        {
            return StartPoint.X;
        }
        return EndPoint.X;
    }
    public virtual float MaxX()
    {
        if (StartPoint.X > EndPoint.X)
        {
            return StartPoint.X;
        }
        return EndPoint.X;
    }
    public virtual float MinY()
    {
        if (StartPoint.Y < EndPoint.Y)
        {
            return StartPoint.Y;
        }
        return EndPoint.Y;
    }
    public virtual float MaxY()
    {
        if (StartPoint.Y > EndPoint.Y)
        {
            return EndPoint.Y;
        }
        return StartPoint.Y;
    }
    /// <summary>
    /// Width and height are never negative because the smaller coordinate is taken as the origin;
    /// start (5,2) and end (1,6) give x 1, y 2, width 4, height 4.
    /// </summary>
    public virtual RectangleF Bounds2()
    {
        float x;
        float y;
        float width;
        float height;
        if (StartPoint.X < EndPoint.X)
        {
            x = StartPoint.X;
            width = EndPoint.X - StartPoint.X;
        }
        else
        {
            x = EndPoint.X;
            width = StartPoint.X - EndPoint.X;
        }

        if (StartPoint.Y < EndPoint.Y)
        {
            y = StartPoint.Y;
            height = EndPoint.Y - StartPoint.Y;
        }
        else
        {
            y = EndPoint.Y;
            height = StartPoint.Y - EndPoint.Y;
        }

        return new RectangleF(x, y, width, height);
    }
    /// <summary>
    /// A line's derivative is constant, so t is not used and the result is the unnormalised vector
    /// from StartPoint to EndPoint.
    /// </summary>
    public virtual PointF Direction(float t)
    {
        float dx = EndPoint.X - StartPoint.X;
        float dy = EndPoint.Y - StartPoint.Y;

        return new PointF(dx, dy);
    }
    /// <summary>
    /// Linear interpolation with t unclamped, so values outside 0..1 extrapolate past the ends; for
    /// (0,0) to (10,4), t = 0.5 gives (5,2).
    /// </summary>
    public virtual PointF PointAt(float t)
    {
        float x = StartPoint.X + t * (EndPoint.X - StartPoint.X);
        float y = StartPoint.Y + t * (EndPoint.Y - StartPoint.Y);

        return new PointF(x, y);

    }
    public virtual float Length()
    {
        float dx = EndPoint.X - StartPoint.X;
        float dy = EndPoint.Y - StartPoint.Y;

        return (float)Math.Sqrt((dx * dx) + (dy * dy));
    }
    public virtual float ScaledLength(float scale)
    {
        return Length();
    }
    /// <summary>
    /// Returns null unless y lies strictly between the endpoint Y values, which also rules out
    /// horizontal segments and keeps the division below non-zero.
    /// </summary>
    public override SplitPair Split(float y)
    {
        if (y == StartPoint.Y || y == EndPoint.Y)
            return null;

        if (y <= StartPoint.Y && y <= EndPoint.Y)
            return null;

        if (y >= StartPoint.Y && y >= EndPoint.Y)
            return null;

        // Start (0,0), end (10,10) and y = 4 give t = 0.4, so the pieces are (0,0)-(4,4) and
        // (4,4)-(10,10).
        float t = (y - StartPoint.Y) / (EndPoint.Y - StartPoint.Y);
        PathCollection[] first = new PathCollection[1] { Subsegment(0f, t) };
        PathCollection[] second = new PathCollection[1] { Subsegment(t, 1f) };

        // The pair's first item is always the piece with Y greater than y: the start-side piece
        // when the end lies below y, else the end-side piece; in the example the pair is
        // ((4,4)-(10,10), (0,0)-(4,4)).
        if (EndPoint.Y < y)
            return new SplitPair(first[0], second[0]);

        return new SplitPair(second[0], first[0]);
    }
    public virtual PathCollection Subsegment(float from, float to)
    {
        PointF start = PointAt(from);
        PointF end = PointAt(to);

        return new LineSegment2(start, end);
    }
    public virtual PathCollection Head(float t)
    {
        return new LineSegment2(StartPoint, PointAt(t));
    }
    public virtual PathCollection Tail(float t)
    {
        return new LineSegment2(PointAt(t), EndPoint);
    }
    /// <summary>
    /// The as casts yield null for anything that is not a LineSegment2, and because the locals are
    /// typed LineSegment2 the call binds to the typed overload instead of recursing.
    /// </summary>
    public virtual void Split(PathCollection first, PathCollection second)
    {
        LineSegment2 firstSegment = first as LineSegment2;
        LineSegment2 secondSegment = second as LineSegment2;

        Split(firstSegment, secondSegment);
    }
    public virtual void SplitAt(float t, PathCollection first, PathCollection second)
    {
        LineSegment2 firstSegment = first as LineSegment2;
        LineSegment2 secondSegment = second as LineSegment2;

        SplitAt(t, firstSegment, secondSegment);
    }
    /// <summary>
    /// Writes the two halves into caller-supplied segments; a null argument is skipped, and two
    /// nulls do nothing.
    /// </summary>
    public virtual void Split(LineSegment2 first, LineSegment2 second)
    {
        if (first == null && second == null)
        {
            return;
        }

        float midX = (StartPoint.X + EndPoint.X) * 0.5f;
        float midY = (StartPoint.Y + EndPoint.Y) * 0.5f;

        if (first != null)
        {
            first.StartPoint.X = StartPoint.X;
            first.StartPoint.Y = StartPoint.Y;
            first.EndPoint.X = midX;
            first.EndPoint.Y = midY;
        }

        if (second != null)
        {
            second.StartPoint.X = midX;
            second.StartPoint.Y = midY;
            second.EndPoint.X = EndPoint.X;
            second.EndPoint.Y = EndPoint.Y;
        }
    }
    /// <summary>
    /// Like the midpoint split but at parameter t, using the same unclamped formula as PointAt.
    /// </summary>
    public virtual void SplitAt(float t, LineSegment2 first, LineSegment2 second)
    {
        if (first == null && second == null)
        {
            return;
        }

        float x = StartPoint.X + t * (EndPoint.X - StartPoint.X);
        float y = StartPoint.Y + t * (EndPoint.Y - StartPoint.Y);

        if (first != null)
        {
            first.StartPoint.X = StartPoint.X;
            first.StartPoint.Y = StartPoint.Y;
            first.EndPoint.X = x;
            first.EndPoint.Y = y;
        }

        if (second != null)
        {
            second.StartPoint.X = x;
            second.StartPoint.Y = y;
            second.EndPoint.X = EndPoint.X;
            second.EndPoint.Y = EndPoint.Y;
        }
    }
}
