/// <summary>
/// Models a straight segment as a PathGroup, interpolated linearly so PointAt(t) gives Start at t =
/// 0 and End at t = 1, unclamped; Delta and Length(t) ignore t. SubSegment, TrimStart, TrimEnd and
/// Reversed return new segments, whereas Split(t, …) and SplitInHalf overwrite the endpoints of the
/// segments passed in, skipping null ones and, in the PathGroup overloads, non-LineSegment2 ones.
/// Split(y) cuts only when y lies strictly between the endpoint Ys, otherwise returning null, and
/// lists the greater-Y piece first: (0,0)–(10,20) at y = 5 gives t = 0.25, so (2.5,5)–(10,20) then
/// (0,0)–(2.5,5).
/// </summary>
internal class LineSegment2 : PathGroup {
    public System.Drawing.PointF Start = default(System.Drawing.PointF);

    public System.Drawing.PointF End = default(System.Drawing.PointF);

    public LineSegment2(float startX, float startY, float endX, float endY) {
        Start = new System.Drawing.PointF(startX, startY);
        End = new System.Drawing.PointF(endX, endY);
    }

    public LineSegment2(System.Drawing.PointF start, System.Drawing.PointF end) {
        Start = start;
        End = end;
    }

    public LineSegment2() {
        Start = default(System.Drawing.PointF);
        End = default(System.Drawing.PointF);
    }

    public virtual PathGroup Reversed() {
        return new LineSegment2(new System.Drawing.PointF(End.X, End.Y), new System.Drawing.PointF(Start.X, Start.Y));
    }

    public virtual float MinX() {
        if (Start.X < End.X) {
            return Start.X;
        }
        return End.X;
    }

    public virtual float MaxX() {
        if (Start.X > End.X) {
            return Start.X;
        }
        return End.X;
    }

    public virtual float MinY() {
        if (Start.Y < End.Y) {
            return Start.Y;
        }
        return End.Y;
    }

    public virtual float MaxY() {
        if (Start.Y > End.Y) {
            return Start.Y;
        }
        return End.Y;
    }

    public virtual System.Drawing.RectangleF Bounds() {
        float x;
        float y;
        float width;
        float height;
        if (Start.X < End.X) {
            x = Start.X;
            width = End.X - Start.X;
        } else {
            x = End.X;
            width = Start.X - End.X;
        }
        if (Start.Y < End.Y) {
            y = Start.Y;
            height = End.Y - Start.Y;
        } else {
            y = End.Y;
            height = Start.Y - End.Y;
        }
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    public virtual System.Drawing.PointF Delta(float t) {
        float a = End.X - Start.X;
        float b = End.Y - Start.Y;
        return new System.Drawing.PointF(a, b);
    }

    public virtual System.Drawing.PointF PointAt(float t) {
        float a = Start.X + t * (End.X - Start.X);
        float b = Start.Y + t * (End.Y - Start.Y);
        return new System.Drawing.PointF(a, b);
    }

    public virtual float Length() {
        float a = End.X - Start.X;
        float b = End.Y - Start.Y;
        return (float)System.Math.Sqrt((double)(a * a + b * b));
    }

    public virtual float Length(float t) {
        return Length();
    }

    public override PathGroup.PathPair Split(float y) {
        if (y == Start.Y || y == End.Y) {
            return null;
        }
        if (y <= Start.Y && y <= End.Y) {
            return null;
        }
        if (y >= Start.Y && y >= End.Y) {
            return null;
        }
        float a = (y - Start.Y) / (End.Y - Start.Y);
        PathGroup first = SubSegment(0f, a);
        PathGroup second = SubSegment(a, 1f);
        if (End.Y < y) {
            return new PathGroup.PathPair(first, second);
        }
        return new PathGroup.PathPair(second, first);
    }

    public virtual PathGroup SubSegment(float from, float to) {
        System.Drawing.PointF a = PointAt(from);
        System.Drawing.PointF b = PointAt(to);
        return new LineSegment2(a, b);
    }

    public virtual PathGroup TrimEnd(float t) {
        return new LineSegment2(Start, PointAt(t));
    }

    public virtual PathGroup TrimStart(float t) {
        return new LineSegment2(PointAt(t), End);
    }

    public virtual void SplitInHalf(PathGroup first, PathGroup second) {
        LineSegment2 a = first as LineSegment2;
        LineSegment2 b = second as LineSegment2;
        SplitInHalf(a, b);
    }

    public virtual void Split(float t, PathGroup first, PathGroup second) {
        LineSegment2 a = first as LineSegment2;
        LineSegment2 b = second as LineSegment2;
        Split(t, a, b);
    }

    public virtual void SplitInHalf(LineSegment2 first, LineSegment2 second) {
        if (first == null && second == null) {
            return;
        }
        float a = (Start.X + End.X) * 0.5f;
        float b = (Start.Y + End.Y) * 0.5f;
        if (first != null) {
            first.Start.X = Start.X;
            first.Start.Y = Start.Y;
            first.End.X = a;
            first.End.Y = b;
        }
        if (second != null) {
            second.Start.X = a;
            second.Start.Y = b;
            second.End.X = End.X;
            second.End.Y = End.Y;
        }
    }

    public virtual void Split(float t, LineSegment2 first, LineSegment2 second) {
        if (first == null && second == null) {
            return;
        }
        float a = Start.X + t * (End.X - Start.X);
        float b = Start.Y + t * (End.Y - Start.Y);
        if (first != null) {
            first.Start.X = Start.X;
            first.Start.Y = Start.Y;
            first.End.X = a;
            first.End.Y = b;
        }
        if (second != null) {
            second.Start.X = a;
            second.Start.Y = b;
            second.End.X = End.X;
            second.End.Y = End.Y;
        }
    }
}
