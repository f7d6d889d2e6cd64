/*
 * Models a straight segment between two float points as a PathList, giving bounds, interpolation,
 * length and ways to cut it. PointAt is the linear interpolation that SubSegment, HeadTo, TailFrom
 * and the cut at a Y value build on. The cut at a Y value returns new pieces ordered by side,
 * while the Split overloads write the pieces into segments the caller supplies.
 */
using System.Drawing;

internal class LineSegment : PathList
{
    /// <summary>
    /// Start and End are public fields, not properties, so Split can assign their X and Y members
    /// directly on the caller's segments.
    /// </summary>
    public PointF Start = new PointF();
    public PointF End = new PointF();

    public LineSegment(float startX, float startY, float endX, float endY)
    {
        Start = new PointF(startX, startY);
        End = new PointF(endX, endY);
    }

    public LineSegment(PointF start, PointF end)
    {
        this.Start = start;
        this.End = end;
    }

    public LineSegment()
    {
        Start = new PointF();
        End = new PointF();
    }

    public virtual PathList Reverse()
    {
        return new LineSegment(new PointF(End.X, End.Y), new PointF(Start.X, Start.Y));
    }

    public virtual float MinX()
    {
        if (Start.X < End.X)
        {
            return Start.X;
        }
        return End.X;
    }

    public virtual float MaxX()
    {
        if (Start.X > End.X)
        {
            return Start.X;
        }
        return End.X;
    }

    public virtual float MinY()
    {
        if (Start.Y < End.Y)
        {
            return Start.Y;
        }
        return End.Y;
    }

    public virtual float MaxY()
    {
        if (Start.Y > End.Y)
        {
            return End.Y;
        }
        return Start.Y;
    }

    /// <summary>
    /// Width and height are never negative because the smaller coordinate becomes left or top;
    /// (3,5) to (1,2) gives left 1, top 2, width 2, height 3.
    /// </summary>
    public virtual RectangleF Bounds
    {
        get
        {
            float left, top, width, height;
            if (Start.X < End.X)
            {
                left = Start.X;
                width = End.X - Start.X;
            }
            else
            {
                left = End.X;
                width = Start.X - End.X;
            }
            if (Start.Y < End.Y)
            {
                top = Start.Y;
                height = End.Y - Start.Y;
            }
            else
            {
                top = End.Y;
                height = Start.Y - End.Y;
            }
            return new RectangleF(left, top, width, height);
        }
    }

    /// <summary>
    /// A line's direction is the same everywhere, so t is not used and End minus Start is returned
    /// for every value.
    /// </summary>
    public virtual PointF Vector(float t)
    {
        float dx = End.X - Start.X;
        float dy = End.Y - Start.Y;
        return new PointF(dx, dy);
    }

    /// <summary>
    /// t of 0 gives Start and 1 gives End; values outside that range extrapolate along the line
    /// rather than being clamped.
    /// </summary>
    public virtual PointF PointAt(float t)
    {
        float x = Start.X + t * (End.X - Start.X);
        float y = Start.Y + t * (End.Y - Start.Y);
        return new PointF(x, y);
    }

    public virtual float Length
    {
        get
        {
            float dx = End.X - Start.X;
            float dy = End.Y - Start.Y;
            return (float)System.Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public virtual float GetLength(float t)
    {
        return Length;
    }

    /// <summary>
    /// Cuts the segment where it crosses height y, returning null unless y lies strictly between
    /// the two endpoint Y values.
    /// </summary>
    public override PathList.SplitResult __nef2d127de37b942baad06145(float y)
    {
        if (y == Start.Y)
        {
            return null;
        }
        if (y == End.Y)
        {
            return null;
        }
        // These checks also catch a horizontal segment, so the division below never has a zero
        // denominator.
        if (y <= Start.Y && y <= End.Y)
        {
            return null;
        }
        if (y >= Start.Y && y >= End.Y)
        {
            return null;
        }
        // For Start (0,0), End (4,8) and y = 2, t is 0.25, so the head runs (0,0) to (1,2) and the
        // tail (1,2) to (4,8).
        float t = (y - Start.Y) / (End.Y - Start.Y);
        PathList[] head = { SubSegment(0.0f, t) };
        PathList[] tail = { SubSegment(t, 1.0f) };
        // The result's first piece is always the one on the greater-Y side of y: the head when
        // Start lies above y, otherwise the tail, so in the example the tail comes first.
        if (End.Y < y)
        {
            return new PathList.SplitResult(head[0], tail[0]);
        }
        return new PathList.SplitResult(tail[0], head[0]);
    }

    public virtual PathList SubSegment(float from, float to)
    {
        PointF first = PointAt(from);
        PointF second = PointAt(to);
        return new LineSegment(first, second);
    }

    public virtual PathList HeadTo(float t)
    {
        return new LineSegment(Start, PointAt(t));
    }

    public virtual PathList TailFrom(float t)
    {
        return new LineSegment(PointAt(t), End);
    }

    /// <summary>
    /// A PathList of any other type becomes null here and is left untouched by the overload below.
    /// </summary>
    public virtual void Split(PathList first, PathList second)
    {
        LineSegment firstLine = first as LineSegment;
        LineSegment secondLine = second as LineSegment;
        Split(firstLine, secondLine);
    }

    public virtual void Split(float t, PathList first, PathList second)
    {
        LineSegment firstLine = first as LineSegment;
        LineSegment secondLine = second as LineSegment;
        Split(t, firstLine, secondLine);
    }

    public virtual void Split(LineSegment first, LineSegment second)
    {
        if (first != null || second != null)
        {
            // Midpoint, matching the t overload with t of 0.5; both outputs share this point so
            // they meet exactly.
            float x = (Start.X + End.X) * 0.5F;
            float y = (Start.Y + End.Y) * 0.5F;
            if (first != null)
            {
                first.Start.X = Start.X;
                first.Start.Y = Start.Y;
                first.End.X = x;
                first.End.Y = y;
            }
            if (second != null)
            {
                second.Start.X = x;
                second.Start.Y = y;
                second.End.X = End.X;
                second.End.Y = End.Y;
            }
        }
    }

    public virtual void Split(float t, LineSegment first, LineSegment second)
    {
        if (first != null || second != null)
        {
            float x = Start.X + t * (End.X - Start.X);
            float y = Start.Y + t * (End.Y - Start.Y);
            if (first != null)
            {
                first.Start.X = Start.X;
                first.Start.Y = Start.Y;
                first.End.X = x;
                first.End.Y = y;
            }
            if (second != null)
            {
                second.Start.X = x;
                second.Start.Y = y;
                second.End.X = End.X;
                second.End.Y = End.Y;
            }
        }
    }
}
